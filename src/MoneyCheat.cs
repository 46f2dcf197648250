/*
 * Main debug panel: it shows the user ID, and its methods other than Show and Start either send a
 * server request, swap to the item or mercenary panel, or log out. Every request writes the same
 * three fields, type, data_no and data_cnt, differing only in values; each locks the screen and
 * passes this gameObject and the name ResultCreateItem to Connector.Query, and that handler
 * unlocks it.
 */
using UnityEngine;

public class MoneyCheat : MonoBehaviour {
	
	public UILabel _kakaoID;
	
	/// <summary>
	/// Instantiates the gamecheatMoney prefab under the object named "Camera" at z -50; unlike the
	/// other panels it has no list to fill.
	/// </summary>
	public static MoneyCheat Show()
	{
		GameObject go = GameObject.Find("Camera");
		
		GameObject root = NGUITools.AddChild(go, Resources.Load("UI/gamecheatMoney") as GameObject);
		
		MoneyCheat nextScene_ = root.GetComponent<MoneyCheat>() as MoneyCheat;
		
		root.gameObject.transform.localPosition = new Vector3(0F , 0F, -50);
		
		return nextScene_;
		
	}
	
	// Use this for initialization
	void Start ()
	{
		_kakaoID.text = "UserID >>" + GameInfo.Instance.mUserInfo.mKakaoId;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Logs out: replaces the user info, removes the stored last user ID, login type and device
	/// password keys, saves PlayerPrefs so the removals are written before the scene changes,
	/// resets the shared game state and the village button statics, then loads the intro scene.
	/// </summary>
	void OnClickClose()
	{
		GameInfo.Instance.mUserInfo = new UserInfo();
		PlayerPrefs.DeleteKey(PlayerPrefsString.GetLastUserID());
		PlayerPrefs.DeleteKey(PlayerPrefsString.GetLoginType());
		PlayerPrefs.DeleteKey(PlayerPrefsString.GetDevicePw());
		PlayerPrefs.Save();
		
		GameInfo.Instance.Format();
        GameData.Instance.Format();
        VilliageFriendBtn.Reset();
        VilliageMsgBtn.Reset();
		ATManager.getInstance().Format();
		Application.LoadLevel("intro");
	}
	
	void AddGold()
	{
		// Sends type 1 with data_no 0 and data_cnt 1000; AddStar differs only in using type 2.
		LitJson.JsonWriter jw = NetUtil.GetDefaultJsonWriter(666666);
            jw.WritePropertyName("type");
            jw.Write(1);
            jw.WritePropertyName("data_no");
            jw.Write(0);
            jw.WritePropertyName("data_cnt");
            jw.Write(1000);
            jw.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultCreateItem", "ShowMessageRetry");
		
		
	}
	
	void AddStar()
	{
		LitJson.JsonWriter jw = NetUtil.GetDefaultJsonWriter(666666);
            jw.WritePropertyName("type");
            jw.Write(2);
            jw.WritePropertyName("data_no");
            jw.Write(0);
            jw.WritePropertyName("data_cnt");
            jw.Write(1000);
            jw.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultCreateItem", "ShowMessageRetry");
		
	}
	
	
	void ClearStage()
	{
		// The requests from ClearStage through ResetDailyQuest use types 5, 6, 7, 8 and 9 in turn,
		// each with data_no 0 and data_cnt 1.
		LitJson.JsonWriter jw = NetUtil.GetDefaultJsonWriter(666666);
            jw.WritePropertyName("type");
            jw.Write(5);
            jw.WritePropertyName("data_no");
            jw.Write(0);
            jw.WritePropertyName("data_cnt");
            jw.Write(1);
            jw.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultCreateItem", "ShowMessageRetry");
		
		
	}
	
	void ClearMerc()
	{
		LitJson.JsonWriter jw = NetUtil.GetDefaultJsonWriter(666666);
            jw.WritePropertyName("type");
            jw.Write(6);
            jw.WritePropertyName("data_no");
            jw.Write(0);
            jw.WritePropertyName("data_cnt");
            jw.Write(1);
            jw.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultCreateItem", "ShowMessageRetry");
		
		
	}
	
	void AccountDel()
	{
		LitJson.JsonWriter jw = NetUtil.GetDefaultJsonWriter(666666);
            jw.WritePropertyName("type");
            jw.Write(7);
            jw.WritePropertyName("data_no");
            jw.Write(0);
            jw.WritePropertyName("data_cnt");
            jw.Write(1);
            jw.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultCreateItem", "ShowMessageRetry");
		
		
	}
	
	void AddItem()
	{
		// Replaces this panel with ItemCheat; AddMerc does the same with MercCheat.
		GameObject.Destroy(this.gameObject);
		ItemCheat.Show();
		
	}
	
	void ResetQuest()
	{
		LitJson.JsonWriter jw = NetUtil.GetDefaultJsonWriter(666666);
            jw.WritePropertyName("type");
            jw.Write(8);
            jw.WritePropertyName("data_no");
            jw.Write(0);
            jw.WritePropertyName("data_cnt");
            jw.Write(1);
            jw.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultCreateItem", "ShowMessageRetry");
		
		
	}
	void ResetDailyQuest()
	{
		LitJson.JsonWriter jw = NetUtil.GetDefaultJsonWriter(666666);
            jw.WritePropertyName("type");
            jw.Write(9);
            jw.WritePropertyName("data_no");
            jw.Write(0);
            jw.WritePropertyName("data_cnt");
            jw.Write(1);
            jw.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultCreateItem", "ShowMessageRetry");
		
		
	}
	
	void AddMerc()
	{
		GameObject.Destroy(this.gameObject);
		MercCheat.Show();
		
	}
	
	/// <summary>
	/// Every request here shares this handler, which logs the returned status and releases the
	/// screen lock taken before the query, whatever the status value.
	/// </summary>
	void ResultCreateItem(Result res) {
        int status = (int) res.output["status"];
        Debug.Log("status >>" + status);
        ScreenLock.Instance.UnLock();

        if (status == 200)
        {
            
        }

    }
	
}
