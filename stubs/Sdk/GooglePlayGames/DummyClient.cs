// Stand-in for the Google Play Games plugin's client for unsupported platforms
// (GooglePlayGames.BasicApi.DummyClient): nobody can sign in; every request answers false or empty.
using System;
using Sdk;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class DummyClient : IPlayGamesClient
    {
        static void Unsupported(string what) { Debug.Log("Play Games: " + what + " is not supported on this platform"); }

        public void Authenticate(Action<bool> callback)
        {
            Unsupported("Authenticate");
            // The false answer arrives on a later frame through SdkCallbacks, whereas the plugin's
            // DummyClient calls the callback at once.
            if (callback != null) SdkCallbacks.Later(() => callback(false));
        }
        public bool IsAuthenticated() { return false; }
        public void SignOut() { Unsupported("SignOut"); }
        public string GetUserId() { return string.Empty; }
        public string GetUserDisplayName() { return string.Empty; }
        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            Unsupported("ReportProgress");
            if (callback != null) SdkCallbacks.Later(() => callback(false));
        }
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            Unsupported("LoadAchievements");
            if (callback != null) SdkCallbacks.Later(() => callback(new IAchievement[0]));
        }
        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            Unsupported("SubmitScore");
            if (callback != null) SdkCallbacks.Later(() => callback(false));
        }
        public void ShowAchievementsUI() { Unsupported("ShowAchievementsUI"); }
    }
}
