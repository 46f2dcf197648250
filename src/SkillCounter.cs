using UnityEngine;

/// <summary>
/// The turn count of a linked skill shown on a fighter's info box (ActorInfoBox.counter); the box
/// shows or hides it.
/// </summary>
public class SkillCounter : MonoBehaviour
{
}
