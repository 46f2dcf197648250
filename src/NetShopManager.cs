using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// GameInfo.netShopManager: loads the products of the shops added with Add (cmd 3500, one
/// request per shop) and keeps their prices in MetaData, then calls loadComplete (once).
/// Shop 107 holds the AP/CP charge (read as MetaData.apChargeSale by GlobalInfoWindow), shop 111
/// the limit-break reset (MetaData.limitBreakResetSale, PopupLimitBreakItem), shop HERO_SHOP the heroes on sale
/// (MetaData.heroBuySale and heroBuyProductCode by the hero_info_no in target_no, HeroSelect), shop
/// SKILL_UP_SHOP the hero skill upgrades (MetaData.skillUpSale and skillUpPrime by the product codes of
/// the skill-up cost table, MetaData.GetSkillUpgradeSale).
/// </summary>
public class NetShopManager : MonoBehaviour
{
	public delegate void LoadComplete();

	public LoadComplete loadComplete;

	/// <summary>The heroes' shop: chosen here (the code states no number for it).</summary>
	public const int HERO_SHOP = 112;

	/// <summary>The hero skill upgrades' shop: chosen here (the code states no number for it).</summary>
	public const int SKILL_UP_SHOP = 110;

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
			// Once: a later load (another screen's) does not call this one's callback again.
			LoadComplete done = loadComplete;
			loadComplete = null;
			if (done != null)
			{
				done();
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

	/// <summary>The product with that code, or the shop's first product when code is null or not found.</summary>
	private static JsonData FindProduct(JsonData products, string code)
	{
		if (products.Count == 0)
		{
			return null;
		}
		if (code != null)
		{
			for (int i = 0; i < products.Count; i++)
			{
				if ((string)products[i]["product_code"] == code)
				{
					return products[i];
				}
			}
		}
		return products[0];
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
		switch (_loadingShop)
		{
		case 107:
			// The AP and CP charges are both bought as product "ap.0001" (GlobalInfoWindow).
			JsonData ap = FindProduct(products, "ap.0001");
			if (ap != null)
			{
				MetaData.apChargeSale = (int)ap["sale_cost"];
				MetaData.apChargePrime = (int)ap["prime_cost"];
			}
			break;
		case 111:
			JsonData reset = FindProduct(products, null);
			if (reset != null)
			{
				MetaData.limitBreakResetSale = (int)reset["sale_cost"];
				MetaData.limitBreakResetPrime = (int)reset["prime_cost"];
			}
			break;
		case HERO_SHOP:
			for (int i = 0; i < products.Count; i++)
			{
				MetaData.heroBuySale[(int)products[i]["target_no"]] = (int)products[i]["sale_cost"];
				MetaData.heroBuyProductCode[(int)products[i]["target_no"]] = (string)products[i]["product_code"];
			}
			break;
		case SKILL_UP_SHOP:
			for (int i = 0; i < products.Count; i++)
			{
				MetaData.skillUpSale[(string)products[i]["product_code"]] = (int)products[i]["sale_cost"];
				MetaData.skillUpPrime[(string)products[i]["product_code"]] = (int)products[i]["prime_cost"];
			}
			break;
		}

		Load();
	}
}
