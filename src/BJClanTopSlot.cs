/*
 * Declares two Unity MonoBehaviour components, BJClanSlot and BJClanTopSlot, which define no
 * members of their own.
 */
using UnityEngine;

public class BJClanSlot : MonoBehaviour {
	
}
public class BJClanTopSlot :MonoBehaviour
{
}
