/*
 * One board cell of the placement screen, holding either a placed PlacementSlot (own mercenary or
 * friend) or the leader HeroInfo, drawn as an avatar. Taps go through ClickManager. With nothing
 * selected, a filled cell becomes the selection; tapping it again empties it. Tapping another cell
 * swaps the two cells' contents, and tapping with a list slot selected places that slot here.
 * Changes record the cell's content in PlayerPrefs under the key for groupIndex, i and j, and call
 * locManager.RefreshCount.
 */
using UnityEngine;

namespace ETM_PLACEMENT
{
	public class LocationForm : MonoBehaviour, ISelectable {
		public BattlePlacement		main;
		public GameObject 		avatarHolder;
		public UISprite	block;
		public GameObject		goSelectAni;
		public TweenPosition	selectTween;
		
		[HideInInspector]
		public int		groupIndex;
		public int		i;
		public int		j;
	
		
		HeroInfo 		_hero;
		PlacementSlot	_slot;
		AvatarBone		_avatar;
	
		public void Start()
		{
			Vector3	pos = gameObject.transform.localPosition;
			// Ties each cell's z to its height; e.g. y = -200 moves z by -0.2 and y = 100 moves it
			// by +0.1.
			gameObject.transform.localPosition = new Vector3(pos.x, pos.y, pos.z+  (pos.y/1000));
		}
		
	
		
		public HeroInfo  hero
		{
			get
			{
				return _hero;
			}
		} 
		
		/// <summary>
		/// False for a leader hero or an empty cell, otherwise the placed slot's isFriend.
		/// </summary>
		public bool 	isFriend
		{
			get
			{
				if(_hero != null)
				{
					return false;
				}
				
				if(slot == null)
				{
					Debug.LogWarning("error");
					return false;
				}
				
				return _slot.isFriend;
			}
		} 
			
		/// <summary>
		/// Clears the selection, detaches the slot from this cell and removes the avatar; empty and
		/// hero-only cells are left as they are.
		/// </summary>
		public void OnDoubleClick()
		{
			if(_slot == null)
			{
				return;	
			}
			
			ClickManager.Instance().SetSelector(null, true);
			_slot.RollBack();
			RollBack();
		}
	
		public void RollBack()
		{
			OnClicked2Target();
		}
		
		public void AddHero(HeroInfo hero)
		{
			_hero = hero;
			MakeAvatar(hero.mForm.avaid, null);
		}
	
		public bool OnClick()
		{
			return OnClick(true);
		}

		public bool OnClick(bool playSound)
		{
			bool isFriendMode = BattlePlacement.isFriendMode;
			ATManager.getInstance().ShowSubContent();
			
			ISelectable selectable = ClickManager.Instance().GetCurrent();

			if(playSound)
			{
				ESoundManager.Instance.Play("event_7");
			}
			
			// Nothing selected yet: an empty cell can't be selected. A filled cell is tinted,
			// becomes the selection and shows its marker; the slot list recenters on its slot only
			// when the slot's friend flag matches the current mode.
			if(selectable == null)
			{
				if(!IsHaveAvatar())
				{
					return false;
				}

				_avatar.eAvatar.mSpr.color = Color.magenta * 0.7f;				
				ClickManager.Instance().SetSelector(this, false);
				goSelectAni.SetActive(true);
				// The marker tween runs 40 to 50 units above the sprite's y scale; e.g. a scale of
				// 100 gives 140 to 150.
				selectTween.from = new Vector3(0,_avatar.eAvatar.mSpr.transform.localScale.y+40f, -2f);
				selectTween.to = new Vector3(0,_avatar.eAvatar.mSpr.transform.localScale.y+50f,-2f);

				if(_hero == null && 
					isFriendMode == slot.isFriend)
				{
					main.slotCenter.Recenter(slot.gameObject.transform, true);
				}
				return true;
			}

			
			// Tapping the cell that is already selected empties it and returns false.
			if((selectable as LocationForm ) == this)
			{
				OnDoubleClick();
				return false;
			}

			
			if(selectable.GetSelType() == ClickManager.SELECT_TYPE.BLOCK)
			{
				// Swap: the other cell's slot and hero are saved, the other cell takes this cell's
				// content through ChangeAvatar, and this cell is cleared and rebuilt from the
				// saved values. Either side may be empty, so moving into an empty cell takes the
				// same path.
				LocationForm	loc = (LocationForm)selectable;
				
				PlacementSlot 	curSlot = loc.slot;
				HeroInfo		curHero = loc.hero;
				
				loc.ChangeAvatar(_slot, _hero);

				// Must run before _slot is replaced: it destroys the current avatar and writes 0
				// for this cell, and it does nothing if the cell is already empty.
				RollBack();
				_slot = curSlot;
				if(_slot != null)
				{
					_slot.block = this;
				}
				_hero = curHero;
				
				if(_slot != null)
				{
					MakeAvatar(_slot.avaid, _slot.merData);
				}
				else if(_hero != null)
				{				
					MakeAvatar(_hero.mForm.avaid, null);
				}
			}
			else if(selectable.GetSelType() == ClickManager.SELECT_TYPE.AVATAR_IN_LIST)
			{
				// Placing from the list: a leader cell refuses. An occupied cell accepts only a
				// slot with the same friend flag and evicts its current slot first. An empty cell
				// is refused once the count for the current mode reaches maxCount, with a popup
				// chosen by the incoming slot's friend flag.
				if(_hero != null)
				{
					return false;
				}
				
				if(IsHaveAvatar())
				{
					if(((PlacementSlot)selectable).isFriend != _slot.isFriend)
					{
						return false;
					}
					OnDoubleClick();
				}
				else if(main.locManager.GetAddCount(isFriendMode) >= main.locManager.maxCount)
				{
					if(((PlacementSlot)selectable).isFriend)
					{
						Popup.Show(DataString.Get("PLACEMENT_NOMORE_FRIEND"));
					}
					else
					{
						Popup.Show(DataString.Get("PLACEMENT_NOMORE_MER"));
					}
					return false;
				}
				
				_slot = (PlacementSlot)selectable;
				// Marks the list slot as mounted and clears its auto-placed flag before the avatar
				// is built.
				selectable.OnClicked2Target();
				MakeAvatar(_slot.avaid, _slot.merData);

				// The recommended-friend notice appears only once, because the NotLeaderSkill flag
				// then stays 1.
				if(_slot.heroData != null && _slot.heroData.isRecommendFriend == 1)
				{
					if( PlayerPrefs.GetInt("NotLeaderSkill") == 0 )
					{
						PlayerPrefs.SetInt("NotLeaderSkill", 1);
						Popup.Show(DataString.Get("RECOMMEND_FRIEND_NOT_LEADER"));						
					}
				}
			}
			
			// Paths reaching here end with no selection, the slot pointing back at this cell and
			// the counts refreshed.
			ClickManager.Instance().SetSelector(null, false);
			
			if(_slot != null)
			{
				_slot.block = this;
			}
			main.locManager.RefreshCount();
			
			return true;
		}
		
		public void UnSelected()
		{
			if(!IsHaveAvatar())
			{
				return;
			}
			
			goSelectAni.SetActive(false);
			_avatar.eAvatar.mSpr.color = Color.white;
		}
		
		
		public ClickManager.SELECT_TYPE GetSelType()
		{
			return ClickManager.SELECT_TYPE.BLOCK;
		}

		/// <summary>
		/// Empties the cell: drops slot and hero, destroys the avatar, shows the empty block and
		/// writes 0 for the cell. The slot itself isn't told; callers such as OnDoubleClick roll it
		/// back separately.
		/// </summary>
		public void OnClicked2Target()
		{
			if(!IsHaveAvatar())
			{
				return;
			}
			_hero = null;
			block.gameObject.SetActive(true);
			Destroy(_avatar.gameObject);
			_avatar = null;
			_slot = null;
			goSelectAni.SetActive(false);
			
			main.locManager.RefreshCount();
			PlayerPrefs.SetInt(PlayerPrefsString.GetBattleLoc(this.groupIndex, this.i, this.j), 0);
			PlayerPrefs.Save();
		}
	
		public PlacementSlot slot
		{
			get
			{
				return _slot;
			}
		}
	
		/// <summary>
		/// Clears this cell, then takes the given content; a null slot with a null hero leaves it
		/// empty.
		/// </summary>
		void ChangeAvatar(PlacementSlot slot, HeroInfo hero)
		{
			RollBack();
			_slot = slot;
			_hero = hero;
			
			if(_slot != null)
			{
				_slot.block = this;
			}
			
			if(_slot != null)
			{
				MakeAvatar(_slot.avaid, _slot.merData); 
			}
			
			if(_hero != null)
			{				
				MakeAvatar(_hero.mForm.avaid, null);
			}
		}
		
		/// <summary>
		/// Builds the avatar under avatarHolder and hides the empty block. The cell's PlayerPrefs
		/// value becomes the mercenary's mMerNo for an own mercenary and int.MaxValue for the
		/// leader hero; a friend slot leaves it unchanged. Unusable mercenaries play the tired
		/// action as their base action.
		/// </summary>
		public void MakeAvatar(string avaid, MercenaryInfo mer)
		{
			_avatar = AvatarUtil.MakeAvatarWithUI(avaid, avatarHolder.transform, false, mer);			
			if(mer != null && !mer.canUse)
			{
				_avatar.eAvatar.baseAct = _avatar.eAvatar.ACT_TIRED;
				_avatar.eAvatar.act(_avatar.eAvatar.ACT_TIRED);
			}
			_avatar.eAvatar.SetMoudeEnabeld(false);
			block.gameObject.SetActive(false);
			
			if(_slot != null)
			{
				if(_slot.merData != null)
				{
					PlayerPrefs.SetInt(PlayerPrefsString.GetBattleLoc(groupIndex, i, j), _slot.merData.mMerNo);
					_avatar.SetAttakType(_slot.merData.mForm.attackType);
				}
				else if(_slot.heroData != null)
				{
					_avatar.SetFriendMark();
					_avatar.SetAttakType(_slot.heroData.mForm.attackType);
				}
				
				_avatar.SetType(_slot.battleType);

				MakeStageAttibute(_avatar, _slot.battleType);
			}
			
			
			if(_hero != null)
			{
				PlayerPrefs.SetInt(PlayerPrefsString.GetBattleLoc(groupIndex, i, j), int.MaxValue);
				_avatar.SetLeaderMark();
				_avatar.SetAttakType(_hero.mForm.attackType);
				_avatar.SetType(_hero.mForm.battleType);
				
				MakeStageAttibute(_avatar, _hero.mForm.battleType);
			}

			PlayerPrefs.Save();
		}
		
		
		/// <summary>
		/// Mark 1 for the stage's first battle type, -1 for its second, no change otherwise; 0 when
		/// friend use is off or no stage is chosen (the stone game).
		/// </summary>
		private void MakeStageAttibute(AvatarBone avatar, int battleType)
		{
			if(!GlobalPlacement.Instance().CheckFriendUse() || GlobalStageSetting.Instance().GetStage() == null)
			{
				avatar.SetStatUpMark(0);
				return;
			}

			if(GlobalStageSetting.Instance().GetStage().property1_battleType == battleType)
			{
				avatar.SetStatUpMark(1);
			}
			else if(GlobalStageSetting.Instance().GetStage().property2_battleType == battleType)
			{
				avatar.SetStatUpMark(-1);
			}
		}
		
		public bool IsHaveAvatar()
		{
			if(_slot != null || _hero != null)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// With checkFriend false, true for the leader hero or an own mercenary; with checkFriend
		/// true, true only for a friend slot, one that carries heroData.
		/// </summary>
		public bool IsHaveAvatar(bool checkFriend)
		{
			if (_hero != null  && checkFriend == false)
			{
				return true;
			}
			
			if(_slot != null)
			{
				if(_slot.merData != null && checkFriend == false)
				{
					return true;
				}
				else if(_slot.heroData != null && checkFriend == true)
				{
					return true;
				}
			}

		
			return false;	
		}
	}
}
