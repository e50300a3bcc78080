/*
 * Shows an action popup for one inventory slot and routes its buttons to that slot. SetItemSlot
 * stores the slot and writes the item's name. It shows Use only for ConsumableSO items, Equip only
 * for WeaponSO or ArmourSO items, and Sell only while HeroStats reports the hero is in a shop. Use
 * and Equip call the stored slot directly. Drop and Sell open a quantity modal through the
 * PopupManager found in Start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EqPopup : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _itemName;
    [SerializeField] private Button _closeButton;
    [SerializeField] private Button _useButton;
    [SerializeField] private Button _equipButton;
    [SerializeField] private Button _dropButton;
    [SerializeField] private Button _sellButton;
    private ItemSlot _itemSlot;
    private PopupManager _popupManager;
    void Start()
    {
        _closeButton.onClick.AddListener(OnCloseButtonClick);
        _useButton.onClick.AddListener(OnUseButtonClick);
        _equipButton.onClick.AddListener(OnEquipButtonClick);
        _dropButton.onClick.AddListener(OnDropButtonClick);
        _sellButton.onClick.AddListener(OnSellButtonClick);
        // The PopupManager comes from the object tagged "UI". Drop and Sell depend on it, so Start
        // must have run before those buttons are clicked.
        _popupManager = GameObject.FindGameObjectWithTag("UI").GetComponent<PopupManager>();
    }

    public void SetItemSlot(ItemSlot itemSlot)
    {
        _itemSlot = itemSlot;
        _itemName.text = itemSlot.item.name;
        // These are exact type comparisons, so a subclass of ConsumableSO, WeaponSO or ArmourSO
        // falls to the last branch, with both buttons hidden.
        if(itemSlot.item.GetType() == typeof(ConsumableSO))
        {
            this._useButton.gameObject.SetActive(true);
            this._equipButton.gameObject.SetActive(false);
        }
        else if(itemSlot.item.GetType() == typeof(WeaponSO) || itemSlot.item.GetType() == typeof(ArmourSO))
        {
            this._useButton.gameObject.SetActive(false);
            this._equipButton.gameObject.SetActive(true);
        }
        else
        {
            this._useButton.gameObject.SetActive(false);
            this._equipButton.gameObject.SetActive(false);
        }
        // Shop state is read only once here, so the Sell button keeps its state if the hero enters
        // or leaves a shop while the popup is open.
        if(HeroStats.Instance.GetHeroIsInShop())
        {
            this._sellButton.gameObject.SetActive(true);
        }
        else
        {
            this._sellButton.gameObject.SetActive(false);
        }
    }

    private void OnCloseButtonClick()
    {
        Destroy(gameObject);
    }

    private void OnUseButtonClick()
    {
        _itemSlot.UseItem();
    }
    
    private void OnEquipButtonClick()
    {
        _itemSlot.EquipItem();
    }

    private void OnDropButtonClick()
    {
        // DropItem is passed as a method group bound to this slot, and the quantity is the slot's
        // count at click time.
        this._popupManager.AddQuantityModal(_itemSlot.DropItem, "Drop items", "How many do you want to throw away?" , _itemSlot.GetQuantity());        
    }

    private void OnSellButtonClick()
    {        
        this._popupManager.AddQuantityModal(_itemSlot.SellItem, "Sell items", "How many do you want to sell?" , _itemSlot.GetQuantity());
    }
}
