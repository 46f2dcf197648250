/*
 * Keeps one persistent holder for social-friend data: two string-keyed SocialFriend dictionaries
 * and a list of invited friend keys. Instance returns an existing scene object when one is found,
 * or creates one.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SocialFriendHelper : MonoBehaviour
{
	private const string OBJECT_NAME = "SocialFriendHelper";

	private static SocialFriendHelper instance;
	public static SocialFriendHelper Instance
	{
		get
		{
			if(instance == null)
			{
				// A new GameObject is created only when no scene object exists, and only that new
				// object is marked to survive scene loads.
				instance = FindObjectOfType < SocialFriendHelper > () as SocialFriendHelper;
				if (instance == null)
				{
					var go = new GameObject (OBJECT_NAME);
					instance = go.AddComponent (typeof(SocialFriendHelper)) as SocialFriendHelper;
					
					DontDestroyOnLoad (instance);
				}
			} 
			
			return instance;
		}
	}


	public Dictionary < string, SocialFriend > socialFriends = new Dictionary<string, SocialFriend>();
    
    public Dictionary < string, SocialFriend > socialGameFriends = new Dictionary<string, SocialFriend>();
    

	public List<string> invitedFriends = new List<string>();

}
