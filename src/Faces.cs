/*
 * Hides every active face sprite on start, then SetFace shows the one sprite picked by the
 * mercenary's atlas index, named by its face field.
 */
using UnityEngine;

public class Faces : MonoBehaviour
{
	public UISprite[] faces = new UISprite[2];
	private UISprite face;
	
	void Start()
	{
		if(face != null && face.gameObject.activeSelf)
		{
			face.gameObject.SetActive(false);
		}
		
		for(int i = 0; i < faces.Length; i++)
		{
			if(faces[i].gameObject.activeSelf)
			{
				faces[i].gameObject.SetActive(false);
			}	
		}
	}
	
	private void SetFace(MercenaryInfo mer)
	{
		FaceLoader.Instance.SetFaces(faces);
		
		// atlas_index must be a valid index into faces.
		face = faces[mer.mForm.atlas_index];
		face.spriteName = mer.mForm.face;
		face.gameObject.SetActive(true);
	}
}
