/*
 * Runs the battle pause menu. Opening it pauses battle time and paints five toggle sprites from
 * stored preferences. Each toggle handler flips its preference, repaints its sprite, saves, and
 * applies the change at once. For BGM, sound, gauge and status a stored 0 means on and 1 means
 * off, while save mode uses 1 for on. Closing resumes time and hides the object. Update registers
 * the menu with the ScreenLock popup stack each frame so that Escape closes it only when it is the
 * top popup.
 */
using UnityEngine;

namespace ZALLEREX
{
	public class PopupMenu : MonoBehaviour 
	{
		//main
		public BattleMain main;
		public BattleTime battleTime;
		//menu
		public UISprite btnBGM;
		public UISprite btnSnd;
		public UISprite btnGage;
		public UISprite btnStatus;
		public UISprite btnSaveMode;
		
	
		
		public void OnPopup()
		{

			// Once the player has given up, the menu refuses to open, so time is not paused again.
			if(main.giveUp) return;
			battleTime.PauseTime();
			gameObject.SetActive(true);			
			SetButton(btnBGM, PlayerPrefs.GetInt(PlayerPrefsString.GetBGM()) == 0);
            SetButton(btnSnd, PlayerPrefs.GetInt(PlayerPrefsString.GetSound()) == 0);
            SetButton(btnGage, PlayerPrefs.GetInt(PlayerPrefsString.GetBattleGage()) == 0);
            SetButton(btnStatus,PlayerPrefs.GetInt(PlayerPrefsString.GetBattleStatus()) == 0);
            SetButton(btnSaveMode, PlayerPrefs.GetInt(PlayerPrefsString.GetSaveMode()) == 1);			
		}
		
		void SetButton(UISprite btn,bool val)
		{
			if (val)
			{
				btn.spriteName="ui_lskill_btn_seton";
			}
			else
			{
				btn.spriteName="ui_lskill_btn_setoff";
			}
		}
		
		public void ClosePopup()
		{
			battleTime.ResumeTime();
			gameObject.SetActive(false);
		}

					
		void OnBGM()
		{
			// A stored 1 switches the setting on. Any other value, including an unset key (which
			// GetInt reads as 0), switches it off.
			if(PlayerPrefs.GetInt(PlayerPrefsString.GetBGM()) == 1)
			{
				PlayerPrefs.SetInt(PlayerPrefsString.GetBGM(), 0);
				ESoundManager.Instance.SetBgm(true);
				btnBGM.spriteName="ui_lskill_btn_seton";
			}
			else
			{
				PlayerPrefs.SetInt(PlayerPrefsString.GetBGM(), 1);
				ESoundManager.Instance.SetBgm(false);
				btnBGM.spriteName="ui_lskill_btn_setoff";
			}
			PlayerPrefs.Save();
		}
	    void OnSound()
		{
			if(PlayerPrefs.GetInt(PlayerPrefsString.GetSound()) == 1)
			{
				PlayerPrefs.SetInt(PlayerPrefsString.GetSound(), 0);
				ESoundManager.Instance.SetSound(true);
				btnSnd.spriteName="ui_lskill_btn_seton";
			}
			else
			{
				PlayerPrefs.SetInt(PlayerPrefsString.GetSound(), 1);
				ESoundManager.Instance.SetSound(false);
				btnSnd.spriteName="ui_lskill_btn_setoff";
			}
			PlayerPrefs.Save();
		}
		
		void OnGage()
		{
			bool shown;
			if(PlayerPrefs.GetInt(PlayerPrefsString.GetBattleGage()) == 1)
			{
				PlayerPrefs.SetInt(PlayerPrefsString.GetBattleGage(), 0);
				btnGage.spriteName="ui_lskill_btn_seton";
				shown = true;
			}
			else
			{
				PlayerPrefs.SetInt(PlayerPrefsString.GetBattleGage(), 1);
				btnGage.spriteName="ui_lskill_btn_setoff";
				shown = false;
			}
			PlayerPrefs.Save();
			
			// Applies the new gauge visibility to every actor currently in the turn list.
			foreach(IActor act in main.actorListManager.turnList)
			{
				act.ShowHPGage(shown);
			}
		}
		
		void OnStatus()
		{
			bool shown;
			if(PlayerPrefs.GetInt(PlayerPrefsString.GetBattleStatus()) == 1)
			{
				PlayerPrefs.SetInt(PlayerPrefsString.GetBattleStatus(), 0);
				btnStatus.spriteName="ui_lskill_btn_seton";
				shown = true;
			}
			else
			{
				PlayerPrefs.SetInt(PlayerPrefsString.GetBattleStatus(), 1);
				btnStatus.spriteName="ui_lskill_btn_setoff";
				shown = false;
			}
			PlayerPrefs.Save();
			
			// The status box of every actor in the turn list follows the new setting right away.
			foreach(IActor act in main.actorListManager.turnList)
			{
				act.additiveBox.gameObject.SetActive(shown);
			}
		}
		
		void OnSaveMode()
		{
			// Save mode has the reverse polarity: 0 switches it on and passes true to
			// GameInfo.UpdateTargetFrameRate.
			if(PlayerPrefs.GetInt(PlayerPrefsString.GetSaveMode()) == 0)
			{
				PlayerPrefs.SetInt(PlayerPrefsString.GetSaveMode(), 1);
				btnSaveMode.spriteName="ui_lskill_btn_seton";

			
                GameInfo.UpdateTargetFrameRate(true);

            }
			else
			{
				PlayerPrefs.SetInt(PlayerPrefsString.GetSaveMode(), 0);
				btnSaveMode.spriteName="ui_lskill_btn_setoff";

                GameInfo.UpdateTargetFrameRate(false);
            }
			PlayerPrefs.Save();
		}	
		
		void OnExitHanddler(GameObject go)
		{
			// During a boss raid only a notice is shown, and giving up is not offered.
			if(GlobalPlacement.Instance().isBossRaid)
			{
				Popup.Show(DataString.Get("BATTLE_CANT_GIVEUP"));
			}
			else
			{
				// Only the OK button sets giveUp, through OnExitBattle. Cancel leaves the battle
				// running.
				Popup.Show(DataString.Get("BATTLE_GIVEUP"), Popup.Type.OKCANCEL).clickOk = OnExitBattle;	
			}
		}
		void OnExitBattle()
		{
			main.giveUp = true;
			// ClosePopup resumes time, and with giveUp now set OnPopup will not reopen the menu.
			ClosePopup();
		}		

		void Update()
		{
            ScreenLock.PushPopupStack(this);

            // While the shared delay counter is nonzero, Escape is ignored. The counter drops by
            // one each frame and is clamped at zero, so a value of 3 blocks three frames.
            if (ScreenLock._gamePaugeDelayFrame != 0)
            {
                --ScreenLock._gamePaugeDelayFrame;
                if (ScreenLock._gamePaugeDelayFrame < 0) ScreenLock._gamePaugeDelayFrame = 0;
                return;
            }
            // The back-key fields record that this popup consumed the press, so other handlers can
            // tell it was used.
            if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
            {
                ScreenLock._isBackKeyObject = this;
                ScreenLock._isBackKey = true;
                Debug.Log("\n DiCE BackKey");
                ClosePopup();
            }
		}

        void OnDisable()
        {
            Debug.Log(" Game Pause Exit ");
            // The popup is pushed before the top check, as in Update, and then erased from the
            // stack only if it is on top.
            ScreenLock.PushPopupStack(this);
            if (ScreenLock.IsTopPopup(this))
            {
                ScreenLock.ErasePopupStack(this);
                ScreenLock._isBackKeyObject = null;
            }
        }
	}
}
