/*
 * Holds no state or behaviour beyond an empty constructor.
 */
using UnityEngine;
using ZALLEREX;

public class SkillQ  {
	public SkillQ() {	
	}
}
