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
/// the skill-up cost table, MetaData.GetSkillUpgradeSale), shop
/// STAR_PRICE_SHOP the star prices of the MetaData block the screens show and check (both loaded with the
/// player's data, LoadingManager).
/// </summary>
public class NetShopManager : MonoBehaviour
{
	public delegate void LoadComplete();

	public LoadComplete loadComplete;

	/// <summary>The star prices' shop: chosen here (the code states no number for it); one product a price,
	/// by the product codes of ResultShopList.</summary>
	public const int STAR_PRICE_SHOP = 113;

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
		case STAR_PRICE_SHOP:
			for (int i = 0; i < products.Count; i++)
			{
				int sale = (int)products[i]["sale_cost"];
				int prime = (int)products[i]["prime_cost"];
				switch ((string)products[i]["product_code"])
				{
				case "star.mer_rare":			MetaData.starMerLareGachaSale = sale;			MetaData.starMerLareGachaPrime = prime; break;
				case "star.mer_rare_continue":	MetaData.starMerLareGachaContinueSale = sale;	MetaData.starMerLareGachaContinuePrime = prime; break;
				case "star.mer_theme":			MetaData.starMerThemeGachaSale = sale;			MetaData.starMerThemeGachaPrime = prime; break;
				case "star.mer_theme_continue":	MetaData.starMerThemeGachaContinueSale = sale;	MetaData.starMerThemeGachaContinuePrime = prime; break;
				case "star.mer_slot":			MetaData.starMerSlotExtendSale = sale;			MetaData.starMerSlotExtendPrime = prime; break;
				case "star.mer_revival":		MetaData.starMerReivalCostSale = sale;			MetaData.starMerReivalCostPrime = prime; break;
				case "star.battle_item_slot":	MetaData.starBattleItemSlotExtendSale = sale;	MetaData.starBattleItemSlotExtendPrime = prime; break;
				case "star.friend_slot":		MetaData.starFriendSlotExtendSale = sale;		MetaData.starFriendSlotExtendPrime = prime; break;
				case "star.guild_buff_init":	MetaData.initGuildBuffSale = sale;				MetaData.initGuildBuffPrime = prime; break;
				}
			}
			break;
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
