/*
 * Shows the reward screen after a boss raid: Start reads the static battleReward filled in before
 * this scene loads, then sets the hero portrait, digit sprites, separator marks and item slots
 * from it. It then writes the rewards into the user data and fades in. If the hero levelled up to
 * a level with an extended item slot, a popup with the new slot count comes first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace QUANEREL {
	public class BossRaidResult : SceneManager
    {
        public UISprite     heroIllu;
        public GameObject   damageComma1;
        public GameObject   damageComma2;
        public GameObject   expComma1;
        public GameObject   expComma2;
        public GameObject   goldComma1;
        public GameObject   goldComma2;
        public UISprite[]   nosDamage = new UISprite[9];
        public UISprite[]   nosDamagePer = new UISprite[4];
        public UISprite[]   nosExp    = new UISprite[9];
        public UISprite[]   nosGold   = new UISprite[9];
        public ZALLEREX.ItemSlot4Result[] items = new ZALLEREX.ItemSlot4Result[2];

        /// <summary>
        /// Static so it can be filled before the scene exists; Start reads it without a null check,
        /// so it must be set by then.
        /// </summary>
        [HideInInspector] public static ZALLEREX.RewardManager battleReward = null;

	    // Use this for initialization
        void Start()
        {
            InitScene();

            UserInfo user = GameInfo.Instance.mUserInfo;
            HeroInfo userHero = GameInfo.Instance.mUserInfo.GetCurrentHero();
            // The popup appears only when a level-up lands on an extended-slot level; the hero
            // name and slot count are substituted into the localized text.
            if (battleReward.herolLvUp)
            {
                if (ZALLEREX.ItemButtonManager.IsExtendedItemSlot(userHero.mLevel))
                    Popup.Show(DataString.Get("BATTLE_ITEMSLOT_EXTENDED", "<>HERO<>", userHero.mForm.name, "<>EA<>", ZALLEREX.ItemButtonManager.GetBattleItemCnt(userHero.mLevel)));
            }

            heroIllu.spriteName = user.GetCurrentHero().mForm.avaid + "_sd";
            heroIllu.MakePixelPerfect();
            UIUtil.SetNumberDeactiveZero(nosExp, battleReward.addExp, "battle_result_time_count0");
            UIUtil.SetNumberDeactiveZero(nosGold, battleReward.addGold, "battle_result_time_count0");
            UIUtil.SetNumberDeactiveZero(nosDamage, (int)battleReward.addDamage, "battle_result_time_count0");
            // Damage as a share of the boss's max HP, scaled by 10000 and truncated by the int
            // cast: 1500 damage against 60000 HP gives 0.025 * 10000 = 250.
            int addDamagePer = (int)((float)(int)battleReward.addDamage / (float)BossRaid.raidInfo.boss.mHp * 10000f);
            UIUtil.SetNumber(nosDamagePer, addDamagePer, "battle_result_time_count0");
            SetCommma(damageComma1, damageComma2, (int)battleReward.addDamage);
            SetCommma(expComma1, expComma2, battleReward.addExp);
            SetCommma(goldComma1, goldComma2, battleReward.addGold);

            // i is shared by both loops: reward items fill slots from index 0, then every
            // remaining slot gets null, which hides it.
            int i = 0;
            foreach (KeyValuePair<int, ItemInfo> item in battleReward.GetItems())
            {
                items[i].SetData(item.Value);
                i++;
            }

            for (; i < items.Length; i++)
                items[i].SetData(null);

            battleReward.SaveToUserInfo();

            FadeIn();
        }

        private void SetCommma(GameObject com1, GameObject com2, int value)
        {
            // Picks separator marks from the decimal digit count: 1234567 (7 digits) shows both,
            // 12345 shows only com2 and 999 shows neither.
            int len = value.ToString().Length;
            if (len >= 7)
            {
                com1.SetActive(true);
                com2.SetActive(true);
            }
            else if (len >= 4)
            {
                com1.SetActive(false);
                com2.SetActive(true);
            }
            else
            {
                com1.SetActive(false);
                com2.SetActive(false);
            }
        }


        void GoBossRaid(GameObject go)
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            StartCoroutine(SceneChanger.LoadLevel(this, "bossRaid"));
        }
	}
}
