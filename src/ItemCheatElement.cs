/*
 * One row of the item panel: SetData shows an item's icon, and CreateItem sends a request for one
 * unit of that item, locking the screen until ResultCreateItem unlocks it.
 */
using UnityEngine;

public class ItemCheatElement : MonoBehaviour {
	
	public UISprite _imgIcon;
	
	public DataFormItem _item;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void SetData(DataFormItem item)
	{
		_item = item;
		
		_imgIcon.gameObject.SetActive(true);
		
		// FaceLoader is given the icon name before spriteName is set, and MakePixelPerfect then
		// sizes the sprite to match.
		FaceLoader.Instance.SetIcon(_imgIcon , item.icon);
		_imgIcon.spriteName = item.icon;
		_imgIcon.MakePixelPerfect();
	}
	
	
	void CreateItem()
	{
		if ( _item == null ){
			Debug.Log("Item is Null >> ");
			return;
		}
		else	
			Debug.Log("CreateItem >> " + _item.itemNo);
		
			// Runs for every non-null item; the else above covers only the log line.
			LitJson.JsonWriter jw = NetUtil.GetDefaultJsonWriter(666666);
            jw.WritePropertyName("type");
            jw.Write(3);
            jw.WritePropertyName("data_no");
            jw.Write(_item.itemNo);
            jw.WritePropertyName("data_cnt");
            jw.Write(1);
            jw.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultCreateItem", "ShowMessageRetry");
		
		
	}
	
	
    void ResultCreateItem(Result res) {
        int status = (int) res.output["status"];
        Debug.Log("status >>" + status);
        ScreenLock.Instance.UnLock();

    }
	
}
