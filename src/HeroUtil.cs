/*
 * Holds hero skill rules, parsers that copy LitJson server data into HeroInfo, SkillInfo and
 * friend lists, and popups for friend-request error statuses. IsSkillUpgradable builds on
 * IsSkillLvMax and on mSkills, which ReadHeroSkill fills. GetSpecialSkill matches mSpecialties,
 * written by ReadHeroAddStat, against mSkills. The readers cast fields directly, and only "exp" is
 * checked for presence first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 
using LitJson;

public class HeroUtil {

	 /// <summary>
	 /// スキル使用可能
	 /// </summary>
	public static bool IsSkillUseable(SkillInfo skill) {
		return skill.mLevel > 0;
	}
	
	/// <summary>
	/// スキルが最大レベルかどうか
	/// </summary>
	public static bool IsSkillLvMax(SkillInfo skill) {
		// Skills of form type 3 cap at level 1, and all others at level 10. Example: type 3 at
		// level 1 gives true, while type 1 at level 9 gives false.
		if(skill.mForm.type == 3 && skill.mLevel >= 1) {
			return true;
		} else if(skill.mLevel >= 10) {
			return true;
		}
		return false;
	}
	
	public static SkillInfo GetSpecialSkill(HeroInfo hero) {
		// Walks specialty slots in order and returns the first skill in mSkills matching a
		// non-zero slot. Zero marks an empty slot, and null means there was no match.
		foreach(SecInt special in hero.mSpecialties) {
			int specialNo = (int)special;
			if(specialNo == 0) {
				continue;
			}
			foreach(SkillInfo skill in hero.mSkills) {
				if(skill.mSkillInfoNo == specialNo) {
					return skill;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// スキル習得可能かどうか
	/// </summary>
	public static bool IsSkillUpgradable(HeroInfo hero, SkillInfo skill) {
		// Checks run in order: missing hero-skill form, already at max, hero below openLv, then
		// prerequisite. The first failing check returns false.
		if(skill.mFormHeroSkill == null) {
			return false;
		}
		if(HeroUtil.IsSkillLvMax(skill)) {
			return false;
		}
		if(skill.mFormHeroSkill.openLv > hero.mLevel) {
			return false;
		}
		// A positive preSkill names a prerequisite skill number, which the hero must hold at
		// preSkillLv or above. Example: preSkillLv 3 with the prerequisite at level 2 returns
		// false.
		if(skill.mFormHeroSkill.preSkill > 0) {
			//前スキルの習得チェック
			SkillInfo preSkill = null;
			foreach(SkillInfo cSkill in hero.mSkills) {
				if(cSkill.mSkillInfoNo == skill.mFormHeroSkill.preSkill) {
					preSkill = cSkill;
					break;
				}
			}//foreach
			if(preSkill == null || skill.mFormHeroSkill.preSkillLv > preSkill.mLevel) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 各種解析
	/// </summary>
	public static void ReadHeroAddStat(HeroInfo hero, JsonData data) {
		// When "exp" is absent, the previous mExp is kept.
		hero.mLevel = (int)data["level"];
		if(((IDictionary)data).Contains("exp")) {
			hero.mExp = (int)data["exp"];
		}
		hero.mAddHp = (int)data["hp"];
		hero.mAddSp = (int)data["sp"];
		hero.mAddStr = (int)data["str"];
		hero.mAddDef = (int)data["def"];
		hero.mAddInt = (int)data["intel"];
		hero.mAddDex = (int)data["dex"];
		hero.mAddSpd = (int)data["spd"];
		// The three specialty values are written into the existing mSpecialties slots.
		hero.mSpecialties[0] = (SecInt)(int)data["special_no_1"];
		hero.mSpecialties[1] = (SecInt)(int)data["special_no_2"];
		hero.mSpecialties[2] = (SecInt)(int)data["special_no_3"];
	}
	
	/// <summary>
	/// スキル情報取得
	/// </summary>
	public static void ReadHeroSkill(HeroInfo hero, JsonData data) {
		int length = data.Count;
		// Replaces the whole skill list. Each SkillInfo receives its index i, so mSkills[i]
		// follows the JSON order.
		hero.mSkills = new List<SkillInfo>(length);
		for(int i = 0; i < length; i ++) {
			hero.mSkills.Add(new SkillInfo((int)data[i]["hero_skill_no"], i, (int)data[i]["skill_info_no"],hero.mHeroInfoNo,hero.mHeroNo));
			hero.mSkills[i].mLevel = (int)data[i]["level"];
		}
	}

	public static int GetImageIndex(int heroInfoNo) {
		// Example: heroInfoNo 1003 gives image index 3.
		return heroInfoNo - 1000;
	}

	public static void ReadFriend(Result res) {
		UserInfo info = GameInfo.Instance.mUserInfo;
		JsonData friendData = res.output["data"]["friends"];
		int num = friendData.Count;
		// Rebuilds the user's friend list from data.friends, discarding any previous entries.
		info.friends = new List<HeroInfo>();
		for(int i = 0; i < num; ++ i) {
			int userNo = (int)friendData[i]["user_no"];
			int heroNo = (int)friendData[i]["hero_no"];
			int heroInfoNo = (int)friendData[i]["hero_info_no"];
			int level = (int)friendData[i]["level"];
			HeroInfo friend = new HeroInfo((SecInt)heroNo, GameData.Instance.mHeros.GetHero(heroInfoNo));
			friend.isFriend = true;
			friend.isRecommendFriend = 0;
			friend.friendNick = (string)friendData[i]["nick_name"];
			friend.mUserNo = userNo;
			friend.mLevel = level;
			friend.lastConnectDt = (int)friendData[i]["last_connect"];
			friend.limitBreakCount = (int)friendData[i]["limit_break_cnt"];
			info.friends.Add(friend);
		}
	}
	
	/// <summary>
	/// Unlike ReadFriend, appends to the caller's list without clearing it, and also reads fb_name
	/// and invite.
	/// </summary>
	public static void MakeFBFriend(Result res, List<HeroInfo> heroList) {
		JsonData friendData = res.output["data"]["friends"];
		int num = friendData.Count;
		for(int i = 0; i < num; ++ i) {
			int userNo = (int)friendData[i]["user_no"];
			int heroNo = (int)friendData[i]["hero_no"];
			int heroInfoNo = (int)friendData[i]["hero_info_no"];
			int level = (int)friendData[i]["level"];
			HeroInfo friend = new HeroInfo((SecInt)heroNo, GameData.Instance.mHeros.GetHero(heroInfoNo));
			friend.isFriend = true;
			friend.isRecommendFriend = 0;
			friend.friendNick = (string)friendData[i]["nick_name"];
			friend.mUserNo = userNo;
			friend.mLevel = level;
			friend.lastConnectDt = (int)friendData[i]["last_connect"];
			friend.fbName = (string)friendData[i]["fb_name"];
			friend.limitBreakCount = (int)friendData[i]["limit_break_cnt"];
			friend.invited = (bool)friendData[i]["invite"];
			heroList.Add(friend);
		}
	}
	
	
	/// <summary>
	/// Returns true when a popup was shown for status 402, 403, 405, 406, 407 or 408. Any other
	/// status shows nothing and returns false, leaving handling to the caller.
	/// </summary>
	public static bool ShowFriendInviteError(int status, string myNick, string targetNick) {
		if(status == 402) {
			//フレンド申請に失敗しました。自分自身にフレンド申請を送ることは出来ません。
			Popup.Show(DataString.Get("FRIEND_CANT_INVITE_SELF"));
		} else if(status == 403) {
			//フレンド申請に失敗しました。%^NICK^%さんとは既にフレンド申請を送信中です。
			Popup.Show(DataString.Get("FRIEND_ALREADY_INVITE", "<>NICK<>", targetNick));
		} else if(status == 405) {
			//フレンド申請に失敗しました。%^NICK^%さんとは既にフレンドです。
			Popup.Show(DataString.Get("FRIEND_ALREADY", "<>NICK<>", targetNick));
		} else if(status == 406) {
			//フレンド申請に失敗しました。%^NICK^%さんにはフレンド申請を送信することが出来ません。
			Popup.Show(DataString.Get("FRIEND_NO_USER", "<>NICK<>", targetNick));
		} else if(status == 407) {
			//フレンド申請に失敗しました。既に%^NICK^%さんからフレンド申請を受信しています。
			Popup.Show(DataString.Get("FRIEND_ALREADY_INVITE_ME", "<>NICK<>", targetNick, "<>MY<>", myNick));
		} else if(status == 408) {
			//フレンド申請に失敗しました。%^NICK^%さんはこれ以上フレンドを増やすことが出来ません。%^NEXT_BR^%％しばらくお待ち下さい。
			Popup.Show(DataString.Get("FRIEND_NO_MORE_INVITE", "<>NICK<>", targetNick));
		} else {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reuses the invite messages for 402 to 406 but maps 407 and 408 to slot-full messages, with
	/// the same true/false contract.
	/// </summary>
	public static bool ShowFriendAcceptError(int status, string myNick, string targetNick) {
		if(status == 402) {
			//フレンド申請に失敗しました。自分自身にフレンド申請を送ることは出来ません。
			Popup.Show(DataString.Get("FRIEND_CANT_INVITE_SELF"));
		} else if(status == 403) {
			//フレンド申請に失敗しました。%^NICK^%さんとは既にフレンド申請を送信中です。
			Popup.Show(DataString.Get("FRIEND_ALREADY_INVITE", "<>NICK<>", targetNick));
		} else if(status == 405) {
			//フレンド申請に失敗しました。%^NICK^%さんとは既にフレンドです。
			Popup.Show(DataString.Get("FRIEND_ALREADY", "<>NICK<>", targetNick));
		} else if(status == 406) {
			//フレンド申請に失敗しました。%^NICK^%さんにはフレンド申請を送信することが出来ません。
			Popup.Show(DataString.Get("FRIEND_NO_USER", "<>NICK<>", targetNick));
		} else if(status == 407) {
			//※フレンドが申請を受けることが出来るフレンドが少ない場合（１０人以下）はメッセージ表示
			Popup.Show(DataString.Get("FRIEND_SLOT_FULL1"));
		} else if(status == 408) {
			//※フレンド申請が出来る空きが少ない場合はメッセージ表示
			Popup.Show(DataString.Get("FRIEND_SLOT_FULL2", "<>NICK<>", targetNick));
		} else {
			return false;
		}
		return true;
	}
	
}
