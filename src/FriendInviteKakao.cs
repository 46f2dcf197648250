using UnityEngine;

/// <summary>
/// Invite panel; Exit only hides it, so the Friend scene can show it again.
/// </summary>
public class FriendInviteKakao : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    void Exit(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
