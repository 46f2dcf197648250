/*
 * Shows one message row. SetData stores a MessageForm, fills in the nickname, text and face, then
 * Refresh sets the new mark, background tint and item icon from that form. OnReceivedItem clears
 * the new flag and item number on the same form object and redraws, so the row switches to its
 * received look. The main field links back to the Message scene, which OnReceive calls to claim
 * the item; a row without an item shows a popup instead.
 */
using UnityEngine;

namespace IXDARO
{
	public class MessageSlot : MonoBehaviour {
 		private UIDragPanelContents _dragPanelContents = null;
		
		[HideInInspector]
		public Message main = null;
		
		private UISprite face;

		public GameObject markNew;
		public UILabel    txtNick;
		public UILabel	  txtMsg;
		public GameObject  itemBox;
		public UILabel    itemEa;
		public UISprite	  itemIcon;
		public UISprite   bg;
		public UISprite	  btnBg;
		public UILabel    labelDay;
		
		public UISprite[] faces = new UISprite[2];
	
		private MessageForm _data;
		public MessageForm data { get { return this._data; } }
		
	    void Awake()
		{
			// Every show and hide call below goes through this helper, so it must be set before
			// SetData or Refresh runs.
			_dragPanelContents = UIDragPanelContents.GetUIDragPanelContents(gameObject);
		}
		
		public void SetData(MessageForm data)
		{
			_data = data;
 	   		txtNick.text = data.nick;
			txtMsg.text  = data.msg;
			
			// Messages with sendUserNo 0 come from the system and use the fixed sprite; a new
			// slot has no face yet, so it is left as it is.
			if(data.sendUserNo == 0) {
				if(face != null)
					face.spriteName = "system_char_img";
			} else if(data.thumbnail == string.Empty) {
				FaceLoader.Instance.SetFaces(faces);
				face = faces[GameData.Instance.mHeros.GetHero(data.heroInfoNo).atlas_index];
				_dragPanelContents.SetActive(face, true);				
				face.spriteName = GameData.Instance.mHeros.GetHero(data.heroInfoNo).avaid;
			}else {
				FaceLoader.Instance.SetFaces(faces);
				face = faces[GameData.Instance.mHeros.GetHero(data.heroInfoNo).atlas_index];
				_dragPanelContents.SetActive(face, true);				
				face.spriteName = data.thumbnail;
			}
			if(face != null)
				face.MakePixelPerfect();
			
			Refresh();
		}
		
		public void OnReceivedItem()
		{
			_data.isNew 	 = false;
			_data.itemInfoNo = -1;
			Refresh();
		}
		
		private void Refresh()
		{ 
			if(_data.isNew)
			{
				_dragPanelContents.SetActive(markNew, true);
				bg.color = new Color(0.65f, 0.95f, 1f);
			}
			else
			{
				_dragPanelContents.SetActive(markNew, false);
				bg.color = Color.white;
			}
			
		    // Only an itemInfoNo above zero counts as an attached item. OnReceivedItem sets it to
		    // -1, which lands in the else branch and greys out the accept button.
		    if(data.itemInfoNo > 0)
			{
				DataFormItem itemForm = GameData.Instance.mItems.Get(data.itemInfoNo);
				FaceLoader.Instance.SetIcon(itemIcon, itemForm.icon);
 				itemIcon.spriteName = itemForm.icon;
				itemIcon.MakePixelPerfect();
				itemEa.text = data.itemCnt.ToString();
				btnBg.spriteName = "btn_accept_up";
			}
			else
			{
				_dragPanelContents.SetActive(itemBox, false);
			    _dragPanelContents.SetActive(itemEa, false);
				_dragPanelContents.SetActive(itemIcon, false);
				
				btnBg.spriteName = "btn_accept_dis";
			}
		}

		private void OnReceive(GameObject go)
		{
		    if(_data.itemInfoNo > 0)
			{ 
		
				main.ReciveItem(this);
			}
			else
			{
				Popup.Show(DataString.Get("RECIVE_ITEM_ALL_NO_HAVE"));
			}
		}
		
		private void ShowItemInfo(GameObject go)
		{
			if(_data.itemInfoNo > 0)
			{
				PopupItemInfo.Show(GameData.Instance.mItems.Get(_data.itemInfoNo)); 
			}
		}
	}
}
