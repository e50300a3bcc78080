/*
 * Shop location asset listing items with prices. GetAvailableItems returns the stored list itself,
 * so changes to it alter the asset.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ShopItem
{
    public ItemSO item;
    public int price;
}

[CreateAssetMenu(menuName = "Locations/Shops")]
public class ShopSO : LocationSO
{
    [SerializeField]
    private List<ShopItem> availableItems = new List<ShopItem>();

    public List<ShopItem> GetAvailableItems() => availableItems;
}
