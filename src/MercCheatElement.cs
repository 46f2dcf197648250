/*
 * One row of the mercenary panel: SetData picks a face sprite from the faces filled by FaceLoader
 * and labels it, and CreateItem builds the mercenary's avatar once and sends a request for one of
 * it.
 */
using UnityEngine;

public class MercCheatElement : MonoBehaviour {
	
	UIDragPanelContents _dragPanelContents;
	
	public UILabel _labelName;
	public DataFormMercenary _item;
	public UISprite face;
	
	IAvatar _avt;
	
	public UISprite[] faces = new UISprite[2];
	
	// Use this for initialization
	void Awake ()
	{
		_dragPanelContents = UIDragPanelContents.GetUIDragPanelContents(gameObject);
		
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void SetData(DataFormMercenary item)
	{
		_item = item;
		
		FaceLoader.Instance.SetFaces(faces);
		// atlas_index chooses which entry of faces holds this mercenary's sprite, so it must be a
		// valid index into that array, 0 or 1 at the default size.
		face = faces[item.atlas_index];
		
		
		
		
		_dragPanelContents.SetActive(face , true);
		
		
		face.spriteName = item.avaid;
		// tribeType 94 wraps the name in NGUI colour tags, drawing it in 0099FF until the closing
		// [-].
		if ( item.tribeType == 94 )		_labelName.text = "[0099FF]" + item.avaid + "[-]";
		else							_labelName.text = item.avaid;
	}
	
	
	
	void CreateItem()
	{
		if ( _item == null ){
			Debug.Log("Item is Null >> ");
			return;
		}
		
		// _avt keeps the first avatar built, so later calls send the request without building
		// another.
		if ( _avt == null ){
			_avt = AvatarUtil.MakeAvatar(_item.avaid, gameObject.transform);
		}
		
			LitJson.JsonWriter jw = NetUtil.GetDefaultJsonWriter(666666);
            jw.WritePropertyName("type");
            jw.Write(4);
            jw.WritePropertyName("data_no");
            jw.Write(_item.merInfoNo);
            jw.WritePropertyName("data_cnt");
            jw.Write(1);
            jw.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultCreateItem", "ShowMessageRetry");
		
		
		_dragPanelContents.SetActive(face , false);
	}
	
	
    void ResultCreateItem(Result res) {
        int status = (int) res.output["status"];
        Debug.Log("status >>" + status);
        ScreenLock.Instance.UnLock();

        if (status == 200)
        {
        }

    }
	
}
