/*
 * Slides the src panel between its starting spot and a closed spot 95 units to the right, eases it
 * there each frame, and keeps the chosen side in PlayerPrefs. Update runs a one-time setup first,
 * and a click flips the goal. A once-a-second check shows the new mark only while the panel is
 * closed, at rest and some listener object is active.
 */
using UnityEngine;

namespace Viliage
{
	public class RightGroup : MonoBehaviour {
		 public GameObject[] _newListner = new GameObject[4];
		bool isOpen;
		public GameObject src;
		Vector3 _openPos;
		Vector3 _closePos;
		Vector3 _currentPos;
		Vector3 _goalPos;
		public UIAnchor _anchor;
		public GameObject _newMark;
		bool _isFirst;
		// Use this for initialization
		void Start () {
		}
		void Init(){
			if (_isFirst) {
				return;
			}
			_isFirst = true;
			float move = 95;
			
			_openPos = src.gameObject.transform.localPosition;
			_currentPos = _openPos;
			_closePos = new Vector3 (_openPos.x + move, _openPos.y, _openPos.z);
			
			// A stored 0 means open. The click handler stores 1 just before closing, so a panel
			// left closed starts closed without sliding.
			if (PlayerPrefs.GetInt (PlayerPrefsString.IsVilliageRigtGroup ()) == 0) {
				_goalPos = _openPos;
			} else {
				src.gameObject.transform.localPosition = _currentPos = _goalPos = _closePos;
			}
			InvokeRepeating("ProcNewMark",0.5f,1f);//1秒毎に繰り返す
			
		}
		// Update is called once per frame
		void Update () {
			Init ();
			if (IsAction ()) {
				ProcAction();
			}
		}
			bool IsOpen ()
		{
			return _currentPos == _openPos;
		}
		bool IsAction ()
		{
			// Snaps to the goal once within 4 units, so every caller sees a panel at rest sitting
			// exactly on its spot.
			if ((_goalPos - _currentPos).magnitude < 4) {
				_currentPos = _goalPos;
				src.gameObject.transform.localPosition = _goalPos;
				return false;
			}
			return true;
		}
		void ProcAction ()
		{
			// Moves a tenth of the remaining gap, so from 95 away the steps are 9.5, then 8.55,
			// and so on until the snap.
			_currentPos.x += ((_goalPos.x - _currentPos.x)) * 0.1f;
			src.gameObject.transform.localPosition = _currentPos;
		}
		void OnClickGroupButton ()
		{
			if (IsAction ()) {
				return;
			}
			PlayerPrefs.SetInt (PlayerPrefsString.IsVilliageRigtGroup (), IsOpen () ? 1 : 0);
			if ( IsOpen () ) {

				_goalPos = _closePos;

				_newMark.gameObject.SetActive(false);

			}
	        else {
				_goalPos = _openPos;
			}
			PlayerPrefs.Save();
		}

		void ProcNewMark(){
			if (IsAction ()) {
				if(_newMark.gameObject.activeSelf){
					_newMark.gameObject.SetActive(false);
				}
				return;
			}

			if (IsOpen()) {
				if(_newMark.gameObject.activeSelf){
					_newMark.gameObject.SetActive(false);
				}
			}
			else{
				for(int i = _newListner.Length , j = 0 ; j < i ;j++ ){
					if(_newListner[j].gameObject.activeSelf){
						if(!_newMark.gameObject.activeSelf){
							_newMark.gameObject.SetActive(true);
						}
						return;
					}
				}
			}
		}
	}}
