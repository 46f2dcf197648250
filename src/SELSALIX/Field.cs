/*
 * Drives the field screen, where the player browses worlds by category and picks a stage to fight.
 * Start sends a field-list query. Its reply records the cleared stages, groups the game's field
 * table into one FieldWorldData per world number, and creates a FieldWorld slot in the grid for
 * the gem and special placeholders and for each opened world. It then restores the last viewed
 * world and selects that world's category button. SelectWorldType shows the slots of one category
 * and centres a world, and per-category counters set at insertion drive the arrows and category
 * cycling. Choosing a stage opens the info popup, and GoBattleWithCheck checks AP, items and entry
 * counts before loading placement or battle.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace SELSALIX
{
	public class Field : SceneManager
	{
		public TweenScale	leftTweenScale;
		public TweenScale	rightTweenScale;
		public UIGrid		grid;
		public UIDraggablePanel	drag;
		public UICenterOnChild4ETM	uiCenter;
		public PopupFieldInfo 		popupInfo;
		public UISprite				btnLeftBg;
		public UISprite				btnRightBg;
		public UISprite				btnLeftWorldType;
		public UISprite				btnRightWorldType;
		public GlobalInfoWindow		globalWindow;
		/// <summary>
		/// Captured in Start from GameInfo; read for AP, item and level-event checks and updated by
		/// the join-extend reply.
		/// </summary>
		private UserInfo			_userInfo;
		/// <summary>
		/// One entry per world number, built by MakeFieldData in the order each world number first
		/// appears in the field table.
		/// </summary>
		private List< FieldWorldData > 	_worldDatas;
		/// <summary>
		/// Every instantiated slot in insertion order; a slot's index field equals its position
		/// here, which OnLeft and OnRight use to find the neighbouring slot.
		/// </summary>
		private List< FieldWorld >		_worldSlots;
		public PopupWorldStory 		popupWorldStory;
		public UIAtlas[]			replacementAtlas;
		public string				cur_world_bgmName;
		
		//------------------------//
		[HideInInspector]
		public FieldWorld			_currentWorld;
		
		// 일반 월드
		private int 				_currentWorldTypeIndex = 1;
		/// <summary>
		/// Each sortIndex counter starts at zero and is incremented by InsertWorld, so after
		/// MakeWorld it equals the number of slots in its category, and those slots carry sortIndex
		/// 0 to count minus 1.
		/// </summary>
		private int 				sortIndexNormal;
		
		// 특수 월드
		private int 				sortIndexSpecial;
		
		// 익스트림 월드
		private int					sortIndexExtreme;
		
		// 보석 월드
		private int					sortIndexGem;
		
		// Theme 월드
		private int					sortIndexTheme;
		
		/// <summary>
		/// Set by OnSelectedStage and read by the info popup, the pre-battle checks and GoBattle.
		/// </summary>
		private DataFormStage _selectedStage;
		
		//------------------------//
		public WorldButton[]	worldButtons;
		/// <summary>
		/// World shown before the last ClickWorldButton; SelectWorldType falls back to its category
		/// when the chosen one has no slots.
		/// </summary>
		private FieldWorld		oldWorld;
		
		//카나베라스 스토리 팝업 설정
		public GameObject 		storyBtn;
		public UILabel			storyLabel;
		public GameObject 		storyPopup;

		/// <summary>
		/// The screen stays locked until the field-list reply arrives at ResultFieldList, which the
		/// connector calls by name on this gameObject.
		/// </summary>
		void Start()
		{
			EAvatar.ResetAvatarData();
			InitScene();
			FadeOutImmediate();

			_userInfo = GameInfo.Instance.mUserInfo;

			// field list 가져오기
			
			JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter( 3005 );
			jsonWriter.WriteObjectEnd();
			ScreenLock.Instance.Lock();
			
			Connector.Instance.Query(
			             jsonWriter.ToString(), gameObject, "ResultFieldList", "ShowMessageRetry", true
			             );

			ChatManager.Instance.Init();

			ESoundManager.Instance.PlayBgm("bgm_4");
		}
		
		private void ShowTutorial()
		{
			TutorialBase.Show("Field");
		}

		private void ResultFieldList( Result res )
		{
			ScreenLock.Instance.UnLock();

			int status = (int)res.output["status"];
			
			if( status != 200 )
			{
				if( NetErrorManager.CheckCommonError( status ) )
					return;
				
				Popup.Show("error ResultFieldList " + status, Popup.Type.OK);
				return;
			}

			// The user's cleared-stage data is emptied and refilled before the world data is
			// built, since FieldWorldData.AddField asks this same object whether each field is
			// open.
			FieldData mField = GameInfo.Instance.mUserInfo.mField;
			mField.Format();

			JsonData jdata = res.output["data"]["stages"];
			
			for( int i = 0, cnt = jdata.Count; i < cnt; i++ )
			{
				mField.AddClearStage((int)jdata[i]);
			}
			
			// Order matters: buttons get their category first for the loop below, MakeWorld reads
			// the _worldDatas that MakeFieldData builds, and SelectLastHistory needs the slots to
			// set _currentWorld, which the loop then dereferences.
			SetWorldButton();
			MakeFieldData();//필드 데이터를 년/월 구분하여 FieldWorld데이터로 셋팅.
			MakeWorld();
			SelectLastHistory();
			
			foreach( WorldButton wbt in worldButtons)
			{
				// Selects the restored world's category through its button, so the grid shows that
				// category with the world centred.
				if( wbt.worldTypeNo == _currentWorld.worldType )
				{
					wbt.OnClick();
					break;
				}
			}
			LevelUpEvent();
		}
		
		/// <summary>
		/// Uses the slot whose worldNo equals FieldData.lastWorldNo, the last match if several; a
		/// negative value means no history. Otherwise it picks the opened normal-category slot with
		/// the highest worldNo, e.g. opened worlds 3, 5 and 4 give 5. The fallback runs only while
		/// _currentWorld is still null, since nothing clears it first.
		/// </summary>
		private void SelectLastHistory()
		{
			int lastWorldNo 	= FieldData.lastWorldNo;
			int lastFieldNo 	= FieldData.lastFieldNo;
			
			if( lastWorldNo >= 0 )
			{
				for( int i = 0; i < _worldSlots.Count; i++)
				{
					if( _worldSlots[i].data.worldNo == lastWorldNo )
						_currentWorld = _worldSlots[i];
				}
			}
			
			// 해당하는 월드값을 못가져 온 경우. 열린것 중 마지막 것을 선택.
			// 월드 선택후 lastField를 열고 최종 선택 필드를 설정하자.
			if( _currentWorld == null )
			{
				for( int i = 0; i < _worldSlots.Count; i++)
				{
					if( _worldSlots[i].data.isOpend )
					{
						if( _worldSlots[i].worldType == (int)WORLD_CATEGORY_INDEX.NORMAL )
						{
							if( _currentWorld == null )
								_currentWorld = _worldSlots[i];
							else if( _currentWorld.data.worldNo < _worldSlots[i].data.worldNo )
								_currentWorld = _worldSlots[i];
						}
					}                                            
				}
			}
		}
		
		
		// 드래그 할 경우, 화면에 들어 오는 걸 가운데에 놓는 처리후 월드를 변경
		private void ChangeTheWorld()
		{
			// Runs when a drag on the panel finishes; nothing changes when the drag settles back
			// on the current world.
			if( _currentWorld.gameObject == uiCenter.GetCenterChild() )
				return;
			
			ChangeTheWorld( uiCenter.GetCenterChild() );
		}
		
		
		// 드래그 후. 특정 월드가 중심으로 들어왔을 경우.
		private void ChangeTheWorld( GameObject world )
		{
			_currentWorld = world.GetComponent<FieldWorld>();
			// This stored number is what SelectWorldType and SelectLastHistory read later to
			// return to this world.
			FieldData.lastWorldNo = _currentWorld.data.worldNo;
			
			// 월드 선택시 선택된 데이터를 월드에 저장. 되는 일이 생김.
			// 월드는 FieldData.lastFieldNo를 사용한다. lastFieldNo가 셋팅되어 있다면 필드는 해당 필드 번호를 활성화
			_currentWorld.OnSelectedWorld();

			// SetBtn reads _currentWorld, so it must follow the assignment above.
			SetBtn();
		}


		[HideInInspector]
		public bool		isFirstLoading = true;
		/// <summary>
		/// Runs the first-show steps only on its first call, returning true; later calls return
		/// false and do nothing.
		/// </summary>
		public bool OnLoadedFirstFieldData()
		{
			if (!isFirstLoading) {
				return false;
			}

			SetBtn();
			isFirstLoading = false;
			FadeIn();

			ATManager.getInstance().Show("Field", this);
			return true;
		}

		// 월드를 리스트에 만들어 놓는다.
		private void MakeWorld()
		{
			// Destroy takes effect only at the end of the frame, so the children are also detached
			// to keep the grid from laying out the old slots alongside the new ones.
			foreach( Transform t in grid.transform )
				Destroy( t.gameObject );
			
			grid.transform.DetachChildren();
			
			_worldSlots = new List<FieldWorld>();
			
			// The gem and special placeholders take list positions 0 and 1, and opened worlds
			// follow from 2, so every idx passed equals the slot's position in _worldSlots.
			InsertWorld( MakeSpeicalField((int)WORLD_CATEGORY_INDEX.GEM), 0);// 보석
			InsertWorld( MakeSpeicalField((int)WORLD_CATEGORY_INDEX.SPECIAL), 1);// 특수
			
			// 일반 월드
			int i = 2;
			foreach( FieldWorldData f in _worldDatas )
			{
				// Unopened worlds get no slot and do not advance i, which keeps idx aligned with
				// the list.
				if( !f.isOpend )
					continue;
				
				InsertWorld( f, i );
				++i;
			}

			grid.sorted = true;
			grid.repositionNow = true;
			// After each drag the centred slot becomes the current world through ChangeTheWorld.
			grid.gameObject.GetComponent<UIDraggablePanel>().onDragFinished += ChangeTheWorld;
		}
		
		
		// 월드 데이터를 만들기 위해 대표 필드값을 만든다.
		private FieldWorldData MakeSpeicalField()
		{
			// Always-open placeholder with worldNo 0.
			FieldWorldData fieldWorldData 	= new FieldWorldData();
			fieldWorldData.isOpend			= true;
			fieldWorldData.isSpecialField	= true;
			fieldWorldData.worldNo 			= 0;
			return fieldWorldData;
		}

		// 월드 데이터를 만들기 위해 대표 필드값을 만든다.
		private FieldWorldData MakeSpeicalField( int worldType )
		{
			// The category index is stored as worldNo, so InsertWorld's worldNo comparisons file
			// this placeholder under that category.
			FieldWorldData fieldWorldData 	= new FieldWorldData();
			fieldWorldData.isOpend			= true;
			fieldWorldData.isSpecialField	= true;
			fieldWorldData.worldNo 			= worldType;
			return fieldWorldData;
		}
		
		// 월드 데이터를 리스트에 넣고, 화면에 표시(우선순위)에 정렬한다.
		private void InsertWorld( FieldWorldData w, int idx )
		{
			GameObject prefab_field_world = (GameObject)ABManager.ABManager.Instans.Get<GameObject>("UI_LV1", "field_world" );
			GameObject objWorld = Instantiate( prefab_field_world ) as GameObject;
			objWorld.transform.parent = grid.transform;
			// Parenting keeps the world scale, so the local scale is reset to one to match the
			// grid.
			objWorld.transform.localScale = Vector3.one;
			FieldWorld uiWorld = objWorld.GetComponent<FieldWorld>(); // 월드가 가지고 있는 스크립트.
			uiWorld.main = this;
			uiWorld.SetData( w );
			
			// 순서는 0-보통, 10-특수, 100-익스트림, 1000-테마 로 하자
			if(w.worldNo == (int)WORLD_CATEGORY_INDEX.SPECIAL)
			{
				// Each branch gives the slot the next sortIndex of its category and counts it; the
				// worldType set here is what SelectWorldType filters on and what SetBtn uses to
				// pick a counter.
				uiWorld.sortIndex	= sortIndexSpecial;// 순서
				uiWorld.worldType	= (int)WORLD_CATEGORY_INDEX.SPECIAL;// 월드 타입
				++sortIndexSpecial;
			}
			else if(w.worldNo >= (int)WORLD_CATEGORY_INDEX.THEME)// 테마 월드(코나베라스,트릴로니아)
			{
				// Tested before the EXTREME threshold, so a world number that reaches both
				// thresholds is filed as theme; the equality tests for SPECIAL and GEM catch the
				// placeholders.
				uiWorld.sortIndex	= sortIndexTheme;// 순서
				uiWorld.worldType	= (int)WORLD_CATEGORY_INDEX.THEME;// 월드타입
				++sortIndexTheme;
			}
			else if(w.worldNo >= (int)WORLD_CATEGORY_INDEX.EXTREME)
			{
				uiWorld.sortIndex	= sortIndexExtreme;// 순서
				uiWorld.worldType	= (int)WORLD_CATEGORY_INDEX.EXTREME;// 월드 타입
				++sortIndexExtreme;
			}
			else if(w.worldNo == (int)WORLD_CATEGORY_INDEX.GEM)
			{
				uiWorld.sortIndex	= sortIndexGem;	//순서
				uiWorld.worldType	= (int)WORLD_CATEGORY_INDEX.GEM;//월드 타입
				++sortIndexGem;
			}
			else
			{
				uiWorld.sortIndex	= sortIndexNormal;// 순서
				uiWorld.worldType	= (int)WORLD_CATEGORY_INDEX.NORMAL;// 월드 타입
				++sortIndexNormal;
			}
			uiWorld.index		= idx;// 인덱스
			_worldSlots.Add( uiWorld );
			
			// The object name is what the grid orders by once MakeWorld sets grid.sorted.
			objWorld.name = "world" + w.worldNo.ToString();
		}		

		private void MakeFieldData()
		{
			// Only field types 1, 5 and 6 are grouped; each field scans the worlds found so far by
			// linear search and joins or creates the one with its worldNo.
			_worldDatas = new List< FieldWorldData >();
			
			// 각각의 필드 데이터를 세팅.
			foreach( KeyValuePair< int, DataFormField > f in GameData.Instance.mField.list )
			{
				// 어드벤처, 듀얼, 컨테스트만 만든다.
				if (f.Value.fieldType == 1
					|| f.Value.fieldType == 5
					|| f.Value.fieldType == 6)
				{
					FieldWorldData find = null;
					foreach( FieldWorldData d in _worldDatas )
					{
						if( d == null )
							continue;
						
						if( d.worldNo == f.Value.worldNo )
						{
							find = d;
							break;
						}
					}
					
					if( find == null )
					{
						find = new FieldWorldData();
						_worldDatas.Add( find );
						find.worldNo = f.Value.worldNo;
						// Whether a world has a story is decided once, when its entry is created.
						find.isWorldStory = IsHaveWorldStory(find.worldNo);
					}
					
					// Adding a field can mark the whole world opened, which decides whether
					// MakeWorld gives it a slot.
					find.AddField( f.Value );
				}
			}
		}
		
		private void SelectWorldType(int type)
		{
			// maxOrder starts below every sortIndex, so the first matching slot is always taken;
			// the slot with the highest sortIndex becomes the fallback when the remembered world
			// is not of this type.
			int maxOrder = -1;
			FieldWorld highOrderWorld = null;
			FieldWorld selectWorld = null;	
			
			int curWordlNo = FieldData.lastWorldNo;
			
			foreach( FieldWorld world in _worldSlots )
			{
				// 해당 속성의 월드는 보여주도록 한다.
				if( world.worldType == type )
				{
					world.gameObject.SetActive( true );
					
					if( maxOrder < world.sortIndex )
					{
						maxOrder = world.sortIndex;
						highOrderWorld = world;
					}
					
					if( world.data.worldNo == curWordlNo )
						selectWorld = world;
				}
				else//해당 속성의 월드는 안보여주도록 한다.
				{
					world.gameObject.SetActive( false );
					world.transform.localPosition = Vector3.zero;
				}
			}
			
			// 마지막으로 선택한 월드가 없는 경우.
			// 마지막으로 선택한 월드가 지금 보는 월드가 아닌 경우.
			if( selectWorld == null )
			{
				// 해당 속성의 월드가 하나도 없는 경우?
				if( highOrderWorld == null )
				{
					// 선택한 월드 타입에 필드가 없는 경우.
					// 혹시 보석이나 테마에 필드가 없는 경우.
					Popup.Show(DataString.Get("NO_HAVE_FIELD"));
					// Returns to the category of the world shown before the click; this re-enters
					// SelectWorldType, and the return skips centring for the empty category.
					ClickWorldButton(oldWorld.worldType);
					return;
				}
				else
				{
					selectWorld = highOrderWorld;
					// With no remembered world here, the last slot of the category is used and
					// picks its own field.
					selectWorld.OnSelectFieldAuto();
				}
			}
			else
			{
				// The remembered world restores the field last chosen in it.
				selectWorld.OnSelectField( FieldData.lastFieldNo );
			}

			drag.ResetPosition();// reset

			// The arrow sprites follow _currentWorldTypeIndex, which only the left and right
			// category steps change, not the type passed in.
			if (_currentWorldTypeIndex == 0)
			{
				btnLeftWorldType.spriteName = "field_btn_adventure_world_left";
				btnRightWorldType.spriteName = "field_btn_normal_world_right";
			}
			else if (_currentWorldTypeIndex == 1)
			{
				btnLeftWorldType.spriteName = "field_btn_special_world_left";
				btnRightWorldType.spriteName = "field_btn_extreme_world_right";
			}
			else if (_currentWorldTypeIndex == 3)
			{
				btnLeftWorldType.spriteName = "field_btn_extreme_world_left";
				btnRightWorldType.spriteName = "field_btn_special_world_right";
			}
			else
			{
				btnLeftWorldType.spriteName = "field_btn_normal_world_left";
				btnRightWorldType.spriteName = "field_btn_adventure_world_right";
			}

			// The grid is laid out again for the newly shown slots before centring on the chosen
			// one; ChangeTheWorld then records it and updates the arrows.
			grid.Reposition();
			uiCenter.Recenter(selectWorld.transform, false);
			ChangeTheWorld(selectWorld.gameObject);
			
			// Either branch hides the story button.
			if(_currentWorld.worldType == (int)WORLD_CATEGORY_INDEX.THEME)
			{
				storyBtn.SetActive(false);
			}
			else
			{
				storyBtn.SetActive(false);
			}
		}
		
		private void GoLeftWorldType()
		{
			// Steps the category cycle index down, wrapping from 0 to 3; the old value is kept so
			// GoWorldType can undo the step.
			int oldVal 			= _currentWorldTypeIndex;
			
			_currentWorldTypeIndex--;
			
			if(_currentWorldTypeIndex < 0)
			{
				_currentWorldTypeIndex = 3;
			}
			GoWorldType(_currentWorldTypeIndex, oldVal);
		}
		
		private void GoRightWorldType()
		{
			// Steps the cycle index up, wrapping from 3 to 0.
			int oldVal = _currentWorldTypeIndex;
			
			_currentWorldTypeIndex++;
			
			if(_currentWorldTypeIndex >= 4)
			{
				_currentWorldTypeIndex = 0;
			}
			GoWorldType(_currentWorldTypeIndex, oldVal);
		}
		
		// 해당 타입의 필드가 하나도 없는 경우 예외 처리.
		private void GoWorldType(int idx, int oldVal)
		{
			// Maps the cycle index to a category (0 special, 1 normal, 2 gem, 3 theme, otherwise
			// extreme) and switches only if that counter shows at least one slot. Example: from
			// gem at 2, stepping right gives 3; with no theme slots sortIndexTheme is 0, so the
			// index goes back to 2 and NO_HAVE_FIELD is shown.
			bool isGo = true;
			if(_currentWorldTypeIndex == 0)
			{
				if(sortIndexSpecial > 0)
				{
					SelectWorldType((int)WORLD_CATEGORY_INDEX.SPECIAL);
				}
				else
				{
					isGo = false;
				}
			}
			else if(_currentWorldTypeIndex == 1)
			{
				if(sortIndexNormal > 0)
				{
					SelectWorldType((int)WORLD_CATEGORY_INDEX.NORMAL);
				}
				else
				{
					isGo = false;
				}
			}
			else if(_currentWorldTypeIndex == 3)// 테마
			{
				if(sortIndexTheme > 0)
				{
					SelectWorldType((int)WORLD_CATEGORY_INDEX.THEME);
				}
				else
				{
					isGo = false;
				}
			}
			else if(_currentWorldTypeIndex == 2)
			{
				if(sortIndexGem > 0)
				{
					SelectWorldType((int)WORLD_CATEGORY_INDEX.GEM);
				}
				else
				{
					isGo = false;
				}
			}
			else
			{
				if(sortIndexExtreme > 0)
				{
					SelectWorldType((int)WORLD_CATEGORY_INDEX.EXTREME);
				}
				else
				{
					isGo = false;
				}
			}
			
			if(!isGo)
			{
				// 예외처리
				_currentWorldTypeIndex	= oldVal;
				Popup.Show(DataString.Get("NO_HAVE_FIELD"));
			}
		}
		
		public void OnSelectedStage( DataFormStage stageData, GameObject world )
		{
			// 현재 선택한 월드가 아닌 조각들이 이벤트를 날린 경우. 무시한다.
			if( _currentWorld.gameObject != world ) 
				return;

			// Special, gem and theme fields limit entries; with maxCount 3 and joinCount 3 the
			// remainder is 0, so the stage popup is not opened.
			if( _currentWorld.selectedField.data.fieldType == (int)FIELD_TYPE.SPECIAL
				|| _currentWorld.selectedField.data.fieldType == (int)FIELD_TYPE.GEM
				|| _currentWorld.selectedField.data.fieldType == (int)FIELD_TYPE.THEME)
			{
				if( _currentWorld.selectedField.data.maxCount - _currentWorld.selectedField.data.joinCount <= 0 )
				{
					Popup.Show(DataString.Get("FIELD_JOIN_OVER"));
					return;
				}
			}
			
			_selectedStage = stageData;
			OpenStageInfo();
		}
		
		//----------------// Stage Info Open //-----------------//
		private void OpenStageInfo()
		{
			popupInfo.gameObject.SetActive( true );
			// Fades the popup in from alpha 0.1 to 1 over 0.2 seconds.
			TweenAlpha ta = TweenAlpha.Begin( popupInfo.gameObject, 0.2f, 1 );
			ta.from = 0.1f;
			
			popupInfo.SetData( _selectedStage, _selectedStage.bestStarCnt );
		}
		//----------------// Stage Info Open //-----------------//
				
		public void GoBattleWithCheck( bool skipPlacement )
		{
			// In cash mode the AP requirement is zeroed, so the AP-limit check below cannot block
			// it.
			if( popupInfo.gameObject != null )
			{
				if( popupInfo.IsCashMode() )
				{
					GlobalPlacement.Instance().needAp = 0;
				}
			}

			// A requirement above the user's maximum AP can never be met, so it is refused before
			// current AP is looked at.
			if( GlobalPlacement.Instance().needAp > GameInfo.Instance.mUserInfo.mApMax )
			{
				Popup.Show( DataString.Get( "TOO_SMALL_AP_LIMIT" ) );
				return ;
			}
			
			// Checks run in order: current AP, then any required item, then the entry limit of
			// special fields; only the first failure is reported.
			if( _selectedStage.stageAp > _userInfo.mAp )
			{
				Popup p = Popup.Show( DataString.Get( "NO_AP" ), Popup.Type.OKCANCEL );
				// Confirming opens the AP window.
				p.clickOk = globalWindow.OnApButtonClick;
			}
			else if( _selectedStage.needItemInfoNo > 0 )
			{
				ItemInfo item = _userInfo.GetItemByItemInfoNo( _selectedStage.needItemInfoNo );
				
				if ( item == null || item.mCount < _selectedStage.needItemCnt )
				{
					// This item number gets its own popup whose OK leads to the item shop.
					if ( _selectedStage.needItemInfoNo == 10924 )
					{
						Popup popup = Popup.Show( DataString.Get( "NEED_PIRATE_COIN" ), Popup.Type.OKCANCEL );
						popup.clickOk = GoItemShop;
					}
					else
					{
						Popup.Show( DataString.Get( "NO_SECRET_STAGE_ITEM" ), Popup.Type.OK );
					}
				}
				else
				{
					// sf, the field selected in the current world, supplies the entry count, while
					// f, looked up by the stage's fieldNo, decides whether the limit applies.
					DataFormField sf = _currentWorld.selectedField.data;
					DataFormField f = GameData.Instance.mField.Get( _selectedStage.fieldNo );
					
					if( f.fieldType == (int)FIELD_TYPE.SPECIAL )
					{
						DataField d = GameData.Instance.mField;
						
						bool isFull = false;
						if(sf.maxCount - sf.joinCount <= 0 )
						{
							isFull = true;
						}
						
						if (isFull) {
							// A full special field offers the star charge instead of starting the
							// battle.
							OnClickCashMode();
						} else {
							GoBattle(skipPlacement);
						}
					}
					else
					{
						GoBattle(skipPlacement);
					}
				}
			}
			else
			{
				// Same entry-limit check as in the item branch above, for stages needing no item.
				DataFormField sf = _currentWorld.selectedField.data;
				DataFormField f = GameData.Instance.mField.Get( _selectedStage.fieldNo );

				if( f.fieldType == (int)FIELD_TYPE.SPECIAL )
				{
					DataField d = GameData.Instance.mField;

					bool isFull = false;
					if(sf.maxCount - sf.joinCount <= 0)
					{
						isFull = true;
					}

					if (isFull) {
						OnClickCashMode();
					} else {
						GoBattle(skipPlacement);
					}
				}
				else
				{
					GoBattle(skipPlacement);
				}
			}
		}

		private void GoItemShop()
		{
			StartCoroutine( SceneChanger.LoadLevel( this, "ZenreroShop" ) );
		}
		
		private void OnFieldJoinExtend()
		{
			// Asks the server to extend entries for the selected field's type; the reply goes to
			// ResultFieldJoinExtend.
			JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter( 3097 );
			jsonWriter.WritePropertyName( "field_type" );
			jsonWriter.Write( _currentWorld.selectedField.data.fieldType );
			jsonWriter.WriteObjectEnd();
			ScreenLock.Instance.Lock();
			
			Connector.Instance.Query(
				jsonWriter.ToString(), gameObject, "ResultFieldJoinExtend", "ShowMessageRetry", true
				);
		}
		
		private void ResultFieldJoinExtend( Result res )
		{
			ScreenLock.Instance.UnLock();
			
			// 405 and 403 are handled before the generic non-200 path, so they never reach
			// CheckCommonError.
			int status = (int)res.output["status"];
			// 필드 입장 연장은 각 방 필드에 따라 구분하고 있다. 바뀔 수 있음.
			
			if( status == 405 )//full
			{
				Popup.Show(DataString.Get("FIELD_JOIN_EXTEND_FULL"));
				return;
			}
			else if(status == 403)//charge
			{
				Popup.Show( DataString.Get( "SHOP_NOSTAR" ), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowStar;
				
				return;
			}
			else if( status != 200 )
			{
				if( NetErrorManager.CheckCommonError( status ) )
					return;
				
				Popup.Show(DataString.Get( "NET_ERROR" ) + " ResultFieldJoinExtend  " + status);
				return;
			}
			
			// On success the star balance and the selected field's entry counts, end time and cash
			// mode are replaced with the server's values.
			_userInfo.mStar = (int)res.output["data"]["star"];
			_currentWorld.selectedField.data.joinCount	= (int)res.output["data"]["join_count"];
			_currentWorld.selectedField.data.maxCount	= (int)res.output["data"]["max_count"];

			// 9월 업데이트 사항
			_currentWorld.selectedField.data.end_dt		= (int)res.output["data"]["end_dt"];
			_currentWorld.selectedField.data.cashMode	= (int)res.output["data"]["cash_mode"];
			
			_currentWorld.selectedField.data.cashMode	= (int)res.output["data"]["cash_mode"];

			_currentWorld.selectedField.SetTimeLimit();
			Popup.Show(DataString.Get("FIELD_JOIN_EXTEND_CMPT"));
		}
		
		private void GoBattleByDailyField()
		{
			// Daily-field entry request; the reply goes to ResultDailyField.
			JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter( 3095 );
			jsonWriter.WriteObjectEnd();
			ScreenLock.Instance.Lock();
			
			Connector.Instance.Query(
				jsonWriter.ToString(), gameObject, "ResultDailyField", "ShowMessageRetry", true
				);
		}
		
		private void ResultDailyField( Result res )
		{
			ScreenLock.Instance.UnLock();

			int status = (int)res.output["status"];
			if( status == 405 )//full
			{
				// The message gets the daily count limit substituted for its placeholder.
				Popup.Show(DataString.Get("FIELD_JOIN_OVER", "<>JOIN_LIMIT<>", GameData.Instance.mField.dayCountLimit ));
				return;
			}
			else if( status != 200 )
			{
				if( NetErrorManager.CheckCommonError( status ) )
					return;
				
				Popup.Show(DataString.Get( "NET_ERROR" ) + " ResultDailyField  " + status);
				return;
			}

			// The counts are stored on the shared field table, not on a selected field, and the
			// player is always sent to placement.
			GameData.Instance.mField.maxCount	= (int)res.output["data"]["max_count"];
			GameData.Instance.mField.joinCount	= (int)res.output["data"]["join_count"];
			GameData.Instance.mField.cashMode	= (int)res.output["data"]["cash_mode"];
			GoBattle(false);
		}
		
		private void GoBattle( bool skipPlacement )
		{
			GlobalStageSetting.Instance().SetStage( _selectedStage );
			// Tells the battle scenes to return to this scene.
			GlobalPlacement.Instance().backScene	= "Field";

			if ( skipPlacement )
			{
				// Skipping placement reuses the last item setting and an automatic placement and
				// loads battleMain directly.
				GlobalItemSetting.Instance().ReadLastSetting();
				GlobalPlacement.Instance().MakeAutoLocation();
				
				StartCoroutine( SceneChanger.LoadLevel( this, "battleMain" ) );
			}
			else
			{
				StartCoroutine( SceneChanger.LoadLevel( this, "battlePlacement" ) );
			}
		}
		
		// 월드 버튼 클릭하여 왼쪽 오른쪽으로  이동시 처리
		private void OnLeft( GameObject go )
		{
			// sortIndex 0 is the first slot of its category, so there is nothing to the left;
			// otherwise the slot at list position index - 1 is centred and ChangeTheWorld takes
			// whatever is now centred.
			if( _currentWorld.sortIndex > 0 )
			{
				uiCenter.Recenter( _worldSlots[ _currentWorld.GetComponent<FieldWorld>().index - 1 ].gameObject.transform, true );
				ChangeTheWorld();
			}
		}
		
		private void OnRight( GameObject go )
		{
			// The current category's counter is its slot count, and moving right is allowed only
			// below the last sortIndex. Example: three normal worlds have sortIndex 0 to 2 and
			// count 3, so from sortIndex 2 the test 2 < 2 fails.
			FieldWorld curWorld = _currentWorld.GetComponent<FieldWorld>();
			int idx = 0;
			
			if( curWorld.worldType == (int)WORLD_CATEGORY_INDEX.SPECIAL )
			{
				idx = sortIndexSpecial;
			}
			else if( curWorld.worldType == (int)WORLD_CATEGORY_INDEX.EXTREME )
			{
				idx = sortIndexExtreme;
			}
			else if( curWorld.worldType == (int)WORLD_CATEGORY_INDEX.GEM )
			{
				idx = sortIndexGem;
			}
			else if( curWorld.worldType == (int)WORLD_CATEGORY_INDEX.THEME )
			{
				idx = sortIndexTheme;
			}
			else
			{
				idx = sortIndexNormal;
			}
			
			if( curWorld.sortIndex < idx - 1 )
			{
				uiCenter.Recenter( _worldSlots[ curWorld.index + 1 ].gameObject.transform, true );
				ChangeTheWorld(); 
			}
		}

		private void SetBtn()
		{
			// Same rule as OnLeft and OnRight: the left arrow is live above sortIndex 0, the right
			// one below count - 1. A lone gem placeholder, sortIndex 0 and count 1, gets both
			// arrows disabled.
			int idx = _currentWorld.GetComponent<FieldWorld>().sortIndex;
			int worldType = _currentWorld.GetComponent<FieldWorld>().worldType;
			if( idx > 0 )
			{
				btnLeftBg.spriteName = "ui_big_arrow_l_up_l2";
				leftTweenScale.enabled = true;
			}
			else
			{
				btnLeftBg.spriteName = "ui_big_arrow_l_dis_l2";
				leftTweenScale.enabled = false;
			}
			
			int count = 0;
			if( worldType == (int)WORLD_CATEGORY_INDEX.SPECIAL )
			{
				count = sortIndexSpecial;
			}
			else if( worldType == (int)WORLD_CATEGORY_INDEX.EXTREME )
			{
				count = sortIndexExtreme;
			}
			else if( worldType == (int)WORLD_CATEGORY_INDEX.THEME )
			{
				count = sortIndexTheme;
			}
			else if( worldType == (int)WORLD_CATEGORY_INDEX.GEM )
			{
				count = sortIndexGem;
			}
			else
			{
				count = sortIndexNormal;
			}
			
			if( idx < count - 1 )
			{
				btnRightBg.spriteName = "ui_big_arrow_r_up_l2";
				rightTweenScale.enabled = true;
			}
			else
			{
				btnRightBg.spriteName = "ui_big_arrow_r_dis_l2";
				rightTweenScale.enabled = false;
			}
		}
		
		// 스토리가 있는지검사. 해당 월드에 에피소드가 있는지 여부 
		private bool IsHaveWorldStory( int worldno )
		{
			
			// True exactly when the world story table has an entry for this world number.
			if (GameData.Instance.mWorldStory.Get(worldno) != null)
			{
				return true;
			}
			
			return false;
		}
		
		private void OnClickCashMode()
		{
			Debug.Log("void OnClickCashMode()");
			
			// The message gets the recharge count substituted; OK sends the charge request.
			Popup popup = Popup.Show(DataString.Get("DUNGEON_CHARGE", "<>STAR<>", MetaData.SPECIAL_RECHARGE_COUNTABLE), Popup.Type.OKCANCEL );
			popup.clickOk = OnClickCashModeOK;
		}
		
		private void OnClickCashModeOK()
		{
			UserInfo userInfo = GameInfo.Instance.mUserInfo;
			
			// Builds the request by hand with cmd 3097 and the user's id, number and session but
			// no field_type, and does not lock the screen; ResultCashMode does not unlock it
			// either.
			JsonWriter jw = new JsonWriter();
			jw.WriteObjectStart();
			jw.WritePropertyName("cmd"); jw.Write(3097);
			jw.WritePropertyName("kakao_id"); jw.Write(userInfo.mKakaoId);
			jw.WritePropertyName("user_no"); jw.Write(userInfo.mUserNo);
			jw.WritePropertyName("session"); jw.Write(userInfo.mSession);
			jw.WriteObjectEnd();
			
			Connector.Instance.Query( jw.ToString(), gameObject, "ResultCashMode", "ShowMessageRetryDestroy", true );
		}
		
		private void ResultCashMode(Result res)
		{
			int status = (int)res.output["status"];
			
			// Success updates the star balance and the shared field table's counts; statuses other
			// than 200 and 402 to 405 show nothing.
			if (status == 200) {
				GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
				GameData.Instance.mField.joinCount = (int)res.output["data"]["join_count"];
				GameData.Instance.mField.maxCount = (int)res.output["data"]["max_count"];
				GameData.Instance.mField.cashMode = (int)res.output["data"]["cash_mode"];
				
				Popup.Show(DataString.Get("OK_CHARGE"));
			} else {
				switch(status) {
				case 402: // absent dungeon or time limit
					Popup.Show("Error " + status, Popup.Type.OK);
					break;
				case 403: // no star
					Popup.Show( DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL ).clickOk = PopupCashShop.ShowStar;
					break;
				case 404:
					Popup.Show("Error " + status, Popup.Type.OK);
					break;
				case 405: // full
					Popup.Show(DataString.Get("DONT_CHARGE"));
					break;
				}
			}
		}

		// 월드 버튼 이미지 세팅
		private void SetWorldButton()
		{
			//월드 버튼 이미지 세팅을 잡아준다.
			worldButtons[0].SetWorldButton(this, (int)WORLD_CATEGORY_INDEX.NORMAL );//adventure
			// Buttons 0 to 4 are bound in the order normal, gem, special, theme, extreme, so
			// worldButtons needs at least five entries.
			worldButtons[1].SetWorldButton(this, (int)WORLD_CATEGORY_INDEX.GEM );//gem
			worldButtons[2].SetWorldButton(this, (int)WORLD_CATEGORY_INDEX.SPECIAL );//dual
			worldButtons[3].SetWorldButton(this, (int)WORLD_CATEGORY_INDEX.THEME );//theme
			worldButtons[4].SetWorldButton(this, (int)WORLD_CATEGORY_INDEX.EXTREME );//extreme
			
			// 시즌2에서 익스트림 버튼 보임처리
			int viewFlag = GameInfo.Instance.mUserInfo.exWorldOpen;
			// The extreme button is shown only when exWorldOpen is 1.
			worldButtons[4].gameObject.SetActive( viewFlag == 1 );
		}

		// 특정 월드 버튼을 클릭했을 경우.
		public void ClickWorldButton( int worldType )
		{
			// Remembers the current world so SelectWorldType can return to its category if the new
			// one is empty; only the matching button is drawn pressed.
			oldWorld = _currentWorld;
			// 월드 버튼 UI
			foreach(WorldButton wbt in worldButtons)
			{
				if(wbt.worldTypeNo == worldType)
				{
					wbt.DrawClick(true);
				}
				else
				{
					wbt.DisClick();
				}
			}

			// 월드 타입, 인덱스 변경
			SelectWorldType(worldType);
		}

		public bool SetThemeStoryText()
		{
			// The path is story/theme_0 plus the sortIndex, so 1 loads story/theme_01 and 12 loads
			// story/theme_012; a missing asset returns false and leaves the label unchanged.
			TextAsset txt = (TextAsset)Resources.Load("story/theme_0"+ (_currentWorld.sortIndex));

			//story/theme_01
			if( txt != null )
			{
				string sRes = txt.text;
				storyLabel.text = sRes;
				return true;
			}
			return false;
		}

		public void ShowStory()
		{
			// The popup opens only if the story text was found.
			if( SetThemeStoryText() )
			{
				storyPopup.SetActive(true);
			}
		}
		
		public void CloseStoryPopup()
		{
			storyPopup.SetActive(false);
		}
		
		/// <summary>
		/// Category picked by LevelUpEvent, kept for GoLv_Content and cleared once used.
		/// </summary>
		private int eventWorldType = 0;
		public void LevelUpEvent()
		{
			// Only lvEvent values 5, 10 and 30 lead anywhere, to gem, special and theme; other
			// values leave lvEvent untouched.
			int curEvent = _userInfo.lvEvent;
			
			if(curEvent == 5)// 5-보석,익스트림 개방
			{
				eventWorldType = (int)WORLD_CATEGORY_INDEX.GEM;
			}
			else if(curEvent == 10)// 10-듀얼 컨텐츠 개방
			{
				eventWorldType = (int)WORLD_CATEGORY_INDEX.SPECIAL;
			}
			else if(curEvent == 30)// 테마 컨텐츠 개방
			{
				eventWorldType = (int)WORLD_CATEGORY_INDEX.THEME;
			}
			else
			{
				return;
			}
			
			if(eventWorldType != 0)
			{
				// Clearing lvEvent shows the popup once; its text key is Lv_Contents_ plus the
				// event value, e.g. Lv_Contents_10.
				_userInfo.lvEvent = 0;
				
				PopupBase p = PopupLvEvent.Show(DataString.Get( "Lv_Contents_" + curEvent ), eventWorldType );
				p.clickOk = GoLv_Content;
			}
			
		}
		
		private void GoLv_Content()
		{
			// Clicks the button of the stored category, as ResultFieldList does for the restored
			// world.
			foreach(WorldButton wbt in worldButtons)
			{
				if(wbt.worldTypeNo == eventWorldType)
				{
					wbt.OnClick();
					eventWorldType = 0;
					break;
				}
			}
		}
	}
}
