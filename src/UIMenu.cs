/*
 * Opens and closes the in-game panels by switching their CanvasGroups between visible and hidden,
 * and plays a click sound on most toggles. Each group's interactable flag serves as its open
 * state. Mouse buttons and the keys H, I, M, O, F1, A and Escape call the same toggles, and some
 * toggles close related panels as they open. Input actions are created and subscribed in Awake,
 * enabled only while this component is enabled, and unsubscribed and disposed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class UIMenu : MonoBehaviour
{   
    [SerializeField]
    private Button _menuButton;
    [SerializeField]
    private GameObject _MenuUIPanel;
    [SerializeField]
    private GameObject _OptionsUIPanel;
    [SerializeField]
    private GameObject _ShortcutsUIPanel;

    [SerializeField]
    private Button _heroButton;
    [SerializeField]
    private GameObject _HeroUIPanel;

    [SerializeField]
    private Button _inventoryButton;
    [SerializeField]
    private GameObject _InventoryUIPanel;

    [SerializeField]
    private GameObject _adminUIPanel;

    [SerializeField]
    private ActionMenu _actionMenu;

    private AudioSource _clickSound;
    private CanvasGroup _menuPanelCanvasGroup;
    private CanvasGroup _optionsPanelCanvasGroup;
    private CanvasGroup _shortcutsPanelCanvasGroup;
    private CanvasGroup _heroPanelCanvasGroup;
    private CanvasGroup _inventoryPanelCanvasGroup;
    private CanvasGroup _adminPanelCanvasGroup;
    private CanvasGroup _actionMenuCanvasGroup;

    private bool _menuPanelOpened = false;
    private bool _heroPanelOpened = false;
    private bool _inventoryPanelOpened = false;
    private InputAction toggleHeroPanelAction;
    private InputAction toggleInventoryPanelAction;
    private InputAction toggleMenuPanelAction;
    private InputAction toggleAdminPanelAction;
    private InputAction HandleOKeyPressAction;
    private InputAction HandleF1KeyPressAction;
    private InputAction closeAllWindowsAction;

    /// <summary>
    /// Decided once in Awake from hero id 1; for everyone else the admin toggle and its key do
    /// nothing.
    /// </summary>
    bool _admin = false;

    public void Awake() {
        if (HeroStats.Instance.GetID() == 1) {
            _admin = true;
        }
        
        // Each panel, and the action menu, must carry a CanvasGroup, because hiding and showing
        // work only through it.
        _menuPanelCanvasGroup = _MenuUIPanel.GetComponent<CanvasGroup>();
        _optionsPanelCanvasGroup = _OptionsUIPanel.GetComponent<CanvasGroup>();
        _shortcutsPanelCanvasGroup = _ShortcutsUIPanel.GetComponent<CanvasGroup>();
        _heroPanelCanvasGroup = _HeroUIPanel.GetComponent<CanvasGroup>();
        _inventoryPanelCanvasGroup = _InventoryUIPanel.GetComponent<CanvasGroup>();
        _adminPanelCanvasGroup = _adminUIPanel.GetComponent<CanvasGroup>();
        _actionMenuCanvasGroup = _actionMenu.GetComponent<CanvasGroup>();
        // The click sound plays from an AudioSource on this same GameObject.
        _clickSound = GetComponent<AudioSource>();

        toggleHeroPanelAction = new InputAction("ToggleHeroPanel", InputActionType.Button, "<Keyboard>/h");
        toggleInventoryPanelAction = new InputAction("ToggleInventoryPanel", InputActionType.Button, "<Keyboard>/i");
        toggleMenuPanelAction = new InputAction("ToggleMenuPanel", InputActionType.Button, "<Keyboard>/m");
        toggleAdminPanelAction = new InputAction("HandleAKeyPress", InputActionType.Button, "<Keyboard>/a");
        HandleOKeyPressAction = new InputAction("HandleOKeyPress", InputActionType.Button, "<Keyboard>/o");
        HandleF1KeyPressAction = new InputAction("HandleF1KeyPress", InputActionType.Button, "<Keyboard>/f1");
        closeAllWindowsAction = new InputAction("CloseAllWindows", InputActionType.Button, "<Keyboard>/escape");

        toggleHeroPanelAction.performed += ToggleHeroPanel;
        toggleInventoryPanelAction.performed += ToggleInventoryPanel;
        toggleMenuPanelAction.performed += ToggleMenuPanel;
        toggleAdminPanelAction.performed += HandleAKeyPress;
        HandleOKeyPressAction.performed += HandleOKeyPress;
        HandleF1KeyPressAction.performed += HandleF1KeyPress;
        closeAllWindowsAction.performed += CloseAllWindows;
    }

    void Start()
    {
        // Only the hero and inventory panels are hidden on start; the other panels keep whatever
        // CanvasGroup state the scene gives them.
        UIHelper.Hide(_heroPanelCanvasGroup);
        UIHelper.Hide(_inventoryPanelCanvasGroup);
    }

    void OnEnable()
    {
        // Listeners are added on enable and removed on disable, so re-enabling this component does
        // not stack duplicate listeners.
        _menuButton.onClick.AddListener(menuButtonClicked);
        _heroButton.onClick.AddListener(heroButtonClicked);
        _inventoryButton.onClick.AddListener(InventoryButtonClicked);

        toggleHeroPanelAction.Enable();
        toggleInventoryPanelAction.Enable();
        toggleMenuPanelAction.Enable();
        toggleAdminPanelAction.Enable();
        HandleOKeyPressAction.Enable();
        HandleF1KeyPressAction.Enable();
        closeAllWindowsAction.Enable();
    }

    void OnDisable()
    {
        _menuButton.onClick.RemoveListener(menuButtonClicked);
        _heroButton.onClick.RemoveListener(heroButtonClicked);
        _inventoryButton.onClick.RemoveListener(InventoryButtonClicked);

        toggleHeroPanelAction.Disable();
        toggleInventoryPanelAction.Disable();
        toggleMenuPanelAction.Disable();
        toggleAdminPanelAction.Disable();
        HandleOKeyPressAction.Disable();
        HandleF1KeyPressAction.Disable();
        closeAllWindowsAction.Disable();
    }

    /// <summary>
    /// Unlike the M key handler, the menu button does not hide options or shortcuts when it opens
    /// the menu.
    /// </summary>
    public void menuButtonClicked()
    {
        togglePanel(_menuPanelCanvasGroup);
    }

    /// <summary>
    /// Public so UIHeroStats can toggle the hero panel from its add-points button.
    /// </summary>
    public void heroButtonClicked()
    {
        togglePanel(_heroPanelCanvasGroup);
    }

    public void InventoryButtonClicked()
    {
        togglePanel(_inventoryPanelCanvasGroup);
    }

    private void playClickSound() {
        // Sound volume is scaled by tenths here, so a setting of 8 plays at 0.8.
        float volume = UISettings.Instance.GetSoundVolume() / 10f;
        _clickSound.volume = volume;
        _clickSound.Play();
    }

    private void togglePanel(CanvasGroup canvasGroup)
    {
        // interactable alone decides open or closed, so a panel made interactable elsewhere counts
        // as open and the next toggle hides it.
        if (canvasGroup.interactable) {
            hidePanel(canvasGroup);
        } else {
            showPanel(canvasGroup);
        }
        playClickSound();
    }

    private void hidePanel(CanvasGroup canvasGroup)
    {
        canvasGroup.interactable = false;
        // Turning off raycast blocking lets clicks pass through the invisible panel to whatever
        // lies beneath. The GameObject stays active, so scripts on the panel keep running.
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0f;
    }

    private void showPanel(CanvasGroup canvasGroup)
    {
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        canvasGroup.alpha = 1f;
    }

    private void OnDestroy()
    {
        // The actions were created in Awake and OnDisable only disables them, so this is where
        // each handler is removed and each action released.
        toggleAdminPanelAction.performed -= HandleAKeyPress;
        toggleAdminPanelAction.Dispose();
        toggleHeroPanelAction.performed -= ToggleHeroPanel;
        toggleHeroPanelAction.Dispose();
        toggleInventoryPanelAction.performed -= ToggleInventoryPanel;
        toggleInventoryPanelAction.Dispose();
        toggleMenuPanelAction.performed -= ToggleMenuPanel;
        toggleMenuPanelAction.Dispose();
        HandleOKeyPressAction.performed -= HandleOKeyPress;
        HandleOKeyPressAction.Dispose();
        HandleF1KeyPressAction.performed -= HandleF1KeyPress;
        HandleF1KeyPressAction.Dispose();
        closeAllWindowsAction.performed -= CloseAllWindows;
        closeAllWindowsAction.Dispose();
    }

    /// <summary>
    /// Key handlers ignore the callback context and reuse the button methods, so a key and its
    /// button act the same way.
    /// </summary>
    private void ToggleHeroPanel(InputAction.CallbackContext obj)
    {
        heroButtonClicked();
    }

    private void ToggleInventoryPanel(InputAction.CallbackContext obj)
    {
        InventoryButtonClicked();
    }

    private void ToggleMenuPanel(InputAction.CallbackContext obj)
    {
        // Opening the menu with M also hides options and shortcuts, so at most one of the three is
        // shown.
        if (_menuPanelCanvasGroup.interactable) {
            hidePanel(_menuPanelCanvasGroup);
        } else {
            showPanel(_menuPanelCanvasGroup);
            hidePanel(_optionsPanelCanvasGroup);
            hidePanel(_shortcutsPanelCanvasGroup);
        }
        playClickSound();
    }

    private void HandleOKeyPress(InputAction.CallbackContext obj)
    {
        ToggleOptionsPanel();
    }

    /// <summary>
    /// Public so MenuController's options button can call it. Opening options closes the menu panel
    /// and the shortcuts panel.
    /// </summary>
    public void ToggleOptionsPanel()
    {
        if (_optionsPanelCanvasGroup.interactable) {
            hidePanel(_optionsPanelCanvasGroup);
        } else {
            showPanel(_optionsPanelCanvasGroup);
            hidePanel(_menuPanelCanvasGroup);
            hidePanel(_shortcutsPanelCanvasGroup);
        }
        playClickSound();
    }

    private void HandleF1KeyPress(InputAction.CallbackContext obj)
    {
        ToggleShortcutsPanel();
    }

    /// <summary>
    /// Follows the same rule as options: opening shortcuts hides the menu and options panels.
    /// </summary>
    public void ToggleShortcutsPanel()
    {
        if (_shortcutsPanelCanvasGroup.interactable) {
            hidePanel(_shortcutsPanelCanvasGroup);
        } else {
            showPanel(_shortcutsPanelCanvasGroup);
            hidePanel(_menuPanelCanvasGroup);
            hidePanel(_optionsPanelCanvasGroup);
        }
        playClickSound();
    }

    /// <summary>
    /// Hides all seven groups without checking their state, including the admin panel and the
    /// action menu, and plays no click sound.
    /// </summary>
    private void CloseAllWindows(InputAction.CallbackContext obj)
    {
        Debug.Log("Closing all windows");
        hidePanel(_menuPanelCanvasGroup);
        hidePanel(_optionsPanelCanvasGroup);
        hidePanel(_shortcutsPanelCanvasGroup);
        hidePanel(_heroPanelCanvasGroup);
        hidePanel(_inventoryPanelCanvasGroup);
        hidePanel(_adminPanelCanvasGroup);
        hidePanel(_actionMenuCanvasGroup);
    }

    private void HandleAKeyPress(InputAction.CallbackContext obj)
    {
        ToggleAdminPanel();
    }

    public void ToggleAdminPanel()
    {
        // Non-admins get neither a toggle nor a click sound.
        if (_admin) {
            togglePanel(_adminPanelCanvasGroup);
        }
    }
}
