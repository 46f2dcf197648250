/*
 * Shows a login-stamp calendar popup. Show adds the 'UI/Panel_daily_event' prefab under the
 * 'Camera' object and fills it from a server Result. SetData draws one icon per reward, stamps
 * each day already logged in, animates the newest stamp, hides unused slots and looks up one or
 * two reward items. SetEventBg can then swap the default background for a texture from an asset
 * bundle. Closing through OK or Escape calls the clickOk callback if one is set.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class DailyEvent : PopupBase
{
    public UILabel txtDate;

    private DataFormItem reward1Item;
    private int reward1ItemCnt;
    private DataFormItem reward2Item;
    private int reward2ItemCnt;

    public GameObject bg;
    public GameObject bg_event;
    public UISprite[] stemps = new UISprite[28];
    public UISprite[] items = new UISprite[28];
    public GameObject[] slots = new GameObject[28];

	public static DailyEvent Show(Result res)
	{
		GameObject wnd = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(wnd, Resources.Load("UI/Panel_daily_event") as GameObject);
        DailyEvent cp = go.GetComponent<DailyEvent>();
		cp.SetData(res);
        return cp;
	}

	public void SetEventBg(ABManager.AssetLoader loader, string mapName)
	{
		Debug.Log ("loader :"+loader);

		if (this.bg != null) {
			bg.SetActive(false);
		}

		// The texture is extracted by mapName, so the loader must already hold an asset with that
		// name.
		UnityEngine.Texture2D stamp = loader.ExtracT<UnityEngine.Texture2D>(mapName);
		bg_event.GetComponent<UITexture>().mainTexture = stamp;

		bg_event.SetActive(true);


	}

	public void SetData(Result res)
    {
        if (res == null)
        {
            Debug.LogWarning("null data send from db");
            return;
        }

        if (this.bg != null) {
            bg.SetActive(true);
        }
        if (this.bg_event != null) {
			bg_event.SetActive(false);
		}

        SetBase(this);

        Debug.Log("DailyEvent >> " + res.data.ToString());

		txtDate.text = DataString.Get("DAILYEVENT_DATE", "<>START<>", (string)res.output["data"]["start_dt"], "<>END<>", (string)res.output["data"]["end_dt"]);

        JsonData reward_data = res.output["data"]["icons"];
        int reward_count = reward_data.Count;
        int count = (int)res.output["data"]["login_cnt"];

        // i is declared outside the loop and keeps its value, so the second loop hides only the
        // slots that got no reward.
        int i = 0;
        for (; i < reward_count; i++)
        {

			FaceLoader.Instance.SetIcon(items[i], (string)reward_data[i]["icon"]);

			items[i].spriteName = (string)reward_data[i]["icon"];

            // Example: with 5 icons and login_cnt 2, stamps 0 and 1 show and stamps 2 to 4 are
            // hidden.
            stemps[i].gameObject.SetActive(i < count);
        }

        // Animates the stamp of the latest login day. login_cnt must therefore be at least 1 and
        // no more than the stamp array length, or this index is out of range.
        TweenAlpha tweener = TweenAlpha.Begin(stemps[count - 1].gameObject, 1.0f, 1.0f);
        tweener.from = 0.0f;
       
        // Shrinks the stamp over 0.8 s from 840 x 672 to 105 x 84, which is eight times smaller on
        // each axis.
        TweenScale tweenScale = TweenScale.Begin(stemps[count - 1].gameObject, 0.8f, new Vector3(105, 84, 1));
        tweenScale.from = new Vector3(840, 672, 1);
        tweenScale.method = UITweener.Method.EaseIn;

        for (; i < slots.Length; i++)
        {
            slots[i].SetActive(false);
        }

        reward1Item = GameData.Instance.mItems.Get((int)res.output["data"]["reward"]["item_info_no"]);
        reward1ItemCnt = (int)res.output["data"]["reward"]["item_cnt"];
        // reward2 is optional; without it, the second reward fields keep whatever values they held
        // before.
        if (((IDictionary)res.output["data"]).Contains("reward2"))
        {
            reward2Item = GameData.Instance.mItems.Get((int)res.output["data"]["reward2"]["item_info_no"]);
            reward2ItemCnt = (int)res.output["data"]["reward2"]["item_cnt"];
        }

    }

    void OnClosePopup()
    {
        ClosePopup();

        if (clickOk != null)
        {
            clickOk();
        }
    }

    void OkClick()
    {
        OnClosePopup();
    }

    void ShowitemInfo(GameObject go)
    {

    }

    void Update()
    {
        // The popup is pushed onto the stack every frame. Escape closes it only while it is the
        // top popup and GameInfo reports no escape event.
        ScreenLock.PushPopupStack(this);
       
        if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
        {
            GameInfo.Instance.PressedEscapeKey();
            OkClick();
        }
    }
}
