/*
 * Shows the achievement list. Start makes sure the friend list is loaded, then fills a grid of
 * AchieveSlot rows from the achievement table and the player's counters, and shows either the
 * in-progress entries or the completed ones. Rewards are claimed in a chain: AllRecive queues the
 * claimable slots, CompleteRecieve asks one slot to claim, and that slot's result calls
 * CompleteRecieve again until the queue is empty, after which the list is rebuilt. For login types
 * 10001 and 10004 it also signs in to the platform social service and opens its achievement view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

using GooglePlayGames;

namespace ETM_ACHIEVE
{
	public class Achieve : SceneManager {
		public GameObject prefabSlot;
		public UIDraggablePanel dragPanel;
		public UISprite topBtn;
		public UIGrid grid;
		public UISprite btnAllRecieve;
		private List<AchieveSlot> slots;

        public GameObject _btnGoogleAchieve;

		private void Start() {
			InitScene();
			
			// The friend list is requested only when it is not cached yet; ResultFriend stores the
			// reply and then builds the list.
			if(GameInfo.Instance.mUserInfo.friends == null)
			{
				Debug.Log("load friend list");
				JsonWriter writer = NetUtil.GetDefaultJsonWriter(5010);
				writer.WriteObjectEnd();
				
				ScreenLock.Instance.Lock();
				Connector.Instance.Query(writer.ToString(), gameObject, "ResultFriend", "ShowMessageRetry", true);
			}
			else
			{
				Debug.Log("skip friend list");
				InitAchieve();
			}

            //google
            UISprite btnGoogleSprite = _btnGoogleAchieve.transform.FindChild("Background").GetComponent<UISprite>();
 
            // Login type 10000 hides the platform button; any other type leaves the button as it
            // was set in the scene.
            if (GameInfo.Instance.mUserInfo.login_type == 10001)
            {
                _btnGoogleAchieve.SetActive(true);  //android
			btnGoogleSprite.spriteName = "icon_pad";
            }
            else if (GameInfo.Instance.mUserInfo.login_type == 10004)
            {
                _btnGoogleAchieve.SetActive(true);  //ios(game center)
			btnGoogleSprite.spriteName = "icon_pad_ios";
            }
			else if(GameInfo.Instance.mUserInfo.login_type == 10000)
			{
				btnGoogleSprite.spriteName = "icon_pad_ios";
				_btnGoogleAchieve.SetActive(false); //other (기업, window(MS))
			}
		}
		
		private void ResultFriend(Result res) {
			ScreenLock.Instance.UnLock();
			int status = (int)res.output["status"];
			if (status != 200) {
				if (NetErrorManager.CheckCommonError(status)) { return; }
				Popup.Show(DataString.Get("NET_ERROR") + " ResultFriend  " + status);
				return;
			}

			HeroUtil.ReadFriend(res);
			InitAchieve();
		}
		
		private void InitAchieve() {
			foreach(Transform item in grid.transform) {
				Destroy(item.gameObject);
			}
			// Destroy takes effect only at the end of the frame, so the children are detached now
			// to keep the grid from counting the old slots.
			grid.transform.DetachChildren();
			slots = new List<AchieveSlot>();
			
			MakeSlots();
			ChatManager.Instance.Init();
		}

        void HandleAchievementsLoaded(UnityEngine.SocialPlatforms.IAchievement[] achievements)
        {
            Debug.Log("* HandleAchievementsLoaded");
            foreach (UnityEngine.SocialPlatforms.IAchievement achievement in achievements)
                Debug.Log("* achievement = " + achievement);
        }
		
		private void MakeSlots() {


			if (GameInfo.Instance.mUserInfo.login_type == 10001 || GameInfo.Instance.mUserInfo.login_type == 10004)
			{
				// Sign-in is tried only when not yet signed in; on success the loaded achievements
				// are only logged.
				if (Authenticated == false)
				{

					UnityEngine.Social.ShowAchievementsUI();  
					PlayGamesPlatform.Activate();
					UnityEngine.Social.localUser.Authenticate((bool success) =>
					{
						if (success)
						{  
							UnityEngine.Social.LoadAchievements(HandleAchievementsLoaded);  
						}
					});
				}
			}

			int prevType = -1;
			
			AchieveManager mAchieveMgr = GameInfo.Instance.mUserInfo.mAchieve;
			
			Dictionary<int, DataFormAchieve> mAchieveList = GameData.Instance.mAchieve.list;
			
			int slotCount = slots.Count;
			int slotIndex = 0;
			// prevType is set only after an entry that is neither complete nor of type 22, 5, 6 or
			// 8, so the entry of that type that comes right after it is skipped; completed entries
			// and those four types each get their own slot.
			foreach(KeyValuePair<int, DataFormAchieve> facheive in mAchieveList) {
				if(prevType == facheive.Value.type) continue;
				
				if(!facheive.Value.IsAchieveType()) continue;
				
				AchieveSlot slot = null;
				// Existing slots are reused in order, and a new one is made only when they run
				// out.
				if(slotCount > slotIndex) {
					slot = slots[slotIndex];
					++slotIndex;
				}
				else {
					GameObject go = Instantiate(prefabSlot) as GameObject;
					slot = go.GetComponent<AchieveSlot>();
					go.transform.parent = grid.transform;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = Vector3.zero;
					slots.Add(slot);
				}
				
				if(slot == null) { return; }
				
				slot.SetData(facheive.Value, mAchieveMgr);
				slot.main = this;

				if(facheive.Value.eventType == (int)EventType.EVENT)
				{
					// The name puts event entries ("a") before the others ("b") and, within each
					// group, higher progress first; for example a gauge of 0.35 on type 7 gives
					// "b065_7".
					slot.name = "a" + ((100 - (int)(slot.gagePer.sliderValue * 100)).ToString("000")) + "_" + slot.data.type;
				}
				else
				{
					slot.name = "b" + ((100 - (int)(slot.gagePer.sliderValue * 100)).ToString("000")) + "_" + slot.data.type;
				}
				
				if(facheive.Value.isComplete||facheive.Value.type == 22||facheive.Value.type == 5||facheive.Value.type == 6||facheive.Value.type == 8) continue;
				
				prevType = facheive.Value.type;
			}
			
			// Slots left over get null data, and ChangeMode then hides them.
			for(; slotIndex < slotCount; ++slotIndex) {
				slots[slotIndex].SetData(null, null);
			}
			
			CheckRecievableList();

                // Flipping the mode here cancels the flip inside ChangeMode, so the current tab
                // stays as it was while slot visibility is refreshed.
                _progressMode = !_progressMode ;
                ChangeMode(null);
		}
		
		public void CompleteRecieve() {
			// Outside claim-all mode, or once the queue is empty, the list is rebuilt from the
			// updated data and the mode ends.
			if(!_isAllReceiveMode || _receiveList.Count == 0) {
				MakeSlots();
				_isAllReceiveMode = false;
				return;
			}
			
			AchieveSlot slot = _receiveList.Dequeue();
			slot.OnClickRecieve(null); // ResultComplete에게 처리 부탁함.
		}
		
		private Queue<AchieveSlot> _receiveList = new Queue<AchieveSlot>();
		private bool _isAllReceiveMode = false;

		private bool _progressMode = true;
		
		private void ChangeMode(GameObject go) {
			_progressMode = !_progressMode ;
			if(_progressMode) {
				topBtn.spriteName = "achievement_btn_progress";
				if(_receiveList.Count == 0) {
					btnAllRecieve.spriteName = "btn_all_accept_dis";
				}
				else {
					btnAllRecieve.spriteName = "btn_all_accept_up";
				}
			}
			else {
				
				btnAllRecieve.spriteName = "btn_all_accept_dis";
				topBtn.spriteName = "achievement_btn_complete";
				
			}
			
			foreach(AchieveSlot slot in slots) {
				// The progress tab shows entries that are not complete; the other tab shows only
				// completed ones.
				if(slot.data == null) slot.gameObject.SetActive(false);
				else slot.gameObject.SetActive(slot.data.isComplete != _progressMode);
			}
			
			grid.Reposition();
			dragPanel.ResetPosition();
		}
		
		private void AllRecive(GameObject go) {
			// Claiming all works only on the progress tab.
			if(!_progressMode) { return; }
			_isAllReceiveMode = true;

			
			if(_receiveList.Count == 0) {
				Popup.Show(DataString.Get("ACHIEVE_NO_HAVE_CMPT"));
				return;
			}
			CompleteRecieve();// ResultComplete에게 처리 부탁함.
			
		}
		
		private void CheckRecievableList() {
			_receiveList.Clear();
			foreach(AchieveSlot slot in slots) {
				if(slot.data != null) {
					// Only slots that have met their goal but are not yet marked complete are
					// queued, in slot order.
					if(!slot.data.isComplete && slot.isCanComplete) {
						_receiveList.Enqueue(slot);
					}
				}
			}
			if(_receiveList.Count == 0) {
				btnAllRecieve.spriteName = "btn_all_accept_dis";
			}
			else {
				btnAllRecieve.spriteName = "btn_all_accept_up";
			}
		}

        public bool Authenticated
        {
            get
            {
                return Social.Active.localUser.authenticated;
            }
        }

        void OnClickShowAchieve()
        {
 
            if (GameInfo.Instance.mUserInfo.login_type == 10001 || GameInfo.Instance.mUserInfo.login_type == 10004)
            {
                Debug.Log("void OnClickShowAchieve()");

				if (Authenticated)
                {
                    Social.ShowAchievementsUI();
                }
                else
                {
                    PlayGamesPlatform.Activate();
                    Social.localUser.Authenticate((bool success) =>
                    {
                        if (success)
                        {
                            Social.ShowAchievementsUI();
                        }
                        else
                        {
                            Debug.LogWarning("Failed to sign in with Google Play Games.");
                        }
                    });
                }
            }
        }

		void Exit()
		{
			StartCoroutine(SceneChanger.LoadLevel(this, "village"));
		}

		void Update( )
		{
			// The scene registers itself on the popup stack every frame, so the back key exits
			// only when it is the top popup and the screen is not locked.
			ScreenLock.PushPopupStack( this );

			if (Input.GetKeyUp(KeyCode.Escape))
			{
				if (ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
				{
					ScreenLock._isBackKeyObject = this;
					ScreenLock._isBackKey = true;

					Exit();
				}
			}
		}

		void OnDisable()
		{
			// Clears the popup stack and the back-key flags when the scene is disabled.
			ScreenLock.PushPopupStack( this );
			ScreenLock.ErasePopupStackAll();

			ScreenLock._isBackKeyObject = null;
			ScreenLock._isBackKey = false;
		}
	}
}
