/*
 * Lists the player's Facebook friends who are also game users and lets one be selected.
 * CallFBGameUser sends a list of Facebook ids to the server. ResultFBUserList turns the reply into
 * HeroInfo entries, and RefreshFBList rebuilds the grid with one FBFriendSlot per entry through
 * AddSlot. Slots report taps to OnSelectedSlot, which keeps a single highlighted slot and shows
 * its friend in main.infoBox. Separately, GetInvateCode fetches a code into _invateCode, and
 * AppRequest puts that code into the Facebook request message.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using Facebook;

namespace ETM_FRIEND
{
	public class FBFriend : MonoBehaviour
	{
		public Friend main;
		public UIGrid grid;
		public UITargetTo centerOn;
		public UILabel facebookStateLabel;
		public UILabel facebookButtonLabel;
		public GameObject FBList;
		
		private string gameTitle = "Eternal Crusade";
		private string message = "最強策略手機遊戲！卡牌、轉珠靠邊閃，精實好玩內容！和我一起建立超強傭兵團，挑戰謀略極限！";
		public GameObject prefabSlot;
		private List<FBFriendSlot> _slots;	
		/// <summary>
		/// Stays null until ResultMyCode gets status 200, and in that case AppRequest puts an empty
		/// string in place of the code.
		/// </summary>
		private string _invateCode;

		private List<HeroInfo> _FBFriendList;
		private FBFriendSlot _currentSlot;
		
		public static int SortByName(FBFriendSlot a, FBFriendSlot b)
		{
			return string.Compare(a.name, b.name);
		}
		
		public List<FBFriendSlot> slots
		{
			get {
				return _slots;
			}
			set {
				_slots = value;
			}
		}
		
		void Start()
		{
		}
		
		public void GetInvateCode()
		{
			JsonWriter json = NetUtil.GetDefaultJsonWriter(380);
			json.WriteObjectEnd();
			ScreenLock.Instance.Lock();
			// The screen stays locked until ResultMyCode runs, and the handler is referenced by
			// its name string, so renaming it breaks the callback.
			Connector.Instance.Query(json.ToString(), gameObject, "ResultMyCode", "ShowMessageRetryIgnore", true);
		}
		
		void ResultMyCode(Result res)
		{
			ScreenLock.Instance.UnLock();
			
			int status = (int)res.output["status"];
			
			if( status == 200)
			{
				_invateCode = (string)res.output["data"]["recommand_code"];
				Debug.Log("invateCode >>" + _invateCode);
			}
		}
		private void AppRequest()
		{
			// The lock is taken before the login check, so both paths must release it: the else
			// branch does so directly, and the logged-in path does so in CallBackRequest.
			ScreenLock.Instance.Lock();
			if( FB.IsLoggedIn )
			{
				string multifriend = string.Empty;
				if(_invateCode != null)
					multifriend = DataString.Get("FB_REQUEST_MSG" , "<>CODE<>" , _invateCode);
				else
					multifriend = DataString.Get("FB_REQUEST_MSG" , "<>CODE<>" , string.Empty);

				FB.AppRequest(multifriend,
				              null,
				              string.Empty,
				              null,
				              null, 
				              null, 
				              DataString.Get("GAME_TITLE"),  
				              CallBackRequest);
			}
			else
			{
				ScreenLock.Instance.UnLock();
				Popup.Show( DataString.Get("FACEBOOK_NEED_LOGIN") );
			}
		}
		
		private void CallBackRequest(FBResult res)
		{
			ScreenLock.Instance.UnLock();
			if(  res.Error != null )
			{
				Popup.Show( DataString.Get("FACEBOOK_FAIL_DATA") );
				return;
			}
		}

		
		public void SortFB()
		{
			if (_slots != null) {
				_slots.Sort (new Comparison<FBFriendSlot> (SortByName));
				grid.repositionNow = true;
			}
		}
		
		private void RefreshFBList()
		{
			FBList.gameObject.SetActive(true);
			// Destroy only takes effect at the end of the frame, so DetachChildren removes the old
			// slots from the grid at once and keeps them out of the reposition below.
			foreach( Transform child in grid.transform )
			{
				Destroy(child.gameObject);
			}
			grid.transform.DetachChildren();
			_slots = new List<FBFriendSlot>();
			
			foreach(HeroInfo friend in _FBFriendList)
			{
				FBFriendSlot slot = AddSlot(friend);
				_slots.Add(slot);
			}
			// The info box shows the first friend in server order, before sorting, and this
			// indexing relies on the caller having checked that the list is not empty.
			main.infoBox.SetData( _slots[ 0 ].friend );

			_slots.Sort (new Comparison<FBFriendSlot>(SortByName));
			grid.repositionNow = true;
			main.nowFaceBook = true;
			main.friendBtn.spriteName = "friend_btn_facebookfriends";


		}
		private FBFriendSlot AddSlot( HeroInfo friend )
		{
			GameObject obj = Instantiate(prefabSlot) as GameObject;
			// Assigning parent keeps the world transform, so scale and position are reset to fit
			// the grid's local space.
			obj.transform.parent = grid.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			
			FBFriendSlot slot = obj.GetComponent<FBFriendSlot>();
			slot.main = this;
			slot.SetData( friend );
			
			return slot;
		}
		
        /// <summary>
		/// FB Friend Logic
		/// </summary>
		private void CheckFBLogin()
		{
			if (main == null)
			{
				Debug.Log("if (main == null)");
			}
			
			if (main.btnFriendType == null)
			{
				Debug.Log("if (main.btnFriendType == null)");
			}
			
			main.btnFriendType.spriteName = "friend_btn_facebookfriends";
			main.noFriendMent.gameObject.SetActive(false);
			main.grid.gameObject.SetActive(false);

			if( FB.IsLoggedIn == false )
			{
				main.fbConnect.SetActive(true);
				main.grid.gameObject.SetActive(false);
			}
			else
			{
				FBInit();
			}
		}
		
		private void FBInit()
		{
			FaceBookHelper.Instance.SetFBFriend(this);
			FaceBookHelper.Instance.FBInit( FaceBookHelper.Type.FRIENDS );


		}
		
		public void CallFBGameUser( List<string> ids)
		{
			JsonWriter json = NetUtil.GetDefaultJsonWriter(5005);
			json.WritePropertyName( "facebook" );
			json.WriteArrayStart();
			foreach (string id in ids)
			{
				json.Write(id);
			}
			json.WriteArrayEnd();
			json.WriteObjectEnd();
			Connector.Instance.Query(json.ToString(), gameObject, "ResultFBUserList", "ShowMessageRetryIgnore", true);
		}
		
		private void ResultFBUserList( Result res )
		{
			// Releases all screen locks, though CallFBGameUser itself takes none.
			ScreenLock.Instance.UnLockAll();

			int status = (int)res.output["status"];
			
			if( status != 200 )
			{
				if( NetErrorManager.CheckCommonError( status ) )
					return;
				Popup.Show( DataString.Get("NET_ERROR") + " ResultFBUserList  " + status);
				return;
			}
			
			_FBFriendList = new List<HeroInfo>();
			HeroUtil.MakeFBFriend(res, _FBFriendList);

			main.friendBtn.spriteName = "friend_btn_facebookfriends";

			// On a non-empty list the info box is cleared, the Facebook list is shown and the
			// other views are hidden, and RefreshFBList then fills the info box again. On an empty
			// list the work passes to main.NoFBFriend.
			if( _FBFriendList != null && _FBFriendList.Count > 0 )
			{
				main.infoBox.SetData( null );

				FBList.SetActive(true);

				main.noFriendMent.gameObject.SetActive(false);
				main.fbConnect.SetActive(false);
				RefreshFBList();
				main.grid.gameObject.SetActive(false);
			}
			else
			{
				main.NoFBFriend();
			}
		}

		public void OnSelectedSlot( FBFriendSlot slot )
		{		
			// Tapping the slot that is already selected does nothing, and passing null deselects
			// the current slot and clears the info box. For example, with A selected and B tapped,
			// A loses its highlight and B's friend fills the box.
			if( _currentSlot == slot )
			{
				return;
			}
			
			if( _currentSlot != null )
			{
				_currentSlot.SetSelected( false );
			}
			
			_currentSlot = slot;
			
			if( _currentSlot != null )
			{
				_currentSlot.SetSelected( true );
			
				main.infoBox.SetData( _currentSlot.friend );
			}
			else
			{
				main.infoBox.SetData( null );
			}
		}
	}
		
}
