/*
 * Fills the first five buttons from a guild's buff data, giving button i type i+1 and slot i's
 * level and maximum.
 */
using UnityEngine;

public class GuildBuff : MonoBehaviour {

    public BuffButton[] buttons = new BuffButton[5];

    public void Set(GuildInfo guild)
    {
        for (int i = 0 ; i < 5 ; i++)
        {
            buttons[i].SetType(i + 1);
            buttons[i].SetLevel(guild.mBuff.bufLevel[i], guild.mBuff.bufMaxLevel[i]);
        }
    }
}
