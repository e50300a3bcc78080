/*
 * Drives one slot of the hero's baggage UI, showing an item's sprite and quantity and turning
 * clicks and drags into inventory actions. Right-click raises OnEqPopupOpened with the slot.
 * Left-click raises it with null, then uses consumables or raises OnItemEquip for weapons and
 * armour. Weapons and armour can also be dragged: a visual copy follows the pointer, and releasing
 * it over an object tagged EquipmentSlot invokes itemSlotDragEndedCallback. Drop and sell send a
 * POST to the game API and, on a successful reply, update HeroInventory and HeroStats. Initialize
 * must run before any click, because every handler reads item.
 */
using System;
using Proyecto26;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ItemSlot : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    /// <summary>
    /// Key of this stack in the hero's baggage; it is sent both to the server and to HeroInventory
    /// to name the stack.
    /// </summary>
    public int baggageItemId { get; private set; }
    public ItemSO item;
    int quantity;
    public TextMeshProUGUI slotQuantity;
    public Image image;

    GameObject _eqSlot;
    /// <summary>
    /// The floating copy created in OnPointerDown; OnDrag moves it and OnPointerUp destroys it.
    /// </summary>
    ItemSlot _dragged;

    public delegate void ItemSlotDragEndedDelegate(ItemSlot itemSlot, GameObject eqSlot);
    /// <summary>
    /// Assigned by whoever owns the slot; it is called only when a drag is released over an
    /// equipment slot.
    /// </summary>
    public ItemSlotDragEndedDelegate itemSlotDragEndedCallback;

    const string HERO_EQ_SLOT_TAG = "EquipmentSlot";

    public delegate void EqPopupOpened(ItemSlot itemSlot);
    public static event EqPopupOpened OnEqPopupOpened;
    
    public delegate void ItemEquip(ItemSlot itemSlot);
    public static event ItemEquip OnItemEquip;


    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            Debug.Log("Right-clicked Eq Item!");
            OnEqPopupOpened(this);
        }
        else
        {
            Debug.Log("Left-clicked Eq Item!");
            OnEqPopupOpened(null);
            // GetType equality matches the exact runtime type only, so a subclass of ConsumableSO
            // would not count as a consumable here.
            if (item.GetType() == typeof(ConsumableSO))
            {
                UseItem();
            }
            else if (item.GetType() == typeof(WeaponSO) || item.GetType() == typeof(ArmourSO))
            {
                EquipItem();
            }
        }
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        // Only weapons and armour are draggable. The same check in OnDrag and OnPointerUp keeps
        // those handlers from touching a _dragged that was never created.
        if (item.GetType() != typeof(WeaponSO) && item.GetType() != typeof(ArmourSO))
        {
            return;
        }

        // Clones this whole slot under the fifth ancestor of its transform, so the hierarchy must
        // be at least that deep.
        _dragged = Instantiate(this, transform.parent.parent.parent.parent.parent);
        // The pointer's screen position is used directly as the copy's position.
        _dragged.transform.position = UnityEngine.InputSystem.Mouse.current.position.ReadValue();
        _dragged.transform.Find("Quantity").gameObject.SetActive(false);
        // Turning off raycasts on the copy keeps it from being the object under the pointer. On
        // release, pointerCurrentRaycast then reports what lies beneath the copy, such as an
        // equipment slot.
        _dragged.GetComponent<Image>().raycastTarget = false;
        _dragged.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (item.GetType() != typeof(WeaponSO) && item.GetType() != typeof(ArmourSO))
        {
            return;
        }

        _dragged.transform.position = UnityEngine.InputSystem.Mouse.current.position.ReadValue();
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (item.GetType() != typeof(WeaponSO) && item.GetType() != typeof(ArmourSO))
        {
            return;
        }

        var res = eventData.pointerCurrentRaycast;

        // The ?. operator means a release over nothing compares null with the tag, and the
        // callback is skipped.
        if (res.gameObject?.tag == HERO_EQ_SLOT_TAG)
        {
            Debug.Log("dragEndedCallback.......");
            Debug.Log(this);
            Debug.Log(res.gameObject);
            itemSlotDragEndedCallback(this, res.gameObject);
        }

        // The copy is destroyed whether or not the drop landed on an equipment slot.
        Destroy(_dragged.gameObject);
    }

    public void Initialize(int baggageItemId, int quantity, ItemSO itemSO)
    {
        loadItemData(itemSO);
        setQuantity(quantity);
        setBaggageItemId(baggageItemId);
    }

    void loadItemData(ItemSO item)
    {
        this.item = item;
        image.sprite = item.image;
    }

    void setQuantity(int qty)
    {
        quantity = qty;
        slotQuantity.text = qty.ToString();
    }

    public int GetQuantity()
    {
        return quantity;
    }

    void setBaggageItemId(int baggageItemId)
    {
        this.baggageItemId = baggageItemId;
    }

    /// <summary>
    /// Passes the amount to HeroInventory negated, so 3 becomes -3; this slot's own quantity field
    /// and label are left as they are.
    /// </summary>
    public void DecrementQuantity(int quantity)
    {
        HeroInventory.Instance.amendHeroInventoryByBaggageItemId(baggageItemId, -1 * quantity);
    }

    public void UseItem()
    {
        OnEqPopupOpened(null);
        HeroInventory.Instance.UseItem(this.item, this.baggageItemId);
    }

    public void EquipItem()
    {
        OnEqPopupOpened(null);
        Debug.Log("Equipping item...");
        OnItemEquip(this);
    }

    /// <summary>
    /// qty arrives as an object and is unboxed, so it must hold a boxed int; any other type makes
    /// the cast throw.
    /// </summary>
    public void DropItem(object qty)
    {
        int quantity = (int)qty;
        Debug.Log("dropping " + item.guid + ", baggageItemId=" + baggageItemId.ToString() + ", quantity: " + quantity.ToString());
        OnEqPopupOpened(null);

        RequestHelper currentRequest = new RequestHelper
        {
            Uri = Globals.apiBasePath + "/baggage/drop",
            Params = new Dictionary<string, string> {
                { "baggage_item_id", baggageItemId.ToString() },
                { "quantity", quantity.ToString() }
            },
            EnableDebug = true
        };
        RestClient.Post(currentRequest)
            .Then(res =>
            {
                Debug.Log(res.Text);
                UseItemResponse useItemResponse = UseItemResponse.CreateFromJSON(res.Text);
                // Only a success reply changes local state: the inventory and baggage_taken both
                // shrink by the requested quantity.
                if (useItemResponse.success) {
                    DecrementQuantity(quantity);
                    HeroStats.Instance.incrementNumericStat("baggage_taken", -1 * quantity);
                }
                else
                {
                    Debug.Log("Not Dropped. Error: " + useItemResponse.error_message);
                }
                // Default parameters are cleared after every handled response, whether it reports
                // success or not.
                RestClient.ClearDefaultParams();
            })
            .Catch(err => {
                Debug.Log(err.Message);
            });
    }
    public void SellItem(object qty)
    {
        int quantity = (int)qty;
        Debug.Log("selling " + item.guid + ", baggageItemId=" + baggageItemId.ToString() + ", quantity: " + quantity.ToString());
        OnEqPopupOpened(null);

        RequestHelper currentRequest = new RequestHelper
        {
            Uri = Globals.apiBasePath + "/baggage/sell",
            Params = new Dictionary<string, string> {
                { "baggage_item_id", baggageItemId.ToString() },
                { "quantity", quantity.ToString() }
            },
            EnableDebug = true
        };
        RestClient.Post(currentRequest)
            .Then(res => {
                Debug.Log(res.Text);
                SellItemResponse sellItemResponse = SellItemResponse.CreateFromJSON(res.Text);
                if (sellItemResponse.success)
                {
                    DecrementQuantity(quantity);
                    // Unlike DropItem, baggage_taken here uses the quantity from the server reply,
                    // while the inventory is reduced by the requested amount; gold rises by the
                    // reply's gold value.
                    HeroStats.Instance.incrementNumericStat("baggage_taken", -1 * sellItemResponse.quantity);
                    HeroStats.Instance.incrementNumericStat("gold", sellItemResponse.gold);
                }
                else
                {
                    Debug.Log("Not Dropped. Error: " + sellItemResponse.error_message);
                }
                RestClient.ClearDefaultParams();
            })
            .Catch(err => {
                Debug.Log(err.Message);
            });
    }
}
