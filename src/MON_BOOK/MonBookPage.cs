/*
 * One book page holding at most three mercenary groups. Each group gets its own ETMGrid of
 * thumbnails and a reward button, filled in the same slot order. AddGroup must be called after
 * main is set, because thumbnails come from main's prefab. More than three calls would overrun the
 * arrays. At runtime, LateUpdate hides the page's "groups" child whenever the page lies
 * horizontally outside its parent panel's clip area.
 */
using UnityEngine;

namespace MON_BOOK{
	public class MonBookPage : MonoBehaviour {
		[HideInInspector]
		public MonBook main = null;
		
		private int groupCnt = 0;
		
		
		
		private Transform uiPanelTransform;
		private UIPanel uiPanel;
		private Collider cachedCollider;
		
		
		private GameObject bgGo;
		private GameObject groupsGo;
		
		
		/// <summary>
		/// Slot i of groups, grids and reciveBtns belong to the same group. groupCnt is the next
		/// free slot.
		/// </summary>
		MonBookGroupData[] groups = new MonBookGroupData[3];
		
		public ETMGrid[] grids = new ETMGrid[3];
		public MonBookReciveBtn[] reciveBtns = new MonBookReciveBtn[3];
		
		void Awake()
		{
			
		}
		
		
		public void AddGroup(MonBookGroupData data)
		{
			// MakeGroup reads groupCnt as the slot index, so the increment has to come after it.
			groups[groupCnt] = data;
			MakeGroup(data);
			groupCnt++;
		}
		
		private void MakeGroup(MonBookGroupData data){
			
			ETMGrid trf = grids[groupCnt];
			foreach (DataFormMercenary m in data.mers ) {
				GameObject thumbGo = Instantiate(main.prefabThumb) as GameObject;
				thumbGo.transform.parent = trf.transform;
				thumbGo.transform.localPosition = Vector3.zero;
				thumbGo.transform.localScale = new Vector3(.8f,.8f,1);	
				MonBookThumb thumb = thumbGo.GetComponent<MonBookThumb>();
				thumb.SetData(m);
			}
			trf.repositionNow = true;
			// The reward is claimable only when every mercenary in the group is owned. An empty
			// group counts as complete, because TrueForAll on an empty list returns true.
			reciveBtns[groupCnt].SetData(GameData.Instance.mMonBook.Get(data.groupNo), data.mers.TrueForAll(m => m.isHave4MonBook));
		}
		
		void Start()
		{
			// Requires the page's parent, the book's grid, to carry the UIPanel whose clip range
			// drives the culling.
			uiPanel = transform.parent.GetComponent<UIPanel>();
			uiPanelTransform = uiPanel.transform;
			cachedCollider = collider;
			
			bgGo = FindChildWithName(gameObject,"bg");
			groupsGo = FindChildWithName(gameObject,"groups");
			
			// Starts visible, so the first LateUpdate only hides pages that are actually
			// off-screen.
			SetChildrenActive(true);
		}
		
		void LateUpdate()
		{
			
			if(bgGo==null || groupsGo==null)
				return;
			
			Bounds b = cachedCollider.bounds;
			Vector3 xMin_yMin = uiPanelTransform.InverseTransformPoint(b.min);
			Vector3 xMax_yMax = uiPanelTransform.InverseTransformPoint(b.max);
			
			// clipRange holds the centre in x and the width in z. Example: x 0 and width 960 give
			// a viewport of −480 to 480, so a page spanning 500 to 1460 gets hidden.
			float viewportLeft = uiPanel.clipRange.x - (uiPanel.clipRange.z / 2f);
			float viewportRight = viewportLeft + uiPanel.clipRange.z;
			
			// Only horizontal overlap is tested. The activeSelf checks keep SetActive from being
			// called every frame.
			if (viewportLeft < xMax_yMax.x && viewportRight > xMin_yMin.x)
			{
				if (!groupsGo.activeSelf)
				{
					SetChildrenActive(true);
				}
			}
			else
			{
				if (groupsGo.activeSelf)
				{
					SetChildrenActive(false);
				}
			}
			
		}
		
		
		/// <summary>
		/// Looks at direct children first, then recurses into each child with children, so a
		/// shallower match wins over a deeper one in an earlier branch. Returns null when nothing
		/// matches.
		/// </summary>
		public static GameObject FindChildWithName(GameObject gameObject, string name)
		{
			foreach (Transform t in gameObject.transform) 
			{
				if(t.name == name)
				{
					return t.gameObject;
				}
			}
			foreach (Transform t in gameObject.transform) 
			{
				if(t.childCount > 0)
				{
					GameObject result = FindChildWithName(t.gameObject, name);
					if(result != null)
					{
						return result;
					}
				}
			}
			return null;        
		}
		private void SetChildrenActive(bool active)
		{
			
			groupsGo.SetActive(active);
		}
	}
}
