/*
 * Picks random battle speech lines for actors. InitTalkData must run first: it fills each static
 * array from GameData.AddStringFormat using a key prefix and the same format pattern. Before that,
 * every getter except Getrorian would index a null array and throw NullReferenceException;
 * Getrorian returns null instead. The crit, evasion, damage, NPC-start and death getters first
 * roll Random.value and usually return an empty string, so callers must treat empty as no speech.
 * The other getters return a line whenever their array is non-empty.
 */
using UnityEngine;

namespace ZALLEREX
{
    public class TalkBoxManager
    {
        /// <summary>
        /// Each array holds the candidate lines for one battle event and stays null until
        /// InitTalkData fills it.
        /// </summary>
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

        public static void InitTalkData()
        {
           // Only the key prefix changes between these calls. Each array's resulting length is
           // what its getter samples from.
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
			// Random.value below 0.6 returns empty, so a crit line is spoken about 40% of the
			// time.
			if(Random.value < 0.6f)
			{
				return string.Empty;
			}
            // The int overload of Random.Range excludes the max, so this index stays below Length.
            return _cri[Random.Range(0, _cri.Length)];

		}
		
		public static string GetEvaMsg()
		{
			// An evasion line is likewise spoken about 40% of the time.
			if(Random.value < 0.6f)
			{
				return string.Empty;
			}
            return _eva[Random.Range(0, _eva.Length)];
		}
		
		public static string GetDamageMsg(IActor target)
		{
			// Only about one damage hit in ten gets a line.
			if(Random.value < 0.9f)
			{
				return string.Empty;
			}
			
            return _damage[Random.Range(0, _damage.Length)];
		}
		
		public static string GetNpcStartMsg(IActor target)
		{
			// NPCs speak at battle start about 30% of the time.
			if(Random.value < 0.7f)
			{
				return string.Empty;
			}
            return _npcStart[Random.Range(0, _npcStart.Length)];

		}
		
		public static string GetSkillUseMsg(SkillInfo skill)
		{
		
			// There is no chance roll, so every skill use shows the skill form's name.
			return skill.mForm.name;	
		}
		
		public static string GetDieMsg(IActor target)
		{
			// A death line is spoken about 20% of the time.
			if(Random.value < 0.8f)
			{
				return string.Empty;
			}
            return _die[Random.Range(0, _die.Length)];
		}

		public static string GetBurningMsg(IActor target)
		{
			// Enemies always get the first burning line, while allies pick among all of them.
			if(target.isEnemy)
			{
				return _burning[0];
			}
			else
			{
				return _burning[Random.Range(0, _burning.Length)];
			}
		}

		public static string GetTypeStrong()
		{
			// From here on there is no chance roll. An empty array would make Random.Range(0, 0)
			// return 0, and indexing would then throw.
			return _typeStrong[Random.Range(0, _typeStrong.Length)];
		}

		public static string GetCounter()
		{
			return _counter[Random.Range(0, _counter.Length)];
		}

		public static string GetDoubleAttack()
		{
			return _doubleAttack[Random.Range(0, _doubleAttack.Length)];
		}

		public static string GetSplashHorizen()
		{
			return _splashHorizen[Random.Range(0, _splashHorizen.Length)];
		}

		public static string GetSplashVertical()
		{
			return _splashVertical[Random.Range(0, _splashVertical.Length)];
		}

		public static string GetSplashEvery()
		{
			return _splashEvery[Random.Range(0, _splashEvery.Length)];
		}


		public static string GetSendback()
		{
			return _sendback[Random.Range(0, _sendback.Length)];
		}
		public static string GetSGuard()
		{
			return _guard[Random.Range(0, _guard.Length)];
		}
		public static string GetRivival()
		{
            return _revival[Random.Range(0, _revival.Length)];
		}

		public static string GetShareHp()
		{
			return _shareHp[Random.Range(0, _shareHp.Length)];
		}
		public static string GetOut()
		{
			return _out[Random.Range(0, _out.Length)];
		}
		
		public static string GetPoisonDefence()
		{
			return _poisonDefence[Random.Range(0, _poisonDefence.Length)];
		}
		public static string GetBleedingDefence()
		{
			return _bleedingDefence[Random.Range(0, _bleedingDefence.Length)];
		}
		public static string GetCantAttackDefence()
		{
			return _cantattackDefence[Random.Range(0, _cantattackDefence.Length)];
		}
		public static string GetCantSkillDefence()
		{
			return _cantskillDefence[Random.Range(0, _cantskillDefence.Length)];
		}
		public static string GetCantTurnDefence()
		{
			return _cantTurnDefence[Random.Range(0, _cantTurnDefence.Length)];
		}
		public static string GetImmune()
		{
			return _Immune[Random.Range(0, _Immune.Length)];
		}
		public static string GetInsteadSendback()
		{
			return  _insteadsendback[Random.Range(0, _insteadsendback.Length)];
		}


		public static string Getrorian()
		{
			// This is the only getter that returns null instead of throwing when InitTalkData has
			// not filled its array.
			if(_rorian == null) return null;
		    return _rorian[Random.Range(0, _rorian.Length)];
		}
    }
}
