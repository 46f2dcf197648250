/*
 * One row in a scrolling quest list, showing a regular achievement, a daily quest or a daily star
 * reward. Each SetData variant fills the labels, icons, progress bar and receive button from its
 * source and records _type, which OnClickRecieve uses to choose a server request. Each request
 * locks the screen. The handler named in the query unlocks it, updates GameInfo or quest state,
 * then redraws the slot or calls back into main. LateUpdate hides the row's children while its
 * collider is outside the parent panel's clip range, and shows them again when it scrolls back in.
 */
using UnityEngine;
using System.Collections;

namespace VELTATO
{
	public class QuestSlot : MonoBehaviour
	{
		/// <summary>
		/// Chooses the branch in OnClickRecieve and decides whether MakeCompleteVisual and
		/// OnClickItem use the progress and item data; fields start as _NORMAL.
		/// </summary>
		public enum Type
		{
			_NORMAL = 0 ,
			_DAILY_STAR = 1 ,
			_DAILY_QUEST = 2
		}
		
		/// <summary>
		/// Fetched in Awake; the marks and child widgets are switched on and off through it.
		/// </summary>
		UIDragPanelContents _dragPanelContents;
		
		public UISprite		icon;
		public UISprite		clearMark;
		public GameObject	clearMark2;
		public UILabel		txtName;
		public UILabel		txtDesc;
		public UISlider	gagePer;
		public UILabel		txtPer;
		public UISprite		itemIcon;
		public UILabel		itemEa;
		public UISprite	btnRecieve;
		public UISprite	bg;

		[HideInInspector]
		public Quest main;
		
		[HideInInspector]
		public Type _type = Type._NORMAL;
		
		/// <summary>
		/// Set only by the achievement SetData and cleared after a successful claim. The _NORMAL
		/// branch of OnClickRecieve sends nothing while it is false.
		/// </summary>
		bool 				_isCanComplete;
		DataFormAchieve 		_data;
		DailyQuestProtocal		_dailyQuest;
		
		Transform uiPanelTransform;
		UIPanel uiPanel;

		Collider cachedCollider;
		
		public bool isCanComplete{
			get {return _isCanComplete;}
		}
		public DataFormAchieve data{
			get { return _data;}
		}
		
		public DailyQuestProtocal dailyQuest{
			get { return _dailyQuest;}
		}
		
		void Awake(){
			_dragPanelContents	= UIDragPanelContents.GetUIDragPanelContents(gameObject);
		}
		
		/// <summary>
		/// Storing null returns early and leaves the widgets as they were. A completed achievement
		/// gets the clear look. Otherwise the bar shows cpltCnt/needCnt, with cpltCnt raised to
		/// needCnt when the achievement can be claimed. For example, 3 of 5 gives 0.6 and "3/5".
		/// </summary>
		public void SetData( DataFormAchieve data , AchieveManager mgr )
		{
			_data	= data;
			if(_data == null){
				return;
			}
			
			FaceLoader.Instance.SetAchieve(icon);
			
			txtName.text		= DataString.Get(data.name);
			txtDesc.text		= DataString.Get(data.desc);
			icon.spriteName = data.icon;
			
			
			FaceLoader.Instance.SetIcon(itemIcon, GameData.Instance.mItems.Get(data.itemInfoNo).icon );
			itemIcon.spriteName	= GameData.Instance.mItems.Get(data.itemInfoNo).icon;
			itemIcon.MakePixelPerfect();
			itemEa.text			= data.itemCnt.ToString();
			
			int needCnt		= DataAchieve.GetNeedCnt( _data);
			
			
			
			if(_data.isComplete == true){
				MakeCompleteVisual();
				
			}else{
				
				_dragPanelContents.SetActive(clearMark2, false );
				
				_isCanComplete = DataAchieve.IsCanComplete( _data , mgr );
				
				int cpltCnt = 0;
				if(_isCanComplete == true){
					btnRecieve.spriteName	= "btn_accept_up";
					
					clearMark.spriteName = "new_label";
					_dragPanelContents.SetActive(clearMark, true );
					
					cpltCnt		= needCnt;
					bg.color = new Color(0.7f,1f,0.4f);
				}else{
					btnRecieve.spriteName	= "btn_accept_dis";
					
					// eventType 1 shows an event label even while the achievement cannot be
					// claimed.
					if( data.eventType == 1 ){
						_dragPanelContents.SetActive(clearMark, true );
						clearMark.spriteName = "event_label";
					}else{
						_dragPanelContents.SetActive(clearMark, false );
					}
					
					cpltCnt		= DataAchieve.GetCompleteCnt( _data , mgr );
					bg.color = Color.white;
				}
				
				
				float per		= (float) cpltCnt / (float) needCnt;
				gagePer.sliderValue		= per;
				txtPer.text		= cpltCnt + "/" + needCnt;
			}
			
			
		}
		
		/// <summary>
		/// Looks up the achievement row by the quest's info number and takes its name and
		/// description text directly, not through DataString. Progress comes from the quest's own
		/// count. Once the reward is taken, isComplete is set on the looked-up data and the button
		/// is set back to btn_accept_up after MakeCompleteVisual disabled it.
		/// </summary>
		public void SetData( DailyQuestProtocal questData )
		{
			
			_dailyQuest = questData;
			
			Debug.Log("_dailyQuest >>" + questData.ToString());
			
			DataFormAchieve data = GameData.Instance.mAchieve.Get(questData.GetInfoNo());
			
			
			
			FaceLoader.Instance.SetAchieve(icon);
			FaceLoader.Instance.SetIcon(itemIcon, GameData.Instance.mItems.Get(data.itemInfoNo).icon );
			
			_data	= data;
			_type	= Type._DAILY_QUEST;
			txtName.text		= data.name;
			txtDesc.text		= data.desc;
			icon.spriteName = data.icon;
			
			itemIcon.spriteName= GameData.Instance.mItems.Get(data.itemInfoNo).icon;
			itemIcon.MakePixelPerfect();
			itemEa.text			= data.itemCnt.ToString();
			
			
			int needCnt		= data.needCnt;
			int cpltCnt = questData.GetCount();
			Debug.Log(data.name + " [needCnt] >>" + needCnt + " [cmptCnt] >>" + cpltCnt);
			
			if(_dailyQuest.IsRecieveReward()){
				_data.isComplete = true;
				MakeCompleteVisual();
				btnRecieve.spriteName	= "btn_accept_up";
			}else{
				_dragPanelContents.SetActive(clearMark2, false );
				
				if(!questData.IsRecieveReward() && questData.IsComplete()){
					btnRecieve.spriteName	= "btn_accept_up";
					_dragPanelContents.SetActive(clearMark, true );
					
					cpltCnt		= needCnt;
					bg.color = new Color(0.7f,1f,0.4f);
				}else{
					// An unfinished daily quest shows a reset button; clicking it leads to
					// ShowDailyQuestResetMoney outside the colosseum scene.
					btnRecieve.spriteName	= "btn_reset_up";
					
					if( data.eventType == 1 ){
						_dragPanelContents.SetActive(clearMark, true );
					}else{
						_dragPanelContents.SetActive(clearMark, false );
					}
					
					bg.color = Color.white;
				}
				
				
				float per		= (float) cpltCnt / (float) needCnt;
				gagePer.sliderValue		= per;
				txtPer.text		= cpltCnt + "/" + needCnt;
			}
		}
		
		
		/// <summary>
		/// Shows both clear marks and disables the button. For all types except daily star, it also
		/// fills the bar to needCnt/needCnt. Callers may change the button or hide marks
		/// afterwards, as the daily quest and daily star paths do.
		/// </summary>
		void MakeCompleteVisual(){
			
			_dragPanelContents.SetActive(clearMark2, true );
			bg.color = Color.white;
			
			_dragPanelContents.SetActive(clearMark, true );
			clearMark.spriteName = "clear_label";
			btnRecieve.spriteName	= "btn_accept_dis";
			
			if( _type != Type._DAILY_STAR){
				int needCnt		= DataAchieve.GetNeedCnt( _data );
				gagePer.sliderValue		= 1.0f;
				txtPer.text		= needCnt + "/" + needCnt;
			}
		}
		
		
		/// <summary>
		/// Daily quest: nothing happens once rewarded. A finished quest is claimed; an unfinished
		/// one only shows a message in the colosseum scene and offers a paid reset elsewhere. Daily
		/// star always sends its request. Normal checks both flags locally before sending command
		/// 8020.
		/// </summary>
		public void OnClickRecieve( GameObject go){
			Debug.Log("OnClickRecieve _type >> " + _type);
			if(_type == Type._DAILY_QUEST)
			{
				
				if(!_dailyQuest.IsRecieveReward()){
					if(_dailyQuest.IsComplete()){
						DailyQuestComplete();
					}else{
						
						if(SceneLoader.scene == "colosseum"){
							Popup.Show(DataString.Get("ACHIEVE_NO_CMPT"));
						}else{
							ShowDailyQuestResetMoney();
						}
						
						
					}					
				}
				
			}else if(_type == Type._DAILY_STAR)
			{
				DailyStarRecieve();
				
			}else{
				if( _data.isComplete == true){
					Popup.Show(DataString.Get("ACHIEVE_ALREADY_DONE"));
					return;
				}
				
				if(_isCanComplete == false){
					Popup.Show(DataString.Get("ACHIEVE_NO_CMPT"));
					return;
				}
				
				// GetDefaultJsonWriter is given the command number and leaves the object open, so
				// only the achievement number and WriteObjectEnd are added here.
				LitJson.JsonWriter jw			= NetUtil.GetDefaultJsonWriter(8020);
				jw.WritePropertyName("achieve_info_no");
				jw.Write(_data.infoNo);
				jw.WriteObjectEnd();
				
				
				ScreenLock.Instance.Lock();
				// The reply is delivered by method name to ResultComplete on this object; the last
				// name is the failure handler.
				Connector.Instance.Query(jw.ToString(), gameObject, "ResultComplete", "ShowMessageRetryIgnore", true ); 
			}
		}
		
		/// <summary>
		/// Unlocks first, so error paths also free the screen. A non-200 status goes to the common
		/// error check, then to a generic message. On success the slot is marked claimed. If data
		/// holds an item, it is added to the user's items and main.CompleteRecieve runs on the
		/// popup's OK; otherwise it runs at once.
		/// </summary>
		void ResultComplete(Result res)
		{
			ScreenLock.Instance.UnLock();
			
			int status		= (int)res.output["status"];
			
			if(status != 200){
				
				if(NetErrorManager.CheckCommonError(status) == true){
					return;
				}
				
				Popup.Show( DataString.Get("NET_ERROR") + " ResultComplete  " + status.ToString() );
				return;
			}
			
			_isCanComplete		= false;
			_data.isComplete	= true;
			
			Debug.Log("ResultComplete >>");
			
			if( ((System.Collections.IDictionary)res.output["data"]).Contains("item") )
			{
				int userItemNo 	= (int)res.output["data"]["item"]["item_no"];
				int infoNo		= (int)res.output["data"]["item"]["item_info_no"];
				int addCnt		= (int)res.output["data"]["item"]["add_cnt"];
				
				ItemInfo ii		= new ItemInfo(userItemNo, infoNo);
				ii.mCount		= addCnt;
				
				GameInfo.Instance.mUserInfo.AddItem(ii);
				
				string msg		= DataString.Get("RECIVE_ITEM", "<>ITEM<>", ii.mForm.name, "<>EA<>", addCnt );
				
				Popup.ShowItem( msg, ii.mForm.icon ).clickOk	= main.CompleteRecieve;
				
			}else{
				
				// 얻은 아이템이 없음
				main.CompleteRecieve();
			}
			
			MakeCompleteVisual();
		}
		
		
		
		/// <summary>
		/// A daily star slot holds a blank DataFormAchieve with no real item, so the item popup is
		/// shown only for the other types.
		/// </summary>
		void OnClickItem(GameObject go)
		{
			if(_type != Type._DAILY_STAR){
				PopupItemInfo.Show( GameData.Instance.mItems.Get(_data.itemInfoNo) ).clickOk	= ReflashList;
			}
			
		}
		
		
		
		void ReflashList() {
			
		}
		
		
		
		/// <summary>
		/// The UIPanel is looked for on the parent, then on the grandparent; LateUpdate needs it
		/// and the cached collider.
		/// </summary>
		void Start()
		{
			
			uiPanel = transform.parent.GetComponent<UIPanel>();
			if (uiPanel == null)
				uiPanel = transform.parent.parent.GetComponent<UIPanel>();
			
			uiPanelTransform = uiPanel.transform;
			cachedCollider = collider;
		}
		
		/// <summary>
		/// Converts the collider's world bounds into panel space and compares only y with the clip
		/// band, centred at clipRange.y with height clipRange.w. For example, y 0 and w 400 give
		/// -200..200, so a row spanning 210..290 is hidden. txtName's active state stands for the
		/// current state, so toggling happens only on change.
		/// </summary>
		void LateUpdate()
		{
			Bounds bounds = cachedCollider.bounds;
			Vector3 min = uiPanelTransform.InverseTransformPoint(bounds.min);
			Vector3 max = uiPanelTransform.InverseTransformPoint(bounds.max);
			
			float minBottom = uiPanel.clipRange.y - uiPanel.clipRange.w * 0.5f;
			float maxTop = minBottom + uiPanel.clipRange.w;
			
			if (minBottom < max.y && maxTop > min.y)
			{
				if (!txtName.gameObject.activeSelf)
					SetChildrenActive(true);
			}
			else if (txtName.gameObject.activeSelf)
			{
				SetChildrenActive(false);
			}
		}
		
		/// <summary>
		/// clearMark, clearMark2 and bg are not toggled, so they keep their state while the row is
		/// scrolled out.
		/// </summary>
		void SetChildrenActive(bool active)
		{
			gagePer.gameObject.SetActive(active);
			_dragPanelContents.SetActive(icon, active);
			_dragPanelContents.SetActive(txtName, active);
			_dragPanelContents.SetActive(txtDesc, active);
			_dragPanelContents.SetActive(txtPer, active);
			_dragPanelContents.SetActive(itemIcon, active);
			_dragPanelContents.SetActive(itemEa, active);
			_dragPanelContents.SetActive(btnRecieve, active);
		}
		
		
/////////////////////////////////////////////////////////////////////////////////
//
//	매일별 보상( 출석부 )
//	
/////////////////////////////////////////////////////////////////////////////////
		
		
		public void SetDailyStar(int dayCount, int dayMax, bool isReceive, int receviePiece, AchieveManager mgr)
		{
			
			// A blank DataFormAchieve gives MakeCompleteVisual and OnClickRecieve data to read.
			// The icon changes only for receviePiece 20, 27 or 50. The bar is dayCount/dayMax, so
			// 12 of 30 gives 0.4 and "12/30".
			_data = new DataFormAchieve();
			_type = Type._DAILY_STAR;
			txtName.text		= DataString.Get("MONTHLY_CARD_QUEST_NAME");
			txtDesc.text		= DataString.Get("MONTHLY_CARD_QUEST_DESC");
			
			
			FaceLoader.Instance.SetAchieve(icon);
			FaceLoader.Instance.SetIcon(itemIcon, "icon_item_n051");
			
			if(receviePiece == 20){
				icon.spriteName = "icon_item_Ze012";
			}else if(receviePiece == 27){
				icon.spriteName = "icon_item_Ze013";
			}else if(receviePiece == 50){
				icon.spriteName = "icon_item_Ze014";
			}
			
			icon.MakePixelPerfect();
				
			itemIcon.spriteName= "icon_item_n051";
			itemIcon.MakePixelPerfect();
			btnRecieve.spriteName	= "btn_accept_up";
			gagePer.sliderValue		= (float)dayCount / (float)dayMax;
			txtPer.text		= dayCount + "/" + dayMax;
			
			_dragPanelContents.SetActive(clearMark2, false );
			
			// With no days counted, the amount shows as "-".
			if( dayCount > 0 ){
				itemEa.text			= receviePiece.ToString();
			}else{
				itemEa.text			= "-";
			}
			
			_data.isComplete		= isReceive;
			
			if(isReceive == true){
				
				MakeCompleteVisual();
			}
			
			// Hides both clear marks last, undoing what MakeCompleteVisual showed, so a received
			// slot shows only the disabled button.
			_dragPanelContents.SetActive(clearMark, false );
			_dragPanelContents.SetActive(clearMark2, false );
		}
		
		/// <summary>
		/// Builds command 100060 by hand from the user fields and the instalment number stored by
		/// the last daily star check; the reply goes to ResultDailyStarRecieve.
		/// </summary>
		void DailyStarRecieve()
		{
			UserInfo ui = GameInfo.Instance.mUserInfo;
			
			LitJson.JsonWriter jw =	new LitJson.JsonWriter();
			jw.WriteObjectStart();
			
			jw.WritePropertyName("cmd");
			jw.Write(100060);
			
			jw.WritePropertyName("kakao_id");
			jw.Write(ui.mKakaoId);
			
			jw.WritePropertyName("user_no");
			jw.Write(ui.mUserNo);
			
			jw.WritePropertyName("session");
			jw.Write(ui.mSession);
			
			jw.WritePropertyName("payment_in_instalment_no");
			jw.Write(GameInfo.Instance.mUserInfo._dailyStarCheck.payment_in_instalment_no);
			
			jw.WriteObjectEnd();
			
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jw.ToString(),gameObject, "ResultDailyStarRecieve" , "ShowMessageRetryDestroy",true);
		}
		
		
		/// <summary>
		/// On success, stores the returned star count and sends a fresh check request; on failure
		/// it only logs, with the screen already unlocked.
		/// </summary>
		void ResultDailyStarRecieve(Result res)
		{
			Debug.Log("ResultDailyStarRecieve >>" + res.data.ToString());
			ScreenLock.Instance.UnLock();
			int status		= (int)res.output["status"];
			
			if( status ==  200 )
			{
				Debug.Log("Success");
				GameInfo.Instance.mUserInfo.mStar	= (int)res.output["data"]["star"];
				
				DailyStarCheck();
				
			}else{
				Debug.Log("Fail");
			}
			
		}
		
		
		/// <summary>
		/// Command 100050 with only the user fields; ResultDailyStarCheck stores the reply.
		/// </summary>
		void DailyStarCheck(){
			
			UserInfo ui = GameInfo.Instance.mUserInfo;
			
			LitJson.JsonWriter jw =	new LitJson.JsonWriter();
			jw.WriteObjectStart();
			
			jw.WritePropertyName("cmd");
			jw.Write(100050);
			
			jw.WritePropertyName("kakao_id");
			jw.Write(ui.mKakaoId);
			
			jw.WritePropertyName("user_no");
			jw.Write(ui.mUserNo);
			
			jw.WritePropertyName("session");
			jw.Write(ui.mSession);
			
			jw.WriteObjectEnd();
			
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jw.ToString(),gameObject, "ResultDailyStarCheck" , "ShowMessageRetryDestroy",true);
		}
		
		
		/// <summary>
		/// Replaces the stored check data even on a non-200 status, in which case the new
		/// DailyStarCheck keeps its defaults. All values are stored as strings. Then main either
		/// removes the daily star slot when IsBuy is false or calls ChangeMode(null).
		/// </summary>
		void ResultDailyStarCheck(Result res)
		{
			ScreenLock.Instance.UnLock();
			Debug.Log("ResultDailyStarCheck >>" + res.data.ToString());
			int status		= (int)res.output["status"];
			
			UserInfo.DailyStarCheck dsc = new UserInfo.DailyStarCheck();
			
			if( status ==  200 )
			{
				dsc.payment_in_instalment_no	= res.output["data"]["payment_in_instalment_no"].ToString();
				dsc.payment_star				= res.output["data"]["payment_star"].ToString();
				dsc.rest_star					= res.output["data"]["rest_star"].ToString();
				dsc.day_count					= res.output["data"]["day_count"].ToString();
				dsc.rest_day					= res.output["data"]["rest_day"].ToString();
				dsc.isreceive					= res.output["data"]["isreceive"].ToString();
				
			}
			
			GameInfo.Instance.mUserInfo._dailyStarCheck		= dsc;
			Debug.Log("ResultDailyStarCheck end");
			
			
			MakeCompleteVisual();
			
			if(GameInfo.Instance.mUserInfo._dailyStarCheck.IsBuy() == false){
				main.RemoveDailyStarSlot();
			}else{
				main.ChangeMode(null);
			}
		}
		
		
/////////////////////////////////////////////////////////////////////////////////
//
//	일일퀘스트
//	
/////////////////////////////////////////////////////////////////////////////////		
		void DailyQuestReset()
		{
			// The price is checked locally against the user's gold before command 9020 is sent;
			// ResultDailyQuestReset then writes the gold the server returns.
			int price = GetDailyQuestResetPrice();
			if(price > GameInfo.Instance.mUserInfo.mGold)
			{
				Popup.Show(DataString.Get("SHOP_NOGOLD2"));
				return;
			}
			
			UserInfo ui = GameInfo.Instance.mUserInfo;
			
			LitJson.JsonWriter jw =	new LitJson.JsonWriter();
			jw.WriteObjectStart();
			
			jw.WritePropertyName("cmd");
			jw.Write(9020);
			
			jw.WritePropertyName("kakao_id");
			jw.Write(ui.mKakaoId);
			
			jw.WritePropertyName("user_no");
			jw.Write(ui.mUserNo);
			
			jw.WritePropertyName("session");
			jw.Write(ui.mSession);
			
			jw.WritePropertyName("daily_quest_info_no");
			jw.Write(_dailyQuest.GetInfoNo());
			
			jw.WriteObjectEnd();
			
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jw.ToString(),gameObject, "ResultDailyQuestReset" , "ShowMessageRetryDestroy",true);
		}
		
		/// <summary>
		/// On success, writes the returned gold and quest fields into the same DailyQuestProtocal
		/// object, redraws through SetData and passes it to DailyQuestManager. On error, the
		/// message key is DAILY_QUEST_RESET_ERROR_ followed by the status.
		/// </summary>
		void ResultDailyQuestReset(Result res)
		{
			ScreenLock.Instance.UnLock();
			
			int status		= (int)res.output["status"];
			Debug.Log("ResultDailyQuestReset >>" + res.data.ToString());
			
			if(status == 200){
				GameInfo.Instance.mUserInfo.mGold
										= (int)res.output["data"]["gold"];
				
				_dailyQuest.SetDataReset(
					(int)res.output["data"]["daily_quest_info_no"],
					(int)res.output["data"]["complete_reward"],
					(int)res.output["data"]["complete"],
					(int)res.output["data"]["daily_quest_cnt"],
					(int)res.output["data"]["reset"]
				);
				
				SetData(_dailyQuest);
				DailyQuestManager.Instance.Add(_dailyQuest);
			}else{
				Popup.Show(DataString.Get("DAILY_QUEST_RESET_ERROR_" + status));
			}
		}
		
		/// <summary>
		/// Command 9010 claims the daily quest reward; the reply goes to ResultDailyQuestComplete.
		/// </summary>
		void DailyQuestComplete()
		{
			Debug.Log("DailyQuestComplete() >>>>");
			
			UserInfo ui = GameInfo.Instance.mUserInfo;
			
			LitJson.JsonWriter jw =	new LitJson.JsonWriter();
			jw.WriteObjectStart();
			
			jw.WritePropertyName("cmd");
			jw.Write(9010);
			
			jw.WritePropertyName("kakao_id");
			jw.Write(ui.mKakaoId);
			
			jw.WritePropertyName("user_no");
			jw.Write(ui.mUserNo);
			
			jw.WritePropertyName("session");
			jw.Write(ui.mSession);
			
			jw.WritePropertyName("daily_quest_info_no");
			jw.Write(_dailyQuest.GetInfoNo());
			
			jw.WriteObjectEnd();
			
			
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jw.ToString(),gameObject, "ResultDailyQuestComplete" , "ShowMessageRetryDestroy",true);
		}
		
		/// <summary>
		/// On success, adds the reward item and marks the quest rewarded, then shows a popup whose
		/// OK calls main.CompleteRecieve. This handler does not redraw the slot.
		/// </summary>
		void ResultDailyQuestComplete(Result res)
		{
			ScreenLock.Instance.UnLock();
			
			int status		= (int)res.output["status"];
			Debug.Log("ResultDailyQuestComplete >>" + res.data.ToString());
			
			if( status == 200 ){
				int userItemNo 	= (int)res.output["data"]["item_no"];
				int infoNo		= (int)res.output["data"]["item_info_no"];
				int addCnt		= (int)res.output["data"]["add_cnt"];
				
				ItemInfo ii		= new ItemInfo(userItemNo, infoNo);
				ii.mCount		= addCnt;
				
				GameInfo.Instance.mUserInfo.AddItem(ii);
				
				// 보상획득.
				_dailyQuest.RecieveReward();
				string msg		= DataString.Get("RECIVE_ITEM", "<>ITEM<>", ii.mForm.name, "<>EA<>", addCnt );
				Popup.ShowItem( msg, ii.mForm.icon ).clickOk	= main.CompleteRecieve;
				
			}else{
				Popup.Show(DataString.Get("DAILY_QUEST_COMPLETE_ERROR_" + status));
			}
		}
		
		
		/// <summary>
		/// The price doubles with each reset already made: 0 gives 1000, 1 gives 2000 and 3 gives
		/// 8000. The branch for 0 matches what the formula would give, and Mathf.Pow works in float
		/// before the cast to int.
		/// </summary>
		int GetDailyQuestResetPrice()
		{
			int resetCount = DailyQuestManager.Instance.GetResetCount();
			Debug.Log("GetDailyQuestResetPrice() >>" + resetCount);
			
			int resultPrice = 1000;
			
			if(resetCount == 0){
				resultPrice = 1000;
			}else{
				
				resultPrice = 1000 * (int)Mathf.Pow(2 , resetCount );
			}
			
			return resultPrice;
		}
		
		/// <summary>
		/// Shows the price in an OK/Cancel popup; only OK calls DailyQuestReset, which checks the
		/// gold again.
		/// </summary>
		void ShowDailyQuestResetMoney()
		{
			int price = GetDailyQuestResetPrice();
			string msg = DataString.Get("DAILY_QUEST_RESET", "<>GOLD<>", price.ToString() );
			Popup.Show(msg, Popup.Type.OKCANCEL ).clickOk  = DailyQuestReset;
		}
	}
}
