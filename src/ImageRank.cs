/*
 * Shows a rank either as a badge sprite, e.g. rank 3 gives "rank_mark_03", or as a plain number
 * label for ranks above 11.
 */
using UnityEngine;

public class ImageRank : MonoBehaviour
{
	public UISprite rankMark;

	public GameObject rankCount;

	public UILabel txtRank;

	public void SetRank(int rank)
	{
		// Any rank of 11 or less, including 0 or a negative value, takes the sprite path.
		if (rank <= 11)
		{
			this.rankMark.gameObject.SetActive(true);
			string spriteName = "rank_mark_" + rank.ToString("00");
			FaceLoader.Instance.SetFace(this.rankMark, spriteName);
			this.rankCount.SetActive(false);
		}
		else
		{
			this.rankMark.gameObject.SetActive(false);
			this.rankCount.SetActive(true);
			this.txtRank.text = rank.ToString();
		}
	}
}
