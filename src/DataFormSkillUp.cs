/*
 * One skill-upgrade row stored by DataSkillUp under skillInfoNo: two damage values, plus rate,
 * value and turn for two additive effects.
 */
using UnityEngine;

public class DataFormSkillUp
{
    public int skillInfoNo;
    public int p_dmg;
    public int h_dmg;
    public int add1_rate;
    public int add1_value;
    public int add1_turn;
    public int add2_rate;
    public int add2_value;
    public int add2_turn;
}
