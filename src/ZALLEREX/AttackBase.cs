namespace ZALLEREX {
    /// <summary>
    /// Type matchups between battle types (BattleType). A hit against a type that beats the
    /// attacker's is weakened (Skill halves it) and is answered by a type counter (Attack).
    /// The wheel is attack over magic, magic over defence, defence over attack; heal and special
    /// have no matchup (guess: no table in the scripts gives it).
    /// </summary>
    public class AttackBase {
        /// <summary>1: the attacker has the advantage, -1: the defender has it, 0: neither.</summary>
        public static int CheckType(int atkBattleType, int defBattleType) {
            if (Beats(atkBattleType) == defBattleType) return 1;
            if (Beats(defBattleType) == atkBattleType) return -1;
            return 0;
        }

        static int Beats(int battleType) {
            switch (battleType) {
                case BattleType.ATTACK: return BattleType.SEAL;
                case BattleType.SEAL: return BattleType.DEF;
                case BattleType.DEF: return BattleType.ATTACK;
            }
            return -1;
        }
    }
}
