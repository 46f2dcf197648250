// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: the platform interfaces a sign-in service
// implements, and a default platform with no service behind it (the local user is not authenticated and every
// request fails). The Play Games stand-in replaces it through PlayGamesPlatform.Activate (Social.Active = ...).
using System;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
    public enum UserScope { Global, FriendsOnly }
    public enum TimeScope { Today, Week, AllTime }

    public struct Range
    {
        public int from, count;
        public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; }
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface IAchievement
    {
        void ReportProgress(Action<bool> callback);
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
        Texture2D image { get; }
        string achievedDescription { get; }
        string unachievedDescription { get; }
        bool hidden { get; }
        int points { get; }
    }

    public interface IScore
    {
        void ReportScore(Action<bool> callback);
        string leaderboardID { get; set; }
        long value { get; set; }
        DateTime date { get; }
        string formattedValue { get; }
        string userID { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        void SetUserFilter(string[] userIDs);
        void LoadScores(Action<bool> callback);
        bool loading { get; }
        string id { get; set; }
        UserScope userScope { get; set; }
        Range range { get; set; }
        TimeScope timeScope { get; set; }
        IScore localUserScore { get; }
        uint maxRange { get; }
        IScore[] scores { get; }
        string title { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        IAchievement CreateAchievement();
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        void Authenticate(ILocalUser user, Action<bool> callback);
        void LoadFriends(ILocalUser user, Action<bool> callback);
        void LoadScores(ILeaderboard board, Action<bool> callback);
        bool GetLoading(ILeaderboard board);
    }

    /// <summary>The platform when no service is active: nobody signs in, every request answers failure.</summary>
    public class Local : ISocialPlatform
    {
        readonly LocalUser user;
        public Local() { user = new LocalUser(this); }
        public ILocalUser localUser { get { return user; } }
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { if (callback != null) callback(new IUserProfile[0]); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) callback(new IAchievementDescription[0]); }
        public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
        public IAchievement CreateAchievement() { return null; }
        public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(new IScore[0]); }
        public ILeaderboard CreateLeaderboard() { return null; }
        public void ShowAchievementsUI() { Debug.Log("Social: no platform to show achievements"); }
        public void ShowLeaderboardUI() { Debug.Log("Social: no platform to show leaderboards"); }
        public void Authenticate(ILocalUser u, Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadFriends(ILocalUser u, Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadScores(ILeaderboard board, Action<bool> callback) { if (callback != null) callback(false); }
        public bool GetLoading(ILeaderboard board) { return false; }

        class LocalUser : ILocalUser
        {
            readonly ISocialPlatform platform;
            public LocalUser(ISocialPlatform p) { platform = p; }
            public void Authenticate(Action<bool> callback) { platform.Authenticate(this, callback); }
            public void LoadFriends(Action<bool> callback) { platform.LoadFriends(this, callback); }
            public IUserProfile[] friends { get { return new IUserProfile[0]; } }
            public bool authenticated { get { return false; } }
            public bool underage { get { return false; } }
            public string userName { get { return ""; } }
            public string id { get { return ""; } }
            public bool isFriend { get { return false; } }
            public UserState state { get { return UserState.Offline; } }
            public Texture2D image { get { return null; } }
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform active;
        /// <summary>The sign-in platform in use (the default one has no service behind it).</summary>
        public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { Active.LoadUsers(userIDs, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { Active.LoadAchievementDescriptions(callback); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
        public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
        public static IAchievement CreateAchievement() { return Active.CreateAchievement(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}
