// Stand-in for UnityEngine.Social and the UnityEngine.SocialPlatforms interfaces (the minimal members the
// sign-in stand-in and its callers use). Until a platform is activated, Social.Active is one with no service:
// its local user is not signed in and every request answers false or empty.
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
        public void ShowAchievementsUI() { }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static partial class Social
    {
        static ISocialPlatform active;
        public static ISocialPlatform Active
        {
            get { return active ?? (active = new NoSocialPlatform()); }
            set { active = value; }
        }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
