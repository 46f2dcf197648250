/*
 * Declares BJClan as a SceneManager subclass that adds no members, so it behaves exactly as its
 * base class.
 */
using UnityEngine;


public class BJClan : SceneManager
{
}
