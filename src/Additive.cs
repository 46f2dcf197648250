using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One buff or debuff on an actor. Additive&lt;n&gt; is the effect numbered n in the Additive table
/// (info); GetAdditive makes one by its number. The owning AdditiveManager calls Add when the
/// effect is put on targetActor and Remove when it ends, and Run when one of the triger* events
/// the effect has set (in Add) happens. attacker is the actor the effect came from.
/// addCategory 1 lasts addTurn turns (-1: no end; AdditiveManager.OnTurnEnded counts it down),
/// 2 lasts the battle, and 3 is a standing effect that rolls addRate each time it runs.
/// </summary>
public abstract class Additive
{
	public IActor targetActor;
	public IActor attacker;

	public int addValue;
	public int addTurn;
	public int addRate;
	public int addCategory;

	/// <summary>False keeps the effect out of the manager's list (one-shot or merged effects).</summary>
	public bool addList = true;
	public bool isBuff;
	public bool isDebuff;
	/// <summary>True for effects from an action (skill, item, roll); false for passives.</summary>
	public bool isActive;
	/// <summary>Set when the effect is used up; the manager drops it at the next turn end.</summary>
	public bool isRemove;
	/// <summary>Runs when the holder makes a normal attack (AdditiveManager.RunAttackAdditive).</summary>
	public bool isAttack;

	/// <summary>Sprite shown over the holder while the effect lasts; empty shows none.</summary>
	public string headUpIcon = string.Empty;
	public DataFormAdditive info;

	public bool trigerCri;
	public bool trigerDamagedAfter;
	public bool trigerDead;
	public bool trigerEnemyEva;
	public bool trigerEva;
	public bool trigerTurnBefore;
	public bool trigerWaveStart;

	public virtual void Add()
	{
	}

	public virtual void Remove()
	{
	}

	public virtual void Run()
	{
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Called on the defending side before an attack or skill lands. True stops the effects after
	/// this one.
	/// </summary>
	public virtual bool AttackBefore(ZALLEREX.IAction action)
	{
		return false;
	}

	/// <summary>True forces a critical hit on target.</summary>
	public virtual bool ModifyCri(IActor target, bool cri)
	{
		return false;
	}

	/// <summary>Returns the change to a normal attack's damage (0: none).</summary>
	public virtual int ModifyDamage(IActor target, IActor attacker, int dmg, bool isAttacker)
	{
		return 0;
	}

	/// <summary>Returns the change to a skill's damage (0: none).</summary>
	public virtual int ModifySkillDamage(IActor target, IActor attacker, int dmg, bool isAttacker)
	{
		return 0;
	}

	/// <summary>True when the effect sets a normal attack's damage itself (in dmg).</summary>
	public virtual bool GetDamage(IActor target, ref int dmg)
	{
		return false;
	}

	/// <summary>True when the effect sets a skill's damage itself (in dmg).</summary>
	public virtual bool GetSkillDamage(IActor target, SkillInfo skill, ref int dmg)
	{
		return false;
	}

	/// <summary>A list forces the holder's targets; null leaves targeting alone.</summary>
	public virtual List<IActor> GetTarget()
	{
		return null;
	}

	/// <summary>
	/// Makes effect addNo for target, or null when there is none: number 0 (an empty slot), a
	/// number without a class, or a turn effect (category 1) whose rate roll fails. Standing
	/// effects (category 3) roll their rate each time they run instead.
	/// </summary>
	public static Additive GetAdditive(int addNo, int turn, int value, int category, int rate, IActor target, IActor attacker, bool isActive)
	{
		if (addNo <= 0 || target == null)
			return null;

		if (category == 1 && rate <= Random.value * 100f)
			return null;

		Additive ad = null;
		switch (addNo)
		{
			case 2: ad = new Additive2(); break;
			case 4: ad = new Additive4(); break;
			case 5: ad = new Additive5(); break;
			case 8: ad = new Additive8(); break;
			case 9: ad = new Additive9(); break;
			case 18: ad = new Additive18(); break;
			case 21: ad = new Additive21(); break;
			case 22: ad = new Additive22(); break;
			case 23: ad = new Additive23(); break;
			case 24: ad = new Additive24(); break;
			case 25: ad = new Additive25(); break;
			case 26: ad = new Additive26(); break;
			case 27: ad = new Additive27(); break;
			case 28: ad = new Additive28(); break;
			case 29: ad = new Additive29(); break;
			case 31: ad = new Additive31(); break;
			case 32: ad = new Additive32(); break;
			case 33: ad = new Additive33(); break;
			case 34: ad = new Additive34(); break;
			case 35: ad = new Additive35(); break;
			case 36: ad = new Additive36(); break;
			case 37: ad = new Additive37(); break;
			case 38: ad = new Additive38(); break;
			case 39: ad = new Additive39(); break;
			case 40: ad = new Additive40(); break;
			case 41: ad = new Additive41(); break;
			case 42: ad = new Additive42(); break;
			case 44: ad = new Additive44(); break;
			case 46: ad = new Additive46(); break;
			case 48: ad = new Additive48(); break;
			case 50: ad = new Additive50(); break;
			case 51: ad = new Additive51(); break;
			case 52: ad = new Additive52(); break;
			case 53: ad = new Additive53(); break;
			case 54: ad = new Additive54(); break;
			case 55: ad = new Additive55(); break;
			case 57: ad = new Additive57(); break;
			case 58: ad = new Additive58(); break;
			case 59: ad = new Additive59(); break;
			case 60: ad = new Additive60(); break;
			case 61: ad = new Additive61(); break;
			case 64: ad = new Additive64(); break;
			case 65: ad = new Additive65(); break;
			case 66: ad = new Additive66(); break;
			case 67: ad = new Additive67(); break;
			case 69: ad = new Additive69(); break;
			case 70: ad = new Additive70(); break;
			case 72: ad = new Additive72(); break;
			case 74: ad = new Additive74(); break;
			case 75: ad = new Additive75(); break;
			case 82: ad = new Additive82(); break;
			case 83: ad = new Additive83(); break;
			case 84: ad = new Additive84(); break;
			case 91: ad = new Additive91(); break;
			case 94: ad = new Additive94(); break;
			case 96: ad = new Additive96(); break;
			case 97: ad = new Additive97(); break;
			case 99: ad = new Additive99(); break;
			case 158: ad = new Additive158(); break;
			case 173: ad = new Additive173(); break;
			case 174: ad = new Additive174(); break;
			case 175: ad = new Additive175(); break;
			case 176: ad = new Additive176(); break;
			case 180: ad = new Additive180(); break;
			case 181: ad = new Additive181(); break;
			case 190: ad = new Additive190(); break;
			case 191: ad = new Additive191(); break;
			case 192: ad = new Additive192(); break;
			case 193: ad = new Additive193(); break;
			case 194: ad = new Additive194(); break;
			case 195: ad = new Additive195(); break;
			case 196: ad = new Additive196(); break;
			case 197: ad = new Additive197(); break;
			case 198: ad = new Additive198(); break;
			case 199: ad = new Additive199(); break;
			case 200: ad = new Additive200(); break;
			case 201: ad = new Additive201(); break;
			case 202: ad = new Additive202(); break;
			case 203: ad = new Additive203(); break;
			case 204: ad = new Additive204(); break;
			case 205: ad = new Additive205(); break;
			case 206: ad = new Additive206(); break;
			case 207: ad = new Additive207(); break;
			case 208: ad = new Additive208(); break;
			case 209: ad = new Additive209(); break;
			case 210: ad = new Additive210(); break;
			case 211: ad = new Additive211(); break;
			case 212: ad = new Additive212(); break;
			case 213: ad = new Additive213(); break;
			case 214: ad = new Additive214(); break;
			case 215: ad = new Additive215(); break;
			case 216: ad = new Additive216(); break;
			case 217: ad = new Additive217(); break;
			case 218: ad = new Additive218(); break;
			case 219: ad = new Additive219(); break;
			case 220: ad = new Additive220(); break;
			case 221: ad = new Additive221(); break;
			case 2302: ad = new Additive2302(); break;
			case 3001: ad = new Additive3001(); break;
			case 3002: ad = new Additive3002(); break;
			default:
				return null;
		}

		ad.info = GameData.Instance.mAdditives.Get(addNo);
		if (ad.info == null)
		{
			ad.info = new DataFormAdditive();
			ad.info.add_no = addNo;
		}
		ad.addTurn = turn;
		ad.addValue = value;
		ad.addCategory = category;
		ad.addRate = rate;
		ad.targetActor = target;
		ad.attacker = attacker;
		ad.isActive = isActive;
		return ad;
	}
}
