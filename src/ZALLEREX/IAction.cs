using System.Collections.Generic;

namespace ZALLEREX {
    /// <summary>
    /// One action an actor runs on its turn (IActor._action): a normal attack, a berserk attack or
    /// a skill. Run* starts it and Update advances it each frame until it returns false.
    /// </summary>
    public interface IAction {
        List<IActor> targetList { get; set; }
        ActorListManager listManager { set; }

        bool RunAttack(IActor actor);
        bool RunSkill(SkillInfo skill);
        bool Update();
    }
}
