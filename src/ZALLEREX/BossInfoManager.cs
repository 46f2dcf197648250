/*
 * Shows the raid boss's name, group label and remaining HP as formatted text and a fill gauge, and
 * plays a tween showing a friend's attack damage.
 */
using UnityEngine;

namespace ZALLEREX
{
    public class BossInfoManager : MonoBehaviour
    {
        public UILabel txtName;
        public UISprite gageHp;
        public UILabel txthp;
        public UILabel txtGroup;

        public ETweenBox goFriendAttack;
        public UILabel txtFriendAttack;

        void Start()
        {
            MercenaryInfo boss = BossRaid.raidInfo.boss;
            txtName.text = boss.mForm.name;
            txtGroup.text = DataString.Get("BOSSRAID_GROUP" + BossRaid.raidInfo.groupId);
            SetHp(boss.mHp, BossRaid.raidInfo.bossHp, (float)BossRaid.raidInfo.bossHp / boss.mHp);
        }

        /// <summary>
        /// per is a 0 to 1 ratio; for example, 1234 HP at 0.1234 shows 1,234(12.340%) and fills the
        /// gauge to 0.1234.
        /// </summary>
        public void SetHp(int maxHp, int currentHp, float per)
        {
            txthp.text = currentHp.ToString("###,##0") + "(" + (per * 100f).ToString("N3") + "%)";
            gageHp.fillAmount = per;
        }


        public void ShowFriendAttack(int damage)
        {
            txtFriendAttack.text = damage.ToString("###,##0");
            goFriendAttack.Run();
        }
    }

}
