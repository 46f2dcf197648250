using System.Collections.Generic;
using ETM_FRIEND;
using Facebook;
using LitJson;
using UnityEngine;

/// <summary>
/// Scene-independent driver of the Facebook SDK for the screens that use it: the options' login
/// and logout (Option.FaceBookCheck) and the friend screen's Facebook friend list
/// (FBFriend.FBInit). The first access finds an existing instance or creates one that survives
/// scene loads, as SocialFriendHelper does.
/// </summary>
public class FaceBookHelper : MonoBehaviour
{
	public enum Type
	{
		LOGIN,
		FRIENDS
	}

	private const string OBJECT_NAME = "FaceBookHelper";

	private static FaceBookHelper instance;

	public static FaceBookHelper Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<FaceBookHelper>() as FaceBookHelper;
				if (instance == null)
				{
					GameObject go = new GameObject(OBJECT_NAME);
					instance = go.AddComponent(typeof(FaceBookHelper)) as FaceBookHelper;
					DontDestroyOnLoad(instance);
				}
			}
			return instance;
		}
	}

	private Type _type;

	private Option _option;

	private FBFriend _fbFriend;

	public void SetOption(Option option)
	{
		_option = option;
	}

	public void SetFBFriend(FBFriend fbFriend)
	{
		_fbFriend = fbFriend;
	}

	/// <summary>
	/// Initialises the SDK (skipped when a user is already logged in, as IntroManager.CallFBInit
	/// does), logs in when nobody is, then does what the type asks: LOGIN reads the user's name
	/// and tells the options, FRIENDS reads the user's friends and hands their ids to the friend
	/// screen.
	/// </summary>
	public void FBInit(Type type)
	{
		_type = type;
		if (FB.IsLoggedIn)
		{
			OnInitComplete();
		}
		else
		{
			FB.Init(OnInitComplete, OnHideUnity);
		}
	}

	/// <summary>Logs out of Facebook; the options then unlink the account on the server (327).</summary>
	public void FBLogOut()
	{
		FB.Logout();
		SocialFriendHelper.Instance.socialFriends.Clear();
		SocialFriendHelper.Instance.socialGameFriends.Clear();
		if (_option != null)
		{
			_option.SendMessage("DisConnectFaceBook", SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnInitComplete()
	{
		if (FB.IsLoggedIn)
		{
			OnLoggedIn();
		}
		else
		{
			FB.Login(_type == Type.FRIENDS ? "email,user_friends" : "email", LoginCallback);
		}
	}

	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}

	private void LoginCallback(FBResult result)
	{
		if (result.Error != null || !FB.IsLoggedIn)
		{
			OnLoginFailed();
			return;
		}
		OnLoggedIn();
	}

	private void OnLoggedIn()
	{
		ScreenLock.Instance.Lock();
		if (_type == Type.LOGIN)
		{
			FB.API("me?fields=name", HttpMethod.GET, MeCallBack);
		}
		else
		{
			FB.API("me/friends?fields=name", HttpMethod.GET, FriendsCallBack);
		}
	}

	private void OnLoginFailed()
	{
		if (_type == Type.LOGIN)
		{
			if (_option != null)
			{
				_option.FBLoginCallBack(false);
			}
		}
		else if (_fbFriend != null)
		{
			_fbFriend.main.NoFBFriend();
		}
	}

	/// <summary>Keeps the Facebook name as the intro's login does (PlayerPrefsString.GetFBName).</summary>
	private void MeCallBack(FBResult res)
	{
		ScreenLock.Instance.UnLock();
		if (res.Error != null)
		{
			OnLoginFailed();
			return;
		}
		JsonData me = JsonMapper.ToObject(res.Text);
		PlayerPrefs.SetString(PlayerPrefsString.GetFBName(), (string)me["name"]);
		PlayerPrefs.Save();
		if (_option != null)
		{
			_option.FBLoginCallBack(true);
		}
	}

	/// <summary>
	/// Keeps every friend in SocialFriendHelper by id and asks the server which of them play
	/// (FBFriend.CallFBGameUser, 5005).
	/// </summary>
	private void FriendsCallBack(FBResult res)
	{
		if (res.Error != null)
		{
			ScreenLock.Instance.UnLock();
			Popup.Show(DataString.Get("FACEBOOK_FAIL_DATA"));
			return;
		}
		JsonData friends = JsonMapper.ToObject(res.Text)["data"];
		List<string> ids = new List<string>();
		Dictionary<string, SocialFriend> socialFriends = SocialFriendHelper.Instance.socialFriends;
		socialFriends.Clear();
		for (int i = 0; i < friends.Count; i++)
		{
			string id = (string)friends[i]["id"];
			ids.Add(id);
			socialFriends[id] = new SocialFriend(id, (string)friends[i]["name"]);
		}
		if (_fbFriend != null)
		{
			// The lock is released by FBFriend.ResultFBUserList (UnLockAll).
			_fbFriend.CallFBGameUser(ids);
		}
		else
		{
			ScreenLock.Instance.UnLock();
		}
	}
}
