/*
 * Drives one field button in a world's field list. FieldWorld.SetData assigns main and then calls
 * SetData, which picks the _up or _dis icon from the open check and, for timed field types, shows
 * the join count and countdown. OnGUI keeps that countdown current while its panel is active.
 * Clicks on an open slot go through the onSelectField delegate, and Select and UnSelect swap the
 * icon between _select and _up. The charge button leads through OnClickCashMode to a confirm
 * popup, then OnClickCashModeOK sends the request, and ResultCashMode applies the reply.
 */
using UnityEngine;
using System;

namespace SELSALIX
{
	public class FieldFieldSlot : MonoBehaviour 
	{
		/// <summary>
		/// OnClick invokes this directly, so it must be assigned before the slot is clicked;
		/// FieldWorld.SetData assigns it.
		/// </summary>
		public delegate void OnSelectField(FieldFieldSlot slot);
		
		public UISprite icon;
		public TweenPosition iconTween;
		public UISprite iconLock;
		public GameObject goName;
		public UILabel txtName;
		public GameObject goTimeLimite;

		public UILabel txtJoinLimit;
		public UILabel txtTimeLimit;
		public UISprite chargeBox;
		public GameObject time_charge;

		public OnSelectField onSelectField;
		public Field main;
		
		[HideInInspector]
		public DataFormField data;
		[HideInInspector]
		public bool isOpend = false;

		public void SetData(DataFormField fdata)
		{
			data = fdata;
			iconTween.enabled = false;
			// A null record marks the slot closed and leaves its widgets as they were.
			if (fdata == null) {
				isOpend = false;	
				return;
			}
			
			txtName.text = data.fieldName;
			goName.SetActive( false );

			if (GameInfo.Instance.mUserInfo.mField.IsOpenField(fdata) == true) {
				string selectName = "field_list_icon_" + data.fieldIcon + "_up";
				SetIconSprite(selectName);
				iconLock.gameObject.SetActive( false);
				SetTimeLimit();
				isOpend = true;

				// Charge-button clicks are sent back to this slot's OnClickCashMode by method
				// name.
				UIButtonMessage btnMsg = time_charge.GetComponent<UIButtonMessage>();
				btnMsg.target = gameObject;
				btnMsg.functionName = "OnClickCashMode";

				// cashMode 1 tints the box yellow; any other value sets white, so a repeated
				// SetData clears an earlier tint.
				if (data.cashMode == 1) {
					chargeBox.color = Color.yellow;
				} else {
					chargeBox.color = Color.white;
				}
			} else {
				goTimeLimite.SetActive( false);
				string selectName = "field_list_icon_" + data.fieldIcon + "_dis";
				SetIconSprite(selectName);
				iconLock.gameObject.SetActive( true);
				isOpend = false;
			}
		}

		void OnGUI()
		{
			// OnGUI can run several times per frame; an inactive timer panel means an untimed or
			// closed field, so nothing is recomputed.
			if (goTimeLimite.activeSelf == false) {
				return;
			}
			if (data != null) {
				long remainTime = data.end_dt - GameInfo.Instance.GetCurrentUnixTime();
				// An expired field shows zero rather than a negative time: end_dt 1000 at time
				// 1100 gives -100, clamped to 0.
				if (remainTime < 0) {
					remainTime = 0;
				}
				txtTimeLimit.text = UIUtil.GetTimeStringHHMMSS (remainTime);
			}
		}

		public void SetTimeLimit()
		{
		    // Only these four field types show the join count and timer; ResultCashMode also calls
		    // this to redraw after a charge.
		    if (data.fieldType == FieldTypeConstDefine.FIELD_SPECIAL || 
		        data.fieldType == FieldTypeConstDefine.FIELD_Countable ||
				data.fieldType == FieldTypeConstDefine.FIELD_REST ||
				data.fieldType == FieldTypeConstDefine.FIELD_DEVIL )
			{
				goTimeLimite.SetActive (true);				

				DataField dataFormField = GameData.Instance.mField;
				if (data.maxCount == 0) {
					time_charge.SetActive(false);				
				}						
				// Shows entries left over the maximum: joinCount 2 with maxCount 5 displays 3/5.
				txtJoinLimit.text = (data.maxCount - data.joinCount).ToString () + "/" + data.maxCount.ToString ();
				
				long remainTime = data.end_dt - GameInfo.Instance.GetCurrentUnixTime();
				if (remainTime < 0) {
					remainTime = 0;
				}
				
				txtTimeLimit.text = UIUtil.GetTimeStringHHMMSS (remainTime);
			} else {
				goTimeLimite.SetActive (false);
			}
		}

		void SetIconSprite(string selectName){		
			bool bFindSprite = false;								
			// Tries each replacement atlas in order and keeps the first that holds the name; with
			// no match, icon.atlas stays on the last atlas tried.
			for(int i = 0; i < main.replacementAtlas.Length; i ++)
			{
				icon.atlas = main.replacementAtlas[i];					
				if(CheckAtlasInSprite(icon.atlas, selectName ))
				{				
					icon.spriteName = selectName;
					icon.type = UISprite.Type.Simple;
					icon.MakePixelPerfect();
					bFindSprite = true;
					break;					
				}					
			}
			
			// No match hides the icon object; this method does not turn it back on.
			if(!bFindSprite)
			{
				Debug.LogWarning("contains the icon atlas does not exist");
			    icon.gameObject.SetActive(false);
			}
		}

		bool CheckAtlasInSprite(UIAtlas mAtlas, string mSpriteName){			
	        UIAtlas.Sprite sprite = mAtlas.GetSprite(mSpriteName);
			if(sprite == null)
				return false;			
			return true;			
		}
		
		public void Select()
		{
			string selectName = "field_list_icon_" + data.fieldIcon + "_select";
			SetIconSprite(selectName);
			goName.SetActive( true );	
			
			iconTween.enabled = true;
			Debug.Log ("this ======" + data.fieldName +": " + data.joinCount + "/" + data.maxCount + "field type = " + data.fieldType);
		}
		
		public void UnSelect()
		{	
			string selectName = "field_list_icon_" + data.fieldIcon + "_up";
			SetIconSprite(selectName);
			goName.SetActive( false );
			
			iconTween.enabled = false;
			// Stops and rewinds the movement started in Select.
			iconTween.Reset();
		}

		void OnClick()
		{
			ESoundManager.Instance.Play ("event_7");
			if ( isOpend == false )
			{
				Popup.Show ( DataString.Get( "FIELD_CANT_PREFIELD"));
				return;
			}
			
			onSelectField (this);
		}

		void OnClickCashMode()
		{
			Debug.Log ("void OnClickCashMode() >>" + data.fieldType);
			int star = 0;
			// Picks the star cost that FieldWorld.ResultSpecialFieldData cached for this type;
			// other types, FIELD_REST included, leave star at 0 in the popup text.
			switch ( data.fieldType )
			{
			case FieldTypeConstDefine.FIELD_SPECIAL:				
				star = MetaData.SPECIAL_RECHARGE_SPECIAL;
				break;
			case FieldTypeConstDefine.FIELD_Countable:
				star = MetaData.SPECIAL_RECHARGE_COUNTABLE;
				break;
			case FieldTypeConstDefine.FIELD_DEVIL:
				star = MetaData.SPECIAL_RECHARGE_ZEM;
				break;
			default:
				Debug.Log("OnClickCashMode() Check Cost type");
				break;
			}
			
			
			PopupBase pop = Popup.Show( DataString.Get( "DUNGEON_CHARGE", "<>STAR<>", star ), Popup.Type.OKCANCEL );
			pop.clickOk = OnClickCashModeOK;
		}

		void OnClickCashModeOK()
		{
			UserInfo userInfo = GameInfo.Instance.mUserInfo;
			
			// Built by hand for command 3097 with the user's identifiers, session and this slot's
			// field type.
			LitJson.JsonWriter writer = new LitJson.JsonWriter();
			writer.WriteObjectStart();
			writer.WritePropertyName("cmd"); writer.Write( 3097 );
			writer.WritePropertyName("kakao_id"); writer.Write( userInfo.mKakaoId );
			writer.WritePropertyName("user_no"); writer.Write( userInfo.mUserNo );
			writer.WritePropertyName("session"); writer.Write( userInfo.mSession );
			writer.WritePropertyName("field_type" ); writer.Write( data.fieldType );			
			writer.WriteObjectEnd();

			// The reply reaches ResultCashMode on this gameObject by method name, so renaming that
			// method breaks the callback.
			Connector.Instance.Query( writer.ToString(), gameObject, "ResultCashMode", "ShowMessageRetryDestroy", true ); // true : isSecure
		}

		/// <summary>
		/// On success, every field slot in the current world with this slot's field type gets the
		/// join, max and cash values from the response. Statuses other than 402 to 406 show nothing.
		/// </summary>
		void ResultCashMode(Result res)
		{
			int status = (int)res.output["status"];

			if ( status == LocalServer.SUCCESS ) { // 200, live
				
				GameInfo.Instance.mUserInfo.mStar = (int)(res.output["data"]["star"]);

				// Each updated slot turns yellow whatever cash_mode value came back.
				foreach(FieldFieldSlot slot in main._currentWorld.fields){					
					if (slot.data == null) continue; // a slot the world's fields left unused
					if (slot.data.fieldType != data.fieldType) continue;
					slot.data.joinCount = (int)(res.output["data"]["join_count"]);
					slot.data.maxCount = (int)(res.output["data"]["max_count"]);
					slot.data.cashMode = (int)(res.output["data"]["cash_mode"]);
					slot.SetTimeLimit();
					slot.chargeBox.color = Color.yellow;
					
				}				
				Popup.Show ( DataString.Get("OK_CHARGE"));
			} else {
				String desc = null;
				switch ( status ) {
					case 402: // failed to deduct star
						Popup.Show ( "Error " + status, Popup.Type.OK );
						break;
					case 403: // lack of star
						PopupBase pop = Popup.Show(  DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL );
						// OK on the shortage popup opens the star shop.
						pop.clickOk = PopupCashShop.ShowStar;
						break;
					case 404: // faild in inserting
						Popup.Show ( "Error " + status, Popup.Type.OK );
						break;
					case 405: // invalid field type
						Popup.Show( DataString.Get("DONT_CHARGE"));
						break;
					case 406:
						//max extend count
						Popup.Show( DataString.Get("FIELD_JOIN_EXTEND_FULL"), Popup.Type.OK );
						break;
				}
			}
		}
	}
}
