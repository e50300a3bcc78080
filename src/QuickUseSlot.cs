/*
 * Displays one consumable on the quick-use belt and uses it through HeroInventory on left-click;
 * right-click only logs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class QuickUseSlot : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Baggage stack key, passed to HeroInventory.UseItem together with the item.
    /// </summary>
    public int baggageItemId { get; private set; }

    public ItemSO item;

    public TextMeshProUGUI slotQuantity;
    public Image image;
    
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            Debug.Log("Right-clicked Eq Item!");
        }
        else
        {
            Debug.Log("Left-clicked Eq Item!");
            HeroInventory.Instance.UseItem(this.item, this.baggageItemId);
        }
    }

    public void loadItemData(ItemSO item)
    {
        this.item = item;
        image.sprite = item.image;
    }

    public void setQuantity(int quantity)
    {
        // The quantity is only displayed; the slot keeps no count of its own and is refreshed when
        // the belt rebuilds it.
        slotQuantity.text = quantity.ToString();
    }

    public void setBaggageItemId(int baggageItemId)
    {
        this.baggageItemId = baggageItemId;
    }
}
