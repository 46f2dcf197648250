/*
 * Shows one ranking row: the rank (hidden, a medal sprite or a number), the hero face from its
 * atlas, the limit-break icon and name, the battle-type badge and color, and battle points.
 * showChallengerBtn must be set before SetData, which reads it. The challenge handler hands this
 * slot to Colosseum.GoBattleSelected.
 */
using UnityEngine;

namespace BELLETO
{
	public class ClsRankSlot : MonoBehaviour
	{
		public bool showChallengerBtn = true;
		
		public Colosseum main;
		
		public UILabel txtRank;
		public UISprite imgRank;
		public UISprite txtRankBg;
		public UISprite[] faces = new UISprite[2];
		private UISprite face;
		public UISprite battleTypeBadge;
		public UILabel txtBattlePoint;
		public UILabel nick;
		public GameObject challengerBtn;
		public UISprite limitUpIcon;
		public UISprite groupSprite;
		
		private ClsRankData _data;
		public ClsRankData data { get { return _data; } }
		
		public void SetData(ClsRankData data)
		{
			challengerBtn.SetActive(showChallengerBtn);
			
			_data = data;
			// Rank 0 hides all rank visuals, ranks 1 to 10 use a sprite such as rank_mark_07, and
			// higher ranks show the number over a background.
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
				FaceLoader.Instance.SetFace(imgRank, "rank_mark_" + data.rank.ToString("00"));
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
			// faces holds one sprite per atlas, and the hero's atlas_index picks which one gets
			// the avatar.
			face = faces[hero.atlas_index];
			face.gameObject.SetActive(true);
			face.spriteName = hero.avaid;
			UIUtil.SetIconStaticSize(106, face);
			UIUtil.SetLimitUpIcon(limitUpIcon, data.limitBreakCnt);
			battleTypeBadge.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", hero.battleType, hero.attackType);
			nick.text = UIUtil.GetLimitUpName(data.nick, data.limitBreakCnt);
			nick.color = MercenaryUtil.GetMerColorByBattleType(hero.battleType);
			// Group separators: 1234567 becomes "1,234,567" and 0 stays "0".
			txtBattlePoint.text = data.battlePoint.ToString("###,##0");
			groupSprite.gameObject.SetActive(false);
		}
		
		void OnChallenge(GameObject go)
		{
			main.GoBattleSelected(this);
		}
		
		public void SetBP(int bp)
		{
			// Writes into the stored data object as well as the label, so later reads of data see
			// the new value.
			data.battlePoint = bp;
			txtBattlePoint.text = data.battlePoint.ToString("###,##0");
		}
	}
}
