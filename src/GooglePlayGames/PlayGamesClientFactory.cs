/*
 * Picks the Play Games client: outside the Unity editor it returns the Android client, and inside
 * the editor a DummyClient.
 */
namespace GooglePlayGames
{
    using UnityEngine;

    internal class PlayGamesClientFactory
    {
        internal static GooglePlayGames.BasicApi.IPlayGamesClient GetPlatformPlayGamesClient() {
            if (!Application.isEditor) {
                return new GooglePlayGames.Android.AndroidClient();
            } else {
                // Unsupported platform.
                return new GooglePlayGames.BasicApi.DummyClient();
            }
        }
    }
}
