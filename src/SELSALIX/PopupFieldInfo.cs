/*
 * Fills the stage detail popup of the field screen. SetData takes a stage record and its star
 * count and fills in the skill, required item, stars, completion type, cost (Free in cash mode),
 * time limit, field name, wave count and up to two bonus lines. MakeNpcInfo then rebuilds the
 * monster grid with one FieldNpcInfo for each distinct monster across the stage's waves. Awake
 * records the grid's position and clip range so Exit can restore them. GoBattle hands off to
 * Field.GoBattleWithCheck unless the tutorial sub-content is showing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELSALIX
{
	public class PopupFieldInfo : MonoBehaviour 
	{
		public Field main;

		public UISprite icon;
		public UILabel txtFieldName;
		public UILabel txtStageName;
		public UISprite completeIcon;
		
		public UILabel txtLv;
		public UILabel txtAp;
		public UILabel txtWave;
		
		public UILabel txtClearTime;
		
		
		public UILabel txtAdd1;
		public UILabel txtAdd2;		
		public GameObject goAdd1;
		public GameObject goAdd2;

		public UILabel txtNeedItem;

		public GameObject goNeedItem;

		public GameObject prefabMonInfo;
		public WELDARELGrid monGrid;
		/// <summary>
		/// Set in SetData from ATManager.ShowSubContent and read by GoBattle.
		/// </summary>
		private bool isActionTutorial;

		private Vector3 m_monInfoPanelLocalPos;
		private Vector3 m_monInfoPanelClipRange;
 

		public UISprite backGround;
		public GameObject additiveInfo;
		public UISprite stage_Skill_Icon;
		public UILabel stage_Skill_name;
		public UILabel stage_skill_desc;
		public UILabel stage_skill_time;

		public UISprite[] stars = new UISprite[3];

		/// <summary>
		/// Background tints indexed by completeType, so SetData expects completeType 0 to 3.
		/// </summary>
		private Color[] colors = { new Color( 249f/255f, 142f/255f, 1f, 1f ),
				new Color( 142f/255f, 1f, 246f/255f, 1f ),
			new Color( 90f/255f, 159f/255f, 1f, 1f ),
			new Color( 1f, 196f/255f, 90f/255f, 1f ) };

			
		public void Awake()
		{
			// Saved once so Exit can undo any scrolling of the monster panel.
			m_monInfoPanelLocalPos = monGrid.transform.localPosition;
			UIPanel monInfoPanel = monGrid.GetComponent<UIPanel>();
			m_monInfoPanelClipRange = monInfoPanel.clipRange;
		}
		
		public void SetData ( DataFormStage data, int star )
		{
			additiveInfo.SetActive (false);
			// A stage with skillInfoNo 0 or less keeps the skill block hidden.
			if (data.skillInfoNo> 0) {
				SkillInfo info = new SkillInfo(data.skillInfoNo);
				if (info != null){
					
					additiveInfo.SetActive (true);
					FaceLoader.Instance.SetIcon(stage_Skill_Icon,info.mForm.icon);
					stage_Skill_Icon.spriteName = info.mForm.icon;
					stage_Skill_name.text = info.mForm.name;
					stage_skill_desc.text = info.mForm.desc;
					// additiveLimit 30 shows as 30''.
					stage_skill_time.text = data.additiveLimit.ToString () + "''";
				}
			}
			
			isActionTutorial = ATManager.getInstance().ShowSubContent();
			
			if ( data.needItemInfoNo > 0 ) {
				DataFormItem item = GameData.Instance.mItems.Get(data.needItemInfoNo);
				txtNeedItem.text = DataString.Get("FIELD_NEED_ITEM", "<>ITEM<>", item.name, "<>EA<>", data.needItemCnt );
			}else
				txtNeedItem.text = DataString.Get("FIELD_NO_NEED_ITEM" );

			for ( int i=0; i<stars.Length; i++)
			{
				stars[i].gameObject.SetActive( i < star );
			}

			// completeType 2 gives icon_sv_02, and the same value picks the tint and the
			// COMPLETE_TYPE_ string.
			completeIcon.spriteName = ("icon_sv_0" + data.completeType);


			backGround.color = colors[data.completeType];

			bool isCashMode = IsCashMode();
			// The cash mode result is also stored on GlobalPlacement.
			GlobalPlacement.Instance()._isCashMode = isCashMode;
			if (isCashMode) {
				txtAp.text = "Free";
			} else {
				txtAp.text = data.stageAp.ToString();	
			}


			int clearTimeSec = data.limitTime;
			// limitTime is treated as seconds and shown as MM:SS: 125 gives 02:05.
			int min = clearTimeSec / 60;
			int sec = clearTimeSec % 60;
			txtClearTime.text = min.ToString("00") + ":" + sec.ToString("00");

			DataFormField field = GameData.Instance.mField.Get ( data.fieldNo );
			string selectName = "field_list_icon_" + field.fieldIcon + "_up";
			txtFieldName.text = field.fieldName;
			txtStageName.text = DataString.Get( "COMPLETE_TYPE_" + data.completeType );

			txtWave.text = data.waveCnt.ToString();

			DataAdditive additives = GameData.Instance.mAdditives;
			string addstr = string.Empty;
			// Each bonus block appears only when its first additive is set; a second additive is
			// appended after a slash, as in "type : desc1 / desc2".
			if ( data.property1_add1 > 0 ) {
				goAdd1.SetActive( true );
				txtAdd1.gameObject.SetActive( true );

				addstr = DataString.Get ( "BATTLE_TYPE_" + data.property1_battleType );
				addstr += " : " + additives.GetAdditiveDesc( data.property1_add1, data.property1_add1_value, 0, 0 );
				if ( data.property1_add2 > 0 ){
					addstr += " / " + additives.GetAdditiveDesc( data.property1_add2, data.property1_add2_value, 0, 0 );
				}

				txtAdd1.text = addstr;
			} else {
				goAdd1.SetActive( false );
				txtAdd1.gameObject.SetActive( false );
			}

			if ( data.property2_add1 > 0 ) {
				goAdd2.SetActive( true );
				txtAdd2.gameObject.SetActive( true );

				addstr = DataString.Get ( "BATTLE_TYPE_" + data.property2_battleType );
				addstr += " : " + additives.GetAdditiveDesc( data.property2_add1, data.property2_add1_value, 0, 0 );
				if ( data.property2_add2 > 0 ){
					addstr += " / " + additives.GetAdditiveDesc( data.property2_add2, data.property2_add2_value, 0, 0 );
				}

				txtAdd2.text = addstr;
			} else {
				goAdd2.SetActive( false );
				txtAdd2.gameObject.SetActive( false );
			}

			MakeNpcInfo( data);
		}
		
		void MakeNpcInfo( DataFormStage data )
		{
			txtLv.text = "LV " + data.monLv;

			foreach ( Transform child in monGrid.transform )
			{
				Destroy (child.gameObject);
			}
			
			// Destroy takes effect at the end of the frame, so the old entries are also detached
			// to keep them out of this frame's repositioning.
			monGrid.transform.DetachChildren();
			
			// Keyed by monster number, so a monster that appears in several waves gets one entry.
			Dictionary<int, MercenaryInfo> npcDic = new Dictionary<int, MercenaryInfo>();
			
			foreach ( int waveNo in data.waves )
			{
				// Number 0 marks an empty wave or monster entry and is skipped.
				if ( waveNo == 0 ) continue;

				int[] waveMons = GameData.Instance.mWaves.GetWave( waveNo ).mons;
				foreach ( int monNo in waveMons )
				{
					if ( monNo == 0 ) continue;
					if ( npcDic.ContainsKey( monNo ) ) continue;
					
					MercenaryInfo mer = new MercenaryInfo ( (SecInt)(-1), GameData.Instance.mMercenaries.GetMercenary( monNo ) );
					// bossType 2 uses the stage's bossLv, others use monLv, and each starts at its
					// form's lpMax.
					if ( mer.mForm.bossType == 2 )
						mer.mLevel = data.bossLv;
					else
						mer.mLevel = data.monLv;
					mer.mLp = mer.mForm.lpMax;
					npcDic.Add( monNo, mer );
				}
			}
			
			foreach( KeyValuePair<int, MercenaryInfo> kv in npcDic )
			{				
				GameObject obj = Instantiate( prefabMonInfo ) as GameObject;
				obj.transform.parent = monGrid.transform;
				// Entries are shown at 70% scale, and the grid positions them when it repositions.
				obj.transform.localScale = new Vector3( 0.7f, 0.7f, 1 );
				obj.transform.localPosition = Vector3.zero;
				FieldNpcInfo info = obj.GetComponent<FieldNpcInfo>();
				info.SetData( kv.Value );
			}
			

			monGrid.repositionNow = true;			
		}

		void Exit ( GameObject go)
		{
			GameInfo.Instance.PressedEscapeKey();

			monGrid.transform.localPosition = m_monInfoPanelLocalPos;
			UIPanel monInfoPanel = monGrid.GetComponent<UIPanel>();
			monInfoPanel.clipRange = m_monInfoPanelClipRange;

			this.gameObject.SetActive( false );
		}

		void GoBattle ( GameObject go)
		{			
			// During the tutorial sub-content no battle starts, and ShowSubContent is called in
			// both cases.
			if (isActionTutorial == false) {
				main.GoBattleWithCheck( false );
			} 
			
			ATManager.getInstance().ShowSubContent();
		}
		
		void Update()
		{
			ScreenLock.PushPopupStack( this );
			
			// Escape closes the popup only when ScreenLock reports it as the top popup and
			// IsEscapeEventNone returns true.
			if ( Input.GetKeyUp( KeyCode.Escape ) )
			{
				if ( ScreenLock.IsTopPopup( this ) )
				{
					if(GameInfo.Instance.IsEscapeEventNone()) {
						Exit( null );

					}
				}
			}
		}

		bool IsSpecialWorld()
		{
			if( main._currentWorld == null ) {

				return false;
			}
			
			// Only worldType 10 counts as special, and a null current world does not.
			if ( main._currentWorld.worldType != 10) {
			
				return false;
			}
			
			return true;
		}

		public bool IsCashMode()
		{
			if (IsSpecialWorld() == false) {

				return false;
			}
			
			// Cash mode needs both a special world and a nonzero cashMode on the shared field
			// data.
			if (GameData.Instance.mField.cashMode == 0) {
					
				return false;
			}
			
			return true;
		}

		void SetIconSprite(string selectName){		
			bool bFindSprite = false;								
			// Same atlas search as FieldFieldSlot.SetIconSprite, but without setting the Simple
			// sprite type.
			for(int i = 0; i < main.replacementAtlas.Length; i ++)
			{
				icon.atlas = main.replacementAtlas[i];					
				if(CheckAtlasInSprite(icon.atlas, selectName ))
				{				
					icon.spriteName = selectName;
				
					icon.MakePixelPerfect();
					bFindSprite = true;
					break;					
				}					
			}
			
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
	}
}
