/*
 * Runs the shop panel. Start wires the close button, shows gold, caches all items and hides the
 * panel. loadShop opens it for one shop, refreshes gold, sets the title and rebuilds one item slot
 * per available item.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopCtrl : MonoBehaviour
{
    [SerializeField] private ShopItemSlot shopItemSlotPrefab;
    [SerializeField] private TextMeshProUGUI _goldText;
    private Transform itemsWrapper;
    private ItemSO[] items;
    private HeroStats _heroStats;

    private void Awake()
    {
        _heroStats = HeroStats.Instance;
    }

    /// <summary>
    /// Gold is read here and on each open; while the panel is enabled it updates through
    /// OnHeroDataUpdated.
    /// </summary>
    void Start()
    {
        transform.Find("Top Bar/CloseButton").gameObject.GetComponent<Button>().onClick.AddListener(HideShopPanel);
        updateGold();
        this.items = WorldProps.Instance.getAllItems();
        this.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        HeroStats.OnHeroDataUpdated += updateGold;
    }

    private void OnDisable()
    {
        HeroStats.OnHeroDataUpdated -= updateGold;
    }

    private void HideShopPanel()
    {
        this.gameObject.SetActive(false);
    }

    public void loadShop(Shop foundLocation)
    {
        this.gameObject.SetActive(true);
        updateGold();
        transform.Find("Top Bar/Title").gameObject.GetComponent<TextMeshProUGUI>().text = foundLocation.locationSO.name;
        displayAvailableItems(foundLocation.locationSO.GetAvailableItems());
    }

    private void displayAvailableItems(List<ShopItem> availableItems)
    {
        Debug.Log("displaing Available Items...");
        // Looked up on each call, so RemoveAllItems has a wrapper whenever it runs from here.
        this.itemsWrapper = transform.Find("OpsWrapper/ItemsWrapper");
        RemoveAllItems();

        foreach (ShopItem itemSO in availableItems)
        {
            ShopItemSlot shopItemSlot = Instantiate(this.shopItemSlotPrefab, itemsWrapper);
            shopItemSlot.loadItemData(itemSO);
        }
    }

    private void RemoveAllItems()
    {
        foreach (Transform child in itemsWrapper)
        {
            // Destroy is deferred, so old slots remain until the frame ends alongside the new
            // ones.
            Destroy(child.gameObject);
        }
    }

    private void updateGold()
    {
        HeroFullData heroFullData = _heroStats.GetData();
        _goldText.text = heroFullData.gold.ToString();
    }
}
