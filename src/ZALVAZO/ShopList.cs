/*
 * Asks the server for one shop's product list and fills a UIGrid with ItemSlot prefabs.
 * GetShopList locks the screen and sends command 3500 with the user's session fields. Connector
 * replies by calling ResultShopList by name on this object, which unlocks the screen and checks
 * the status. On success it parses the products and passes them to SetData, which rebuilds the
 * grid. eventReciver and slotClickFunctionName are copied into each new ShopItemSlot so its clicks
 * reach the chosen receiver.
 */
using System;
using UnityEngine;

using LitJson;
namespace ZALVAZO {
	public class ShopList : MonoBehaviour
	{
		public UIGrid grid;
		public UILabel txtEvent;

		public UIDraggablePanel drag;

		[ HideInInspector ] public GameObject eventReciver;
		[ HideInInspector ] public string slotClickFunctionName = "OnSlotClick";

		public delegate void OnShopListLoaded();
		public OnShopListLoaded onShopListLoaded;

		public void GetShopList( int shopType )
		{
			UserInfo info = GameInfo.Instance.mUserInfo;

			// 결과 ResultShopList //
			JsonWriter jw = new JsonWriter();

			jw.WriteObjectStart();
			jw.WritePropertyName( "cmd" );		jw.Write( 3500 );
			jw.WritePropertyName( "kakao_id" );	jw.Write( info.mKakaoId );
			jw.WritePropertyName( "user_no" );	jw.Write( info.mUserNo );
			jw.WritePropertyName( "session" );	jw.Write( info.mSession );
			jw.WritePropertyName( "shop_type" );jw.Write( shopType );
			jw.WriteObjectEnd();

			ScreenLock.Instance.Lock();

			// The callbacks are given as method names on this gameObject, so renaming
			// ResultShopList breaks the reply path.
			Connector.Instance.Query( jw.ToString(), gameObject, "ResultShopList", "ShowMessageRetry", true );
		}

		/// <summary>
		/// onShopListLoaded fires before the status check, so it also runs when the request returns
		/// an error.
		/// </summary>
		void ResultShopList( Result res )
		{
			// call delegate on shop list loaded //
			if( onShopListLoaded != null )
				this.onShopListLoaded();

			ScreenLock.Instance.UnLock();

			int status  = ( int )res.output[ "status" ];

			if( status != 200 )
			{
				if( NetErrorManager.CheckCommonError( status ) == true )
				{
					return;
				}

				Popup.Show( "error ResultShopList " + status, Popup.Type.OK );
			}
			else
			{
				// Unlike ShopItemListPaser, this does not read the event field and registers
				// nothing with GameInfo.
				JsonData json = res.output[ "data" ][ "products" ];

				int num = json.Count;

				ShopItemData[] items = new ShopItemData[ num ];

				for( int i = 0; i < num; i ++ )
				{
					ShopItemData item = new ShopItemData();

					item.sortNo         = ( int )json[ i ][ "sort_no" ];
					item.productCode    = ( string )json[ i ][ "product_code" ];
					item.name           = ( string )json[ i ][ "name" ];
					item.productType    = ( int )json[ i ][ "product_type" ];
					item.targetNo       = ( int )json[ i ][ "target_no" ];
					item.amount         = ( int )json[ i ][ "amount" ];
					item.moneyType      = ( int )json[ i ][ "money_type" ];
					item.primeCost      = ( int )json[ i ][ "prime_cost" ];
					item.saleCost       = ( int )json[ i ][ "sale_cost" ];
					item.bonus			= ( int )json[i]["bonus"];

					items[ i ] = item;
				}

				SetData( items );
			}
		}

		/// <summary>
		/// Clears the grid before filling it. Destroy only takes effect at the end of the frame, so
		/// DetachChildren removes the old slots at once and the repositioning does not count them.
		/// </summary>
		void SetData( ShopItemData[] items )
		{
			drag.ResetPosition();

			foreach( Transform childTr in grid.transform )
			{
				Destroy( childTr.gameObject );
			}
			grid.transform.DetachChildren();

			foreach( ShopItemData item in items )
			{
				// 20131002 ECO_135 리소스 번들에 다시 넣고 로드하는 방식으로 변경
				GameObject prefab = ABManager.ABManager.Instans.Get<GameObject>("UI_LV1", "ItemSlot");
				GameObject go = MonoBehaviour.Instantiate( prefab ) as GameObject;
				// Parenting under the grid and then resetting the scale to one lets the grid lay
				// out each slot.
				go.transform.parent = grid.transform;
				go.transform.localScale = Vector3.one;

				ShopItemSlot slot = go.GetComponent< ShopItemSlot >();
				slot.eventReciver = eventReciver;
				slot.ClickFunctionName = slotClickFunctionName;
				slot.SetData( item );
			}

			// Asks the NGUI grid to lay out the new children on its next update.
			grid.repositionNow = true;
		}
	}
}
