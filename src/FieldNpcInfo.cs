/*
 * Shows one monster face on a prefab spawned by PopupFieldInfo.MakeNpcInfo. SetData hands both
 * candidate sprites to FaceLoader, then activates the one matching the form's atlas_index and
 * hides the other.
 */
using UnityEngine;

public class FieldNpcInfo : MonoBehaviour {
	public UISprite []faces = new UISprite[2];
	private UISprite face;
    private MercenaryInfo _data;

	void OnClick()
	{
	}

	public void SetData( MercenaryInfo mer )
	{
		_data = mer;
		Debug.Log("mer.mForm.atlas_index >>" + mer.mForm.atlas_index);
		FaceLoader.Instance.SetFaces (faces);
		// An atlas_index other than 0 or 1 changes neither sprite and leaves face unassigned.
		if (mer.mForm.atlas_index == 0) {
			
			face = faces[0];
			face.gameObject.SetActive (true);
			faces[1].gameObject.SetActive (false);
			face.spriteName = mer.mForm.avaid;
			face.MakePixelPerfect ();
			
		} else if (mer.mForm.atlas_index == 1) {
			
			face = faces [1];
			face.gameObject.SetActive (true);
			faces[0].gameObject.SetActive (false);
			face.spriteName = mer.mForm.avaid;
			face.MakePixelPerfect ();
			
		}		
	}	
}
