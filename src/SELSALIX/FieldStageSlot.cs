/*
 * Builds one world page of the field screen. FieldWorld.SetData fills up to six FieldFieldSlot
 * buttons from a FieldWorldData and hides the rest. Choosing a field, whether by click, by number
 * or automatically, marks it selected, switches the music and asks the server for that field's
 * stage records. ResultFieldList writes the returned stars and clear counts into the shared stage
 * table, then fills the FieldStageSlot buttons with a staggered scale-and-fade entrance. A special
 * world first fetches its field list through ResultSpecialFieldData, and each FieldStageSlot
 * forwards clicks on open stages to Field.OnSelectedStage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SELSALIX
{
	public class FieldStageSlot : MonoBehaviour 
	{
		/// <summary>
		/// world is the FieldWorld gameObject that owns the stage; ResultFieldList sets it.
		/// </summary>
		public delegate void OnSelectStage(DataFormStage stageData, GameObject world);

		public UISprite iconNo;
		public UISprite iconSelect;
		public UISprite bg;
		public UISprite[] stars = new UISprite[3];
		public GameObject starGrid;

		public OnSelectStage onSelectStage;

		[HideInInspector]
		public GameObject world;

		private DataFormStage _data;
		public DataFormStage data {
			get { return _data; }
		}

		private bool _isOpend;
		public bool isOpend {
			get { return _isOpend; }
		}

		/// <summary>
		/// idx is the slot's list position and only feeds the number sprite of type 1 stages.
		/// </summary>
		public void SetData(DataFormStage sdata, int idx)
		{
			_data = sdata;
			// A null record returns before any widget changes, so isOpend and the sprites keep
			// their values from the previous call.
			if( _data == null )
				return;

			iconNo.gameObject.SetActive( false);
			if(starGrid!=null)
				starGrid.SetActive (true);


			// A stage is open only when the field progress allows it and the current hero meets
			// needLv; needLv 12 with hero level 10 stays locked.
			if ( GameInfo.Instance.mUserInfo.mField.IsOpenStage( _data ) && sdata.needLv <= GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel)
			{
				// bestStarCnt 0 hides the whole star row; otherwise the first bestStarCnt stars
				// show, so 2 shows stars 0 and 1 and hides star 2.
				if(_data.bestStarCnt <=0) {
					if(starGrid!=null)
						starGrid.SetActive(false);
				}
				else
				{
					for (int s=0; s<stars.Length; s++)
					{
						stars[s].gameObject.SetActive(s < _data.bestStarCnt);
					}
				}

				_isOpend = true;

				// Types 11–15 and 31–35 share five backgrounds in pairs, and only type 1 shows a
				// numbered icon (idx 0 gives field_stage_count1). A type not listed keeps the
				// previous bg sprite.
				switch(_data.type)
				{
				case 1:
					bg.spriteName = "field_stage_bg";
					iconNo.gameObject.SetActive( true);
					iconNo.spriteName = "field_stage_count" + (idx+1);
					iconNo.MakePixelPerfect();
					break;
				case 2:
					bg.spriteName = "field_stage_boss_bg";
					break;
				case 21:
					bg.spriteName = "field_stage_bg";
					break;
				case 3:
					bg.spriteName = "field_stage_secret_bg";
					break;
				case 4:
					bg.spriteName = "field_stage_elite_bg";
					break;
				case 11 :
				case 31 :
					bg.spriteName = "field_stage_beginner_bg";
					break;
				case 12 :
				case 32 :
					bg.spriteName = "field_stage_expert_bg";
					break;
				case 13 :
				case 33 :
					bg.spriteName = "field_stage_master_bg";
					break;
				case 14 :
				case 34 :
					bg.spriteName = "field_stage_champion_bg";
					break;
				case 15 :
				case 35 :
					bg.spriteName = "field_stage_extreme_bg";
					break;
				}
			}
			else
			{
				// A locked stage hides every star, and also hides the row when it has no best
				// stars.
				for( int s=0; s<stars.Length; s++)
				{
					stars[s].gameObject.SetActive(false);
				}
				if(_data.bestStarCnt <=0 && starGrid!=null)
				{
					starGrid.SetActive (false);
				}

				_isOpend = false;
				iconNo.gameObject.SetActive( false );
				bg.spriteName = "field_stage_locked_bg";
			}
		}

		void OnClick()
		{
			ESoundManager.Instance.Play ("event_7");
			// The popup names the first unmet condition, checking field progress before hero
			// level, and the level message shows needLv.
			if ( _isOpend == false )
			{
				if ( GameInfo.Instance.mUserInfo.mField.IsOpenStage( _data ) == false ) {
					Popup.Show ( DataString.Get( "FIELD_CANT_PRESTAGE" ) );
				} else if ( _data.needLv > GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel ) {
					Popup.Show ( DataString.Get( "FIELD_CANT_LV", "<>LV<>", _data.needLv ) );
				}
				return;
			}
						
			// This delegate is Field.OnSelectedStage, assigned in ResultFieldList.
			onSelectStage( _data, world );
		}
	}

	public class FieldWorld : MonoBehaviour {

		[HideInInspector]
		public Field main;

		[HideInInspector]
		public FieldWorldData data;

		[HideInInspector]
		public int index;

		[HideInInspector]
		public int sortIndex = 0;

		/// <summary>
		/// Sent as world_no in the special field request; PopupFieldInfo treats the value 10 as a
		/// special world.
		/// </summary>
		[HideInInspector]
		public int worldType = 0;

		public FieldGrid gridField;
		public FieldGrid gridStage;
		public UISprite title;


		//AT Mark tutorial object;
		public GameObject stageBtn4AT_1;
		public GameObject stageBtn4AT_2;

		public GameObject worldStorybutton;

		/// <summary>
		/// The slot whose stages are shown; null until the first selection, and ResultFieldList
		/// reads its fieldInfoNo.
		/// </summary>
		private FieldFieldSlot _selectedField;
		public FieldFieldSlot selectedField {
			get { return _selectedField; }
		}

		/// <summary>
		/// Fixed pools of slot components; SetData fills at most six fields and hides the rest.
		/// </summary>
		public FieldFieldSlot[] fields = new FieldFieldSlot[6];		
		public FieldStageSlot[] stages = new FieldStageSlot[10];		

		/// <summary>
		/// Called when this world becomes active. Special worlds load their field list from the
		/// server and other worlds auto-select a field, but both skip this once a field is
		/// selected.
		/// </summary>
		public void OnSelectedWorld( )
		{			
			if ( data.isSpecialField )
			{
				if ( _selectedField == null ) {
					LoadSpecialFieldData();
				}
			}
			else // AT
			{
				if ( selectedField == null ) {
					OnSelectFieldAuto();
				}
			}
		}

		void LoadSpecialFieldData()
		{
			// Starts from the shared default writer for command 3090, adds world_no and closes the
			// object.
			LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter( 3090 );			
			writer.WritePropertyName("world_no");writer.Write(worldType);
			writer.WriteObjectEnd();
			
			// ResultSpecialFieldData unlocks the screen before it checks the status.
			ScreenLock.Instance.Lock();
			Connector.Instance.Query( writer.ToString(), gameObject, "ResultSpecialFieldData", "ShowMessageRetry", true ); // true : isSecure
		}

		void ResultSpecialFieldData(Result res)
		{
			ScreenLock.Instance.UnLock();
			
			int status = (int)res.output["status"];
			
			if ( status != LocalServer.SUCCESS ) { // 200, live
				// NetErrorManager handles common codes; any other failure gets a generic popup and
				// the field list is left unchanged.
				if ( NetErrorManager.CheckCommonError( status ) ) return;
				
				Popup.Show ( DataString.Get ( "NET_ERROR" ) + " ResultSpecialFieldData  " + status.ToString() );
				return;
			}

			Debug.Log (">>" +res.data.ToString());
			LitJson.JsonData stages = res.output["data"]["fields"];
			int stageCount = stages.Count;
			Debug.Log ("special stage count =====" + stageCount);
			// A fresh list is created before AddField is called for each returned entry.
			data.fields = new System.Collections.Generic.List<DataFormField>();
			for ( int i = 0; i < stageCount; i++ )
			{
				DataFormField field = new DataFormField();
				field.worldName = "special field";
				field.fieldInfoNo = (int)(stages[i]["field_info_no"]);
				field.fieldType = (int)(stages[i]["field_type"]);
				field.fieldIcon = (string)(stages[i]["field_icon"]);
				field.fieldName = (string)(stages[i]["name"]);
				field.captureRate = (int)(stages[i]["capture_rate"]);
				field.huntExpRate = (int)(stages[i]["hunt_exp_rate"]);
				field.goldRate = (int)(stages[i]["gold_rate"]);
				field.end_dt = (int)(stages[i]["end_dt"]);
				// Only these three types carry join, max and cash values and a sale cost. The cost
				// is cached in MetaData for OnClickCashMode's popup, and every other type gets
				// zeros.
				if (field.fieldType == FieldTypeConstDefine.FIELD_SPECIAL || 
				    field.fieldType == FieldTypeConstDefine.FIELD_Countable ||
					field.fieldType == FieldTypeConstDefine.FIELD_DEVIL) {
					
					field.joinCount = (int)(stages [i] ["join_count"]);
					field.maxCount = (int)(stages [i] ["max_count"]);
					field.cashMode = (int)(stages[i]["cash_mode"]);					
					switch ( field.fieldType ) {
					case FieldTypeConstDefine.FIELD_SPECIAL:				
						MetaData.SPECIAL_RECHARGE_SPECIAL =  (int)(stages [i] ["sale_cost"]);
						break;
					case FieldTypeConstDefine.FIELD_Countable:
						MetaData.SPECIAL_RECHARGE_COUNTABLE = (int)(stages [i] ["sale_cost"]);
						break;
					case FieldTypeConstDefine.FIELD_DEVIL:
						MetaData.SPECIAL_RECHARGE_ZEM = (int)(stages [i] ["sale_cost"]);
						break;
					}
					
				} else {
					field.joinCount = 0;
					field.maxCount = 0;
					field.cashMode = 0;
				}
				data.AddField( field );
	
			}
			
			// After rebuilding the slots, reselects the field last chosen by number; when no slot
			// has that number, OnSelectField falls back to OnSelectFieldAuto.
			SetData ( data );

			OnSelectField(_lastFieldno4Special);
		}
		
		public void SetData(FieldWorldData wdata)
		{
			data = wdata;

			//AT Mark
			if (data.worldNo == 1) {
				stageBtn4AT_1.name = "AT_btn1";
				stageBtn4AT_2.name = "AT_btn2";
			}

			// The title uses a two-digit world number: worldNo 3 gives field_mark_txt_03.
			title.spriteName = ("field_mark_txt_" + wdata.worldNo.ToString("00"));
			title.MakePixelPerfect();

			int i;
			int max = fields.Length;
			// With 4 fields, slots 0–3 are filled and the second loop hides slots 4 and 5.
			int count = Mathf.Min (max, wdata.fields.Count);

			for( i=0; i<count; i++)
			{
				fields[i].gameObject.SetActive( true );
				// main must be set before SetData because the slot's icon lookup reads
				// main.replacementAtlas.
				fields[i].main = main;
				fields[i].SetData( wdata.fields[i] );
				fields[i].onSelectField = OnSelectField;				
				
			}
			for( ; i<max; i++)
			{
				fields[i].gameObject.SetActive( false );
			}
			
			// The field grid lays out the changed set of active slots; the stage grid stays hidden
			// until ResultFieldList shows it.
			gridField.repositionNow = true;
			
			gridStage.gameObject.SetActive( false );
			if(worldStorybutton!=null)
				worldStorybutton.SetActive(data.isWorldStory);
		}

		public void OnSelectFieldAuto( )
		{			
			// Special worlds take the first open field from index 0, other worlds the open field
			// with the highest index. If no special field is open, Field.OnLoadedFirstFieldData is
			// still called, while the other path does nothing.
			if ( data.isSpecialField )
			{
				for ( int i = 0; i < fields.Length; i++ )
				{
					if ( fields[i].isOpend ) {
						OnSelectField( fields[i] );
						return;
					}
				}
				main.OnLoadedFirstFieldData();
			}
			else // AT
			{
				for ( int i = fields.Length-1; i >= 0; i-- )
				{
					if ( fields[i].isOpend ) {
						OnSelectField( fields[i] );
						return;
					}
				}
			}
		}
		/// <summary>
		/// Kept so ResultSpecialFieldData can reselect the same field after a reload; -1 until a
		/// number is given.
		/// </summary>
		private int _lastFieldno4Special=-1;
		public void OnSelectField( int fieldNo )
		{
			_lastFieldno4Special=fieldNo;
			foreach ( FieldFieldSlot slot in this.fields )
			{
				// Matches fieldInfoNo only on slots that hold data; with no match, selection falls
				// back to OnSelectFieldAuto.
				if ( slot.data != null && slot.data.fieldInfoNo == fieldNo )
				{					
					OnSelectField( slot );
					return;
				}
			}

			OnSelectFieldAuto( );
		}

		public void OnSelectField( FieldFieldSlot slot )
		{
			//Select Stage BGM
			int worldNo = slot.data.worldNo;
			string bgmName;
			// Worlds up to 101 share bgm_4, and higher worlds get their own theme, e.g.
			// 205_world_Theme. The track restarts only when its name differs from the one Field
			// last played.
			if (worldNo <= 101)
			{
				bgmName = "bgm_4";
			}
			else
			{
				bgmName = slot.data.worldNo.ToString() + "_world_Theme";
			}
			if (!bgmName.Equals( main.cur_world_bgmName))
			{
				ESoundManager.Instance.PlayBgm( bgmName );
				main.cur_world_bgmName = bgmName;
				
			}
			// Picking the current slot again ends here after the music check, so no new request is
			// sent.
			if ( _selectedField == slot)
				return;
			
			if ( _selectedField )
				_selectedField.UnSelect();
			
			// Stores the chosen field number in FieldData.lastFieldNo before requesting its
			// stages.
			FieldData.lastFieldNo = slot.data.fieldInfoNo;
			_selectedField = slot;
			_selectedField.Select();

			
			LitJson.JsonWriter writer = null;
			
			// Asks for this field's stage records with command 3000; ResultFieldList receives them
			// and unlocks the screen.
			writer = NetUtil.GetDefaultJsonWriter( 3000 );
			
			writer.WritePropertyName( "field_info_no" ); writer.Write( slot.data.fieldInfoNo );
			writer.WriteObjectEnd();
			ScreenLock.Instance.Lock();
			Connector.Instance.Query( writer.ToString(), gameObject, "ResultFieldList", "ShowMessageRetry", true ); // true : isSecure
		}
		
		void ResultFieldList( Result res )
		{			
			ScreenLock.Instance.UnLock();
			 
			Debug.Log ("ResultFieldList >>" + res.data.ToString());
			int status = (int)res.output["status"];
			
			if ( status != LocalServer.SUCCESS ) { // 200, live
				if ( NetErrorManager.CheckCommonError( status ) ) return;
				
				Popup.Show ( "error ResultFieldList " + status.ToString(), Popup.Type.OK );
				return;
			}
			
			LitJson.JsonData stages = res.output["data"]["stages"];
			int stageCount = stages.Count;
			DataStage dataStages = GameData.Instance.mStages;
			for ( int i = 0; i < stageCount; i++ )
			{
				// Updates the shared GameData stage record in place, so other readers of mStages
				// see the new stars and clear counts.
				DataFormStage ds = dataStages.GetStage( (int)(stages[i]["stage_info_no"]) );
				ds.bestStarCnt = (int)(stages[i]["best_star_cnt"]);
				ds.clearCnt = (int)(stages[i]["clear_cnt"]);
			}
			
			// The stage list comes from GameData, not from the reply, so stages absent from the
			// reply keep their earlier counts.
			List<DataFormStage> stageList = GameData.Instance.mStages.GetStages( _selectedField.data.fieldInfoNo );
			Debug.Log ("stage Count >>>>>>>>>" + stageList.Count);
			int stMax = GameInfo.Instance.mUserInfo.mField.highestStageNo;
			
			
			
			int sCount = stageList.Count;
			
			int sIndex =0;
			for( sIndex=0; sIndex<sCount; sIndex++)
			{					
				FieldStageSlot slot = this.stages[sIndex];
				slot.SetData( stageList[sIndex], sIndex );
				slot.onSelectStage = main.OnSelectedStage;
				slot.world = gameObject;

				GameObject slotObj = slot.gameObject;
				slotObj.SetActive(true);
				Vector3 initialSlotScale = slotObj.transform.localScale;
				// Each slot starts squashed (x 0.01, y 1.5) and transparent, then scales to one
				// and fades in. Each start is 0.03 s after the previous one, so slot 4 begins at
				// 0.12 s.
				slotObj.transform.localScale = new Vector3(0.01f, 1.5f, initialSlotScale.z);

				TweenScale.Begin (slotObj, 0.15f, Vector3.one).delay = sIndex * 0.03f;
				TweenAlphaEveryChilds tae = TweenAlphaEveryChilds.Begin (slotObj, 0.2f, 1);
				tae.from = 0.0f;
				tae.alpha = 0.0f;
				tae.delay = sIndex * 0.03f;
				// The open sound waits the same delay as that slot's fade.
				StartCoroutine( PlayStageOpenSound(tae.delay) );
				
				// Outside special worlds, marks with an effect each open, unstarred, non-type-3
				// stage whose stageNo exceeds highestStageNo.
				if( data.isSpecialField == false && // is AT
					stageList[sIndex].bestStarCnt == 0 && // not cleared
					stageList[sIndex].type != 3 && // not secret
					slot.isOpend &&
					stMax < slot.data.stageNo	)
				{
					GameObject obj = UIUtil.MakeEffectFX("e_9009", slot.gameObject );					
					obj.transform.localPosition = new Vector3(0, 0, -100);
					obj.transform.localScale = new Vector3( 150, -20, 200 );	
				}			
			}
			
			gridStage.gameObject.SetActive( true );
			
			// sIndex continues from the fill loop, so only the slots past the stage count are
			// hidden.
			for( ; sIndex<this.stages.Length; sIndex++)
			{							
				this.stages[sIndex].gameObject.SetActive( false );
			}		
			
			gridStage.repositionNow = true;

			// Runs after every stage list is shown.
			main.OnLoadedFirstFieldData();
		}

		private System.Collections.IEnumerator PlayStageOpenSound(float delay) {

			yield return new WaitForSeconds(delay);

			ESoundManager.Instance.Play ("event_26");
		}

		private void ShowWorldStory()
		{
			// With no story record for this worldNo, the popup stays closed.
			DataFormWorldStory mdataFormWorldStory = GameData.Instance.mWorldStory.Get (this.data.worldNo);
			if (mdataFormWorldStory == null) {
				return;
			}
			main.popupWorldStory.gameObject.SetActive (true);
			main.popupWorldStory.SetData (mdataFormWorldStory);
		}
	}

}
