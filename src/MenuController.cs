/*
 * Wires the in-game menu buttons to UIMenu panel toggles, to the scene loader and to application
 * exit. Admin status is read once in Awake from the hero id. It decides both whether the admin
 * button stays visible and whether that button gets a listener.
 */
using UnityEngine;
using UnityEngine.UI;
using Cinemachine;
using UnityEngine.InputSystem;

public class MenuController : MonoBehaviour
{
    [SerializeField]
    private UIMenu _UIMenu;
    [SerializeField]
    private SceneLoader _sceneLoader;
    [SerializeField]
    private Button _optionsButton;
    [SerializeField]
    private Button _creditsButton;
    [SerializeField]
    private Button _keyboardShortcutsButton;
    [SerializeField]
    private Button _quitToMenuButton;
    [SerializeField]
    private Button _exitGameButton;
    [SerializeField]
    private Button _adminPanelButton;

    /// <summary>
    /// Unity runs Awake before OnEnable, so this flag is already set when OnEnable and OnDisable
    /// decide on the admin listener, and both see the same value.
    /// </summary>
    bool _admin = false;

    private void Awake() {
        // Only the hero whose id is 1 counts as admin.
        if (HeroStats.Instance.GetID() == 1) {
            _admin = true;
        }
    }

    void Start()
    {
        // Add UI elemvents only for admin
        if (_admin == false) {
            // Hiding is all that is needed for non-admins, because OnEnable attaches no listener
            // for them.
            _adminPanelButton.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        _optionsButton.onClick.AddListener(optionsButtonClicked);
        _creditsButton.onClick.AddListener(creditsButtonClicked);
        _keyboardShortcutsButton.onClick.AddListener(keyboardShortcutsButtonClicked);
        _quitToMenuButton.onClick.AddListener(quitToMenuButtonClicked);
        _exitGameButton.onClick.AddListener(exitGameButtonClicked);

        if (_admin == true) {
            _adminPanelButton.onClick.AddListener(adminPanelButtonClicked);
        }
    }

    private void OnDisable()
    {
        _optionsButton.onClick.RemoveListener(optionsButtonClicked);
        _creditsButton.onClick.RemoveListener(creditsButtonClicked);
        _keyboardShortcutsButton.onClick.RemoveListener(keyboardShortcutsButtonClicked);
        _quitToMenuButton.onClick.RemoveListener(quitToMenuButtonClicked);
        _exitGameButton.onClick.RemoveListener(exitGameButtonClicked);

        if (_admin == true) {
            _adminPanelButton.onClick.RemoveListener(adminPanelButtonClicked);
        }
    }


    void optionsButtonClicked()
    {
        // UIMenu hides the menu and shortcuts panels as it opens options.
        _UIMenu.ToggleOptionsPanel();
    }

    void creditsButtonClicked()
    {
        Debug.Log("creditsButtonClicked");
    }

    void keyboardShortcutsButtonClicked()
    {
        // Opening shortcuts this way hides the menu and options panels.
        _UIMenu.ToggleShortcutsPanel();
    }

    void quitToMenuButtonClicked()
    {
        _sceneLoader.LoadWelcomeScreen();
    }

    void exitGameButtonClicked()
    {
        // Application.Quit is ignored when running inside the Unity editor.
        Application.Quit();
    }

    void adminPanelButtonClicked()
    {
        _UIMenu.ToggleAdminPanel();
    }

}
