/*
 * Holds every effect attached to one actor, together with the summed stat modifiers those effects
 * write into. Add runs an effect's own Add, which adjusts these fields, and then lists the effect
 * with its head-up icon unless the effect cleared addList. Removal either calls Remove at once and
 * flags isRemove, or waits for the turn countdown in OnTurnEnded; flagged entries stay in the list
 * until OnTurnEnded drops them. Most query methods stop at the first effect that answers, while
 * the Run methods fire the effects whose trigger flag matches the battle event. Status counters
 * clamp at zero on write, and the two attack values read back as at least 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdditiveManager
{
	private IActor _actor;

	private List<Additive> _list = new List<Additive>();

	/// <summary>
	/// These are counters rather than flags. The frog transformation, for example, adds 1 to
	/// CanSkill and takes it back on removal, so overlapping effects hold the state until the last
	/// one ends.
	/// </summary>
	private int _CanTurn;
	private int _CanSkill;
	private int _CanAttack;
	private int _Chaos;

	private SecInt _PHYSICS_ATTACK = 0;
	private SecInt _SKILL_ATTACK = 0;
	private SecInt _PHYSICS_DEF = 0;
	private SecInt _SKILL_DEF = 0;
	private SecInt _FLAME_DEFFENCE_RATE = 0;

	public int TP_SPEED = 0;
	public SecFloat EVA_RATE = 0;
	public SecInt HP_MAX = 0;
	public SecInt COUNT_RATE = 0;
	public SecInt CRI_RATE = 0;
	public SecInt HEAL_POWER = 0;
	public SecInt HIT_RATE = 0;
	public SecInt SP_SPEED = 0;
	public SecInt DOUBLE_ATTACK_RATE = 0;
	public SecInt DOUBLE_ATTACK_COUNT = 0;
	public SecInt SPLASH_HORIZEN_RATE = 0;
	public SecInt SPLASH_VERTICAL_RATE = 0;
	public SecInt SPLASH_EVERY_RATE = 0;
	public SecInt AGGRO = 0;
	public SecInt AGGRO_BACKLINE = 0;
	public SecInt DEBUFF_GUARD = 0;
	public SecInt ABS_GUARD = 0;
	public SecInt TIRED_CRI_RATE = 0;
	public SecInt TIRED_PHYSICS_DEF = 0;
	public SecInt TIRED_SKILL_DEF = 0;
	public SecInt TIRED_AGGRO = 0;
	public SecInt TIRED_HEALPOWER = 0;
	public SecInt TIRED_PHYSICS_ATTACK = 0;
	public SecInt TIRED_SP_SPEED = 0;
	public SecInt BLEEDING = 0;
	public SecInt BLEEDING_AGGRO = 0;
	public SecInt TARGETTING_HP = 0;
	public SecInt SHAREHP_RATE = 0;
	public int BIG_MODE_CNT = 0;
	public SecInt POISON_DEFENCE_RATE = 0;
	public SecInt CHAOS_DEFENCE_RATE = 0;
	public SecInt BLEEDING_DEFENCE_RATE = 0;
	public SecInt CANTATTACK_DEFENCE_RATE = 0;
	public SecInt CANTSKILL_DEFENCE_RATE = 0;
	public SecInt CANTTURN_DEFENCE_RATE = 0;
	public SecInt STAGE_EFF_AMP = 100;
	/// <summary>
	/// Starts at 1 because effects multiply and divide it: addValue 150 makes it 1.5, and removal
	/// divides it back to 1.
	/// </summary>
	public SecFloat INCREASE_STAT = 1;

	/// <summary>
	/// Effects register here in their Add and leave in their Remove, so attack-time effects are
	/// reached without scanning _list.
	/// </summary>
	public List<IAdditiveAttackEffect> attackEffect = new List<IAdditiveAttackEffect>();
	public List<IAdditiveSpDecrease> spDecrease = new List<IAdditiveSpDecrease>();

	#region public Method

	/// <summary>
	/// plz use after completing information of individual
	/// </summary>
	public AdditiveManager(IActor actor)
	{
		_actor = actor;
	}

	public void Update()
	{
		// Forwards the update to each listed effect, including entries flagged for removal that
		// OnTurnEnded has not yet dropped.
		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			_list[i].Update();
		}
	}

	/// <summary>
	/// - GetTarget
	/// 타겟을 설정하는 함수
	/// </summary>
	/// <returns>타겟리스트를 반환한다</returns>
	public List<IActor> GetTarget()
	{
		List<IActor> tgt = null;

		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			// The first effect returning a non-null list decides the targets; null means no effect
			// overrides targeting.
			tgt = _list[i].GetTarget();
			if (tgt != null)
				break;
		}

		return tgt;
	}

	public void AttackBefore(ZALLEREX.IAction action)
	{
		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			// An effect returning true stops later effects from seeing this action.
			if (_list[i].AttackBefore(action))
				break;
		}
	}

	public bool GetDamage(IActor target, ref int dmg)
	{
		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			// The first effect that returns true handles the damage. dmg is passed by ref, so
			// earlier effects that returned false may already have changed it.
			if (_list[i].GetDamage(target, ref dmg))
				return true;
		}

		return false;
	}

	public bool GetSkillDamage(IActor target, SkillInfo skill, ref int dmg)
	{
		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			if (_list[i].GetSkillDamage(target, skill, ref dmg))
				return true;
		}

		return false;
	}

	public bool ModifyCri(IActor target, bool cri)
	{
		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			// Effects can only force a critical. A false moves on to the next effect, and the
			// incoming cri is returned when none says true.
			if (_list[i].ModifyCri(target, cri))
				return true;
		}

		return cri;
	}

	public int ModifyDamage(IActor target, IActor attacker, int dmg, bool isAttacker)
	{
		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			Additive ad = _list[i];
			if (ad.isRemove)
				continue;

			// Each live effect returns a delta that is added to dmg, so later effects see the
			// changed value: at dmg 200, a +60 delta means the next effect is called with 260.
			int debuff = ad.ModifyDamage(target, attacker, dmg, isAttacker);
			dmg += debuff;

			// An effect may flag itself during the call. Its Remove runs at once, but it stays in
			// _list until OnTurnEnded drops it.
			if (ad.isRemove)
				Remove(ad);
		}

		return dmg;
	}

	public int ModifySkillDamage(IActor target, IActor attacker, int dmg, bool isAttacker)
	{
		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			Additive ad = _list[i];
			if (ad.isRemove)
				continue;

			dmg += ad.ModifySkillDamage(target, attacker, dmg, isAttacker);

			if (ad.isRemove)
				Remove(ad);
		}

		return dmg;
	}

	public int ModifyHealDamage(int heal)
	{
		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			Additive ad = _list[i];
			if (ad.isRemove)
				continue;
			// Only the first live Additive158 adjusts healing. With none present, heal, which may
			// also be negative damage, passes through unchanged.
			if (ad is Additive158)
			{
				return ((Additive158)ad).ModifyHeal(heal);
			}
		}

		return heal;
	}
	#endregion

	public bool Add(Additive ad)
	{
		if (ad == null)
			return false;
		// Any positive DEBUFF_GUARD rejects a debuff before its Add runs, so no stat changes at
		// all. This returns false, as null does.
		if ((int)DEBUFF_GUARD > 0 && ad.isDebuff)
			return false;

		// Add runs first because it may clear addList, as effects that merge into an existing one
		// or only spawn other effects do.
		ad.Add();
		if (ad.addList)
		{
			_list.Add(ad);
			AddIcon(ad.headUpIcon);
		}

		return true;
	}

	public T FindAdditive<T>() where T : Additive
	{
		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			// The is test also matches subclasses, and entries flagged for removal are skipped.
			if (_list[i] is T && _list[i].isRemove == false)
				return _list[i] as T;
		}

		return null;
	}

	public List<T> FindAdditives<T>() where T : Additive
	{
		List<T> list = new List<T>();

		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			if (_list[i] is T && _list[i].isRemove == false)
				list.Add(_list[i] as T);
		}

		return list;
	}

	public int GetDebuffCount()
	{
		int count = 0;

		foreach (Additive add in _list)
		{
			// Counts only active, unflagged debuffs; effects that never joined the list are not
			// counted.
			if (add.isDebuff && add.isActive && !add.isRemove)
				count++;
		}

		return count;
	}

	public int GetBuffCount()
	{
		int count = 0;

		foreach (Additive add in _list)
		{
			if (add.isBuff && add.isActive && !add.isRemove)
				count++;
		}

		return count;
	}

	private void AddIcon(string icon)
	{
		// An empty name means the effect shows no icon.
		if (icon == string.Empty)
			return;

		// Clones the actor's icon template into additiveBox, zeroes z so it sits on the box's
		// plane, then asks the box to re-lay out.
		GameObject icom = (GameObject)Object.Instantiate(_actor.additiveIcon);
		icom.transform.parent = _actor.additiveBox.transform;
		icom.transform.localScale = _actor.additiveIcon.transform.localScale;
		icom.transform.localPosition = new Vector3(icom.transform.localPosition.x, icom.transform.localPosition.y, 0);
		icom.GetComponent<UISprite>().spriteName = icon;

		_actor.additiveBox.repositionNow = true;
	}

	private void RemoveIcon(string icon)
	{
		if (icon == string.Empty)
			return;

		// Removes only the first icon with a matching sprite name, so two effects sharing an icon
		// each take away one.
		foreach (Transform tr in _actor.additiveBox.transform)
		{
			if (tr.GetComponent<UISprite>().spriteName == icon)
			{
				// Object.Destroy is deferred to the end of the frame, so the name is cleared and
				// the object hidden to keep a second call this frame from matching it again.
				tr.GetComponent<UISprite>().spriteName = string.Empty;
				tr.gameObject.SetActive(false);
				Object.Destroy(tr.gameObject);
				_actor.additiveBox.repositionNow = true;
				break;
			}
		}
	}

	public void OnTurnEnded()
	{
		// Walks backwards so RemoveAt does not shift entries not yet visited.
		for (int i = _list.Count - 1; i >= 0; i--)
		{
			Additive ad = _list[i];
			// Flagged entries had Remove called when they were flagged, so here they are only
			// dropped.
			if (ad.isRemove)
			{
				_list.RemoveAt(i);
				continue;
			}

			// Only category 1 effects count down, and addTurn -1 never expires.
			if (ad.addCategory != 1)
				continue;
			if (ad.addTurn == -1)
				continue;

			// addTurn 2 survives two turn ends (2→1, 1→0) and is removed on the third, when it
			// reaches -1.
			ad.addTurn--;
			if (ad.addTurn < 0)
			{
				if (ad.headUpIcon != string.Empty)
					RemoveIcon(ad.headUpIcon);

				_list.RemoveAt(i);
				ad.Remove(); // _list.RemoveAt(i)는 암호화로직에 따라 중복적용될 수 있으므로, Remove는 밑에서 호출해줘야 한다
			}
		}
	}

	public void Remove(Additive ad)
	{
		// Removes the icon and undoes the effect but leaves it in _list. Callers set isRemove so
		// queries skip it and OnTurnEnded drops it.
		RemoveIcon(ad.headUpIcon);
		ad.Remove();
	}

	public void RemoveByAddNo(int addNo)
	{
		for (int i = _list.Count - 1; i >= 0; i--)
		{
			if (_list[i].info.add_no == addNo && !_list[i].isRemove)
			{
				// The flag is set first, so every query skips this entry from now on.
				_list[i].isRemove = true;
				Remove(_list[i]);
			}
		}
	}

	/// <summary>
	/// 모든 디버프 제거한는 함수
	/// </summary>
	public void RemoveAllDeBuff()
	{
		for (int i = _list.Count - 1; i >= 0; i--)
		{
			// Inactive or already flagged debuffs are left untouched.
			if (_list[i].isDebuff && _list[i].isActive && !_list[i].isRemove)
			{
				_list[i].isRemove = true;
				Remove(_list[i]);
			}
		}
	}

	public void RemoveAllBuff()
	{
		for (int i = _list.Count - 1; i >= 0; i--)
		{
			if (_list[i].isBuff && _list[i].isActive && !_list[i].isRemove)
			{
				_list[i].isRemove = true;
				Remove(_list[i]);
			}
		}
	}

	#region 암호화 효과 호출함수
	public void RunWaveStart()
	{
		// Matches are copied first, because an effect's Run that adds or removes effects here
		// would change _list during the foreach, and the enumerator would throw.
		List<Additive> list = new List<Additive>();

		foreach (Additive ad in _list)
		{
			if (ad.trigerWaveStart && ad.isRemove == false)
				list.Add(ad);
		}

		foreach (Additive ad in list)
		{
			ad.Run();
		}
	}

	public void RunEvaAfter()
	{
		List<Additive> list = new List<Additive>();

		foreach (Additive ad in _list)
		{
			if (ad.trigerEva && ad.isRemove == false)
				list.Add(ad);
		}

		foreach (Additive ad in list)
		{
			ad.Run();
		}
	}

	public void RunEnemyEvaAfter()
	{
		List<Additive> list = new List<Additive>();

		foreach (Additive ad in _list)
		{
			if (ad.trigerEnemyEva && ad.isRemove == false)
				list.Add(ad);
		}

		foreach (Additive ad in list)
		{
			ad.Run();
		}
	}

	public void RunAttackAdditive()
	{
		List<Additive> list = new List<Additive>();

		foreach (Additive ad in _list)
		{
			// Effects flagged for removal are filtered out here, as in the other trigger lists.
			if (ad.isAttack && ad.isRemove == false)
				list.Add(ad);
		}

		foreach (Additive ad in list)
		{
			ad.Run();
		}
	}

	public void RunDead()
	{
		// The count is fixed at the start, so effects added during a Run are not visited this
		// time. An effect flagged by its own Run is undone at once.
		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			Additive ad = _list[i];
			if (ad.trigerDead && ad.isRemove == false)
			{
				ad.Run();
				if (ad.isRemove)
					Remove(ad);
			}
		}
	}

	public void RunCri()
	{
		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			if (_list[i].trigerCri && _list[i].isRemove == false)
				_list[i].Run();
		}
	}

	public void RunTurnBefore()
	{
		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			// Periodic effects such as Additive84's HP change fire here, before the actor's turn.
			if (_list[i].trigerTurnBefore && _list[i].isRemove == false)
				_list[i].Run();
		}
	}

	public void RunDamangedAfter()
	{
		for (int i = 0, iend = _list.Count; i < iend; i++)
		{
			if (_list[i].trigerDamagedAfter && _list[i].isRemove == false)
				_list[i].Run();
		}
	}
	#endregion

	public int CanTurn
	{
		get { return _CanTurn; }
		set
		{
			if (_actor != null)
			{
				_actor.reservedSkillData = null;
				_actor.RemoveSkillIcon();
			}
			// Any write, even a decrement, clears the reserved skill and its icon. Flooring at 0
			// keeps an extra decrement from going negative.
			_CanTurn = Mathf.Max(0, value);
		}
	}

	public int CanSkill
	{
		get { return _CanSkill; }
		set
		{
			if (_actor != null)
			{
				_actor.reservedSkillData = null;
				_actor.RemoveSkillIcon();
			}
			_CanSkill = Mathf.Max(0, value);
		}
	}

	public int CanAttack
	{
		get { return _CanAttack; }
		// Unlike the other counters, changing CanAttack keeps the reserved skill.
		set { _CanAttack = Mathf.Max(0, value); }
	}

	public int Chaos
	{
		get { return _Chaos; }
		set
		{
			if (_actor != null)
			{
				_actor.reservedSkillData = null;
				_actor.RemoveSkillIcon();
			}
			_Chaos = Mathf.Max(0, value);
		}
	}

	public int PHYSICS_ATTACK
	{
		get
		{
			// Reads as at least 1, so a stored -5 returns 1; the stored sum itself is not clamped.
			return (int)_PHYSICS_ATTACK < 1 ? 1 : (int)_PHYSICS_ATTACK;
		}
		set
		{
			_PHYSICS_ATTACK = value;
		}
	}

	public int SKILL_ATTACK
	{
		get
		{
			return (int)_SKILL_ATTACK < 1 ? 1 : (int)_SKILL_ATTACK;
		}
		set
		{
			_SKILL_ATTACK = value;
		}
	}

	public int PHYSICS_DEF
	{
		get
		{
			// Defence values are returned as stored, negatives included.
			return (int)_PHYSICS_DEF;
		}
		set
		{
			_PHYSICS_DEF = value;
		}
	}

	public int SKILL_DEF
	{
		get
		{
			return (int)_SKILL_DEF;
		}
		set
		{
			_SKILL_DEF = value;
		}
	}

	public int FLAME_DEFFENCE_RATE
	{
		get
		{
			return (int)_FLAME_DEFFENCE_RATE;
		}
		set
		{
			_FLAME_DEFFENCE_RATE = value;
		}
	}
}
