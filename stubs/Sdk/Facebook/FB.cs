// Stand-in for the Facebook SDK for Unity (FB, FBResult, Facebook.HttpMethod and the callback delegates).
// No Facebook service is here: Init completes, but no user is ever logged in. Login finishes with the
// player not logged in; API and AppRequest answer with an error. Callbacks come on a following frame.
using Sdk;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }

    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate(FBResult result);
}

/// <summary>The answer handed to a Facebook callback: the response text, or the error.</summary>
public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }
}

public sealed class FB
{
    const string NotLoggedIn = "Not logged in";

    /// <summary>No Facebook account is signed in on this device.</summary>
    public static bool IsLoggedIn { get { return false; } }

    /// <summary>Empty while no user is logged in.</summary>
    public static string UserId { get { return string.Empty; } }

    public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null)
    {
        Debug.Log("FB.Init");
        if (onInitComplete != null) SdkCallbacks.Later(() => onInitComplete());
    }

    /// <summary>The login ends without a logged-in user, as when the player does not sign in.</summary>
    public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
    {
        Debug.Log("FB.Login " + scope + ": no Facebook account on this device");
        if (callback != null) SdkCallbacks.Later(() => callback(new FBResult(string.Empty)));
    }

    public static void Logout()
    {
        Debug.Log("FB.Logout");
    }

    public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null)
    {
        Debug.Log("FB.API " + method + " " + query + ": " + NotLoggedIn);
        if (callback != null) SdkCallbacks.Later(() => callback(new FBResult(null, NotLoggedIn)));
    }

    public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", Facebook.FacebookDelegate callback = null)
    {
        Debug.Log("FB.AppRequest: " + NotLoggedIn);
        if (callback != null) SdkCallbacks.Later(() => callback(new FBResult(null, NotLoggedIn)));
    }
}
