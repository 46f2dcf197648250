/*
 * Shows a mercenary face by picking the sprite that matches its form's atlas index, naming it, and
 * hiding the other face sprites.
 */
using UnityEngine;

public class MerBoxResultItem : MonoBehaviour
{
	public UISprite[] faces = new UISprite[2];
	private UISprite faceIcon;
	void Start () 
	{
	}
	void Update () {
	}

	public void SetFace(MercenaryInfo mer)
	{
		FaceLoader.Instance.SetFaces(faces);
		int idx = mer.mForm.atlas_index;
		faceIcon = faces[idx];
		faceIcon.spriteName = mer.mForm.face;
		
		foreach(UISprite s in faces)
		{
			if(s == faceIcon)continue;
			s.gameObject.SetActive(false);
		}
	}
}
