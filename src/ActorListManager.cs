/*
 * Keeps the battle's actors in side lists (turnList, userList, npcList), remembers the player's
 * leader and the enemy leader, and answers win, loss and "last hit" questions from those lists.
 * addTurnList fills the lists, and RemoveNpcData clears the enemy side down to the user actors. A
 * separate queue, nextList, orders actors waiting to act. AddNextList, GetNextActor and
 * GetNextSkillActor keep each actor's isWait flag in step with whether the actor is in that queue.
 */
using System.Collections.Generic;
using ZALLEREX;
using UnityEngine;

public class ActorListManager {
	/// <summary>
	/// Every actor added through addTurnList, from both sides, in the order added.
	/// </summary>
	public List<IActor> turnList = new List<IActor>();
	
	public List<IActor> userList = new List<IActor>();
	/// <summary>
	/// Has no initializer; it must be assigned, as RemoveNpcData does, before an enemy is passed to
	/// addTurnList.
	/// </summary>
	public List<IActor> npcList;
	
	/// <summary>
	/// FIFO queue of actors waiting to act; an actor is in it exactly while its isWait flag is set
	/// by this class.
	/// </summary>
	private List<IActor> nextList = new List<IActor>();
	
	/// <summary>
	/// The first enemy added becomes the NPC leader, and any later enemy flagged isLeader replaces
	/// it. _hero is set only by a user actor flagged isLeader.
	/// </summary>
	public void addTurnList(IActor actor) {
		this.turnList.Add(actor);
		if(actor.isEnemy) {
			this.npcList.Add(actor);
            if (actor.isLeader || _npcLeader == null)
            {
                _npcLeader = actor;
            }
		} else {
			userList.Add(actor);
			if(actor.isLeader) _hero = actor;	
		}		
	}
	public List<IActor> GetMyTeam(bool isEnemy) {
		if(isEnemy) return npcList;
		else return userList;
	}
	public List<IActor> GetEnemyTeam(bool isEnemy) {
		if(isEnemy) return userList;
		else return npcList;
	}
	private IActor _hero;
	public IActor GetHero() {
		return _hero;
	}
	private IActor _npcLeader;
	public IActor GetNpcLeader() {
		return _npcLeader;
	}
	/// <summary>
	/// pvp용 data초기화.
	/// </summary>
	public void RemoveNpcData() {
		// Empties the enemy side and rebuilds turnList from userList alone, keeping user order;
		// the leader fields are left as they were.
		npcList = new List<IActor>();
		turnList = new List<IActor>();
		foreach(IActor a in userList) {
			turnList.Add(a);
		}
	}
	public bool isGameOver() {
		return _hero.isDead;
	}

    bool isGameClear4Cls(){
        return _npcLeader.isDead;
    }

	/// <summary>
	/// In the two colosseum modes only the enemy leader's death counts; otherwise every npc must be
	/// dead, and an empty npcList counts as cleared.
	/// </summary>
	public bool isGameClear() {
		if(GlobalPlacement.Instance().isColosseum || GlobalPlacement.Instance().isFriendCls){
			return isGameClear4Cls();
		}
		foreach(IActor a in npcList) {
			if(!a.isDead){
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// True when each living npc would fall to its lastDamage; for example HP 40 with lastDamage 40
	/// counts, HP 41 does not. Dead or absent npcs give true.
	/// </summary>
	public bool CheckLastAttack() {
		foreach(IActor a in npcList) {
			if(a.isDead) continue;
			if(a.HP > a.lastDamage) return false;
		}
		return true;
	} 
	
	public void AddNextList(IActor act) {
		// The isWait check keeps an actor from being queued twice.
		if(!act.isWait) {
			this.nextList.Add(act);
			act.isWait = true;
		}
	}
	/// <summary>
	/// skill execute turn = mode 3
	/// </summary>
	/// <returns>The next skill actor.</returns>
	public IActor GetNextSkillActor() {
		IActor act= null;
		// Only the head is checked: if it has no reserved skill, nothing is removed and null is
		// returned, even when later entries have one.
		if(nextList.Count > 0 && nextList[0].reservedSkillData != null) {
			act = nextList[0];	
			nextList.RemoveAt(0);
			act.isWait = false;
		}
		return act;
	}
	public IActor GetNextActor() {
		IActor act = null;
		if(nextList.Count > 0){
			act = nextList[0];
			nextList.RemoveAt(0);
			act.isWait = false;
		}
		return act;
	}
	
	public bool RemoveFromNextList(IActor act) {
		return nextList.Remove(act);	
	}

	/// <summary>
	/// True only if the npc with this merNo is already dead; an unknown merNo gives false.
	/// </summary>
	public bool CheckSnipeEnemy(int sniperMer){
		foreach(IActor a in npcList){
			if(a.merNo == sniperMer && a.isDead) {
				return true;
			}
		}
		return false;
	}
}
