/*
 * Debug panel listing mercenaries, adding at most one element per frame rather than all at once.
 * Show adds the gamecheatMerc prefab under "Camera" and loads index 0 straight away; after that
 * Update calls SetData each frame while _loadIndex is below the mercenary count, and each pass
 * loads one index and advances it. Closing returns to MoneyCheat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System;

public class MercCheat : MonoBehaviour {
	
	public UIGrid _grid;
	public UIDraggablePanel _dragPanel;
	public MercCheatElement _element;
	
	
	List<MercCheatElement> _itemList = new List<MercCheatElement>();
	
	bool isComplete;
	bool _isWork;
	int _loadIndex;

    BackgroundWorker bw = new BackgroundWorker();
	
	void StartThrading()
	{
		bw.DoWork += new DoWorkEventHandler(bw_DoWork);
		bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
	}
	
    void bw_DoWork(object sender, DoWorkEventArgs e)
    {
        work();
    }

    void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
        isComplete = true;
    }
	
   	void work()
    {
		SetData();
    }
	
	/// <summary>
	/// SetData sets isComplete before starting this, so the wait loop is skipped; isComplete is
	/// cleared afterwards so Update can start the next pass.
	/// </summary>
	IEnumerator cothread()
	{
		_isWork = true;
		
		while(!isComplete)
		{
			yield return new WaitForEndOfFrame();
		}
		
		LoadAvata(_loadIndex);
		isComplete = false;
		
		_loadIndex ++;
	}
	// Use this for initialization
	void Start ()
	{
		StartThrading();
	}
	
	public static MercCheat Show()
	{
		GameObject go = GameObject.Find("Camera");
		
		GameObject root = NGUITools.AddChild(go, Resources.Load("UI/gamecheatMerc") as GameObject);
		
		MercCheat nextScene_ = root.GetComponent<MercCheat>() as MercCheat;
		
		root.gameObject.transform.localPosition = new Vector3(0F , 0F, -50);
		
		nextScene_.SetData();
		
		return nextScene_;
		
	}
	
	void SetData()
	{
		isComplete = true;
		
		StartCoroutine("cothread");
	}
	
	/// <summary>
	/// Mercenaries whose _fireItemInfoNo is 0 get no element but still use up their index, so names
	/// can skip, for example item001 then item003.
	/// </summary>
	void LoadAvata(int index)
	{
		List<DataFormMercenary> items = GameData.Instance.mMercenaries.ToList();
		DataFormMercenary item = items[index];
			
		if ( item._fireItemInfoNo != 0 ){
			MercCheatElement go = Instantiate(_element) as MercCheatElement;
			
	
			go.transform.parent = _grid.transform;
			go.name = "item" + string.Format("{0:000}",(index+1));
			
			go.gameObject.transform.localScale = Vector3.one;
			
			go.SetData(item);
			
			go.gameObject.SetActive(true);
			
			_itemList.Add(go);
			
			_grid.Reposition();
		}
		
		_isWork = false;
		
	}
	
	void OnClickClose()
	{
		
		GameObject.Destroy(this.gameObject);
		MoneyCheat.Show();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// _isWork is set by cothread and cleared by LoadAvata, so only one load runs at a time.
		if ( _isWork)		return;
		
		List<DataFormMercenary> items = GameData.Instance.mMercenaries.ToList();
		if (!isComplete && !_isWork && _loadIndex < items.Count )
		{
			SetData();
		}
	}

	
}
