using UnityEngine;


namespace ZALLEREX
{
	/// <summary>
	/// Controller of buttons on battle scene.
	/// </summary>
	public class UiButtons : MonoBehaviour
	{
		/// <summary>
		/// The main.
		/// </summary>
		public BattleMain main;
		
		/// <summary>
		/// The battle time.
		/// </summary>
		public BattleTime battleTime;
		
		/// <summary>
		/// The game object of Button of Info
		/// </summary>
		public GameObject infoBtn;
		
		/// <summary>
		/// sprite of AUTO ATTACK mode
		/// </summary>
		public UISprite autoAttackButton;
		/// <summary>
		/// The pause menu.
		/// </summary>
		public PopupMenu menu;
		private bool buttonEnabled = false;
		
		/// <summary>
		/// The fast modebutton.
		/// </summary>
		public UISprite fastModebutton;
		
		/// <summary>
		/// The is fast mode.
		/// </summary>
		int isFastMode = 0;
		
		/// <summary>
		/// The ai modebutton.
		/// </summary>
		public UISprite aiModebutton;
		
		/// <summary>
		/// The go info.
		/// </summary>
		public GameObject goInfo;
		
		public UISprite pauseModeButton;
		
		// Use this for initialization
		void Start ()
		{
			// 값을 읽어서 셋팅해준다.

			SetFastMode(PlayerPrefs.GetInt(PlayerPrefsString.GetBattleSpeed()) );
			// AI mode is stored as 1 for on; a missing key starts with it off.
			SetAiMode( PlayerPrefs.GetInt(PlayerPrefsString.GetBattleAI()) == 1 );
			// Auto-attack is stored inverted: 0 means on, so a missing key (read as 0) starts with
			// auto-attack on.
			SetAutoAttack( PlayerPrefs.GetInt(PlayerPrefsString.GetBattleAutoAttack()) == 0 );

			if (ATManager.getInstance().IsTutorialMode())
			{
				infoBtn.SetActive (false);
			}
				
		}
		
		public void SetEnable(bool val)
		{
			buttonEnabled = val;
			
			if (val)
				pauseModeButton.spriteName = "battle_btn_pause_up_l3";
			else
				pauseModeButton.spriteName = "battle_btn_pause_dis_l3";
		}
		
		/// <summary>
		/// Raises the fast foward event.
		/// </summary>
		void OnFastFoward ()
		{
			// Speed cycles 0 (1.5x), 1 (2x), 2 (1x) and back to 0.
			isFastMode++;
			
			if (isFastMode > 2)
				isFastMode = 0;
			
			
			// 如果 isFastMode 是 1 代表選擇快速模式。
			// 此時要求最高主角是 5 等以上。
			// 否則變為 2
			if (isFastMode == 1 && GameInfo.Instance.mUserInfo.GetHighestHeroLevel() < 5) {
				// Below hero level 5 the 2x step is skipped, so the cycle becomes 0, 2, 0.
				isFastMode = 2;	
			}
			
			
			SetFastMode (isFastMode);
			PlayerPrefs.SetInt (PlayerPrefsString.GetBattleSpeed (), isFastMode);
			PlayerPrefs.Save ();
		}
		
		/// <summary>
		/// Values other than 0 and 1 all fall through to normal 1x speed, so a stored out-of-range
		/// value is handled.
		/// </summary>
		void SetFastMode (int val)
		{
			isFastMode = val;
			if (isFastMode == 0) {
				battleTime.speed = 1.5f;
				fastModebutton.spriteName = "battle_button_1halfXon";
			} else if (isFastMode == 1) {
				battleTime.speed = 2f;
				fastModebutton.spriteName = "battle_button_2Xon";
			} else {
				battleTime.speed = 1f;
				fastModebutton.spriteName = "battle_button_2Xoff";
			}
			fastModebutton.MakePixelPerfect ();
		}
		
		void OnAiMode (GameObject go)
		{	
			// AI and auto-attack toggles both require a hero of level 5 or higher and show the
			// same message otherwise.
			if (GameInfo.Instance.mUserInfo.GetHighestHeroLevel () < 5) {
				Popup.Show (DataString.Get ("CANT_USE_AIMODE", "<>LV<>", 5), 2f);
				return;
			}		
		
			main.gMain.isAiMode = !main.gMain.isAiMode;
			SetAiMode (main.gMain.isAiMode);
			
			if (main.gMain.isAiMode)
				PlayerPrefs.SetInt (PlayerPrefsString.GetBattleAI (), 1);
			else
				PlayerPrefs.SetInt (PlayerPrefsString.GetBattleAI (), 0);
			PlayerPrefs.Save ();
		}
		void SetAiMode (bool val)
		{
			main.gMain.isAiMode = val;
			
			if (main.gMain.isAiMode)
				aiModebutton.spriteName = "battle_button_sauto";
			else
				aiModebutton.spriteName = "battle_button_sauto_dis";
			
			aiModebutton.MakePixelPerfect ();
		}
		
		/// <summary>
		/// Raises the info event.
		/// </summary>
		public void OnInfo (GameObject go)
		{
			if (!ATManager.getInstance().IsTutorialMode())
			{
				goInfo.SetActive (true);	
				main.battleTime.PauseTime ();
			}
		}

		public void OnTutorialClick ()
		{
			main.ShowTutorial(false);
		}
		
		void OnPauseClick ()
		{
			// Pause is ignored until SetEnable(true) has been called.
			if (!buttonEnabled)
				return;
			
			// The button toggles: a paused battle closes the menu, a running one opens it.
			if (battleTime.state == BattleTime.State.PAUSE) {
				menu.ClosePopup();
			} else {
				menu.OnPopup();
			}
			
			pauseModeButton.MakePixelPerfect ();
		}
		
		void SetAutoAttack (bool val)
		{
			main.gMain.isAutoAttack = val;
			main.actorInfoManager.OnAttackBtn(val);
			if (main.gMain.isAutoAttack)
				autoAttackButton.spriteName = "battle_button_mauto";
			else
				autoAttackButton.spriteName = "battle_button_mauto_dis";

			autoAttackButton.MakePixelPerfect ();
		}

		void OnAutoAttackMode (GameObject go)
		{	
			if (GameInfo.Instance.mUserInfo.GetHighestHeroLevel () < 5) {
				Popup.Show (DataString.Get ("CANT_USE_AIMODE", "<>LV<>", 5), 2f);
				return;
			}		
			
			main.gMain.isAutoAttack= !main.gMain.isAutoAttack;
			SetAutoAttack (main.gMain.isAutoAttack);
			
			if (main.gMain.isAutoAttack)
				PlayerPrefs.SetInt (PlayerPrefsString.GetBattleAutoAttack (), 0);
			else
				PlayerPrefs.SetInt (PlayerPrefsString.GetBattleAutoAttack (), 1);
			PlayerPrefs.Save ();
		}
	}
}
