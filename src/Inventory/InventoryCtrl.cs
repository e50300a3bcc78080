/*
 * Builds the inventory grid from the hero's items. Start takes the WorldProps and HeroInventory
 * singletons, wires the close button and the filter buttons, then fills itemsWrapper with one
 * ItemSlot per hero item. Inventory-update events and filter clicks both go through
 * RePopulateInventory, which reloads the item dictionary, destroys every slot and rebuilds them
 * under the current selectedType. Hero data events refresh the count label, and ItemSlot popup
 * events show a single EqPopup at the mouse position, replacing any popup already open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;
using TMPro;
using System;

namespace Inventory
{
    public class InventoryCtrl : MonoBehaviour
    {
        [SerializeField] ItemSlot itemSlotPrefab;
        [SerializeField] private EqPopup _eqPopupPrefab;
        [SerializeField] GameObject itemsWrapper;

        [SerializeField] private EquipmentCtrl _equipmentCtrl;
        [SerializeField] private UIMenu _UIMenu;
        [SerializeField] private TextMeshProUGUI _inventoryCount;
        
        /// <summary>
        /// Runtime type the grid is limited to; null means the "All" filter and shows every item.
        /// </summary>
        private Type selectedType = null;
        /// <summary>
        /// The button currently highlighted, kept so it can be unhighlighted when another filter is
        /// clicked.
        /// </summary>
        private InventoryFilterButton selectedButton = null;
        
        private ItemSO[] items;
        private Dictionary<int, HeroItem> heroItems;
        private WorldProps worldProps;
        private HeroInventory heroInventory;
        private EqPopup _eqPopup;
        [SerializeField] Canvas canvas;

        [SerializeField] Transform filtersWrapper;

        // Start is called before the first frame update
        void Start()
        {
            worldProps = WorldProps.Instance;
            heroInventory = HeroInventory.Instance;

            items = worldProps.getAllItems();
            heroItems = heroInventory.getHeroItems();

            Button closeButton = this.transform.Find("Top Bar/CloseButton").gameObject.GetComponent<Button>();
            closeButton.onClick.AddListener(eqButtonClicked);

            // Inicializar los botones de filtro
            initializeFilterButtons();

            PopulateInventory();
        }

        private void initializeFilterButtons()
        {
            // Keys must equal the child GameObject names under filtersWrapper; a child with any
            // other name gets no InventoryFilterButton and does nothing. "All" maps to null, which
            // PopulateInventorySlot reads as no filtering.
            Dictionary<string, Type> filterMap = new Dictionary<string, Type>
            {
                { "All", null },  // El filtro "All" no tiene tipo específico
                { "Weapon", typeof(WeaponSO) },
                { "Armour", typeof(ArmourSO) },
                { "Consumable", typeof(ConsumableSO) },
                { "Tools", typeof(ToolSO) },
                { "Ores", typeof(RegularOreSO) },
                { "Precious", typeof(PreciousOreSO) },
                { "Produce", typeof(ProduceSO) }
            };

            // Recorrer todos los botones de filtro y asignarles el tipo correspondiente
            foreach (Transform filterButton in filtersWrapper)
            {
                if (filterMap.TryGetValue(filterButton.name, out Type filterType))
                {
                    // AddComponent runs the new component's Awake at once, so its Button reference
                    // is already set when Initialize adds the click listener.
                    var filterButtonScript = filterButton.gameObject.AddComponent<InventoryFilterButton>();
                    filterButtonScript.Initialize(filterType, OnFilterButtonClick);
                }
            }
        }

        // Este es el método que se llamará cuando se haga clic en un botón de filtro
        private void OnFilterButtonClick(Type filterType, InventoryFilterButton button)
        {
            // Aquí es donde actualizamos la lógica para mostrar los ítems filtrados
            selectedType = filterType;
            Debug.Log("Selected filter type: " + (selectedType?.Name ?? "All"));
            
            // Null on the first click, when no button has been highlighted yet.
            if (selectedButton != null)
                selectedButton.SetSelected(false);

            // Seleccionar el nuevo botón
            selectedButton = button;
            selectedButton.SetSelected(true);

            // The filter is applied only while slots are created, so the grid must be rebuilt for
            // the new type to take effect.
            RePopulateInventory();
        }


        void eqButtonClicked(){
            Debug.Log("eqButtonClicked");
            _UIMenu.InventoryButtonClicked();
        }

        void OnEnable()
        {
            // Each subscription is undone in OnDisable, so a disabled inventory leaves no handlers
            // on these static events.
            HeroInventory.OnInventoryUpdated += RePopulateInventory;
            HeroStats.OnHeroDataUpdated += updateInventoryCount;
            ItemSlot.OnEqPopupOpened += eqPopupOpen;
        }

        void OnDisable()
        {
            HeroInventory.OnInventoryUpdated -= RePopulateInventory;
            HeroStats.OnHeroDataUpdated -= updateInventoryCount;
            ItemSlot.OnEqPopupOpened -= eqPopupOpen;
        }

        public void RePopulateInventory()
        {
            // Fetches the dictionary again before rebuilding, so the rebuild uses whatever
            // getHeroItems returns now.
            heroItems = heroInventory.getHeroItems();

            // Destroy takes effect at the end of the frame, so the old slots are still children of
            // itemsWrapper while the new ones are added.
            ClearInventory();
            PopulateInventory();
        }

        public void PopulateInventory()
        {
            foreach (KeyValuePair<int, HeroItem> heroItem in heroItems)
            {
                PopulateInventorySlot(heroItem);
            }
        }

        void eqPopupOpen(ItemSlot itemSlot)
        {
            // Only one popup exists at a time; a new request first removes the current one.
            if(_eqPopup) Destroy(_eqPopup.gameObject);

            // A null slot acts as a close request: the popup is gone and nothing new is created.
            if (itemSlot == null)
            {   
                if(_eqPopup != null) Destroy(_eqPopup.gameObject);
                return;
            }

            Debug.Log("opening eq popup from InvCtrl for item: " + itemSlot.item.name);
            Vector3 mousePosScreen = Mouse.current.position.ReadValue();

            // Convierte la posición de la pantalla en coordenadas locales del canvas
            Vector2 localPoint;
            // The screen point is turned into canvas-local coordinates using the canvas camera,
            // and TransformPoint then turns it back into a world position for Instantiate, so the
            // popup appears under the pointer.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, mousePosScreen, canvas.worldCamera, out localPoint);

            
            Vector3 popupPos = canvas.transform.TransformPoint(localPoint);
            // Parenting the popup to the inventory means it is destroyed along with it.
            _eqPopup = Instantiate(_eqPopupPrefab, popupPos, Quaternion.identity, this.transform);
            _eqPopup.SetItemSlot(itemSlot);
        }

        void updateInventoryCount()
        {
            _inventoryCount.text = HeroStats.Instance.printInventoryCount();
        }

        void ClearInventory()
        {
            foreach (Transform child in itemsWrapper.transform)
            {
                Destroy(child.gameObject);
            }
        }

        public void PopulateInventorySlot(KeyValuePair<int, HeroItem> heroItem)
        {
            // Looked up by guid through a linear scan of all item assets; a hero item whose id
            // matches no asset gets no slot.
            ItemSO item = worldProps.getItemById(heroItem.Value.item_id);

            if(item == null) return;

            // Compares exact runtime types, so an item whose class derives from the selected type
            // is hidden as well.
            if(selectedType != null && item.GetType() != selectedType) return;
            

            ItemSlot itemSlotObj = Instantiate(itemSlotPrefab, itemsWrapper.transform);
            _equipmentCtrl.BindDragEndHandler(itemSlotObj, item);
            // The dictionary key is handed to the slot together with the quantity and the item
            // asset.
            itemSlotObj.Initialize(heroItem.Key, heroItem.Value.quantity, item);
        }
    }
}
