/*
 * Displays one equipped item and lets the player drag it back to the inventory to unequip it.
 * EquipmentCtrl fills it with Initialize and empties it with ResetSlot, which hides the image by
 * setting its alpha to zero. Every pointer handler returns at once while the slot is empty. Press
 * saves the position and turns raycasts off, drag follows the mouse, and release snaps the image
 * back. A release over the inventory wrapper also posts an unequip request, and the reply to that
 * request turns raycasts back on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Proyecto26;


public class EquipmentItem : MonoBehaviour,
                    IPointerClickHandler,
                    IPointerDownHandler,
                    IPointerUpHandler,
                    IDragHandler
{
    private Vector2 _initialPosition;
    private Image _image;
    private CanvasGroup _canvasGroup;
    private ItemSO _itemSO;
    private const string INVENTORY_ITEMS_WRAPPER = "InventoryItemsWrapper";
    /// <summary>
    /// This is null while the slot is empty. The unequip request sends it as baggage_item_id.
    /// </summary>
    public int? baggageItemId { get; private set; }

    private void Awake()
    {
        _image = GetComponent<Image>();
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public void Initialize(ItemSO itemSO, int baggageItemId)
    {
        _itemSO = itemSO;
        _image.sprite = itemSO.image;
        _image.color = new Color(1f, 1f, 1f, 1f);
        this.baggageItemId = baggageItemId;
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (_itemSO == null)
            return;
        Debug.Log("this is " + _itemSO.name);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (_itemSO == null)
            return;
        _initialPosition = transform.position;
        // With raycasts off, the pointer ray hits whatever lies under the dragged image, and
        // OnPointerUp reads that hit.
        blockRaycasts(false);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_itemSO == null)
            return;
        // Reads the mouse from the Input System directly rather than from eventData.
        transform.position = Mouse.current.position.ReadValue();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_itemSO == null)
            return;
        // Dropping onto an object tagged "InventoryItemsWrapper" asks the server to unequip.
        // Raycasts stay off until the server answers, so the slot cannot be dragged again while the
        // request is pending.
        if (eventData.pointerCurrentRaycast.gameObject?.tag == INVENTORY_ITEMS_WRAPPER)
        {
            Debug.Log("dragEndedCallback.......");
            Debug.Log(this);
            unDressItemAPIRequest();
        }
        else
        {
            blockRaycasts(true);
        }
        // The image always returns to its saved spot. After a successful unequip, ResetSlot also
        // blanks it.
        transform.position = _initialPosition;
    }

    public void ResetSlot()
    {
        this._itemSO = null;
        this.baggageItemId = null;
        this._image.sprite = null;
        _image.color = new Color(1f, 1f, 1f, 0f);
    }

    private void blockRaycasts(bool yes)
    {
        _image.raycastTarget = yes;
        _canvasGroup.blocksRaycasts = yes;
    }
    
    private void unDressItemAPIRequest()
    {
        // Uses the same endpoint as equipping, but with state "0".
        var request = new RequestHelper
        {
            Uri = Globals.apiBasePath + "/baggage/equipHero",
            Params = new System.Collections.Generic.Dictionary<string, string> {
                { "baggage_item_id", baggageItemId.ToString() },
                { "state", "0" }
                        },
            EnableDebug = true
        };
        RestClient.Post(request).Then(res =>
        {
            Debug.Log(res.Text);
            SimpleAPIResponse apiResponse = SimpleAPIResponse.CreateFromJSON(res.Text);
            if(apiResponse.success)
            {
                Debug.Log("UnDressed Successfully!");
                ResetSlot();
                blockRaycasts(true);
                HeroInventory.Instance.ReLoadHeroInventory();
            }
            else
            {
                Debug.Log("Not UnDressed. Error: " + apiResponse.error_message);
                blockRaycasts(true);
            }
            RestClient.ClearDefaultParams();
        })
        .Catch(err =>
        {
            Debug.Log(err.Message);
            // A failed request also restores raycasts, so the slot can be dragged again.
            blockRaycasts(true);
        });
    }
}
