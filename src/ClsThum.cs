/*
 * Shows one mercenary thumbnail in the match popup with its face, a star sprite for the grade and
 * the name. A 0.3 s bounce widens the face from near zero to 134; ResetFace collapses it again and
 * clears the star and name.
 */
using UnityEngine;

public class ClsThum : MonoBehaviour
{
	public UISprite		face;
	public UISprite		star;
	public UILabel		merName;

	public ClsMatchPopup popup;

	public void SetMerc(string merAvaid , int merStar , string name)
	{
		FaceLoader.Instance.SetFace(face , merAvaid);	
		merName.text = name;
		star.gameObject.SetActive(true);
		star.spriteName = "mer_star_" + merStar.ToString();
		star.MakePixelPerfect();
		face.transform.localScale = new Vector3(0.001f , 106f , 1f);
		
		TweenScale t = TweenScale.Begin(face.gameObject , 0.3f , new Vector3(134f , 106f , 1f));
		
		t.method = UITweener.Method.BounceIn;

		ESoundManager.Instance.Play("openDeck");
	}

	public void ResetFace()
	{
		face.transform.localScale = new Vector3(0.001f , 106f , 1f);
		star.gameObject.SetActive(false);
		merName.text = string.Empty;
	}
}
