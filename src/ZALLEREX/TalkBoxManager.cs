using UnityEngine;

namespace ZALLEREX
{
    /// <summary>
    /// Picks random battle chatter lines from string tables loaded by InitTalkData.
    /// </summary>
    public class TalkBoxManager
    {
        static string[] _cri;
        static string[] _eva;
        static string[] _damage;
        static string[] _npcStart;
        static string[] _die;

        static string[] _burning;

        static string[] _typeStrong;

        static string[] _counter;

        static string[] _doubleAttack;

        static string[] _splashHorizen;
        static string[] _splashVertical;
        static string[] _splashEvery;

        static string[] _sendback;

        static string[] _guard;
        static string[] _revival;

        static string[] _shareHp;
        static string[] _out;
        static string[] _poisonDefence;
        static string[] _bleedingDefence;
        static string[] _cantattackDefence;
        static string[] _cantskillDefence;
        static string[] _cantTurnDefence;
        static string[] _Immune;

        static string[] _insteadsendback;
        static string[] _rorian;

        /// <summary>
        /// Must run before any getter, or the arrays are null; every set except _rorian needs a
        /// non-empty result.
        /// </summary>
        public static void InitTalkData()
        {
           _cri = GameData.AddStringFormat("talk_cri" , "{0}_{1:000}");
           _eva = GameData.AddStringFormat("talk_evai", "{0}_{1:000}");
           _damage = GameData.AddStringFormat("talk_dmg", "{0}_{1:000}");
           _npcStart = GameData.AddStringFormat("talk_start", "{0}_{1:000}");
           _die = GameData.AddStringFormat("talk_die", "{0}_{1:000}");
           _burning = GameData.AddStringFormat("talk_burn", "{0}_{1:000}");
           _typeStrong = GameData.AddStringFormat("talk_str", "{0}_{1:000}");
           _counter = GameData.AddStringFormat("talk_counter", "{0}_{1:000}");
           _doubleAttack = GameData.AddStringFormat("talk_dbatk", "{0}_{1:000}");
           _splashHorizen = GameData.AddStringFormat("talk_splashH", "{0}_{1:000}");
           _splashVertical = GameData.AddStringFormat("talk_splashV", "{0}_{1:000}");
           _splashEvery = GameData.AddStringFormat("talk_splashE", "{0}_{1:000}");
           _sendback = GameData.AddStringFormat("talk_sendback", "{0}_{1:000}");
           _guard = GameData.AddStringFormat("talk_guard", "{0}_{1:000}");
           _revival = GameData.AddStringFormat("talk_revival", "{0}_{1:000}");
           _shareHp = GameData.AddStringFormat("talk_shareHP", "{0}_{1:000}");
           _out = GameData.AddStringFormat("talk_out", "{0}_{1:000}");
           _poisonDefence = GameData.AddStringFormat("talk_posionD", "{0}_{1:000}");
           _bleedingDefence = GameData.AddStringFormat("talk_bleedD", "{0}_{1:000}");
           _cantattackDefence = GameData.AddStringFormat("talk_cantattackD", "{0}_{1:000}");
           _cantskillDefence = GameData.AddStringFormat("talk_cantskillD", "{0}_{1:000}");
           _cantTurnDefence = GameData.AddStringFormat("talk_cantturnD", "{0}_{1:000}");
           _Immune = GameData.AddStringFormat("talk_lmmune", "{0}_{1:000}");
           _insteadsendback = GameData.AddStringFormat("talk_insteadSB", "{0}_{1:000}");
           _rorian = GameData.AddStringFormat("talk_rorian", "{0}_{1:000}");
        }
      
		public static string GetCriMsg(IActor target)
		{
			// Speaks 40% of the time; otherwise returns an empty string, which callers should
			// treat as no line.
			if(Random.value < 0.6f)
			{
				return string.Empty;
			}
            // Random.value may return 1.0, so this index can equal Length.
            return _cri[(int)(_cri.Length * Random.value)];

		}
		
		public static string GetEvaMsg()
		{
			if(Random.value < 0.6f)
			{
				return string.Empty;
			}
            return _eva[(int)(_eva.Length * Random.value)];
		}
		
		public static string GetDamageMsg(IActor target)
		{
			// Damage lines are the rarest, at 10%.
			if(Random.value < 0.9f)
			{
				return string.Empty;
			}
			
            return _damage[(int)(_damage.Length * Random.value)];
		}
		
		public static string GetNpcStartMsg(IActor target)
		{
			if(Random.value < 0.7f)
			{
				return string.Empty;
			}
            return _npcStart[(int)(_npcStart.Length * Random.value)];

		}
		
		public static string GetSkillUseMsg(SkillInfo skill)
		{
		
			return skill.mForm.name;	
		}
		
		public static string GetDieMsg(IActor target)
		{
			if(Random.value < 0.8f)
			{
				return string.Empty;
			}
            return _die[(int)(_die.Length * Random.value)];
		}

		public static string GetBurningMsg(IActor target)
		{
			// Enemies always get the first burning line; allies pick randomly.
			if(target.isEnemy)
			{
				return _burning[0];
			}
			else
			{
				return _burning[(int)(_burning.Length * Random.value)];
			}
		}

		public static string GetTypeStrong()
		{
			return _typeStrong[(int)(_typeStrong.Length * Random.value)];
		}

		public static string GetCounter()
		{
			return _counter[(int)(_counter.Length * Random.value)];
		}

		public static string GetDoubleAttack()
		{
			return _doubleAttack[(int)(_doubleAttack.Length * Random.value)];
		}

		public static string GetSplashHorizen()
		{
			return _splashHorizen[(int)(_splashHorizen.Length * Random.value)];
		}

		public static string GetSplashVertical()
		{
			return _splashVertical[(int)(_splashVertical.Length * Random.value)];
		}

		public static string GetSplashEvery()
		{
			return _splashEvery[(int)(_splashEvery.Length * Random.value)];
		}


		public static string GetSendback()
		{
			return _sendback[(int)(_sendback.Length * Random.value)];
		}
		public static string GetSGuard()
		{
			return _guard[(int)(_guard.Length * Random.value)];
		}
		public static string GetRivival()
		{
            return _revival[(int)(_revival.Length * Random.value)];
		}

		public static string GetShareHp()
		{
			return _shareHp[(int)(_shareHp.Length * Random.value)];
		}
		public static string GetOut()
		{
			return _out[(int)(_out.Length * Random.value)];
		}
		
		public static string GetPoisonDefence()
		{
			return _poisonDefence[(int)(_poisonDefence.Length * Random.value)];
		}
		public static string GetBleedingDefence()
		{
			return _bleedingDefence[(int)(_bleedingDefence.Length * Random.value)];
		}
		public static string GetCantAttackDefence()
		{
			return _cantattackDefence[(int)(_cantattackDefence.Length * Random.value)];
		}
		public static string GetCantSkillDefence()
		{
			return _cantskillDefence[(int)(_cantskillDefence.Length * Random.value)];
		}
		public static string GetCantTurnDefence()
		{
			return _cantTurnDefence[(int)(_cantTurnDefence.Length * Random.value)];
		}
		public static string GetImmune()
		{
			return _Immune[(int)(_Immune.Length * Random.value)];
		}
		public static string GetInsteadSendback()
		{
			return  _insteadsendback[(int)(_insteadsendback.Length * Random.value)];
		}


		public static string Getrorian()
		{
			// This is the only set checked for null here; callers must handle a null return.
			if(_rorian == null) return null;
		    return _rorian[(int)(_rorian.Length * Random.value)];
		}
    }
}
