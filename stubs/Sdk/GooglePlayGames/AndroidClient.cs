// Stand-in for the Google Play Games plugin's Android client (GooglePlayGames.Android.AndroidClient).
// Sign-in: one local player, whose id (and display name) is the PLAYER_ID setting, default "player1", so the
// game's own login path runs. The games service itself is not here: achievement and leaderboard requests
// answer false, the achievement list is empty, and the UIs do not open. Answers come on a following frame.
using System;
using GooglePlayGames.BasicApi;
using Sdk;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.Android
{
    public class AndroidClient : IPlayGamesClient
    {
        string userId;

        static string LocalPlayerId()
        {
            string id = Environment.GetEnvironmentVariable("PLAYER_ID");
            return string.IsNullOrEmpty(id) ? "player1" : id;
        }

        public void Authenticate(Action<bool> callback)
        {
            SdkCallbacks.Later(() =>
            {
                if (userId == null)
                {
                    userId = LocalPlayerId();
                    PlayGamesPlatform.Log("signed in as " + userId);
                }
                if (callback != null) callback(true);
            });
        }

        public bool IsAuthenticated() { return userId != null; }

        public void SignOut()
        {
            PlayGamesPlatform.Log("signed out " + userId);
            userId = null;
        }

        public string GetUserId() { return userId ?? string.Empty; }
        public string GetUserDisplayName() { return userId ?? string.Empty; }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            PlayGamesPlatform.Log("ReportProgress " + achievementId + " " + progress + ": no games service");
            if (callback != null) SdkCallbacks.Later(() => callback(false));
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            PlayGamesPlatform.Log("LoadAchievements: no games service");
            if (callback != null) SdkCallbacks.Later(() => callback(new IAchievement[0]));
        }

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            // the score a game posts is said whether or not the plugin's debug log is on: it is the one trace of it
            Debug.Log("[Play Games] SubmitScore " + leaderboardId + " " + score + ": no games service");
            if (callback != null) SdkCallbacks.Later(() => callback(false));
        }

        public void ShowAchievementsUI() { PlayGamesPlatform.Log("ShowAchievementsUI: no games service"); }
    }
}
