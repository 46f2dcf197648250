/*
 * Plays the reveal that follows a hire. Show adds the prefab under the "Camera" object and calls
 * SetData, which builds or reuses the avatar and fades the shop panels out unless a ZenreroShop is
 * present. SetData then runs the tween, and when the tween finishes CompleteTweenMotion shows the
 * grade effect and the reward popups. Each popup's OK button calls ShowRecieveItem again until no
 * item is left; that clears isRunning and may offer a booster pack through OnPackage. While
 * isRunning is true, the info, exit and buy-again handlers do nothing, so the player cannot leave
 * mid-sequence.
 */
using ZALVAZO;
using UnityEngine;

namespace CYTENEX {
	/// <summary>
	/// Full-screen reveal played after a hire; it hides the shop's own panels unless an ZenreroShop
	/// object exists in the scene, in which case it only destroys itself on exit.
	/// </summary>
	public class MerShopEff : ETweenBox {
		/// <summary>
		/// Optional owning shop; when set, its event handling is locked for the reveal, and it
		/// supplies the hire and package calls used by BuyContinue and PackConfirm.
		/// </summary>
		public MerShop main = null;
		public GameObject avatarHolder = null;
		public GameObject lockScreen = null;
		/// <summary>
		/// go1, go2, go3 and _buttonMenu are faded to alpha 0 in SetData and back to 1 in Exit, but
		/// only outside ZenreroShop.
		/// </summary>
		public GameObject go1 = null;
		public GameObject go2 = null;
		public GameObject go3 = null;
		public GameObject _buttonMenu = null;

		public GameObject fxEffectBox = null;
		public string fxEffectName;
		/// <summary>
		/// Mercenaries whose grade is at least this value also get the fxEffectName effect spawned
		/// into fxEffectBox.
		/// </summary>
		public int fxEffectGrade;
		public GameObject goBuyContinue = null;
		public UILabel txtBuyContinue = null;
		public UISprite gradeMark = null;

		private MercenaryInfo _mer = null;
		/// <summary>
		/// Kept across shows, because Exit only deactivates the object, so a later SetData rebuilds
		/// the model in place instead of creating a new avatar.
		/// </summary>
		private IAvatar _avt = null;

		[HideInInspector]
		public ItemInfo recieveCoupone = null;
		[HideInInspector]
		public ItemInfo recieveItem = null;
		/// <summary>
		/// True from SetData until the reward popup chain ends; it blocks ShowMerInfo, Exit and
		/// BuyContinue.
		/// </summary>
		bool isRunning = false;

		private Popup popupPackGo = null;
		private PopupEffect popupEff = null;
		private GerrillaPack popupGPack = null;
		/// <summary>
		/// When true, IsOnTime skips the one-week wait and every eligible pack popup is offered.
		/// </summary>
		private bool _isAlwayShowGPack = false;
		
		
		/// <summary>
		/// The prefab is placed at z -200, which puts it in front of the shop's panels.
		/// </summary>
		public static MerShopEff Show(MercenaryInfo mer) {
			GameObject parent = GameObject.Find("Camera");
			GameObject go = NGUITools.AddChild(parent, Resources.Load("UI/normal_list_eff") as GameObject);
			MerShopEff popup = go.GetComponent<MerShopEff>();
			popup.isRunning = true;
			popup.SetData(mer);
			go.gameObject.transform.localPosition = new Vector3(0, 0, -200);
			
			return popup;
		}

		public void SetData( MercenaryInfo mer)  {
			
			ESoundManager.Instance.StopBgm();
			// Inside ZenreroShop the lock screen is left alone, and the object is not activated
			// here.
			if(!IsZenreroShop()){
				lockScreen.SetActive(true);
				gameObject.SetActive(true);
			}
			_mer = mer;

			
			Debug.Log("mer.mForm.avaid >> " + mer.mForm.avaid);
			// The first show creates the avatar, and soul-tribe mercenaries are tinted. Later
			// shows call makeAvatar on the existing avatar and do not reapply the tint.
			if( _avt == null) {
				_avt = AvatarUtil.MakeAvatar( mer.mForm.avaid, avatarHolder.transform, false);
				if(mer.mForm.tribeType == MercenaryStatic.TRIBE_SOUL){
					EAvatar eavt = _avt as EAvatar;
					if(eavt!=null){
						eavt.ChangeAvatarColor(IActor.COLOR_SOUL);
					}
				}
			} else {
				_avt.makeAvatar(mer.mForm.avaid);
			}

			gradeMark.spriteName = "mer_star_" + mer.mForm.grade; 
			gradeMark.MakePixelPerfect(); 
			
			// The avatar starts invisible, and the tween started by Run below is expected to
			// reveal it.
			_avt.alpha = 0f;
			if(!IsZenreroShop()){
				TweenAlphaEveryChilds.Begin(go1, 0.2f, 0);
				TweenAlphaEveryChilds.Begin(go2, 0.2f, 0);
				TweenAlphaEveryChilds.Begin(go3, 0.2f, 0);
				TweenAlphaEveryChilds.Begin(_buttonMenu, 0.2f, 0);
			}			
			isRunning = true;
			// onComplete must be assigned before Run, so CompleteTweenMotion fires when this tween
			// ends.
			onComplete = CompleteTweenMotion;
			Run();

			ESoundManager.Instance.Play("event_24");

			if(main != null)
				main.LockEventHandle();
			
		}

		/// <summary>
		/// Works as the OK callback of each reward popup. Calls chain: coupon popup, then item
		/// popup, then a final call with no item, which ends the sequence.
		/// </summary>
		private void ShowRecieveItem() {

			// Once no item is left, input is unlocked and a pack offer may follow.
			if(recieveItem == null) {
				isRunning = false;
				OnPackage();
				return;
			}

			if(main != null)
				ATManager.getInstance().Show("MerShop", main);
			ATManager.getInstance().ShowSubContent();	
			// During a tutorial no popup is shown and the chain stops here without calling
			// OnPackage.
			if( !ATManager.getInstance().IsTutorialPlaying() )
				Popup.ShowItem( DataString.Get("MER_SHOP_RECIEVED_COUPONE" , "<>ITEM<>",
				                               recieveItem.mForm.name, "<>EA<>", recieveItem.mCount), recieveItem.mForm.icon).clickOk = ShowRecieveItem;
			else
				isRunning = false;
			// Cleared after the popup is wired, so the OK press re-enters ShowRecieveItem through
			// the null branch above.
			recieveItem = null;
		}

		private void CompleteTweenMotion(ETweenBox tween) {
			
			if(main != null)
				ATManager.getInstance().Show("MerShop", main);
			ATManager.getInstance().ShowSubContent();
			// Example: with fxEffectGrade 5, grades 5 and up get the extra effect and grade 4 does
			// not.
			if(_mer.mForm.grade >= fxEffectGrade) {
				UIUtil.MakeEffectFX(fxEffectName, fxEffectBox);
			}

			// The coupon popup comes first, and its OK continues to the item popup. With no
			// coupon, the chain starts directly at the item step.
			if(recieveCoupone != null) {
				Popup.ShowItem( DataString.Get("MER_SHOP_RECIEVED_COUPONE" , "<>ITEM<>",
				                               recieveCoupone.mForm.name, "<>EA<>", recieveCoupone.mCount), recieveCoupone.mForm.icon).clickOk = ShowRecieveItem;
				recieveCoupone = null;
			} else {
				ShowRecieveItem();
			}

			// Grades 1–2 map to COOL, 3 to GREATE, 4 to EXCELLENT and 5 to FANTASTIC. Any other
			// grade, such as 0 or 6, also shows FANTASTIC but with a different sound.
			switch (_mer.mForm.grade){
			case 1:
			case 2:
				popupEff =PopupEffect.Show(PopupEffect.EFFECT.COOL, true);
				ESoundManager.Instance.Play("event_25");
				break;
			case 3:
				popupEff =PopupEffect.Show(PopupEffect.EFFECT.GREATE, true);
				ESoundManager.Instance.Play("event_25");
				break;
			case 4:
				popupEff =PopupEffect.Show(PopupEffect.EFFECT.EXCELLENT, true);
				ESoundManager.Instance.Play("event_25");
				break;
			case 5:
				popupEff =PopupEffect.Show(PopupEffect.EFFECT.FANTASTIC, true);
				ESoundManager.Instance.Play("event_43");
				break;
			default:
				popupEff =PopupEffect.Show(PopupEffect.EFFECT.FANTASTIC, true);
				ESoundManager.Instance.Play("event_44");
				break;
			}
			// The effect popup is moved 100 units down so it sits below the avatar.
			if(popupEff!=null){
				popupEff.gameObject.transform.localPosition = popupEff.gameObject.transform.localPosition - new Vector3(0,100,0);
			}
		}

		private void ShowMerInfo(GameObject go) {
			
			if(isRunning)
				return;
			
			PopupMerInfo.Show( _mer);
		}

		/// <summary>
		/// Inside ZenreroShop the reveal is destroyed outright. Otherwise the shop panels fade back
		/// in, the object is only deactivated for reuse, and the shop BGM restarts.
		/// </summary>
		private void Exit(GameObject go) {
			if(isRunning)
				return;
			if(main !=null){
				main.FreeEventHandle(); 
			}
			if(IsZenreroShop()){
				if(popupEff!=null){
					popupEff.ClosePopup();
				}
				Destroy(gameObject);
				return;
			}
			if(popupEff!=null){
				popupEff.ClosePopup();
			}
			TweenAlphaEveryChilds.Begin(go1, 0.2f, 1);
			TweenAlphaEveryChilds.Begin(go2, 0.2f, 1);
			TweenAlphaEveryChilds.Begin(go3, 0.2f, 1);
			TweenAlphaEveryChilds.Begin(_buttonMenu, 0.2f, 1);
			lockScreen.SetActive(false);
			gameObject.SetActive(false);

			ATManager.getInstance().ShowSubContent();
			ESoundManager.Instance.PlayBgm("bgm_3");

		}


		private void BuyContinue(GameObject go) {
			if(popupEff!=null){
				popupEff.ClosePopup();
			}
			if(isRunning)
				return;
			// Hires again at the continue-sale price of the current group: the theme price and
			// theme flag when the group is _GROUP_THEME, otherwise the other continue-sale price
			// with false.
			main.HireRare( (main._groupIndex == MerShop.GroupIndex._GROUP_THEME ? MetaData.starMerThemeGachaContinueSale : MetaData.starMerLareGachaContinueSale), main._groupIndex == MerShop.GroupIndex._GROUP_THEME);
		}

		// 안드로이드 백키 대응
		void Update(){
			ScreenLock.PushPopupStack(this);	// 매 프레임 등록하기 때문에 스택 최상단에 항상 위치함.
			// Escape also passes through Exit, so it is ignored while isRunning is true.
			if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
			{
				//맨 위의 팝업이고 잠겨지지 않았음.
				GameInfo.Instance.PressedEscapeKey();
				Exit(null);
			}
		}
		/// <summary>
		/// Offers a booster pack only outside ZenreroShop, outside the tutorial, without the
		/// "noGerilla" event, and for grade 4 or higher; grades above 9 fall through the switch and
		/// open the popup with no URL.
		/// </summary>
		private void OnPackage()
		{
			if(IsZenreroShop()){
				return;
			}
			if (GameInfo.Instance.IsCustomEvent("noGerilla")) {
				return;
			}
			if( ATManager.getInstance().IsTutorialMode() ) {
				return;	
			}
			if(_mer.mForm.grade < 4)
				return;
			UserInfo ui = GameInfo.Instance.mUserInfo;
			string url = null;
			int salePrice = 0;
			GerrillaPack.Type gType = GerrillaPack.Type._STARTER_PACK;
			
			Debug.Log("OnPackage >> _mer.mForm.grade >>"+ _mer.mForm.grade);
			switch(_mer.mForm.grade)
			{
			case 4:
				// PlayerPrefs.GetInt returns 0 for a missing key, and IsOnTime treats 0 as
				// allowed, so the first eligible hire always offers the pack.
				if(!IsOnTime(PlayerPrefs.GetInt(PlayerPrefsString.GetGerrilla4())))
					return;
				url = ui.gerrillaPackage4.popup_url;
				salePrice = ui.gerrillaPackage4._sale_cost;
				gType = GerrillaPack.Type._GERRILLA_PACK_4;
				break;
			case 5:
				if(!IsOnTime(PlayerPrefs.GetInt(PlayerPrefsString.GetGerrilla5())))
					return;

				url = ui.gerrillaPackage5.popup_url;
				salePrice = ui.gerrillaPackage5._sale_cost;
				gType = GerrillaPack.Type._GERRILLA_PACK_5;
				break;
			case 6:
			case 7:
			case 8:
			case 9:
				if(!IsOnTime(PlayerPrefs.GetInt(PlayerPrefsString.GetGerrilla6())))
					return;
				url = ui.gerrillaPackage6.popup_url;
				salePrice = ui.gerrillaPackage6._sale_cost;
				gType = GerrillaPack.Type._GERRILLA_PACK_6;
				break;
			}
            Debug.Log("img_url >> " + url);
			
			// OnConfirm routes a purchase back to PackConfirm, which chooses the package type from
			// the same grade.
			popupGPack = GerrillaPack.Show("Booster Pack",url,gType , salePrice);
			popupGPack.main = this.main;
			popupGPack.OnConfirm = PackConfirm;
		}	
		private void PackClosed()
		{
			if(popupGPack.gameObject!=null)
				Destroy(popupGPack.gameObject);
		}
		
		/// <summary>
		/// Uses the same grade buckets as OnPackage: 4, 5, and 6 through 9. Any other grade buys
		/// nothing.
		/// </summary>
		public void PackConfirm()
		{
			Debug.Log("PackConfirm >> _mer.mForm.grade >>"+ _mer.mForm.grade);
			switch(_mer.mForm.grade)
			{
			case 4:
				main._package.BuyPackage(StartPack.Type._GERRILLA_PACK_4);
				break;
			case 5:
				main._package.BuyPackage(StartPack.Type._GERRILLA_PACK_5);
				break;
			case 6:
			case 7:
			case 8:
			case 9:
				main._package.BuyPackage(StartPack.Type._GERRILLA_PACK_6);
				break;
			}

		}
		
		
		
		/// <summary>
		/// An empty or null string counts as never shown. Anything else has to parse as an int and
		/// is then checked like a stored timestamp.
		/// </summary>
		private bool IsOnTime(string strTime){
			if(strTime==null || strTime == string.Empty)
				return true;
			return IsOnTime(int.Parse(strTime));
		}
		private bool IsOnTime(int time){
			if(_isAlwayShowGPack)
				return true;
			// Zero or a negative value means no time was stored, so the pack may show.
			if(time<=0)
				return true;
			int d = 86400; 
			int wek = 7 * d;
			int nowTime = GameInfo.Instance.GetCurrentUnixTime();
			// Seconds left until one week after the stored time. Example: stored 1,000,000 and now
			// 1,604,800 gives 1,000,000 + 604,800 − 1,604,800 = 0, so the pack shows again.
			int newTime = time + wek - nowTime;
			if( newTime <= 0)
				return true;		
			
			return false;
		}
		
		/// <summary>
		/// Stores the current Unix time under the PlayerPrefs key of the given pack type, which is
		/// the value OnPackage later passes to IsOnTime. Types without a key write nothing.
		/// </summary>
		private void MarkingOnTimeGerrillaPopup(GerrillaPack.Type gType){
			int nowTime = GameInfo.Instance.GetCurrentUnixTime();
			string gType_Time = null;
			switch(gType)
			{
			case GerrillaPack.Type._GERRILLA_PACK_4:
				gType_Time = PlayerPrefsString.GetGerrilla4();
				break;
			case GerrillaPack.Type._GERRILLA_PACK_5:
				gType_Time = PlayerPrefsString.GetGerrilla5();
				break;
			case GerrillaPack.Type._GERRILLA_PACK_6:
				gType_Time = PlayerPrefsString.GetGerrilla6();
				break;

			}
			if(gType_Time!=null){
				PlayerPrefs.SetInt(gType_Time, nowTime);
			}
			
		}
		/// <summary>
		/// Searches the whole scene on every call, so the answer can change if an ZenreroShop is
		/// loaded or unloaded.
		/// </summary>
		private bool IsZenreroShop(){
			ZenreroShop shop= FindObjectOfType(typeof (ZenreroShop)) as ZenreroShop;
			if(shop != null){
				return true;
			}else{
				return false;
			}
		}
	}
}
