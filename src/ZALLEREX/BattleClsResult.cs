/*
 * Shows the battle result screen. On Start it draws the current hero's image, the battle point
 * total and change, the experience and gold gained, and the reward items from the static
 * battleReward, then saves the reward to the user info. It also announces extra item slots when
 * the hero leveled up to a level that has them. For Google logins it reports the battle point
 * score to Google Play Games, signing in first if needed.
 */
using UnityEngine;
using System.Collections.Generic;

using GooglePlayGames;

namespace ZALLEREX
{
	public class BattleClsResult : SceneManager
	{
		/// <summary>
		/// Must be set before this scene starts, because Start and InitResult read it without a
		/// null check.
		/// </summary>
		[HideInInspector]
		public static RewardManager battleReward = null;


		/// <summary>
		/// character image
		/// </summary>
		public UISprite heroIllu;
		
		public UISprite[] nosBp = new UISprite[5];
		
		public GameObject expComma1;
		public GameObject expComma2;
		
		public GameObject goldComma1;
		public GameObject goldComma2;
		
		public UISprite[] nosExp = new UISprite[9];
		public UISprite[] nosGold = new UISprite[9];
		
		public ItemSlot4Result[] items = new ItemSlot4Result[1];
		
		public UISprite addBpPlusMark;
		public UISprite[] nosAddBp = new UISprite[2];
		
		// Use this for initialization
		void Start ()
		{
			InitScene ();
			EAvatar.ResetAvatarData ();
			
			InitResult ();
			
			// Effect
			FadeIn ();
			
			HeroInfo hi = GameInfo.Instance.mUserInfo.GetCurrentHero ();
			
			if (battleReward.herolLvUp && ItemButtonManager.IsExtendedItemSlot (hi.mLevel)) {
				Popup.Show (DataString.Get ("BATTLE_ITEMSLOT_EXTENDED", "<>HERO<>", 
					hi.mForm.name, "<>EA<>", ItemButtonManager.GetBattleItemCnt (hi.mLevel)));				
			}
						
			// 전투속도 관련 업데이트 후 즉시 랭킹 업데이트 되지않는 문제 수정을 위해 임시로 추가
			SendGoogleLeaderBoard();
		}
		
		void InitResult ()
		{
			UserInfo ui = GameInfo.Instance.mUserInfo;
					
			heroIllu.spriteName = ui.GetCurrentHero ().mForm.avaid + "_sd";
			heroIllu.MakePixelPerfect ();
						
			// add battle point
			UIUtil.SetNumberDeactiveZero (nosBp, ui.mBp, "battle_result_time_count0");
			
			// A change of zero counts as a gain: 0 gets the plus mark in light blue, while -3 gets
			// the other mark in light red.
			UIUtil.SetNumberDeactiveZero (nosAddBp, battleReward.addBattlePoint, "battle_result_time_count0");
			Color addBpColor = Color.white;
			if (battleReward.addBattlePoint >= 0) {
				addBpColor = new Color (0.5f, 0.9f, 1f);
				addBpPlusMark.spriteName = "battle_result_time_13";
			} else {
				addBpColor = new Color (1f, 0.5f, 0.5f);
				addBpPlusMark.spriteName = "battle_result_time_14";
			}
			foreach (UISprite s in nosAddBp) {
				s.MakePixelPerfect ();
				s.color = addBpColor;
			}
			addBpPlusMark.color = addBpColor;
			addBpPlusMark.MakePixelPerfect ();
				
			// add Exp
			UIUtil.SetNumberDeactiveZero (nosExp, battleReward.addExp, "battle_result_time_count0");
			
			// add Gold
			UIUtil.SetNumberDeactiveZero (nosGold, battleReward.addGold, "battle_result_time_count0");
			
			SetCommma (expComma1, expComma2, battleReward.addExp);
			SetCommma (goldComma1, goldComma2, battleReward.addGold);
			
			// item
			int i = 0;
			// Reward items fill the item slots in order, and leftover slots get null data.
			foreach (KeyValuePair<int,ItemInfo> v in battleReward.GetItems()) {
				items [i].SetData (v.Value);
				i++;
			}
			for (; i<items.Length; i++)
				items [i].SetData (null);
			
			// Runs only after the values above are displayed, so the battle point total shown is
			// the value read before SaveToUserInfo is called.
			battleReward.SaveToUserInfo ();
		}
		
		/// <summary>
		/// Chooses separators from the digit count of value: 1234567 has 7 digits so both are
		/// shown, 4567 has 4 so only com2 is shown, and 999 hides both.
		/// </summary>
		void SetCommma (GameObject com1, GameObject com2, int value)
		{
			int length = value.ToString ().Length;
			if (length >= 7) {
				com1.SetActive (true);
				com2.SetActive (true);
			} else if (length >= 4) {
				com1.SetActive (false);
				com2.SetActive (true);
			} else {
				com1.SetActive (false);
				com2.SetActive (false);
			}
		}
		
		// UI Event
		void GoCls (GameObject go)
		{
			// Enable Screen Sleep
			Screen.sleepTimeout = -2;
			
			// Colosseum
			if (GlobalPlacement.Instance().isFriendCls) {
				// The sleep timeout of -2 above is Unity's SleepTimeout.SystemSetting. The friend
				// flag then chooses between the Friend and colosseum scenes.
				StartCoroutine (SceneChanger.LoadLevel (this, "Friend"));
			} else {
				StartCoroutine (SceneChanger.LoadLevel (this, "colosseum"));
			}			
		}
		
		
		// Google Play Leaderboard 관련 추가
		public bool Authenticated
		{
			get { return Social.Active.localUser.authenticated; }
		}
		
		/// <summary>
		/// Only Google logins report. The score is the user's battle point total, and the report
		/// result is ignored.
		/// </summary>
		void SendGoogleLeaderBoard()
		{
			// 구글계정으로 로그인 한 경우에만 리더보드를 갱신시도해본다. 성공여부는 관심이 없고 그냥 로그인만 해두면 됨
			if( GameInfo.Instance.mUserInfo.login_type == eLOGIN_TYPE.GOOGLE )
			{
				// silent 인증하기
				if( Authenticated )
				{
					Social.ReportScore((long)GameInfo.Instance.mUserInfo.mBp, "YOUR_LEADERBOARD_ID", (bool success) =>
       		 		{
					});
				}
				else
				{
					// When not yet signed in, the Play Games platform is activated and given a
					// default leaderboard before authenticating, and the score is sent only if
					// sign-in succeeds.
					PlayGamesPlatform.Activate();
					
					// 리더보드에 빨리 Show할 수 있게 변경
					((PlayGamesPlatform)Social.Active).SetDefaultLeaderboardForUI("YOUR_LEADERBOARD_ID");
											
					Social.localUser.Authenticate((bool success) =>
					{
						if (success)
						{
							Social.ReportScore((long)GameInfo.Instance.mUserInfo.mBp, "YOUR_LEADERBOARD_ID", (bool successLeader) =>
		       		 		{
							});
						}
						else
						{
							Debug.LogWarning("Failed to sign in with Google Play Games.");
						}
					});
				}
			}
		}
		
		
	}
	
}
