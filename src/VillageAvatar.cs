/*
 * Keeps at most one avatar under this object. Setting a new one destroys the old, loads the prefab
 * through ABManager, parents it here at unit scale and zero offset, then has it build itself from
 * the id and the shadow object.
 */
using UnityEngine;

public class VillageAvatar : MonoBehaviour {
	AvatarBone _avatar;
	public GameObject _shadow;
	public void SetAvatar( string _avaid ){
		if ( _avatar != null ){
			GameObject.Destroy( _avatar.gameObject );
		}

		_avatar = MakeVillageAvatar (_avaid, gameObject.transform , false , _shadow );
	}

	AvatarBone MakeVillageAvatar( string avaid , Transform parent , bool isBack , GameObject _sha)
	{
		GameObject src = Instantiate (ABManager.ABManager.Instans.Get<GameObject> (   "UI_LV1", "AvatarBoneWidthUI") )as GameObject;
		AvatarBone ava = src.GetComponent<AvatarBone> ()as AvatarBone;
		ava.transform.parent = parent;
		ava.transform.localScale = Vector3.one;
		ava.transform.localPosition = Vector3.zero;
		ava.eAvatar.isBack = isBack;
		ava.eAvatar.makeVillageAvatar (avaid, _sha );
		return ava;
				
	}
	public bool IsHaveAvatar ()
	{
		if (_avatar != null) {
			return true;
		} else
			return false;
	}
}
