/*
 * Builds a paged monster book from the mercenary data table. Mercenaries are grouped by their book
 * group number, with 0 excluded, and the groups are sorted ascending. Each run of three groups
 * becomes one MonBookPage prefab under the grid. Page state lives in _currentIndex, which is
 * updated both by drag-to-center and by the arrow buttons through SetPage. Exit returns to the
 * village or the shop, depending on the previous scene.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace MON_BOOK{
	public class MonBook : SceneManager {

		public GameObject prefabGroup = null;
		public GameObject prefabThumb = null; 

		public UIGrid grid = null;
		public UILabel txtPage = null;
		public UICenterOnChild4ETM pageCenter = null;
		public UIDraggablePanel dragPanel = null;
		public UISprite btnLeft = null;
		public UISprite btnRight = null;

		private int _currentIndex = 0;
		/// <summary>
		/// Book group number to its mercenaries; built once in Start and only read afterwards.
		/// </summary>
		private Dictionary<int, MonBookGroupData> groupDatas = new Dictionary<int, MonBookGroupData>();
		private List<MonBookPage> pages = new List<MonBookPage>();


		void Start () {
			EAvatar.ResetAvatarData();
			dragPanel.onDragFinished += OnDragFinished;
			// Destroy takes effect only at the end of the frame, so DetachChildren removes the old
			// children from the grid at once, before it is repositioned.
			foreach (Transform child in grid.transform) {
				Destroy(child.gameObject);
			}
			grid.transform.DetachChildren ();
			List<int> groupOrder = new List<int>();
			foreach (DataFormMercenary mer in GameData.Instance.mMercenaries.list.Values) {
				if(mer.merBookGorup == 0)
					continue;
				// groupOrder records each group number once, on first sight, so the sort below
				// gives a stable page order whatever the dictionary order.
				if(!groupDatas.ContainsKey(mer.merBookGorup))
				{
					groupDatas[mer.merBookGorup] = new MonBookGroupData();
					groupDatas[mer.merBookGorup].groupNo = mer.merBookGorup;
					
					groupOrder.Add(mer.merBookGorup);	
				}
				groupDatas[mer.merBookGorup].mers.Add(mer);
			}           
			
			groupOrder.Sort();
			
			MonBookPage curPage = null;
			int index = 0;
			foreach (int key in groupOrder) {
				MonBookGroupData groupData = groupDatas[key];
				// Every third group opens a new page. Example: sorted groups 1, 2, 5, 7 give page
				// 0 with groups 1, 2, 5 and page 1 with group 7.
				if(index%3==0){
					GameObject go = Instantiate(prefabGroup) as GameObject;
					go.transform.parent = grid.transform;
					go.transform.localPosition = Vector3.zero;
					go.transform.localScale = Vector3.one;
					curPage = go.GetComponent<MonBookPage>();
					curPage.main = this;
					pages.Add(curPage);
				}
				curPage.AddGroup(groupData);
				index++;
				
			}      
			grid.repositionNow = true;
			SetPage(0);
			InitScene ();
			FadeIn ();
		}

		/// <summary>
		/// Updates the "n/total" label and swaps each arrow to its disabled sprite at the ends.
		/// With no pages, the label reads "1/0" and both arrows are disabled.
		/// </summary>
		private void SetPage(int idx)
		{
			txtPage.text = (idx+1) + "/" + pages.Count;
			_currentIndex = idx;
			if(_currentIndex>0)
				btnLeft.spriteName="ui_big_arrow_l_up_l2";
			else
				btnLeft.spriteName="ui_big_arrow_l_dis_l2";
			if(_currentIndex<pages.Count-1)
				btnRight.spriteName="ui_big_arrow_r_up_l2";
			else
				btnRight.spriteName="ui_big_arrow_r_dis_l2";
		}

		void OnDragFinished()
		{
			int pageCount = pages.Count;
			for (int i = 0; i < pageCount; ++i) {
				// Matches the page object that the centering component reports, so the index
				// follows the panel after a free drag.
				if(pages[i].gameObject == pageCenter.GetCenterChild())
				{
					SetPage(i);
					break;
				}
			}
		}

		void OnAllowLeft()
		{
			if(_currentIndex <= 0)
				return;
			// Recenters with animation before updating the index, keeping the arrows and the label
			// in step with the target page.
			pageCenter.Recenter(pages[_currentIndex - 1].transform,true);
			SetPage(_currentIndex - 1);
		}
		void OnAllowRight()
		{
			if(_currentIndex >= pages.Count - 1)
				return;
			pageCenter.Recenter(pages[_currentIndex + 1].transform,true);
			SetPage(_currentIndex + 1);
		}
		
		// 뒤로가기
		void Exit()
		{
			// Returns to the village only when the previous scene is exactly "village"; any other
			// scene goes to MerShop.
			if(SceneLoader.prevScene.CompareTo("village") == 0){
				StartCoroutine( SceneChanger.LoadLevel(this, "village"));
			}else{
				StartCoroutine( SceneChanger.LoadLevel(this, "MerShop"));
			}
		}
		
		// 안드로이드 백키 대응
		void Update(){
			ScreenLock.PushPopupStack(this);	// 매 프레임 등록하기 때문에 스택 최상단에 항상 위치함.
			// The ScreenLock flags are set before Exit, so the back-key source is recorded for the
			// scene change.
			if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
			{
				//맨 위의 팝업이고 잠겨지지 않았음.
				ScreenLock._isBackKeyObject = this;
				ScreenLock._isBackKey = true;
				Exit();
			}
		}
		
		
		
		// 비활성화 시 초기화
		void OnDisable(){
			// Pushes this object and then clears the whole stack, so no popup entries outlive the
			// scene.
			ScreenLock.PushPopupStack(this);
			ScreenLock.ErasePopupStackAll();
			ScreenLock._isBackKeyObject = null;
			ScreenLock._isBackKey = false;
		}
		
		
	}
	public class MonBookGroupData{
		public int groupNo = 0;
		public List<DataFormMercenary> mers = new List<DataFormMercenary>();
	}
}
