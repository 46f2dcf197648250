/*
 * Drives the new mark on the village quest button. On Start it checks for a quest-type achievement
 * that can be completed and for unclaimed daily quest rewards, and records each in a bit flag.
 * SetSprite shows the daily mark when only the daily bit is set. When both bits are set, Update
 * alternates the daily and new marks every four seconds. A click forwards methodName to the
 * Villiage object.
 */
using System.Collections.Generic;

using UnityEngine;

public class VilliageQuestBtn : MonoBehaviour
{
	private const int _MASK_NORMAL_QUEST = 0x0001;
	private const int _MASK_DAILY_QUEST = 0x0002;
	private const float _CHANGE_TICK = 1.0f;	

	public Villiage main;
	public string methodName;

	public GameObject markNew;
	public UISprite _sprite;
	
	/// <summary>
	/// Bit 1 marks a completable normal quest and bit 2 an unclaimed daily reward. Bits are only
	/// ever set here and never cleared.
	/// </summary>
	private int _flagState;
	private float _tick;
	private bool _isShowDailyMark;
	
	private void Start()
	{
		_flagState = 0;
		
		markNew.SetActive(CheckNewAchieve());
		CheckDailyQuestComplete();
		SetSprite();
	}
	
	private bool CheckNewAchieve()
	{
		// After an incomplete achievement of a given type is tested, later entries of that type
		// that come right after it are skipped, except for four types whose entries are all
		// tested.
		int lastType = -1;

		AchieveManager achieveMgr = GameInfo.Instance.mUserInfo.mAchieve;

		System.Collections.Generic.Dictionary<int, DataFormAchieve> dt = GameData.Instance.mAchieve.list;
		foreach (KeyValuePair<int, DataFormAchieve> iter in dt)
		{
			// 퀘스트 타입이 아니면.. 
			if( !iter.Value.IsQuestType() )
			{
				continue;
			}
			
			// 완료된 업적인 경우... ///////////////////////
			if( iter.Value.isComplete )
			{
				continue;
			}
			
			// 같은 type에서 가장 진행률이 높은 업적이 아닌경우
			if( lastType == iter.Value.type && iter.Value.type != (int)DataAchieve.TYPE.HERO_HAVE_COUNT && iter.Value.type != (int)DataAchieve.TYPE.ITEM_PIECE_COUNT && iter.Value.type != (int)DataAchieve.TYPE.ITEM_VIP_COUNT && iter.Value.type != (int)DataAchieve.TYPE.VIP_MONEY_USE_BUY_ITEM )
			{
				continue;
			}
		
			lastType = iter.Value.type;

			if (DataAchieve.IsCanComplete(iter.Value, achieveMgr))
			{
				_flagState |= _MASK_NORMAL_QUEST;
				// The check returns at the first completable achievement, after setting the normal
				// bit.
				return true;
			}
		}
		
		return false;
	}
	
	private void CheckDailyQuestComplete()
	{
		if (DailyQuestManager.Instance.IsHaveReward())
		{
			_flagState |= _MASK_DAILY_QUEST;
		}
	}
	
	public void SetSprite()
	{
		// The last child sprite tagged NewMark wins. If there is none, the value assigned in the
		// inspector stays.
		UISprite[] child = gameObject.GetComponentsInChildren< UISprite >();

		for( int i = 0, end = child.Length; i < end; ++i )
		{
			if( child[i].CompareTag( "NewMark" ) == true )
			{
				_sprite = child[i];
			}	
		}
		
		if ( (_flagState & _MASK_NORMAL_QUEST) == 0 && (_flagState & _MASK_DAILY_QUEST ) != 0 )
		{
			if ( _sprite != null && _sprite.atlas != null && _sprite.atlas.GetSprite( "common_daily_mark" ) != null )
			{
				_sprite.spriteName = "common_daily_mark";
				_sprite.MakePixelPerfect();
			}
		}
	}

	private void Update()
	{
		if ( _flagState == ( _MASK_NORMAL_QUEST | _MASK_DAILY_QUEST ) )
		{
			_tick += Time.deltaTime;
			// _tick adds up frame time until it reaches 4 seconds. For example, with 0.5 s frames
			// the mark flips every 8 frames.
			if (_tick >= _CHANGE_TICK * 4.0f)
			{
				_tick = 0.0f;
				_isShowDailyMark = !_isShowDailyMark;
				
				if ( _isShowDailyMark )
				{
					_sprite.spriteName = "common_daily_mark";
					_sprite.MakePixelPerfect();
				}
				else
				{
					_sprite.spriteName = "common_new_mark";
					// The new mark gets a fixed 53 by 31 scale rather than being resized from its
					// sprite.
					_sprite.gameObject.transform.localScale = new Vector3( 53, 31, 1.0f );
				}
			}
		}
	}
	
	public void Refrash()
	{
		Debug.Log("public void Refrash()");
		// This does not reset _flagState or rerun the daily check, so the flags only ever
		// accumulate.
		markNew.SetActive(CheckNewAchieve());
	}
	
	void OnClick()
	{
		main.gameObject.SendMessage(methodName);
	}
}
