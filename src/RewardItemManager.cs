/*
 * Runs the reward pouch rounds of the boss-stone fight. Init builds pools of ten grid slots, ten
 * popup slots and twenty pouches. SetRewardItem parses a JSON reward list into _rewardsInfos.
 * ShowStoneItems then spreads one clickable pouch per unit of the next reward, and each click goes
 * through StoneItemClick to AddItemSlot, which stacks the item into a grid slot. Update ends the
 * round after itemLimitTime seconds, fades the pouches and records the round in rewardCntList. At
 * game end, InputRewardItem shows the server's final rewards in a popup.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 스톤 보스전에서 떨어지는 복주머니 아이템 컨트롤
/// </summary>
public class RewardItemManager : MonoBehaviour {

	StoneManager main;
	
	public RewardItem[] rewardItemSlot;
	public StoneItem[] stoneItems;
	public RewardItem[] rewardPopupItemSlot;
	
	/// <summary>
	/// One record per finished round: the reward's item info number, how many pouches were shown,
	/// and how many were collected.
	/// </summary>
	public struct RewardItemStruck
	{
		public int itemIntNo;
		public int itemCnt;
		public int addCnt;
	}
	
	public List<RewardItemStruck> rewardCntList = new List<RewardItemStruck>();

	public List<ItemInfo> _rewardsInfos;
	private List<ItemInfo> rewards;
	private List<StoneItem> stoneItemList;

	public FieldGrid rewardListGrid;

	public UIGrid grid;
	
	public UISprite white;
	
	ItemInfo curItemInfo;
	ItemInfo _itemInfo;
	int _itemCnt;
	/// <summary>
	/// Index into _rewardsInfos of the reward the next ShowStoneItems call will use; SetRewardItem
	/// resets it to 0 and each round advances it by one.
	/// </summary>
	int itemStateIndex;

	int curItemCnt;
	/// <summary>
	/// Next unused index in rewardItemSlot; it only grows when an item type not yet in any slot is
	/// collected.
	/// </summary>
	int slotCnt;
	/// <summary>
	/// Pouches collected in the current round; ShowStoneItems resets it to 0.
	/// </summary>
	int rewardCnt;
	
	//item
	public float itemActiveTime;
	public float itemLimitTime = 3f;
	public bool itemActive;
	
	public GameObject prefabRewardItem;
	public GameObject prefabStoneItem;
	public GameObject rewardPopup;
	public GameObject rewardPopupIn;

	public Transform stoneItemParent;

	public ParticleSystem clickParticle;
		
	public void SetMain (StoneManager slotManager)
	{
		main = slotManager;
	}
	
	public void Init () 
	{
		slotCnt = 0;
		MakeRewardItemSlot ();
		MakeStoneItem ();	
	}
	
	void MakeRewardItemSlot ()		
	{
		// Removes slots left from an earlier Init so repeated calls do not pile up children under
		// the grids.
		foreach(Transform t in grid.transform){
			Destroy(t.gameObject);
		}
		foreach(Transform t in rewardListGrid.transform){
			Destroy(t.gameObject);
		}
		rewardItemSlot = new RewardItem[10];
		rewardPopupItemSlot = new RewardItem[10];
		for(int i = 0; i < 10; i++){
			GameObject obj = (GameObject)Instantiate(prefabRewardItem);
			obj.transform.parent = grid.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			RewardItem item = obj.GetComponent<RewardItem>();
			rewardItemSlot[i] = item;
			rewardItemSlot[i].main = this;
			rewardItemSlot[i].gameObject.SetActive(false);
		}
		for(int i = 0; i < 10; i++){
			GameObject obj = (GameObject)Instantiate(prefabRewardItem);
			obj.transform.parent = rewardListGrid.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			RewardItem item = obj.GetComponent<RewardItem>();
			rewardPopupItemSlot[i] = item;
			rewardPopupItemSlot[i].main = this;
			rewardPopupItemSlot[i].gameObject.SetActive(false);
		}
		grid.repositionNow  = true;
		rewardListGrid.repositionNow = true;
	}
	
	void MakeStoneItem ()
	{	
		// destroy 
		foreach (Transform t in stoneItemParent) {
			Destroy(t.gameObject);
		}
		
		stoneItemList = new List<StoneItem>();
		// ShowStoneItems activates the first mCount pouches of this pool, so a reward's count is
		// expected to be at most 20.
		for(int i = 0, max = 20; i < max; i++){
			GameObject prefab = (GameObject)Instantiate (prefabStoneItem);
			prefab.transform.parent = stoneItemParent;
			prefab.transform.localPosition = Vector3.zero;
			prefab.transform.localScale = Vector3.one;
			prefab.SetActive(false);
			StoneItem stoneItem = prefab.GetComponent<StoneItem>();
			stoneItem.main= this;
			stoneItemList.Add(stoneItem);
		}
	}
	
	public void SetRewardItem (JsonData rewards)
	{			
		int rewardCount = rewards.Count;
		// stoneState receives the last reward index; for example, three rewards give 2.
		main.stoneState = rewardCount - 1;
		_rewardsInfos = new List<ItemInfo>();
		itemStateIndex = 0;
		for(int i = 0; i < rewardCount; i++){
			int itemInfoNo = (int)rewards[i]["item_info_no"];
			int itemCount = (int)rewards[i]["item_cnt"];
			ItemInfo info = new ItemInfo (-1, itemInfoNo);
			info.mCount = itemCount;
			_rewardsInfos.Add(info);
		}
	}
	
	public void ShowStoneItems ()
	{
		rewardCnt = 0;
		// Each call uses up one reward, so calling it more times than _rewardsInfos has entries
		// throws an out-of-range error.
		curItemInfo = _rewardsInfos[itemStateIndex];
		curItemCnt = curItemInfo.mCount;
		
		// A reward with mCount 5 activates pouches 0 to 4, each showing that reward's icon.
		for(int i = 0; i < curItemCnt; i++){
			stoneItemList[i].icon.color = new Color(1f,1f,1f,1f);
			stoneItemList[i].gameObject.SetActive(true);
			FaceLoader.Instance.SetIcon(stoneItemList[i].icon, curItemInfo.mForm.icon) ;
			stoneItemList[i].ShowItem(curItemInfo);
		}
		itemActive = true;
		itemStateIndex++;
	}
	
	public void AddItemSlot () 
	{
		// The click is counted before slotting, so CheckItemCount later sees it in the round's
		// total.
		rewardCnt++;
		RewardItem slot = null;
		
		// Any slot already holding the same item info number has its count raised by one and is
		// redrawn; the loop does not break, so every slot is checked.
		foreach(RewardItem reward in rewardItemSlot){
			if(reward.itemInfo != null && reward.itemInfo.mItemInfoNo == curItemInfo.mItemInfoNo){
				slot = reward;
				slot.itemInfo.mCount++;
				slot.SetItem(slot.itemInfo, false);
			}
		}
		
		// With no match, the next free slot takes the item: clicks on A, A, B fill slot 0, then
		// raise its count, then fill slot 1, leaving slotCnt at 2.
		if(slot==null){
			rewardItemSlot[slotCnt].gameObject.SetActive(true);				
			rewardItemSlot[slotCnt].SetItem (curItemInfo, false);			
		
			
			FaceLoader.Instance.SetIcon (rewardItemSlot[slotCnt].icon, curItemInfo.mForm.icon);		
			
			slotCnt++;
		}
		grid.repositionNow = true;
	}
	
	public void StoneItemClick (StoneItem item) 
	{		
		clickParticle.transform.position = item.transform.position;
		clickParticle.Play();
		AddItemSlot ();
	}
	
	void Update () 
	{
		// Idle until ShowStoneItems opens a round.
		if(!itemActive) return;
	
		itemActiveTime+=Time.deltaTime;
		
		// With the default limit of 3 s at 60 fps, the round closes after about 180 frames.
		if (itemActiveTime >= itemLimitTime) {
			itemActive = false;
			itemActiveTime = 0;
			DeleteActiveStoneItems();
			CheckItemCount();
		}
	}
	
	public void CheckItemCount ()
	{
		// When nothing was clicked, one slot is still granted, which also makes rewardCnt 1, so
		// every recorded addCnt is at least 1.
		if (rewardCnt <= 0) {
			AddItemSlot ();
		}
		
		RewardItemStruck rewardItem = new RewardItemStruck();
		rewardItem.itemIntNo = curItemInfo.mItemInfoNo;
		rewardItem.itemCnt = curItemCnt;
		rewardItem.addCnt = rewardCnt;
		rewardCntList.Add (rewardItem);
	}
	
	public void DeleteActiveStoneItems ()
	{
		// loop 한 item count 만큼 loop 문 돌면서 stone item delete		
		for(int i = 0; i < curItemCnt; i++){
			StoneItem item = stoneItemList[i];
			// Clicks are switched off at once, so no pouch can be picked during the 0.3 s fade.
			item.ClickPosible(false);
			TweenAlpha alpha = TweenAlpha.Begin(item.gameObject, 0.3f, 0f) as TweenAlpha;
			// item is declared inside the loop, so each callback hides its own pouch.
			alpha.onFinished = delegate(UITweener UITweener){
				HideItem(item);
			};
		}
	}

	/// <summary>
	/// Ends an open round early, taking the same steps as the timeout in Update; with no open round
	/// it does nothing, so no second record is added.
	/// </summary>
	public void GameEndItemCheckCount ()
	{
		if (itemActive) {
			itemActive = false;
			itemActiveTime = 0;
			DeleteActiveStoneItems ();
			CheckItemCount ();
		}
		
	}
	
	void HideItem (StoneItem item)
	{
		item.gameObject.SetActive (false);
	}
	
	//stone game end
	public void InputRewardItem (JsonData items)
	{			
		UserInfo userInfo = GameInfo.Instance.mUserInfo;
		
		rewards = new List<ItemInfo>();
		int rewardCount = items.Count;
		
		for(int i = 0; i < rewardCount; i++){
			int itemNo = (int)items[i]["item_no"];
			int itemInfoNo = (int)items[i]["item_info_no"];
			int itemCount = (int)items[i]["item_cnt"];
			int addCount = (int)items[i]["add_cnt"];
			
			// The item's count comes from add_cnt, and each item joins the user's inventory before
			// the popup appears.
			ItemInfo item = new ItemInfo (itemNo, itemInfoNo);
			item.mCount = addCount;			
			
			userInfo.AddItem (item);
			
			rewards.Add(item);
		}
		
		// With an empty list there is no popup, and StoneManager is told at once.
		if(rewardCount <= 0){
			main.CompleteInpuItem();
		}
		else{
			rewardPopup.SetActive (true);
			// The white overlay fades in over 0.5 s, and the popup is filled only after that fade
			// finishes.
			TweenAlpha alpha = TweenAlpha.Begin(white.gameObject, 0.5f, 1f) as TweenAlpha;
			alpha.onFinished = OpenRewardPopup;
		}
	}	
	
	void OpenRewardPopup (UITweener UITweener)
	{
		white.gameObject.SetActive(false);
		rewardPopupIn.SetActive(true);
		int index = 0;
		
		// Popup slots are filled in list order, one per reward, so at most ten rewards are
		// expected.
		foreach(ItemInfo item in rewards){
			rewardPopupItemSlot[index].gameObject.SetActive(true);
			rewardPopupItemSlot[index].SetItem(item, item.mCount);
			index++;
		}
		rewardListGrid.repositionNow = true;
	}
}
