/*
 * Shows one cash-shop product in a list slot and hands clicks on it to the owning PopupCashShop.
 * SetData is the entry point: it hides the slot for null data, or fills the icon, price, name and
 * sale text, picks a currency sprite and decides whether the slot is shown normal or greyed. Event
 * products get pulsing TweenScale animations and an extra grey label, created once and reused on
 * later calls. Focus and UnFocus tint the sprites and labels and set _isUnFocus, which OnClick
 * checks before passing the slot on to main.OnClickSlot.
 */
using UnityEngine;

namespace ZALVAZO {
	public class PopupItemListSlot : MonoBehaviour {

		public PopupCashShop main;

		public UISprite saleMark;
		public UISprite icon;
		public UISprite moneyType;
		public UILabel txtCost;
		public UILabel txtSale;
		public UILabel txtName;
		/// <summary>
		/// Built at runtime the first time an event product is shown, then hidden or shown again on
		/// later SetData calls.
		/// </summary>
		private UILabel txtName_origin;

		public UILabel txtChoco;
		public GameObject goChoco;

		private ShopItemData _info;

		public ShopItemData info {
			get { return _info; }
		}

		private Color brownColor = new Color(94f, 51f, 38f, 255f);

		/// <summary>
		/// Can be called again to reuse the slot, so each branch resets what an earlier call may
		/// have changed (tweens, label scale, extra label, grey state).
		/// </summary>
		public void SetData(ShopItemData data)
		{
			_info = data;

			if (_info == null)
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(true);

				moneyType.gameObject.SetActive(true);

				FaceLoader.Instance.SetIcon(icon, GameData.Instance.mItems.Get(data.targetNo).icon);
				icon.spriteName = GameData.Instance.mItems.Get(data.targetNo).icon;
				icon.MakePixelPerfect();

				// For moneyType 1 saleCost is held in hundredths: 1250 becomes 12.5 and shows
				// "12.5", while 1200 shows "12" because "0.##" drops trailing zeros.
				if (data.moneyType == 1)
				{
					float cost = ((float)data.saleCost) / 100f;
					txtCost.text = cost.ToString("0.##");
				}
				else
				{
					txtCost.text = data.saleCost.ToString("###,##0");
				}

				txtName.text = data.name;

				// The int cast truncates the percentage, e.g. prime 1000 and sale 800 give 0.8 ×
				// 100 = 80, so sale is 20; a sale cost at or above prime gives zero or less and
				// blanks the text.
				int sale = 100 - (int)((((float)data.saleCost / (float)data.primeCost) * 100f));

				if (sale > 0)
				{
					txtSale.text = DataString.Get("SHOP_SALE_MENT", "<>PER<>", sale);
				}
				else
				{
					txtSale.text = string.Empty;
				}

				if (data.product_event == true)
				{
					// Matches the TweenScale start size below, so the label does not jump when the
					// tween begins.
					txtName.transform.localScale = new Vector3(25f, 25f, 1f);
					//신규
					if (data.moneyType == 2)
					{
						txtSale.color = new Color(1f, 0.9f, 0f);		//	레드그린
						txtName.color = new Color(1f, 0.9f, 0f);		//	레드그린
					}
					else if(data.moneyType == 1)
					{
						txtSale.color = new Color(0f, 0.9f, 1f);		//	그린블루
						txtName.color = new Color(0f, 0.9f, 1f);		//	그린블루
					}					
					else if (data.moneyType == 5)
					{
						txtSale.color = new Color(0f, 0.9f, 1f);		//	그린블루
						txtName.color = new Color(0f, 0.9f, 1f);		//	그린블루
					}
					else
					{
						txtSale.color = new Color(1f, 1f, 1f);
						txtName.color = new Color(1f, 1f, 1f);
					}



					// An existing tween is only re-enabled and keeps the settings it was created
					// with; a new one ping-pongs the name between scale 25 and 28 every 0.7
					// seconds.
					TweenScale tween_itemname = txtName.GetComponent<TweenScale>();

					if (tween_itemname != null)
					{
						tween_itemname.enabled = true;
					}
					else
					{
						tween_itemname = txtName.gameObject.AddComponent<TweenScale>();

						tween_itemname.method = UITweener.Method.EaseInOut;
						tween_itemname.style = UITweener.Style.PingPong;

						tween_itemname.delay = 0f;
						tween_itemname.duration = 0.7f;

						tween_itemname.from = new Vector3(25f, 25f, 1f);
						tween_itemname.to = new Vector3(28f, 28f, 1f);

						tween_itemname.enabled = true;
					}

					TweenScale tween_itemsale = txtSale.GetComponent<TweenScale>();

					if (tween_itemsale != null)
					{
						tween_itemsale.enabled = true;
					}
					else
					{
						tween_itemsale = txtSale.gameObject.AddComponent<TweenScale>();

						tween_itemsale.method = UITweener.Method.EaseInOut;
						tween_itemsale.style = UITweener.Style.PingPong;

						tween_itemsale.delay = 0f;
						tween_itemsale.duration = 0.7f;

						tween_itemsale.from = new Vector3(20f, 20f, 1f);
						tween_itemsale.to = new Vector3(25f, 25f, 1f);

						tween_itemsale.enabled = true;
					}


					// Placed 30 units above the name at 0.8 of its scale (20 after the line above)
					// and one depth below it.
					if (txtName_origin == null)
					{
						var go = new GameObject("Label_itemname_origin");
						go.transform.parent = txtName.transform.parent;
						go.transform.localPosition = txtName.transform.localPosition + new Vector3(0f, 30f, 0f);
						txtName_origin = go.AddComponent<UILabel>();
						txtName_origin.font = txtName.font;
						txtName_origin.transform.localScale = txtName.transform.localScale * 0.8f;
						txtName_origin.color = Color.grey;
						txtName_origin.depth = txtName.depth - 1;
					}
					else
					{
						txtName_origin.gameObject.SetActive(true);
					}

					// Divides by (100 + bonus) and rounds to whole hundreds, e.g. amount 1200 with
					// bonus 20 gives 1200 / 120 = 10, shown as "1000"; txtSale is then replaced by
					// the bonus text.
					txtName_origin.text = (Mathf.RoundToInt((float)data.amount / (float)(100 + data.bonus)) * 100).ToString();
					txtSale.text = string.Format("+{0}%", data.bonus);
				}
				else
				{
					// Turns off any tweens left from an earlier event product and puts the name
					// back to plain size and white.
					TweenScale tween_itemname = txtName.GetComponent<TweenScale>();

					if (tween_itemname != null)
					{
						tween_itemname.enabled = false;
					}

					TweenScale tween_itemsale = txtSale.GetComponent<TweenScale>();

					if (tween_itemsale != null)
					{
						tween_itemsale.enabled = false;
					}

					txtName.transform.localScale = new Vector3(22f, 22f, 1f);
					txtName.color = Color.white;
					if (txtName_origin != null)
					{
						txtName_origin.gameObject.SetActive(false);
					}
				}

				// Hidden by default and shown only for moneyType 1 when isAfreeca() returns true,
				// with saleCost / 100 rounded down, e.g. 1250 gives 12.
				goChoco.SetActive(false);

				// A moneyType outside 1 to 5 leaves the sprite name from the previous call in
				// place.
				if (data.moneyType == 1)
				{
					moneyType.spriteName = "common_info_mark_won";
					if (GameInfo.Instance.mUserInfo.isAfreeca())
					{
						txtChoco.text = Mathf.FloorToInt(((float)data.saleCost) * 0.01f).ToString("###,##0");
						goChoco.SetActive(true);
					}
				}
				else if (data.moneyType == 2)
				{
					moneyType.spriteName = "common_global_info_mark_star";
				}
				else if (data.moneyType == 3)
				{
					moneyType.spriteName = "common_gold_mark";
				}
				else if (data.moneyType == 4)
				{
					moneyType.spriteName = "common_info_mark_mileage";
				}
				else if (data.moneyType == 5)
				{
					moneyType.spriteName = "common_info_mark_theme";
				}
				moneyType.MakePixelPerfect();

				// A bought daily item is greyed out. Other items are focused; event items keep the
				// tint set above.
				if (data.IsDailyItem() && GameInfo.Instance.mUserInfo._dailyStarCheck.IsBuy())
				{
					UnFocus();
				}
				else {
					if (data.product_event == false)
					{
						Focus();
					}
					else
					{
						// Focus paints all six widgets white, so the two label tints are saved
						// first and put back afterward.
						Color saleColor = txtSale.color;
						Color nameColor = txtName.color;
						Focus();
						txtSale.color = saleColor;
						txtName.color = nameColor;
					}
				}
			}
		}

		/// <summary>
		/// A greyed slot shows a popup and is not forwarded, and this check comes before the null
		/// check; a slot with no data does nothing.
		/// </summary>
		void OnClick()
		{
			if (_isUnFocus)
			{
				Popup.Show(DataString.Get("ALREADY_BUY_MON_CARD"));
				return;
			}

			if (_info == null)
			{
				return;
			}

			main.OnClickSlot(this);
		}

		/// <summary>
		/// Set by UnFocus and cleared by both Focus overloads; OnClick reads it.
		/// </summary>
		public bool _isUnFocus = false;

		public void UnFocus()
		{
			Color nonFucusColor = Color.gray;

			if (saleMark != null) saleMark.color = nonFucusColor;
			if (icon != null) icon.color = nonFucusColor;
			if (moneyType != null) moneyType.color = nonFucusColor;
			if (txtCost != null) txtCost.color = nonFucusColor;
			if (txtSale != null) txtSale.color = nonFucusColor;
			if (txtName != null) txtName.color = nonFucusColor;

			_isUnFocus = true;
		}

		/// <summary>
		/// Same as Focus() but with a color chosen by the caller.
		/// </summary>
		public void Focus(Color color)
		{
			if (saleMark != null) saleMark.color = color;
			if (icon != null) icon.color = color;
			if (moneyType != null) moneyType.color = color;
			if (txtCost != null) txtCost.color = color;
			if (txtSale != null) txtSale.color = color;
			if (txtName != null) txtName.color = color;

			_isUnFocus = false;
		}

		public void Focus()
		{
			Color Fucus = Color.white;

			if (saleMark != null) saleMark.color = Fucus;
			if (icon != null) icon.color = Fucus;
			if (moneyType != null) moneyType.color = Fucus;
			if (txtCost != null) txtCost.color = Fucus;
			if (txtSale != null) txtSale.color = Fucus;
			if (txtName != null) txtName.color = Fucus;

			_isUnFocus = false;
		}
	}

}
