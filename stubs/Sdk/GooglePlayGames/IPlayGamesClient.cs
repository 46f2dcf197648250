// Stand-in for the Google Play Games plugin's client interface (GooglePlayGames.BasicApi.IPlayGamesClient):
// the calls PlayGamesPlatform hands to the client that src/GooglePlayGames/PlayGamesClientFactory.cs makes.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public interface IPlayGamesClient
    {
        void Authenticate(Action<bool> callback);
        bool IsAuthenticated();
        void SignOut();
        string GetUserId();
        string GetUserDisplayName();
        void ReportProgress(string achievementId, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void SubmitScore(string leaderboardId, long score, Action<bool> callback);
        void ShowAchievementsUI();
    }
}
