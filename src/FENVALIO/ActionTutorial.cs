/*
 * Runs one tutorial step at a time. ATContent holds a step's conditions and its ordered
 * ATSubContent entries, and ATControler shows one entry per SetData call. SetData fades the dim
 * background, starts a typewriter reveal of the text that Update advances each frame, and either
 * lifts a named scene button onto this overlay or puts a touch mark over another object. Screen
 * touches either finish the reveal or report completion through onCompleteContent. UnLoadBtn
 * returns a lifted button to its old parent and position, and ShowButton calls it before lifting
 * the next one.
 */
using UnityEngine;
using System.Collections;

namespace FENVALIO
{
	/// <summary>
	/// Plain data for one tutorial step; subs holds the entries that ATControler.SetData receives
	/// one at a time, and nothing in this file reads the other fields.
	/// </summary>
	public class ATContent
	{
		
		public string sceneLevel;
		public ATSubContent[] subs;
		
		public bool ignoreStepSave;
		
		public bool needBattleAutoPlacement;		// 자동 배치 필요
		public bool skipIfAlone;					// 혼자 있으면 넘어감( 전장용 )
		
		
		
		public int[] needItems;		// item_info_no 배열.
		public int[] needMons;		// mon_info_no 배열.
		
		public int needGold;
		public bool needCompleteEvent; // 스토리 이벤트 완료
		
		
		public bool isIncreasedStep;
	}
	
	
	
	
	/// <summary>
	/// An empty string in at_button, text or button4Mark means none. The button checks compare
	/// against string.Empty, so a null name is not treated as empty.
	/// </summary>
	public class ATSubContent
	{
		public string at_button = string.Empty;
		public string text = string.Empty;
		public string button4Mark = string.Empty;
		
		public ATManager.Function function;
		public bool autoComplete;
		public bool increaseContentIndex;
		public bool wait;
		public bool OffBg;
		public float waitTouch;
	}
	
	public class ATControler : MonoBehaviour
	{
		/// <summary>
		/// ShowButton calls this with false after lifting a button, and OnTouch or autoComplete
		/// call it with true once the entry is done.
		/// </summary>
		public delegate void CompleteSubContent(bool showNext);
		public UILabel txt;
		public GameObject goTouchMark;
		public GameObject goTxtBox;
		public UISprite bg;
		
		/// <summary>
		/// Reveal state: _originText is the full text, _tickTime counts revealed characters as a
		/// float, _dirShowTextIndex is the visible length, and _isShowComplete forces the full
		/// text. Update does nothing while _isShowUna is false.
		/// </summary>
		bool _isShowUna;
		string _originText;
		string _currentText;
		float _tickTime;
		int _dirShowTextIndex;
		bool _isShowComplete;
		
		public CompleteSubContent onCompleteContent;
		
		/// <summary>
		/// The button currently lifted onto this overlay, with its original local position and
		/// parent so UnLoadBtn can restore it; null when no button is lifted.
		/// </summary>
		GameObject btn;
		Vector3 btnLoc;
		Transform btnParent;
		
		/// <summary>
		/// Copied from the current entry; while true, OnTouch ignores screen touches.
		/// </summary>
		bool wait;
		
		public void SetData(ATSubContent con, string scene)
		{
			// scene이 전장이면 배경을 안 킴
			if(scene != "battleMain" && con.OffBg == false){
				TweenAlpha.Begin(bg.gameObject, 0.2f, 0.6f);
			}else{
				bg.alpha  = 0.0f;
			}
			
			wait = con.wait;
			goTxtBox.SetActive( con.text != string.Empty );
			
			// Clears the label and restarts the reveal from zero characters, and drops any held
			// speed-up left from the previous entry.
			if( con.text != null && con.text != string.Empty )
			{
				_isShowUna	= true;
				_isShowComplete	= false;
				_originText	= con.text;
				_currentText	= string.Empty;
				_dirShowTextIndex 	= 0;
				_tickTime	= 0;
				txt.text	= string.Empty;
				
				_isFasted	= false;
				
			}else{
				// With no text there is no reveal, so a touch completes the entry at once.
				txt.text 	= con.text;
				_isShowUna	= false;
				_isShowComplete	= false;
				
			}
			
			// A touch mark goes over button4Mark only when no button was lifted.
			if(ShowButton( con.at_button ) == false){
				SetTouchMark(con.button4Mark);
			}
			
			// autoComplete reports completion inside SetData, after the button and mark are
			// already placed.
			if(con.autoComplete == true){
				onCompleteContent(true);
			}
			
			// Locks the screen without an image for waitTouch seconds, and the coroutine unlocks
			// it afterwards.
			if(con.waitTouch > 0.0f){
				StartCoroutine(WaitTouch(con.waitTouch));
			}

		}
		
		IEnumerator WaitTouch(float delay)
		{
			ScreenLock.Instance.LockWithoutImg();
			yield return new WaitForSeconds(delay);
			ScreenLock.Instance.UnLockWithoutImg();
		}
		
		/// <summary>
		/// Always releases any earlier button first. An empty name hides the mark and returns
		/// false. Otherwise the object is reparented under this overlay. Unity keeps its world
		/// position, and it is then pushed to local z -0.5, with the touch mark placed at the same
		/// x,y and z -5.
		/// </summary>
		bool ShowButton(string btnName)
		{
			UnLoadBtn();
			
			if(btnName == string.Empty )
			{
				goTouchMark.SetActive(false);
				
				btn		= null;
				
				return false;
			}
			
			goTouchMark.SetActive(true);
			Debug.Log(btnName);
			
			btn			= GameObject.Find(btnName);
			btnLoc		= btn.transform.localPosition;
			btnParent	= btn.transform.parent;
			
			btn.transform.parent	= transform;
			btn.transform.localPosition = new Vector3(btn.transform.localPosition.x , 
														btn.transform.localPosition.y , 
														-0.5f);
			
			// ActorInfoBox gets SavePosition(true) after the move, and UnLoadBtn does the same
			// after moving it back.
			if(btn.GetComponent<ZALLEREX.ActorInfoBox>() != null){
				btn.GetComponent<ZALLEREX.ActorInfoBox>().SavePosition(true);
			}
			
			// A stage slot's drag component is switched off while the slot is lifted.
			if(btn.GetComponent<SELSALIX.FieldStageSlot>() != null){
				btn.GetComponent<UIDragPanelContents>().enabled = false;
			}
			
			goTouchMark.transform.localPosition = new Vector3(btn.transform.localPosition.x , 
														btn.transform.localPosition.y , 
														-5);
			
			
			// Turning the object off and on makes its components run their disable and enable
			// handlers again under the new parent.
			btn.SetActive(false);
			btn.SetActive(true);
			
			
			// OnTouch ignores touches while btn is set, so this reports completion with false
			// rather than waiting for a screen touch.
			onCompleteContent(false);
			
			return true;
		}

		/// <summary>
		/// Places the mark at the named object's world position, one unit lower on z, without
		/// moving or reparenting the object.
		/// </summary>
		void SetTouchMark(string btnName)
		{
			if(btnName == string.Empty){
				return;
			}
			
			GameObject btn			= GameObject.Find(btnName);
			
			goTouchMark.transform.position = new Vector3(btn.transform.position.x , 
														btn.transform.position.y , 
														btn.transform.position.z - 1 );
			
			goTouchMark.SetActive(true);
		}

		
		
		public void UnLoadBtn()
		{
			if(btn == null){
				return;
			}
			
			// The parent is restored before the saved local position, because localPosition is
			// relative to the parent.
			btn.transform.parent	= btnParent;
			
			btn.transform.localPosition = btnLoc;
			
			
			btn.SetActive(false);
			btn.SetActive(true);
					
			if(btn.GetComponent<ZALLEREX.ActorInfoBox>() != null){
				btn.GetComponent<ZALLEREX.ActorInfoBox>().SavePosition(true);
			}
			
			btn						= null;
		}
		
		/// <summary>
		/// Reveal speed depends on frame rate because of the added 0.1. At 60 fps each frame adds
		/// (0.0167 + 0.1) * 3 ≈ 0.35 characters, about 21 per second. While pressed the factor is
		/// 12, so about 1.4 characters per frame.
		/// </summary>
		void Update()
		{
			if(_isShowUna == false){
				return;
			}
			
			float tickSecond		= 3.0f;
			
			if(_isFasted == true){
				tickSecond *= 4;
			}
			
			_tickTime += (Time.deltaTime + 0.1f) * tickSecond;
			
			// Once complete, the whole string is shown every frame whatever _tickTime holds.
			if(_isShowComplete == true){
				_dirShowTextIndex	= _originText.Length;
			}else{
				_dirShowTextIndex	= (int)_tickTime;
			}
			
			// Clamping here is what marks a finished reveal, so a later touch completes the entry.
			if(_dirShowTextIndex > _originText.Length)
			{
				_dirShowTextIndex	= _originText.Length;
				_isShowComplete	= true;
			}
			
			string txtView	= _originText;
			
			txt.text		= txtView.Substring(0, _dirShowTextIndex);
			
		}
		
		/// <summary>
		/// Set by Pressed and cleared by Released; while set, the reveal speed is multiplied by 4.
		/// </summary>
		bool _isFasted;
		void Pressed()
		{
			_isFasted = true;
		}
		void Released()
		{
			_isFasted = false;
		}
		/// <summary>
		/// Does nothing while a button is lifted or the entry waits. During a reveal the first
		/// touch only shows the full text, and the next touch plays the sound and reports
		/// completion.
		/// </summary>
		void OnTouch()
		{
			
			if(btn != null || wait == true){
				return;
			}
			
			if(_isShowUna == true)
			{
				if(_isShowComplete == true)
				{
					ESoundManager.Instance.Play("event_7");
					onCompleteContent(true);
				}else{
					_isShowComplete = true;
				}
				
			}else{
				ESoundManager.Instance.Play("event_7");
				onCompleteContent(true);
			}
			
			
		}
		
	}
	
	
	
}
