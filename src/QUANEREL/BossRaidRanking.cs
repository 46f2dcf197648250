/*
 * Boss-raid ranking screen. SetData hides both panels, sends query 30030 for the raid and group in
 * BossRaid.raidInfo, and locks the screen. ResultRanking unlocks, rebuilds the grid with one
 * BossRaidRankSlot per entry, fills the player's own slot from local hero data, and fades the
 * panels in. Each slot shows damage as a share of the boss's max HP.
 */
using UnityEngine;
using System.Collections;
using LitJson;

namespace QUANEREL
{
	/// <summary>
	/// One ranking row, either parsed from the reply or built for the player.
	/// </summary>
	public class BossRaidRankForm
	{
		public int rank;
		public int userNo;
		public string nick;
		public int lv;
		public int totalDamage;
		public int heroInfoNo;
		public int limitBreakCnt;
	}

	public class BossRaidRankSlot : MonoBehaviour
	{

		public UILabel txtRank;
		public UISprite imgRank;
		public UISprite txtRankBg;
		private UISprite face;
		public UISprite[] faces = new UISprite[2];
		public UISprite battleTypeBadge;
		public UILabel nick;
		public UILabel damagerPer;
		public UISprite limitUpIcon;
		public UISprite[] nosLv = new UISprite[3];

		void Awake()
		{
		}

		/// <summary>
		/// bossMaxHp is the divisor for the damage percentage. The rank display uses the same split
		/// as ClsRankSlot: rank 0, ranks 1 to 10, and ranks above 10.
		/// </summary>
		public void SetData(BossRaidRankForm data, int bossMaxHp)
		{
			if (data.rank == 0)
			{
				txtRank.gameObject.SetActive(false);
				txtRankBg.gameObject.SetActive(false);
				imgRank.gameObject.SetActive(false);
				txtRank.text = string.Empty;
			}
			else if (data.rank <= 10)
			{
				txtRank.gameObject.SetActive(false);
				txtRankBg.gameObject.SetActive(false);
				imgRank.gameObject.SetActive(true);
				imgRank.spriteName = "rank_mark_" + data.rank.ToString("00");
				imgRank.MakePixelPerfect();
			}
			else
			{
				txtRank.gameObject.SetActive(true);
				txtRankBg.gameObject.SetActive(true);
				imgRank.gameObject.SetActive(false);
				txtRank.text = data.rank.ToString();
			}

			var hero = GameData.Instance.mHeros.GetHero(data.heroInfoNo);
			FaceLoader.Instance.SetFaces(faces);
			face = faces[hero.atlas_index];
			face.gameObject.SetActive(true);
			face.spriteName = hero.avaid;
			UIUtil.SetIconStaticSize(106, face);
			UIUtil.SetLimitUpIcon(limitUpIcon, data.limitBreakCnt);
			battleTypeBadge.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", hero.battleType, hero.attackType);
			nick.text = UIUtil.GetLimitUpName(data.nick, data.limitBreakCnt);
			nick.color = MercenaryUtil.GetMerColorByBattleType(hero.battleType);
			// For example, 1500 damage on a 200000 HP boss gives 0.75, shown as "(0.750%)".
			damagerPer.text = "(" + ((float)data.totalDamage / (float)bossMaxHp * 100f).ToString("N3") + "%)";

			UIUtil.SetNumber(nosLv, data.lv, hero.maxLv, "ui_base_status_lv_");
		}

	}

	public class BossRaidRanking : MonoBehaviour
	{
		public UIPanel panel;
		public BossRaid main;
		public UIGrid grid;
		public UIPanel slotPanel;
		public GameObject prefabSlot;
		public BossRaidRankSlot myRank;

		public void SetData()
		{
			// Hidden until the reply arrives; ResultRanking fades both back in.
			panel.alpha = 0f;
			slotPanel.alpha = 0f;

			JsonWriter writer = NetUtil.GetDefaultJsonWriter(30030);

			writer.WritePropertyName("raid_no");
			writer.Write(BossRaid.raidInfo.raidNo);

			writer.WritePropertyName("group_id");
			writer.Write(BossRaid.raidInfo.groupId);

			writer.WriteObjectEnd();

			ScreenLock.Instance.Lock();
			Connector.Instance.Query4BossRaid(writer.ToString(), gameObject , "ResultRanking", "ShowMessageRetry",true);
		}

		void ResultRanking(Result res)
		{
			ScreenLock.Instance.UnLock();

			int status = (int)res.output["status"];
			if (status != 200)
			{
				if( NetErrorManager.CheckCommonError(status) )
				{
					return;
				}

				Popup.Show(DataString.Get("NET_ERROR") + " ResultRanking  " + status.ToString());
				return;
			}

			// The boss's HP here is the percentage divisor for every slot, including the player's.
			MercenaryInfo mMerInfo = BossRaid.raidInfo.boss;

			BossRaid.raidInfo.myRank = (int)res.output["data"]["myRank"];
			main.SetMyInfo(mMerInfo);
			JsonData list = res.output["data"]["list"];
			int listcount = list.Count;

			foreach (Transform child in grid.transform)
			{
				Destroy(child.gameObject);
			}
			// Destroy is deferred to frame end, so detaching empties the grid before the new slots
			// are added.
			grid.transform.DetachChildren();

			

			for (int i = 0; i < listcount; i++)
			{
				BossRaidRankForm info = new BossRaidRankForm();
				info.rank = (int)list[i]["rank"];
				info.userNo = (int)list[i]["user_no"];
				info.totalDamage = (int)list[i]["total_damage"];
				info.limitBreakCnt = (int)list[i]["limit_break_cnt"];
				// Entries without nick fall back to "no name", level 1 and hero 1000; lv and
				// hero_info_no are read only when nick is present.
				if (((IDictionary)list[i]).Contains("nick"))
				{
					info.nick = (string)list[i]["nick"];
					info.lv = (int)list[i]["lv"];
					info.heroInfoNo = (int)list[i]["hero_info_no"];
				}
				else
				{
					info.nick = "no name";
					info.lv = 1;
					info.heroInfoNo = 1000;
				}
				
				GameObject slot = Instantiate(prefabSlot) as GameObject;
				// Zero-padded so that names sort in rank order; rank 7 becomes rank00007.
				slot.name = "rank" + info.rank.ToString("00000");
				BossRaidRankSlot raidRankSlot = slot.GetComponent<BossRaidRankSlot>();
				slot.transform.parent = grid.transform;
				slot.transform.localScale = Vector3.one;
				slot.transform.localPosition = Vector3.zero;
				raidRankSlot.SetData(info , mMerInfo.mHp);
			}

			BossRaidRankForm myBossRaidRankForm = new BossRaidRankForm();
			myBossRaidRankForm.rank = BossRaid.raidInfo.myRank;
			myBossRaidRankForm.nick = GameInfo.Instance.mUserInfo.mNick;
			// The player's row is built from the current hero and myTotalDamage in raidInfo, not
			// from the list.
			myBossRaidRankForm.lv = GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel;
			myBossRaidRankForm.totalDamage = BossRaid.raidInfo.myTotalDamage;
			myBossRaidRankForm.heroInfoNo = GameInfo.Instance.mUserInfo.GetCurrentHero().mHeroInfoNo;
			myBossRaidRankForm.limitBreakCnt = GameInfo.Instance.mUserInfo.GetCurrentHero().limitBreakCount;
			myRank.SetData(myBossRaidRankForm, mMerInfo.mHp);

			
			// Asks the grid to lay out the new children.
			grid.repositionNow = true;

			// Both panels fade from 0.1 to full alpha over 0.2 s.
			TweenAlpha.Begin(gameObject, 0.2f, 1f).from =0.1f;
			TweenAlpha.Begin(slotPanel.gameObject, 0.2f, 1f).from =0.1f;
		}
		
		void Exit(GameObject go)
		{
			GameInfo.Instance.PressedEscapeKey();

			panel.alpha = 0f;
			gameObject.SetActive(false);
		}

		void Update()
		{
			// Registers every frame; Escape closes the window only if it is the top popup and no
			// other escape event is pending.
			ScreenLock.PushPopupStack(this);
			
			if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone()) {
				
				GameInfo.Instance.PressedEscapeKey();
				
				Exit(null);
			}
		}
	}
}
