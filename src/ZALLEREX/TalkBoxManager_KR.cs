/*
 * Holds fixed Korean battle speech lines in static arrays and picks from them at random. The
 * getters and chance rolls match TalkBoxManager, but no initialisation call is needed because the
 * arrays are set inline. Crit, evasion, damage, NPC-start and death lines first pass a
 * Random.value roll and otherwise return an empty string. The remaining getters always return a
 * line.
 */
using UnityEngine;

namespace ZALLEREX
{
	public class TalkBoxManager_KR
	{
		static string[] _cri = {
			"크헉!",
			"이깟 공격!",
			"아프잖아!!",
		};
		
		static string[] _eva = {
			"크크크크크",
			"잘 좀 맞춰봐",
			"너의 칼은 허공을 가르는구나",
			"이래서 만랩 찍겠어?",
			"어디를 치는거지~"
		};
		
		static string[] _damage = {
			"왜 나만 때려!",
			"자꾸 나만 때릴래?",
			"어쭈구리",
			"가만 두지 않겠어!",
			"크윽!",
		};
		
		static string[] _npcStart = {
			"안녕!",
			"흐음",
			"하이~",
			"어서와~ 이런거 처음이지?"
		};
		

		static string[] _die = {
			"난 그저 사라질뿐..",
			"분하다",
			"이런 된장!"
		};

		/// <summary>
		/// There are two burning lines; GetBurningMsg gives enemies only the first.
		/// </summary>
		static string[] _burning = {
			"버스트 모드 발동!",
			"이건 보너스!",
		};

		static string[] _typeStrong = {
			"SP 회복!!",
			"넌 나한테 안돼!"
		};

		static string[] _counter = {
			"반격이닷!",
			"눈에는 눈!",
			"맞고만 있진 않아!",
		};

		static string[] _doubleAttack = {
			"연속 공격!!",
			"넌 한대 더 맞아라!",
			"맞으니까 좋아?"
		};

		static string[] _splashHorizen = {
			"광역 공격 발동!",
		};

		static string[] _splashVertical = {
			"꿰뚫어라!!",
		};
		static string[] _splashEvery = {
			"다 죽어라!!",
		}; 

		static string[] _sendback = {
			"지켜줄게!!",
		};

		static string[] _guard = {
			"절대 방어!",
		};

		static string[] _revival = {
			"쉬지를 못하겠군",
			"부활~!!"
		};

		static string[] _shareHp = {
			"대장은 내가 지켜!",
			"도와줄게!",
		};


		static string[] _out = {
			"왜 나야!!!",
			"꾸에에엑~!!"
		};

		static string[] _poisonDefence = {
			"이쯤이야!",
			"독따위!",
		};

		static string[] _bleedingDefence = {
			"나한텐 안 통해!",
			"방어!"
		};

		static string[] _cantattackDefence = {
			"이 정도로는 부족해!",
			"걸릴까보냐!",
		};

		static string[] _cantskillDefence = {
			"내 입이 좀 가볍지!",
			"훗! 내 입을 막겠다고?",
		};

		static string[] _cantTurnDefence = {
			"걸리지 않아~",
			"마비 방어!",
		};

		static string[] _Immune = {
			"훗! 가소롭군!",						
		};
		
		public static string GetCriMsg(IActor target)
		{
			if(Random.value < 0.6f)
			{
				return string.Empty;
			}
			
			// The index is picked at random from 0 to Length - 1, e.g.
			// 3 lines give index 0, 1 or 2.
			return _cri[Random.Range(0, _cri.Length)];
		}
		
		public static string GetEvaMsg()
		{
			if(Random.value < 0.6f)
			{
				return string.Empty;
			}
			
			return _eva[Random.Range(0, _eva.Length)];
		}
		
		public static string GetDamageMsg(IActor target)
		{
			// Random.value below 0.9 returns empty, so only about one hit in ten speaks.
			if(Random.value < 0.9f)
			{
				return string.Empty;
			}
			
			return _damage[Random.Range(0, _damage.Length)];
		}
		
		public static string GetNpcStartMsg(IActor target)
		{
			// An NPC greets at battle start about 30% of the time.
			if(Random.value < 0.7f)
			{
				return string.Empty;
			}
			
			return _npcStart[Random.Range(0, _npcStart.Length)];
		}
		
		public static string GetSkillUseMsg(SkillInfo skill)
		{
		
			// There is no roll, so every skill use shows the skill form's name.
			return skill.mForm.name;	
		}
		
		public static string GetDieMsg(IActor target)
		{
			// A death line appears about 20% of the time.
			if(Random.value < 0.8f)
			{
				return string.Empty;
			}
			
			return _die[Random.Range(0, _die.Length)];
		}

		public static string GetBurningMsg(IActor target)
		{
			// An enemy always gets index 0, while an ally picks either of the two lines.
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
			// These getters have no chance roll. typeStrong has two lines, while counter and
			// doubleAttack have three each.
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

		/// <summary>
		/// The splash, sendback, guard and immune sets each hold one line, so they always return it.
		/// </summary>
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
			// Revival, share-HP and out each pick between two lines.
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
		
		/// <summary>
		/// Each defence set holds two lines, so either one is picked with equal chance.
		/// </summary>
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
	}
}
