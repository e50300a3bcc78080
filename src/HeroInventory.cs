/*
 * Keeps the hero's baggage in a singleton dictionary keyed by hero_item_id, which the other
 * methods call the baggage item id. The constructor starts an asynchronous GET, so the dictionary
 * stays empty until the response arrives. ReLoadHeroInventory swaps in a new dictionary and
 * fetches again. The amend methods change quantities locally and drop an entry when it reaches
 * zero. UseItem gives sound and bubble feedback, posts the use to the server, and on success takes
 * one unit off locally and copies the returned stats into HeroStats.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Sonity;
using Proyecto26;

public class HeroInventory
{
    private static readonly HeroInventory instance = new HeroInventory();
    private Dictionary<int, HeroItem> inventory = new Dictionary<int, HeroItem>();
    public delegate void InventoryUpdate();
    public static event InventoryUpdate OnInventoryUpdated;
    /// <summary>
    /// An explicit static constructor stops the instance, and its first request, from being created
    /// before the class is first used.
    /// </summary>
    static HeroInventory()
    {
        
    }

    private HeroInventory()
    {
        LoadHeroInventory();
    }

    private void LoadHeroInventory()
    {
        // Sets the bearer token as a default header on the shared RestClient, so later requests
        // from anywhere also carry it.
        RestClient.DefaultRequestHeaders["Authorization"] = PlayerPrefs.GetString("bearer_token");
        RestClient.Get(Globals.apiBasePath + "/baggage/info").Then(res =>
        {
            Debug.Log("load INVENTORY: ");
            Debug.Log(res.Text);
            // The response is a bare JSON array. Wrapping it as an object with an "Items" field
            // gives JsonHelper a shape it can read.
            HeroItem[] heroItems = JsonHelper.FromJson<HeroItem>("{\"Items\":" + res.Text + "}");
            foreach (HeroItem heroItem in heroItems)
            {
                this.inventory.Add(heroItem.hero_item_id, heroItem);
            }
            OnInventoryUpdated();
        });
    }

    public void ReLoadHeroInventory()
    {
        Debug.Log("RELOADING INVENTORY: ");
        // The dictionary is replaced rather than cleared, so a caller still holding the old one
        // from getHeroItems keeps the stale contents.
        this.inventory = new Dictionary<int, HeroItem>(); 
        LoadHeroInventory();
    }

    public static HeroInventory Instance
    {
        get
        {
            return instance;
        }
    }

    public Dictionary<int, HeroItem> getHeroItems() {
        // Returns the live dictionary itself, so callers see later changes.
        return this.inventory;
    }

    public void PrintHeroInventoryToConsole()
    {
        Debug.Log("HERO PROPS - INVENTORY: ");
        foreach (KeyValuePair<int, HeroItem> heroItem in this.inventory)
        {
            Debug.Log("id: " + heroItem.Key + ", qty: " + heroItem.Value.quantity + ", guid: " + heroItem.Value.item_id);
        }
    }

    public void amendHeroInventoryByHeroItem(HeroItem heroItem, int quantityChange)
    {
        // A new entry is added as given and quantityChange is not applied to it. Only the
        // existing-entry path raises OnInventoryUpdated.
        if (this.inventory.ContainsKey(heroItem.hero_item_id))
        {
            amendHeroInventoryByBaggageItemId(heroItem.hero_item_id, quantityChange);
        }
        else
        {
            this.inventory.Add(heroItem.hero_item_id, heroItem);
        }
    }
    
    public void amendHeroInventoryByBaggageItemId(int baggageItemId, int quantityChange)
    {
        this.inventory[baggageItemId].quantity += quantityChange;
        // Only an exact zero removes the entry. For example, quantity 3 with a change of -5 leaves
        // -2 in the dictionary.
        if (this.inventory[baggageItemId].quantity == 0)
        {
            this.inventory.Remove(baggageItemId);
        }
        OnInventoryUpdated();
    }

    public void amendHeroInventoryByItemId(string itemId, int quantityChange)
    {
        int? baggageItemId = _getInventoryItemIdByItemId(itemId);
        if(baggageItemId != null)
        {
            amendHeroInventoryByBaggageItemId((int)baggageItemId, quantityChange);
        }
    }

    public int GetItemQuantityByItemId(string itemId)
    {
        int? baggageItemId = _getInventoryItemIdByItemId(itemId);
        if(baggageItemId != null)
        {
            return this.inventory[(int)baggageItemId].quantity;
        }
        return 0;
    }

    private int? _getInventoryItemIdByItemId(string itemId)
    {
        // This linear scan returns the first entry with a matching item id. If several baggage
        // entries hold the same item, only that entry is used.
        foreach (KeyValuePair<int, HeroItem> heroItem in this.inventory)
        {
            if(heroItem.Value.item_id == itemId)
            {
                return heroItem.Key;
            }
        }
        return null;
    }

    public void UseItem(ItemSO item, int baggageItemId)
    {
        if(item.GetType() != typeof(ConsumableSO))
        {
            Debug.Log("item " + item.name + " is not Consumable, can't use it...");
            return;
        }
        ConsumableSO consumable = (ConsumableSO)item;
        Debug.Log("using " + item.guid + ", baggageItemId=" + baggageItemId);
        if(consumable.type == ConsumableType.food)
        {
            AdHocSoundPlayer.Instance.PlayEatingSound();
            UIManager.Instance.ShowInfoBubble("Eating " + item.name + "...");
        }
        else
        {
            // Any consumable type other than food is treated as a drink.
            AdHocSoundPlayer.Instance.PlayDrinkingSound();
            UIManager.Instance.ShowInfoBubble("Drinking " + item.name + "...");
        }
        var request = new RequestHelper
        {
            Uri = Globals.apiBasePath + "/baggage/use",
            Params = new Dictionary<string, string> {
                { "baggage_item_id", baggageItemId.ToString() }
                        },
            EnableDebug = true
        };
        // The sound and bubble above have already run, so they show even if the server then
        // refuses the use.
        RestClient.Post(request).Then(res =>
        {
            Debug.Log(res.Text);
            UseItemResponse useItemResponse = UseItemResponse.CreateFromJSON(res.Text);
            if(useItemResponse.success)
            {
                // Takes one unit off locally instead of reloading the whole inventory.
                amendHeroInventoryByBaggageItemId(baggageItemId, -1);
                HeroStats.Instance.updateStats(useItemResponse.hero_data_to_update);
                UIManager.Instance.ShowInfoBubble(prepareSuccessMessage(consumable.model));
            }
            else
            {
                Debug.Log("Not Used. Error: " + useItemResponse.error_message);
                UIManager.Instance.ShowWarningBubble("Couldn't eat." + item.name + "...\nError: " + useItemResponse.error_message);
            }
            RestClient.ClearDefaultParams();
        })
        .Catch(err =>
        {
            Debug.Log(err.Message);
        });
    }

    /// <summary>
    /// Joins each positive recovery with " and ". Health 20 and mana 5 give "Recovered 20 health
    /// and 5 mana". If none is positive, the result is just "Recovered ".
    /// </summary>
    private string prepareSuccessMessage(Consumable consumable)
    {
        string rMsg = "Recovered ";
        bool separatorNeeded = false;
        if(consumable.healthRecovery > 0)
        {
            separatorNeeded = true;
            rMsg += consumable.healthRecovery + " health";
        }
        if(consumable.staminaRecovery > 0)
        {
            if(separatorNeeded)
                rMsg += " and ";
            rMsg += consumable.staminaRecovery + " stamina";
            separatorNeeded = true;
        }
        if(consumable.manaRecovery > 0)
        {
            if(separatorNeeded)
                rMsg += " and ";
            rMsg += consumable.manaRecovery + " mana";
            separatorNeeded = true;
        }
        return rMsg;
    }
}
