using UnityEngine;
using System;

namespace ZALLEREX
{
public class TalkBoxManager_ZQ
{
				static string[] _cri = {
								"OW!",
								"That tickled..!",
								"That hurt!!",


				};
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

				public static string GetCriMsg (IActor target)
				{
								if (UnityEngine.Random.value < 0.6f) {
												return string.Empty;
								}
				
								return _cri [(int)(_cri.Length * UnityEngine.Random.value)];
				}
				
				public static string GetEvaMsg ()
				{
								if (UnityEngine.Random.value < 0.6f) {
												return string.Empty;
								}
				
								return _eva [(int)(_eva.Length * UnityEngine.Random.value)];
				}
				
				public static string GetDamageMsg (IActor target)
				{
								if (UnityEngine.Random.value < 0.9f) {
												return string.Empty;
								}
				
								return _damage [(int)(_damage.Length * UnityEngine.Random.value)];
				}
		
				public static string GetNpcStartMsg (IActor target)
				{
								if (UnityEngine.Random.value < 0.7f) {
												return string.Empty;
								}
				
								return _npcStart [(int)(_npcStart.Length * UnityEngine.Random.value)];
				}
				public static string GetSkillUseMsg (SkillInfo skill)
				{
								return skill.mForm.name;
						
				}

				public static string GetDieMsg (IActor target)
				{
								if (UnityEngine.Random.value < 0.8f) {
												return string.Empty;
								}
				
				
								return _die [(int)(_die.Length * UnityEngine.Random.value)];
				}
				public static string GetBurningMsg (IActor target)
				{
				
				
								return _burning [(int)(_burning.Length * UnityEngine.Random.value)];
				}
				public static string GetTypeStrong ()
				{
				
								return _typeStrong [(int)(_typeStrong.Length * UnityEngine.Random.value)];
				}
				public static string GetCounter ()
				{
				
								return _counter [(int)(_counter.Length * UnityEngine.Random.value)];
				}

				public static string GetDoubleAttack ()
				{
				
								return _doubleAttack [(int)(_doubleAttack.Length * UnityEngine.Random.value)];
				}
				public static string GetSplashHorizen ()
				{
				
								return _splashHorizen [(int)(_splashHorizen.Length * UnityEngine.Random.value)];
				}
				public static string GetSplashVertical ()
				{
				
								return _splashVertical [(int)(_splashVertical.Length * UnityEngine.Random.value)];
				}

				public static string GetSplashEvery ()
				{
				
								return _splashEvery [(int)(_splashEvery.Length * UnityEngine.Random.value)];
				}

				public static string GetSendback ()
				{
				
								return _sendback [(int)(_sendback.Length * UnityEngine.Random.value)];
				}
				public static string GetSGuard ()
				{
				
								return _guard [(int)(_guard.Length * UnityEngine.Random.value)];
				}
				public static string GetRivival ()
				{
				
								return _revival [(int)(_revival.Length * UnityEngine.Random.value)];
				}

				public static string GetShareHp ()
				{
				
								return _shareHp [(int)(_shareHp.Length * UnityEngine.Random.value)];
				}
				public static string GetOut ()
				{
				
								return _out [(int)(_out.Length * UnityEngine.Random.value)];
				}
				public static string GetPoisonDefence ()
				{
				
								return _poisonDefence [(int)(_poisonDefence.Length * UnityEngine.Random.value)];
				}
				public static string GetBleedingDefence ()
				{
				
								return _bleedingDefence [(int)(_bleedingDefence.Length * UnityEngine.Random.value)];
				}
				public static string GetCantAttackDefence ()
				{
				
								return _cantattackDefence [(int)(_cantattackDefence.Length * UnityEngine.Random.value)];
				}

				public static string GetCantSkillDefence ()
				{
				
								return _cantskillDefence [(int)(_cantskillDefence.Length * UnityEngine.Random.value)];
				}

				public static string GetCantTurnDefence ()
				{
				
								return _cantTurnDefence [(int)(_cantTurnDefence.Length * UnityEngine.Random.value)];
				}

				public static string GetImmune ()
				{
				
								return _Immune [(int)(_Immune.Length * UnityEngine.Random.value)];
				}

}
}
