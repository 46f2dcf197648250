/*
 * Starts request bodies with the command number plus the current user's kakao_id, user_no and
 * session, and reads item entries whose key names the caller supplies.
 */
using UnityEngine;       

using LitJson;

public class NetUtil {

	/// <summary>
	/// 基本的なメッセージ出力結果取得
	/// </summary>
	public static JsonWriter GetDefaultJsonWriter(int cmd) {
		JsonWriter json = new JsonWriter();
		// The object is left open so callers can append their own properties and then close it.
		json.WriteObjectStart();
		json.WritePropertyName("cmd");
		json.Write(cmd);
		json.WritePropertyName("kakao_id");
		json.Write(GameInfo.Instance.mUserInfo.mKakaoId);
		json.WritePropertyName("user_no");
		json.Write(GameInfo.Instance.mUserInfo.mUserNo);
		json.WritePropertyName("session");
		json.Write(GameInfo.Instance.mUserInfo.mSession);
		return json;
	}
	
	/**
	 * 共通アイテムでアイテム個数が入ってなかった
	 */
	public static ItemInfo ReadItemByJson(JsonData json, string itemNo, string itemInfoNo, string addCnt, string itemCnt) {
		int iNo = (int)json[itemNo];
		// An item number of 0 means no item, so null is returned before other keys are read.
		if(iNo == 0) {
			return null;
		}
		ItemInfo info = new ItemInfo(iNo, (int)json[itemInfoNo]);
		info.mCount = (int)json[addCnt];
		return info;
	}//ReadItemByJson
	
}
