/*
 * Debug panel listing every item in GameData: Show adds the gamecheatItem prefab under the object
 * named "Camera" and fills it, and closing it returns to the MoneyCheat panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemCheat : MonoBehaviour {
		
	public UIGrid _grid;
	public UIDraggablePanel _dragPanel;
	public ItemCheatElement _element;
	
	
	List<ItemCheatElement> _itemList = new List<ItemCheatElement>();
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public static ItemCheat Show()
	{
		GameObject go = GameObject.Find("Camera");
		
		GameObject root = NGUITools.AddChild(go, Resources.Load("UI/gamecheatItem") as GameObject);
		
		ItemCheat nextScene_ = root.GetComponent<ItemCheat>() as ItemCheat;
		
		root.gameObject.transform.localPosition = new Vector3(0F , 0F, -50);
		
		nextScene_.SetData();
		
		return nextScene_;
		
	}
	
	void SetData()
	{
		_itemList.Clear();
		
		var mCount = GameData.Instance.mItems.list.Count;
		
		// One ItemCheatElement is cloned per item; names are 1-based and zero-padded, so i = 0
		// gives "item001" and i = 11 gives "item012".
		for ( int i = 0 ; i < mCount ; i ++)
		{
			DataFormItem item = GameData.Instance.mItems.list[i];
			ItemCheatElement go = Instantiate(_element) as ItemCheatElement;
			
	
			go.transform.parent = _grid.transform;
			go.name = "item" + string.Format("{0:000}",(i+1));
			
			go.gameObject.transform.localScale = Vector3.one;
			
						
			go.SetData(item);
			
			go.gameObject.SetActive(true);
			
			_itemList.Add(go);
		}
		
		
		
		// Lays the grid out once, after every child is parented and scaled.
		_grid.Reposition();
		
		
	}
	
	
	void OnClickClose()
	{
		GameObject.Destroy(this.gameObject);
		MoneyCheat.Show();
	}
}
