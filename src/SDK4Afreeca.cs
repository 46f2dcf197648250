using UnityEngine;

/// <summary>
/// Declares no members, so attaching it adds nothing beyond MonoBehaviour.
/// </summary>
public class SDK4Afreeca : MonoBehaviour
{
}
