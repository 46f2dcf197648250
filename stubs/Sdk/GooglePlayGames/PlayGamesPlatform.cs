// Stand-in for the Google Play Games plugin's social platform (GooglePlayGames.PlayGamesPlatform).
// Activate() makes it Social.Active; its calls go to the client that the project's own
// GooglePlayGames.PlayGamesClientFactory (src/GooglePlayGames) chooses for the platform.
using System;
using System.Reflection;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform sInstance;

        readonly IPlayGamesClient mClient;
        readonly PlayGamesLocalUser mLocalUser;

        PlayGamesPlatform(IPlayGamesClient client)
        {
            mClient = client;
            mLocalUser = new PlayGamesLocalUser(this);
        }

        public static bool DebugLogEnabled { get; set; }

        /// <summary>
        /// Private here, while the plugin's PlayGamesPlatform.Instance is public; the client is
        /// chosen on the first read.
        /// </summary>
        static PlayGamesPlatform Instance
        {
            get
            {
                if (sInstance == null) sInstance = new PlayGamesPlatform(MakeClient());
                return sInstance;
            }
        }

        /// <summary>Makes this platform the one behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Log("Activating PlayGamesPlatform");
            Social.Active = Instance;
            return Instance;
        }

        internal static void Log(string msg)
        {
            if (DebugLogEnabled) Debug.Log("[Play Games] " + msg);
        }

        /// <summary>Asks the game's PlayGamesClientFactory (internal, in the game's assembly) for the client.</summary>
        static IPlayGamesClient MakeClient()
        {
            // Finds the factory by reflection over loaded assemblies and falls back to DummyClient
            // when none is found; the plugin calls
            // PlayGamesClientFactory.GetPlatformPlayGamesClient directly.
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type factory = a.GetType("GooglePlayGames.PlayGamesClientFactory");
                if (factory == null) continue;
                MethodInfo get = factory.GetMethod("GetPlatformPlayGamesClient", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (get != null) return (IPlayGamesClient)get.Invoke(null, null);
            }
            Debug.LogWarning("Play Games: no PlayGamesClientFactory; the platform is unsupported");
            return new DummyClient();
        }

        public ILocalUser localUser { get { return mLocalUser; } }

        internal void Authenticate(Action<bool> callback) { mClient.Authenticate(callback); }
        internal bool IsAuthenticated() { return mClient.IsAuthenticated(); }
        internal string GetUserId() { return mClient.GetUserId(); }
        internal string GetUserDisplayName() { return mClient.GetUserDisplayName(); }
        public void SignOut() { mClient.SignOut(); }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!IsAuthenticated())
            {
                Log("ReportProgress " + achievementID + ": not signed in");
                if (callback != null) callback(false);
                return;
            }
            mClient.ReportProgress(achievementID, progress, callback);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            if (!IsAuthenticated())
            {
                Log("LoadAchievements: not signed in");
                if (callback != null) callback(new IAchievement[0]);
                return;
            }
            mClient.LoadAchievements(callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!IsAuthenticated())
            {
                Log("ReportScore " + board + ": not signed in");
                if (callback != null) callback(false);
                return;
            }
            mClient.SubmitScore(board, score, callback);
        }

        public void ShowAchievementsUI()
        {
            if (!IsAuthenticated()) { Log("ShowAchievementsUI: not signed in"); return; }
            mClient.ShowAchievementsUI();
        }

        /// <summary>Names the leaderboard the leaderboard UI opens on; that UI is not here.</summary>
        public void SetDefaultLeaderboardForUI(string lbid)
        {
            // The id is only logged, never stored; the plugin's platform keeps it as the board its
            // leaderboard UI opens on.
            Log("default leaderboard for UI: " + lbid);
        }
    }

    /// <summary>The local player as UnityEngine.Social sees it, answered by PlayGamesPlatform.</summary>
    public class PlayGamesLocalUser : ILocalUser
    {
        readonly PlayGamesPlatform mPlatform;

        internal PlayGamesLocalUser(PlayGamesPlatform plaf) { mPlatform = plaf; }

        public void Authenticate(Action<bool> callback) { mPlatform.Authenticate(callback); }
        public bool authenticated { get { return mPlatform.IsAuthenticated(); } }
        public string id { get { return mPlatform.GetUserId(); } }
        public string userName { get { return mPlatform.GetUserDisplayName(); } }
    }
}
