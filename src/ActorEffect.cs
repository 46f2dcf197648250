/*
 * Declares a nested enum of five effect kinds, with no behavior.
 */
using UnityEngine;

public class ActorEffect
{
	public enum EFFECTS
	{
		CRI,
		EVA,
		COUNTER,
		TYPE_COUNTER,
		SP_RECOVERY
	}	
};
