namespace ZALLEREX {
    /// <summary>
    /// A normal attack made in berserk mode (IActor.DoAttack(true)): the same attack, outside the
    /// actor's turn. The actor's isBurringAttack is set meanwhile, so the turn-end effects do not
    /// run for it (GameMain.OnTurnEnd) and no TP is spent.
    /// </summary>
    public class AttackBurning : Attack {
        public AttackBurning() {
        }
    }
}
