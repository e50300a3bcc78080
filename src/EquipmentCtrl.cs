/*
 * Keeps eight equipment slot objects in step with what the hero wears, and sends equip requests to
 * the server. Weapons map to the right hand, and armour maps to a slot chosen by armour type;
 * other items get no slot. Equipping starts either from the ItemSlot.OnItemEquip event or from the
 * drag-end callback set by BindDragEndHandler, and both paths end in dressUpItem. On success,
 * dressUpItem fills the slot and reloads the inventory. RePopulateEquipment runs on
 * HeroEquipment.OnEquipmentUpdated and rebuilds every slot from HeroEquipment's item map, using
 * the singletons cached in Start, so an update raised before Start finds them unset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Proyecto26;
using JetBrains.Annotations;

public class EquipmentCtrl : MonoBehaviour
{
    [SerializeField] private GameObject eqSlotRightHand;
    [SerializeField] private GameObject eqSlotLeftHand;
    [SerializeField] private GameObject eqSlotChest;
    [SerializeField] private GameObject eqSlotHead;
    [SerializeField] private GameObject eqSlotShoulders;
    [SerializeField] private GameObject eqSlotShins;
    [SerializeField] private GameObject eqSlotFeet;
    [SerializeField] private GameObject eqSlotPalms;
    private WorldProps worldProps;
    private HeroEquipment heroEquipment;
    
    private void Start()
    {
        this.worldProps = WorldProps.Instance;
        this.heroEquipment = HeroEquipment.Instance;        
    }

    /// <summary>
    /// Each of the four listed weapon types resolves to RightHand. A WeaponType not listed leaves
    /// placement null, so getEqSlot returns null.
    /// </summary>
    private GameObject getWeaponSlot(WeaponSO weapon)
    {
        EquipmentPlacement? placement = null;
        switch(weapon.GetItemType())
        {
            case WeaponType.one_handed:
                placement = EquipmentPlacement.RightHand;
                break;
            case WeaponType.two_handed:
                placement = EquipmentPlacement.RightHand;
                break;
            case WeaponType.range:
                placement = EquipmentPlacement.RightHand;
                break;
            case WeaponType.wands:
                placement = EquipmentPlacement.RightHand;
                break;
        }
        return getEqSlot(placement);
    }

    /// <summary>
    /// Each armour type picks its own slot, and LeftHand is never chosen here. An armour type not
    /// listed gives null.
    /// </summary>
    private GameObject getArmourSlot(ArmourSO armour)
    {     
        EquipmentPlacement? placement = null;
        switch(armour.GetItemType())
        {
            case ArmourType.breastplate:
                placement = EquipmentPlacement.Chest;
                break;
            case ArmourType.helmet:
                placement = EquipmentPlacement.Head;
                break;
            case ArmourType.bracers:
                placement = EquipmentPlacement.Shoulders;
                break;
            case ArmourType.greaves:
                placement = EquipmentPlacement.Shins;
                break;
            case ArmourType.boots:
                placement = EquipmentPlacement.Feet;
                break;
            case ArmourType.gloves:
                placement = EquipmentPlacement.Palms;
                break;
        }
        return getEqSlot(placement);
    }
    
    [CanBeNull]
    public GameObject getEqSlot(EquipmentPlacement? placement)
    {
        // A null placement means the item has no slot. Callers treat the null GameObject as "not
        // equippable".
        if(placement == null)
        {
            return null;
        }
        switch(placement)
        {
            case EquipmentPlacement.RightHand:
                return this.eqSlotRightHand.gameObject;
            case EquipmentPlacement.LeftHand:
                return this.eqSlotLeftHand.gameObject;
            case EquipmentPlacement.Chest:
                return this.eqSlotChest.gameObject;
            case EquipmentPlacement.Head:
                return this.eqSlotHead.gameObject;
            case EquipmentPlacement.Shoulders:
                return this.eqSlotShoulders.gameObject;
            case EquipmentPlacement.Shins:
                return this.eqSlotShins.gameObject;
            case EquipmentPlacement.Feet:
                return this.eqSlotFeet.gameObject;
            case EquipmentPlacement.Palms:
                return this.eqSlotPalms.gameObject;
        }
        // This line is reached only for a placement value missing from the switch. Such a value
        // falls back to the right-hand slot rather than null.
        return this.eqSlotRightHand.gameObject;
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps the static events from
        // calling this controller while it is disabled or destroyed.
        HeroEquipment.OnEquipmentUpdated += RePopulateEquipment;
        ItemSlot.OnItemEquip += EquipItem;
    }
    
    private void OnDisable()
    {
        HeroEquipment.OnEquipmentUpdated -= RePopulateEquipment;
        ItemSlot.OnItemEquip -= EquipItem;
    }

    public void RePopulateEquipment()
    {
        // The clear step is needed because PopulateEquipment only fills slots that have an item
        // and never empties one.
        ClearEquipment();
        PopulateEquipment();
    }

    /// <summary>
    /// Every slot is emptied, so a repopulate shows only what is worn now.
    /// </summary>
    private void ClearEquipment()
    {
        foreach (EquipmentItem slot in GetComponentsInChildren<EquipmentItem>())
        {
            slot.ResetSlot();
        }
    }

    public void PopulateEquipment()
    {
        foreach (KeyValuePair<EquipmentPlacement, HeroEquipmentItem> heroItem in this.heroEquipment.getHeroItems())
        {
            PopulateEquipmentSlot(heroItem);
        }
    }

    public void PopulateEquipmentSlot(KeyValuePair<EquipmentPlacement, HeroEquipmentItem> heroItem)
    {
        // An id that the world catalogue does not resolve returns null, and its slot stays empty.
        ItemSO item = this.worldProps.getItemById(heroItem.Value.item_id);
        if(item != null)
        {
            Debug.Log("Populating slot " + heroItem.Key + ", with: " + item.name);
            // The child is found by name, so each slot object must be named exactly as its
            // EquipmentPlacement value, such as "Chest". Otherwise Find returns null.
            transform.Find(heroItem.Key.ToString()).GetComponent<EquipmentItem>().Initialize(item, heroItem.Value.hero_item_id);  
        }              
    }

    public void BindDragEndHandler(ItemSlot itemSlot, ItemSO itemSO)
    {
        // Only items that resolve to a slot get the callback. For other items,
        // itemSlotDragEndedCallback keeps whatever value it had.
        if (this.getEqSlot(itemSO) != null)
        {
            itemSlot.itemSlotDragEndedCallback = dressUpItem;                        
        }
    }

    private GameObject getEqSlot(ItemSO itemSO)
    {
        // These are exact type checks, so subclasses of WeaponSO or ArmourSO count as not
        // equippable.
        if((itemSO.GetType() != typeof(WeaponSO)) && (itemSO.GetType() != typeof(ArmourSO)))
        {
            return null;
        }
        GameObject eqSlot = null;
        // GetType().ToString() yields the full type name, so these string comparisons hold only
        // while the types have no namespace.
        if(itemSO.GetType().ToString() == "WeaponSO")
        {
            eqSlot = getWeaponSlot((WeaponSO)itemSO);
        }
        else if(itemSO.GetType().ToString() == "ArmourSO")
        {
            eqSlot = getArmourSlot((ArmourSO)itemSO);
        }
        return eqSlot;
    }

    private void EquipItem(ItemSlot itemSlot)
    {
        GameObject eqSlot = this.getEqSlot(itemSlot.item);
        if(eqSlot == null)
        {
            Debug.Log("Not an EQ, not equipping...");
            return;
        }
        Debug.Log("Equipping: " + itemSlot.item.name);        
        this.dressUpItem(itemSlot, eqSlot);
    }

    private void dressUpItem(ItemSlot itemSlot, GameObject eqSlot)
    {
        Debug.Log("equipping: " + itemSlot.item.name + " to..." + eqSlot.name);
        Debug.Log("baggageItemId: " + itemSlot.baggageItemId);
        // State "1" asks the server to equip. EquipmentItem sends "0" to the same endpoint to
        // unequip.
        var request = new RequestHelper
        {
            Uri = Globals.apiBasePath + "/baggage/equipHero",
            Params = new System.Collections.Generic.Dictionary<string, string> {
                { "baggage_item_id", itemSlot.baggageItemId.ToString() },
                { "state", "1" }
                        },
            EnableDebug = true
        };
        RestClient.Post(request).Then(res =>
        {
            Debug.Log(res.Text);
            SimpleAPIResponse apiResponse = SimpleAPIResponse.CreateFromJSON(res.Text);
            if(apiResponse.success)
            {
                Debug.Log("Dressed Up Successfully!");
                // The slot is filled only after the server reports success, so a rejected request
                // leaves the slot display as it was.
                eqSlot.GetComponent<EquipmentItem>().Initialize(itemSlot.item, itemSlot.baggageItemId);
                HeroInventory.Instance.ReLoadHeroInventory();
            }
            else
            {
                Debug.Log("Not Dressed Up. Error: " + apiResponse.error_message);
            }
            RestClient.ClearDefaultParams();
        })
        .Catch(err =>
        {
            Debug.Log(err.Message);
        });
    }

    /// <summary>
    /// Unequips everything in one request. On success it reloads the inventory and clears
    /// HeroEquipment's own record.
    /// </summary>
    public void UndressAll()
    {
        Debug.Log("UndressAll....");
        var request = new RequestHelper
        {
            Uri = Globals.apiBasePath + "/baggage/unEquipHeroAll",
            EnableDebug = true
        };
        RestClient.Post(request).Then(res =>
        {
            Debug.Log(res.Text);
            SimpleAPIResponse apiResponse = SimpleAPIResponse.CreateFromJSON(res.Text);
            if(apiResponse.success)
            {
                Debug.Log("UnDressed All Successfully!");
                HeroInventory.Instance.ReLoadHeroInventory();
                HeroEquipment.Instance.ClearAllEquipment();
            }
            else
            {
                Debug.Log("Could Not UnDress All. Error: " + apiResponse.error_message);
            }
            RestClient.ClearDefaultParams();
        })
        .Catch(err =>
        {
            Debug.Log(err.Message);
        });
    }
}
