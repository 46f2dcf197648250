/*
 * Turns a shop-list server reply into an array of ShopItemData, one per entry in data.products, in
 * server order. Returns null on any status other than 200, showing an error popup only when
 * NetErrorManager.CheckCommonError returns false. Each parsed product is also registered with
 * GameInfo through AddProductList.
 */
using System;
using UnityEngine;
using LitJson;
using DeviceDB;

namespace ZALVAZO {
	public class ShopItemListPaser
	{

		public ShopItemData[] Parse( Result res )
		{
			int status = (int)res.output[ "status" ];

			if( status != 200 )
			{
				if( NetErrorManager.CheckCommonError( status ) == true )
				{
					return null;
				}

				Popup.Show( "error ResultShopList " + status, Popup.Type.OK );

				return null;
			}

			JsonData json = res.output[ "data" ][ "products" ];

			int num = json.Count;

			ShopItemData[] items = new ShopItemData[ num ];

			for (int i = 0; i < num; i++)
			{
				ShopItemData item = new ShopItemData();

				item.sortNo = (int)json[ i ][ "sort_no" ];
				item.productCode = (string)json[ i ][ "product_code" ];
				item.name = (string)json[ i ][ "name" ];
				item.productType = (int)json[ i ][ "product_type" ];
				item.targetNo = (int)json[ i ][ "target_no" ];
				item.amount = (int)json[ i ][ "amount" ];
				item.moneyType = (int)json[ i ][ "money_type" ];
				item.primeCost = (int)json[ i ][ "prime_cost" ];
				item.saleCost = (int)json[ i ][ "sale_cost" ];

				item.bonus = (int)json[i]["bonus"];

				Debug.Log("item.name >>" + item.name);

				// The event flag read here drives the animated, bonus-label look in
				// PopupItemListSlot.SetData.
				item.product_event = (bool)json[i]["event"];

				GameInfo.Instance.AddProductList( item.productCode, item.name, item.primeCost );

				items[ i ] = item;
			}

			return items;
		}
	}
}
