/*
 * Supplies short random speech lines for battle events from fixed static string tables. Each
 * public getter picks one entry with UnityEngine.Random.Range(0, Length), whose integer upper
 * bound is exclusive, so the index always falls inside the table. The getters for critical hits,
 * evasions, damage, NPC starts and deaths first roll Random.value and return string.Empty when it
 * is below a threshold, so most of their calls produce no line. The other getters return an entry
 * on every call. No state is kept between calls, so call order does not matter.
 */
using UnityEngine;
using System;

namespace ZALLEREX
{
public class TalkBoxManager_ZQ
{
				/// <summary>
				/// A trailing comma inside these initializers adds no element, so _cri holds three
				/// lines, and each is picked with equal odds.
				/// </summary>
				static string[] _cri = {
								"OW!",
								"That tickled..!",
								"That hurt!!",


				};
				/// <summary>
				/// Every table must keep at least one entry: Random.Range(0, 0) returns 0, and
				/// indexing an empty array throws IndexOutOfRangeException.
				/// </summary>
				static string[] _eva = {
								"heheheh",
								"Try harder",
								"You missed",
								"Are you new here?",
								"Aim better~",
				};
				static string[] _damage = 
				{
								"Stop it!",
								"Why me?",
								"I see how it is",
								"Just you wait!",
								"Ouch!",
								
				};
				static string[] _npcStart = 
				{
								"Hello!",
								"Hmm",
								"Hi~",
								"Hey~ You ready?"
				};
				static string[] _die = 
				{
								"I'm fading...",
								"It can't be!",
								"Darn it!",
								
				};
				static string[] _burning =
				{
								"Burst mode!",
								"Here's some more!",	
				};
				static string[] _typeStrong =
				{
								"SP recovery!!",
								"Super Effective!",
								
				};
				static string[] _counter = 
				{
								"Counter!",
								"Eye for an eye!",
								"I can't take it!",
								
				};
				static string[] _doubleAttack =
				{
								"Again!!",
								"Have another!",
								"Want more?"
				};
				/// <summary>
				/// A single-entry table like this one always yields the same line, since
				/// Random.Range(0, 1) can only return 0.
				/// </summary>
				static string[] _splashHorizen =
				{
								"Out of the way!"
				};
				static string[] _splashVertical  =
				{
								"You OK back there?"
				};
				static string[] _splashEvery =
				{
								"You're all going down!!"
				};
				static string[] _sendback =
				{
								"I got you!!"
				};
				static string[] _guard = 
				{
								"Invincible!"
				};
				static string[] _revival =
				{
								"Just 5 more mins...",
								"I'm back~!!",
				};
				static string[] _shareHp =   
				{
								"Captain!",
								"I'll help!",
								
				};
				static string[] _out =  
				{
								"Please no!!!",
								"Gahhhh~!!",
				};
				static string[] _poisonDefence =  
				{
								"Hah!",
								"Poison, pah!",
								
				};
				static string[] _bleedingDefence =  
				{
								"Not today!",
								"Blocked!",
				};
				static string[] _cantattackDefence =  
				{
								"Is that it?",
								"As if!",
				};
				static string[] _cantskillDefence =  
				{
								"I do talk a bit!",
								"Hah! Silence me?",
								
				};
				static string[] _cantTurnDefence =  
				{
								"No way~",
								"Paralyze me! I dare you!",
								
				};
				static string[] _Immune =  
				{
								"Hah! Pathetic!",
				};

				/// <summary>
				/// Random.value lies in 0..1, so values below 0.6 return string.Empty on about 60%
				/// of calls. Otherwise one of the three lines is returned, each on roughly 40% / 3
				/// ≈ 13% of calls.
				/// </summary>
				public static string GetCriMsg (IActor target)
				{
								if (UnityEngine.Random.value < 0.6f) {
												return string.Empty;
								}
				
								return _cri [UnityEngine.Random.Range (0, _cri.Length)];
				}
				
				/// <summary>
				/// Uses the same 0.6 gate as GetCriMsg but draws from five lines, so each line
				/// appears on about 8% of calls.
				/// </summary>
				public static string GetEvaMsg ()
				{
								if (UnityEngine.Random.value < 0.6f) {
												return string.Empty;
								}
				
								return _eva [UnityEngine.Random.Range (0, _eva.Length)];
				}
				
				/// <summary>
				/// The 0.9 threshold makes this the rarest gated line: about 10% of calls return
				/// text, which is 2% for each of the five entries.
				/// </summary>
				public static string GetDamageMsg (IActor target)
				{
								if (UnityEngine.Random.value < 0.9f) {
												return string.Empty;
								}
				
								return _damage [UnityEngine.Random.Range (0, _damage.Length)];
				}
		
				/// <summary>
				/// Returns a greeting on about 30% of calls, which is 7.5% for each of the four
				/// entries.
				/// </summary>
				public static string GetNpcStartMsg (IActor target)
				{
								if (UnityEngine.Random.value < 0.7f) {
												return string.Empty;
								}
				
								return _npcStart [UnityEngine.Random.Range (0, _npcStart.Length)];
				}
				/// <summary>
				/// Neither random nor gated, it returns the name of the skill's mForm. Both skill
				/// and skill.mForm must be non-null, or a NullReferenceException is thrown.
				/// </summary>
				public static string GetSkillUseMsg (SkillInfo skill)
				{
								return skill.mForm.name;
						
				}

				/// <summary>
				/// Text comes back on about 20% of calls, split evenly over three lines.
				/// </summary>
				public static string GetDieMsg (IActor target)
				{
								if (UnityEngine.Random.value < 0.8f) {
												return string.Empty;
								}
				
				
								return _die [UnityEngine.Random.Range (0, _die.Length)];
				}
				/// <summary>
				/// From here on the getters have no chance gate, so every call returns a line from
				/// its table.
				/// </summary>
				public static string GetBurningMsg (IActor target)
				{
				
				
								return _burning [UnityEngine.Random.Range (0, _burning.Length)];
				}
				public static string GetTypeStrong ()
				{
				
								return _typeStrong [UnityEngine.Random.Range (0, _typeStrong.Length)];
				}
				public static string GetCounter ()
				{
				
								return _counter [UnityEngine.Random.Range (0, _counter.Length)];
				}

				public static string GetDoubleAttack ()
				{
				
								return _doubleAttack [UnityEngine.Random.Range (0, _doubleAttack.Length)];
				}
				public static string GetSplashHorizen ()
				{
				
								return _splashHorizen [UnityEngine.Random.Range (0, _splashHorizen.Length)];
				}
				public static string GetSplashVertical ()
				{
				
								return _splashVertical [UnityEngine.Random.Range (0, _splashVertical.Length)];
				}

				public static string GetSplashEvery ()
				{
				
								return _splashEvery [UnityEngine.Random.Range (0, _splashEvery.Length)];
				}

				public static string GetSendback ()
				{
				
								return _sendback [UnityEngine.Random.Range (0, _sendback.Length)];
				}
				public static string GetSGuard ()
				{
				
								return _guard [UnityEngine.Random.Range (0, _guard.Length)];
				}
				/// <summary>
				/// The two revival lines are each returned on half of the calls.
				/// </summary>
				public static string GetRivival ()
				{
				
								return _revival [UnityEngine.Random.Range (0, _revival.Length)];
				}

				public static string GetShareHp ()
				{
				
								return _shareHp [UnityEngine.Random.Range (0, _shareHp.Length)];
				}
				public static string GetOut ()
				{
				
								return _out [UnityEngine.Random.Range (0, _out.Length)];
				}
				public static string GetPoisonDefence ()
				{
				
								return _poisonDefence [UnityEngine.Random.Range (0, _poisonDefence.Length)];
				}
				public static string GetBleedingDefence ()
				{
				
								return _bleedingDefence [UnityEngine.Random.Range (0, _bleedingDefence.Length)];
				}
				public static string GetCantAttackDefence ()
				{
				
								return _cantattackDefence [UnityEngine.Random.Range (0, _cantattackDefence.Length)];
				}

				public static string GetCantSkillDefence ()
				{
				
								return _cantskillDefence [UnityEngine.Random.Range (0, _cantskillDefence.Length)];
				}

				public static string GetCantTurnDefence ()
				{
				
								return _cantTurnDefence [UnityEngine.Random.Range (0, _cantTurnDefence.Length)];
				}

				public static string GetImmune ()
				{
				
								return _Immune [UnityEngine.Random.Range (0, _Immune.Length)];
				}

}
}
