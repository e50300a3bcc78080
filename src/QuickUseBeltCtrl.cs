/*
 * Fills a belt of up to 11 quick-use slots with the hero's consumable items. Slot transforms are
 * gathered from this object's children in Awake, and the belt is filled in Start from
 * HeroInventory's item dictionary. While the component is enabled, every OnInventoryUpdated event
 * clears and refills it. Items are placed in the dictionary's enumeration order, and
 * non-consumables are skipped.
 */
using System.Collections.Generic;
using UnityEngine;


public class QuickUseBeltCtrl : MonoBehaviour
{
    [SerializeField]
    private QuickUseSlot quickUseSlotPrefab;
    
    private ItemSO[] items;
    private Dictionary<int, HeroItem> _heroItems;
    
    WorldProps worldProps;
    HeroInventory heroInventory;

    /// <summary>
    /// Fixed at 11 entries, matching the cap in PopulateBar; Awake fills them from the child
    /// transforms in hierarchy order.
    /// </summary>
    private readonly Transform[] _slots = new Transform[11];

    private void Awake()
    {
        var i = 0;
        foreach (Transform child in transform)
        {
            _slots[i] = child;
            i++;
        }
    }

    private void Start()
    {
        worldProps = WorldProps.Instance;
        heroInventory = HeroInventory.Instance;
        _heroItems = heroInventory.getHeroItems();
        PopulateBar();
    }
    private void OnEnable()
    {
        HeroInventory.OnInventoryUpdated += RePopulateBar;
    }

    private void OnDisable()
    {
        HeroInventory.OnInventoryUpdated -= RePopulateBar;
    }

    public void RePopulateBar()
    {
        _heroItems = heroInventory.getHeroItems();
        ClearBar();
        PopulateBar();
    }

    void ClearBar()
    {
        foreach (var t in _slots)
        {
            // Stops at the first empty slot, which relies on PopulateBar filling slots from index
            // 0 without gaps.
            if (t.childCount <= 0) break;
            Destroy(t.GetChild(0).gameObject);
        }
    }

    public void PopulateBar()
    {
        int i = 0;
        foreach (KeyValuePair<int, HeroItem> heroItem in _heroItems)
        {
            ItemSO item = worldProps.getItemById(heroItem.Value.item_id);
            if (item == null)
            {
                // An item id that WorldProps does not know is skipped; the rest still fill the bar.
                continue;
            }
            // Exact type match: only ConsumableSO items take a slot, and the counter i advances
            // only for them.
            if (item.GetType() == typeof(ConsumableSO))
            {
                PopulateQuickUseSlot(i, heroItem, item);
                i++;

                // Stops once all 11 slots are used, so any remaining consumables are not shown.
                if (i == 11)
                {
                    break;
                }
            }
        }
    }

    public void PopulateQuickUseSlot(int index, KeyValuePair<int, HeroItem> heroItem, ItemSO itemSO)
    {
        // The prefab instance becomes the slot's child, and ClearBar later destroys it as child 0.
        QuickUseSlot itemSlot = Instantiate(quickUseSlotPrefab, _slots[index]);
        itemSlot.setQuantity(heroItem.Value.quantity);
        itemSlot.setBaggageItemId(heroItem.Key);
        itemSlot.loadItemData(itemSO);
    }
}
