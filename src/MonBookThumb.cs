/*
 * Thumbnail for one mercenary in the book. SetData picks the face sprite from the atlas slot,
 * splits long names over two lines, and shows owned mercenaries normally and unowned ones as a
 * black silhouette under an unknown-name label. Clicking an owned mercenary opens its info popup
 * at max level and full LP. Clicking an unowned one opens nothing.
 */
using System;
using UnityEngine;

public class MonBookThumb : MonoBehaviour
{
	private DataFormMercenary _mer = null;
	private UISprite face = null;
	
	public UILabel unknownName; // 미등록 몬스터에게 보여지는 이름 
	public UILabel	name;
	
	public UISprite[] faces = new UISprite[2];
	
	Color UNKNOWNSMALL_COLOR = new Color(0.411f, 0.411f, 0.411f, 1f);
	Color UNKNOWNBIG_COLOR = new Color(0.29f, 0.29f, 0.29f, 1f);
	
	
	
	public void SetData(DataFormMercenary mer)
	{
		
		_mer = mer;
		FaceLoader.Instance.SetFaces(faces);
		// atlas_index has to be 0 or 1 to match the two-element faces array.
		face = faces[mer.atlas_index];
		face.gameObject.SetActive(true);
		face.spriteName = mer.avaid;
		
		name.text = mer.name;
		// Names of 8 or more characters are split after the first space and moved down 12.5 units
		// for the extra line.
		if(name.text.Length >= 8) {
			string longName = name.text;
			name.text = DevideString(ref longName);
			Vector3 voPos = name.transform.localPosition;
			name.transform.localPosition = new Vector3(voPos.x, voPos.y - 12.5f, voPos.z);
			
		}
		
		
		//미등록 몬스터 
		unknownName.gameObject.SetActive(false);
		
		if(!mer.isHave4MonBook)
		{
			face.color = Color.black;
			unknownName.gameObject.SetActive(true);
			name.color = UNKNOWNSMALL_COLOR;
			unknownName.color = UNKNOWNBIG_COLOR;
		}
	}
	
	public void OnClick() {
		if(!_mer.isHave4MonBook)	//등록되지 않았다면,  
		{
			Debug.Log(_mer.merInfoNo +": "+ _mer.name);
			DevideString(ref _mer.name);
			return;
		}
		
		// Builds a display-only MercenaryInfo with id −1, set to max level and full LP, just for
		// the popup.
		MercenaryInfo mInfo = new MercenaryInfo( (SecInt)(-1), _mer);
		mInfo.mLevel = _mer.maxLv;
		mInfo.mLp = mInfo.mForm.lpMax;
		PopupMerInfo.Show( mInfo );
	}
	
	
	/// <summary>
	/// The first word is followed by a newline, and the remaining words are joined with no space.
	/// Example: "Big Red Fox" becomes "Big\nRedFox", and a single word gets a trailing newline.
	/// </summary>
	public string DevideString(ref string longName){
		string vo = string.Empty;
		string[] lines = longName.Split(new char[] { ' ' });
		
		int cnt = 0;
		
		foreach (string line in lines) {
			if(cnt == 0){
				vo += line + "\n";
				cnt++;
			}else{
				vo += line;
			}
			
		}
		
		
		return vo;
	}
}
