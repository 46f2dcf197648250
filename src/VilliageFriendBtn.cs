/*
 * Shows a mark on the friend button when the server reports pending invitations, and forwards
 * clicks to the Villiage object. The flag and the last request time are static, so they are shared
 * across instances. A new button reuses a known invitation and asks for the list at most once per
 * 60 seconds, until Reset clears both.
 */
using UnityEngine;
using LitJson;

public class VilliageFriendBtn : MonoBehaviour
{
	public static bool hasNewInvitatiion = false;
	static int lastSendTime = 0;

	public GameObject newMark;
	public Villiage main;
	public string methodName;

	public static void Reset(){
		hasNewInvitatiion = false;
		lastSendTime = 0;
	}

	void Start(){
		newMark.SetActive(hasNewInvitatiion);
		if (hasNewInvitatiion) return;
		// E.g. a last request at 1000 allows the next one only once the current time is above
		// 1060.
		if (lastSendTime + 60 < GameInfo.Instance.GetCurrentUnixTime()){
			lastSendTime = GameInfo.Instance.GetCurrentUnixTime();
			LoadInviteList();
		}
	}

	private void LoadInviteList(){
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(5015);
		writer.WritePropertyName("type");
		writer.Write(0);
		writer.WriteObjectEnd();
		Connector.Instance.Query(writer.ToString(),
		                         this.gameObject,
		                         "ResultInviteList",
		                         "ShowMessageIgnoreWithoutLock",
		                         true);
	}
	void ResultInviteList(Result res){
		int status = (int)res.output["status"];
		if (status != 200){
			if (NetErrorManager.CheckCommonError(status)) return;
			Popup.Show(DataString.Get("NET_ERROR") + " ResultInviteList  " + status);
			return;
		}

		int count = (int)res.output["data"]["count"];
		hasNewInvitatiion = count > 0;
		newMark.SetActive(hasNewInvitatiion);
	}

	void OnClick(){
		main.SendMessage(methodName);
	}
}
