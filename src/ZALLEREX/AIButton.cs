/*
 * Toggles the shared AI mode flag on the game main with each click and swaps the icon sprite to
 * match the new state.
 */
using UnityEngine;

namespace ZALLEREX
{
    public class AIButton : MonoBehaviour 
    {
        public UISprite iconImg;
        public BattleMain main;
        
        void OnClick()
        {
            main.gMain.isAiMode = !main.gMain.isAiMode;
            
            if (main.gMain.isAiMode == true)
                iconImg.spriteName = "battle_button_aion";
            else
                iconImg.spriteName = "battle_button_aioff";
        }
    }
}
