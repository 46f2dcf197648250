using UnityEngine;
using System.Collections.Generic;

namespace ZALLEREX {
    /// <summary>
    /// Uses a battle item (GameMain's ITEM state). RunItem spends one of the item, reports the use
    /// to the server (BattleMain.SendUseItem) and applies it: its hp and sp values are added to
    /// each target's HP and SP, and its two effects (add1, add2) are put on them, with the hero as
    /// their source. The item's who picks the targets as a skill's does: 1 the enemies, 2 the hero,
    /// 4 everyone, otherwise the own side; a target given by the caller is used alone. Update
    /// runs until the item's effect has played.
    /// </summary>
    public class ActionItem {
        /// <summary>Seconds the item action lasts.</summary>
        private const float ITEM_TIME = 1.0f;

        private BattleMain _main;
        private float _time;
        private bool _running;

        public ActionItem(BattleMain main) {
            _main = main;
        }

        public void RunItem(IActor target, ItemButton btn) {
            _time = 0;
            _running = true;

            ItemInfo item = btn.item;
            if (item == null) {
                _running = false;
                return;
            }

            item.mCount4Battle--;
            item.mCount--;
            GameInfo.Instance.mUserInfo.RefreshInvenItem(item);
            btn.Refresh();
            _main.SendUseItem(item);

            IActor hero = _main.actorListManager.GetHero();
            List<IActor> targets = new List<IActor>();
            if (target != null) {
                targets.Add(target);
            } else {
                foreach (IActor a in _main.actorListManager.turnList) {
                    if (a.isDead) continue;
                    switch (item.mForm.who) {
                        case 1:
                            if (a.isEnemy) targets.Add(a);
                            break;
                        case 2:
                            if (a == hero) targets.Add(a);
                            break;
                        case 4:
                            targets.Add(a);
                            break;
                        default:
                            if (!a.isEnemy) targets.Add(a);
                            break;
                    }
                }
            }

            ESoundManager.Instance.Play(item.mForm.snd);
            foreach (IActor a in targets) {
                a.MakeEffectFX(item.mForm.eff);
                if (item.mForm.hp > 0) {
                    int heal = a.additive.ModifyHealDamage(item.mForm.hp);
                    a.ChangeHp(heal);
                    if (heal >= 0) a.MakeHudHeal(heal);
                    else a.MakeHudDamage(-heal);
                } else if (item.mForm.hp < 0) {
                    a.ChangeHp(item.mForm.hp);
                    a.MakeHudDamage(-item.mForm.hp);
                }
                if (item.mForm.sp != 0) {
                    a.SP += item.mForm.sp;
                }
                // As Presetter applies a passive item's two effects: each on its own.
                a.additive.Add(Additive.GetAdditive(item.mForm.add1, item.mForm.add1_turn, item.mForm.add1_value,
                    item.mForm.add1_category, item.mForm.add1_rate, a, hero, true));
                a.additive.Add(Additive.GetAdditive(item.mForm.add2, item.mForm.add2_turn, item.mForm.add2_value,
                    item.mForm.add2_category, item.mForm.add2_rate, a, hero, true));
            }
        }

        /// <summary>False once the item action is over.</summary>
        public bool Update() {
            if (!_running) return false;
            _time += Time.deltaTime;
            if (_time < ITEM_TIME) return true;
            _running = false;
            return false;
        }
    }
}
