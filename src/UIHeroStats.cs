/*
 * Redraws the hero stats text and shows level-up popups in response to HeroStats events. The
 * add-points button is shown only while unspent skill points remain. Clicking it toggles the hero
 * panel through UIMenu, so it closes that panel if it is already open.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIHeroStats : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private PopupManager _popupManager;
    [SerializeField] private Button _addAttributePointsButton;
    [SerializeField] private UIMenu _UIMenu;

    private HeroStats _heroStats;

    private void Awake()
    {
        _heroStats = HeroStats.Instance;
    }

    void Start()
    {
        _addAttributePointsButton.onClick.AddListener(addAttributePointsButtonClicked);
    }

    private void OnEnable()
    {
        // The static events are unsubscribed in OnDisable, so a disabled or destroyed component
        // gets no further callbacks.
        HeroStats.OnHeroDataUpdated += heroStatsUpdate;
        HeroStats.OnHeroLevelUp += heroLevelUp;
    }

    private void OnDisable()
    {
        HeroStats.OnHeroDataUpdated -= heroStatsUpdate;
        HeroStats.OnHeroLevelUp -= heroLevelUp;
    }

    private void addAttributePointsButtonClicked()
    {
        _UIMenu.heroButtonClicked();
    }

    private void heroStatsUpdate()
    {
        _text.text = _heroStats.printStats();
        // Zero or fewer skill points hide the button.
        if (_heroStats.GetSkillPoints() > 0)
        {
            _addAttributePointsButton.gameObject.SetActive(true);
        }
        else
        {
            _addAttributePointsButton.gameObject.SetActive(false);
        }
    }

    private void heroLevelUp(int level)
    {
        // The level is turned into text, so level 5 shows "5" after the message.
        _popupManager.AddLevelUpPopup("Gained new Hero level: ", "" + level);
    }

}
