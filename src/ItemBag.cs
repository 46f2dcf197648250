using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's bag in the item shops: one ItemSlot per inventory item that passes itemFillter (every
/// item when it is null), laid out by grid. Slot clicks go to eventReciver's SlotClickFunctionName.
/// The grid orders the slots by object name, so the sorts rename the slots.
/// </summary>
public class ItemBag : MonoBehaviour
{
    public delegate bool ItemFillter(ItemInfo item);

    public UIGrid grid;
    public GameObject prefabItemSlot;

    [HideInInspector]
    public ItemFillter itemFillter;
    [HideInInspector]
    public GameObject eventReciver;
    [HideInInspector]
    public string SlotClickFunctionName = "ItemSlotClick";

    private List<ItemSlot> _slots = new List<ItemSlot>();
    private int _firstType = -1;

    public void SetBag()
    {
        SetBag(-1);
    }

    /// <summary>
    /// Rebuilds the bag from the inventory. Items of firstType come first (-1: none preferred), the
    /// rest keep the table order.
    /// </summary>
    public void SetBag(int firstType)
    {
        _firstType = firstType;

        // Destroy is deferred, so the old slots are detached first or Reposition would still see them.
        foreach (Transform child in grid.transform)
        {
            Destroy(child.gameObject);
        }
        grid.transform.DetachChildren();
        _slots.Clear();

        foreach (KeyValuePair<int, ItemInfo> pair in GameInfo.Instance.mUserInfo.GetInventory())
        {
            if (pair.Value == null || pair.Value.mCount <= 0)
                continue;
            if (itemFillter != null && !itemFillter(pair.Value))
                continue;
            AddSlot(pair.Value);
        }

        SortByNormal();
    }

    private ItemSlot AddSlot(ItemInfo item)
    {
        GameObject obj = Instantiate(prefabItemSlot) as GameObject;
        obj.transform.parent = grid.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;

        ItemSlot slot = obj.GetComponent<ItemSlot>();
        slot.eventReciver = eventReciver;
        slot.ClickFunctionName = SlotClickFunctionName;
        slot.slotIndex = _slots.Count;
        slot.SetData(item);
        _slots.Add(slot);
        return slot;
    }

    private ItemSlot GetSlot(ItemInfo item)
    {
        foreach (ItemSlot s in _slots)
        {
            if (s.item == item || s.item.mItemNo == item.mItemNo)
                return s;
        }
        return null;
    }

    /// <summary>
    /// First slot holding a healing item (one that restores hp), or null.
    /// </summary>
    public ItemSlot GetHealItem()
    {
        foreach (ItemSlot s in _slots)
        {
            if (s.item.mForm.hp > 0)
                return s;
        }
        return null;
    }

    public ItemSlot GetSlotByItemType(int type)
    {
        foreach (ItemSlot s in _slots)
        {
            if (s.item.mForm.itemType == type)
                return s;
        }
        return null;
    }

    /// <summary>
    /// Brings the item's slot up to date after a buy, use or sell: an item used up loses its slot,
    /// a new one gets a slot, and the count is shown again.
    /// </summary>
    public void Refresh(ItemInfo item)
    {
        ItemSlot slot = GetSlot(item);
        if (item.mCount <= 0)
        {
            if (slot != null)
            {
                _slots.Remove(slot);
                slot.transform.parent = null;
                Destroy(slot.gameObject);
            }
        }
        else if (slot == null)
        {
            if (itemFillter != null && !itemFillter(item))
                return;
            slot = AddSlot(item);
            slot.gameObject.name = SortName(slot.item, slot.item.mForm.itemType == _firstType ? 0 : 1, slot.item.mItemInfoNo);
        }
        else
        {
            slot.SetData(item);
        }
        grid.repositionNow = true;
    }

    /// <summary>
    /// Growth items (those that give exp) first, the most exp first.
    /// </summary>
    public void SortByGrow()
    {
        foreach (ItemSlot s in _slots)
            s.gameObject.name = SortName(s.item, s.item.mForm.exp > 0 ? 0 : 1, 99999999 - s.item.mForm.exp);
        Reposition();
    }

    /// <summary>
    /// The highest grade first.
    /// </summary>
    public void SortByUpgrade()
    {
        foreach (ItemSlot s in _slots)
            s.gameObject.name = SortName(s.item, 0, 99999999 - s.item.mForm.grade);
        Reposition();
    }

    /// <summary>
    /// The item table order, with the preferred type of the last SetBag first.
    /// </summary>
    public void SortByNormal()
    {
        foreach (ItemSlot s in _slots)
            s.gameObject.name = SortName(s.item, s.item.mForm.itemType == _firstType ? 0 : 1, s.item.mItemInfoNo);
        Reposition();
    }

    // For example group 0, key 150 and item 123 give "item_0_00000150_00000123".
    private static string SortName(ItemInfo item, int group, int key)
    {
        return "item_" + group + "_" + key.ToString("00000000") + "_" + item.mItemNo.ToString("00000000");
    }

    private void Reposition()
    {
        grid.sorted = true;
        grid.Reposition();
    }
}
