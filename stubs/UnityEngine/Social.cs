// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: the platform interfaces a sign-in service
// implements (the members the game and the Play Games stand-in use), and a default platform with no service
// behind it (the local user is not authenticated, every request answers false or empty). The Play Games
// stand-in replaces it through PlayGamesPlatform.Activate (Social.Active = ...).
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
    }

    /// <summary>The platform when no service is active: nobody signs in, every request answers failure.</summary>
    internal class NoSocialPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser { get { return this; } }
        public string userName { get { return string.Empty; } }
        public string id { get { return string.Empty; } }
        public bool authenticated { get { return false; } }
        public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
        public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
        public void ShowAchievementsUI() { Debug.Log("Social: no platform to show achievements"); }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform active;
        /// <summary>The sign-in platform in use (the default one has no service behind it).</summary>
        public static ISocialPlatform Active { get { return active ?? (active = new NoSocialPlatform()); } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
