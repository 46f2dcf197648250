using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// GameInfo.netShopManager: loads the products of the shops added with Add (cmd 3500, one
/// request per shop) and keeps their prices in MetaData, then calls loadComplete.
/// Shop 107 holds the AP/CP charge (read as MetaData.apChargeSale by GlobalInfoWindow), shop 111
/// the limit-break reset (MetaData.limitBreakResetSale, PopupLimitBreakItem).
/// </summary>
public class NetShopManager : MonoBehaviour
{
	public delegate void LoadComplete();

	public LoadComplete loadComplete;

	private Queue<int> _shops = new Queue<int>();
	private int _loadingShop;

	public void Add(int shopNo)
	{
		if (!_shops.Contains(shopNo))
		{
			_shops.Enqueue(shopNo);
		}
	}

	/// <summary>Loads the added shops one after another; loadComplete runs after the last.</summary>
	public void Load()
	{
		if (_shops.Count == 0)
		{
			if (loadComplete != null)
			{
				loadComplete();
			}
			return;
		}

		_loadingShop = _shops.Dequeue();

		UserInfo info = GameInfo.Instance.mUserInfo;
		JsonWriter jw = new JsonWriter();
		jw.WriteObjectStart();
		jw.WritePropertyName("cmd");		jw.Write(3500);
		jw.WritePropertyName("kakao_id");	jw.Write(info.mKakaoId);
		jw.WritePropertyName("user_no");	jw.Write(info.mUserNo);
		jw.WritePropertyName("session");	jw.Write(info.mSession);
		jw.WritePropertyName("shop_type");	jw.Write(_loadingShop);
		jw.WriteObjectEnd();

		Connector.Instance.Query(jw.ToString(), gameObject, "ResultShopList", "ShowMessageRetry", true);
	}

	private void ResultShopList(Result res)
	{
		int status = (int)res.output["status"];
		if (status != NetErrorCode.STATUS_CODE_200)
		{
			_shops.Clear();
			ScreenLock.Instance.UnLockAll();
			NetErrorManager.CheckCommonError(status);
			return;
		}

		JsonData products = res.output["data"]["products"];
		if (products.Count > 0)
		{
			int sale = (int)products[0]["sale_cost"];
			int prime = (int)products[0]["prime_cost"];
			switch (_loadingShop)
			{
			case 107:
				MetaData.apChargeSale = sale;
				MetaData.apChargePrime = prime;
				break;
			case 111:
				MetaData.limitBreakResetSale = sale;
				MetaData.limitBreakResetPrime = prime;
				break;
			}
		}

		Load();
	}
}
