/*
 * Drives the full hero panel: four tabs, stats text and six buttons that spend a skill point on an
 * attribute. Button and event listeners are attached in OnEnable and removed in OnDisable.
 * Clicking an attribute button posts the attribute name to the server. On success, the returned
 * value and one fewer skill point are written into the shared HeroStats. heroStatsUpdate redraws
 * the panel from HeroStats whenever OnHeroDataUpdated fires.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Proyecto26;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class UIHeroFullStats : MonoBehaviour
{
    [SerializeField] private UIMenu _UIMenu;

    [SerializeField] private Button _tabButtonHero;
    [SerializeField] private Transform _tabHero;
    [SerializeField] private Button _tabButtonOccupations;
    [SerializeField] private Transform _tabOccupations;
    [SerializeField] private Button _tabButtonSkills;
    [SerializeField] private Transform _tabSkills;
    [SerializeField] private Button _tabButtonElixirs;
    [SerializeField] private Transform _tabElixirs;

    [SerializeField] private TextMeshProUGUI _heroNameText;
    [SerializeField] private TextMeshProUGUI _goldText;
    [SerializeField] private TextMeshProUGUI _raceText;
    [SerializeField] private TextMeshProUGUI _healthText;
    [SerializeField] private TextMeshProUGUI _staminaText;
    [SerializeField] private TextMeshProUGUI _manaText;
    [SerializeField] private TextMeshProUGUI _expText;
    [SerializeField] private TextMeshProUGUI _skillPoints;
    [SerializeField] private TextMeshProUGUI _wisdomPoints;

    [SerializeField] private TextMeshProUGUI _strengthValue;
    [SerializeField] private Button _addStrength;

    [SerializeField] private TextMeshProUGUI _dexterityValue;
    [SerializeField] private Button _addDexterity;

    [SerializeField] private TextMeshProUGUI _intelligenceValue;
    [SerializeField] private Button _addIntelligence;

    [SerializeField] private TextMeshProUGUI _vitalityValue;
    [SerializeField] private Button _addVitality;

    [SerializeField] private TextMeshProUGUI _quicknessValue;
    [SerializeField] private Button _addQuickness;

    [SerializeField] private TextMeshProUGUI _enduranceValue;
    [SerializeField] private Button _addEndurance;

    private HeroStats _heroStats;

    /// <summary>
    /// Holds the most recent request; each attribute click replaces it.
    /// </summary>
    private RequestHelper currentRequest;

    private void Awake()
    {
        _heroStats = HeroStats.Instance;
    }

    void Start()
    {
        // Looks up the close button by child path, so the hierarchy must contain "Top
        // Bar/CloseButton" under this object.
        Transform closeButtonTransform = transform.Find("Top Bar/CloseButton");
        Button closeButton = closeButtonTransform.gameObject.GetComponent<Button>();
        // Closing is routed through the menu's heroButtonClicked rather than handled here.
        closeButton.onClick.AddListener(() => heroButtonClicked());

        showTab(_tabHero);
    }

    private void heroButtonClicked()
    {
        Debug.Log("heroButtonClicked");
        _UIMenu.heroButtonClicked();
    }

    void OnEnable()
    {
        HeroStats.OnHeroDataUpdated += heroStatsUpdate;

        // Adding listeners on enable and removing them on disable keeps repeated enable cycles
        // from stacking duplicate handlers. Each string must match both the server's attribute
        // name and a HeroFullData property name used by reflection below.
        _addStrength.onClick.AddListener(() => { addAttributePoint("strength"); });
        _addDexterity.onClick.AddListener(() => { addAttributePoint("dexterity"); });
        _addIntelligence.onClick.AddListener(() => { addAttributePoint("intelligence"); });
        _addVitality.onClick.AddListener(() => { addAttributePoint("vitality"); });
        _addQuickness.onClick.AddListener(() => { addAttributePoint("quickness"); });
        _addEndurance.onClick.AddListener(() => { addAttributePoint("endurance"); });  

        _tabButtonHero.onClick.AddListener(() => { showTab(_tabHero); });
        _tabButtonOccupations.onClick.AddListener(() => { showTab(_tabOccupations); });
        _tabButtonSkills.onClick.AddListener(() => { showTab(_tabSkills); });
        _tabButtonElixirs.onClick.AddListener(() => { showTab(_tabElixirs); });
    }

    void OnDisable()
    {
        HeroStats.OnHeroDataUpdated -= heroStatsUpdate;

        // RemoveAllListeners also drops listeners added to these buttons by the Inspector or other
        // code, not just the ones added in OnEnable.
        _addStrength.onClick.RemoveAllListeners();
        _addDexterity.onClick.RemoveAllListeners();
        _addIntelligence.onClick.RemoveAllListeners();
        _addVitality.onClick.RemoveAllListeners();
        _addQuickness.onClick.RemoveAllListeners();
        _addEndurance.onClick.RemoveAllListeners();

        _tabButtonHero.onClick.RemoveAllListeners();
        _tabButtonOccupations.onClick.RemoveAllListeners();
        _tabButtonSkills.onClick.RemoveAllListeners();
        _tabButtonElixirs.onClick.RemoveAllListeners();
    }

    private void addAttributePoint(string attribute)
    {
        // The attribute travels as a request parameter; EnableDebug makes RestClient log the
        // request.
        currentRequest = new RequestHelper
        {
            Uri = (Globals.apiBasePath + "/hero/allocateAttributePoint"),
            Params = new Dictionary<string, string>
            {
                { "attribute", attribute }
            },
            EnableDebug = true
        };

        // The POST is asynchronous, so the panel changes only when the Then callback runs later.
        RestClient.Post(currentRequest)
        .Then(res =>
        {
            Debug.Log(res.Text);

            var handleAddAttributePointResponse = JsonConvert.DeserializeObject<AddAttributePointResponse>(res.Text);
            // A response with success false leaves HeroStats untouched and only logs the server's
            // message.
            if (handleAddAttributePointResponse.success == true)
            {
                HeroFullData heroData = handleAddAttributePointResponse.heroData;
                // Reads the property whose name equals the attribute string, case included; for
                // example, "strength" reads heroData.strength, and the cast requires that property
                // to hold an int.
                int attributeValue = (int)heroData.GetType().GetProperty(attribute).GetValue(heroData, null);
                _heroStats.updateNumericStat(attribute, attributeValue);
                // Skill points are decremented locally by one instead of being taken from the
                // response.
                _heroStats.incrementNumericStat("skill_points", -1);
                Debug.Log("Updating: " + attribute + " to: " + attributeValue);
            } else
            {
                Debug.Log("Could not add attribute point. Error: " + handleAddAttributePointResponse.message);
            }

            RestClient.ClearDefaultParams();
        })
        .Catch(err =>
        {
            // Transport or HTTP errors are only logged; the panel and HeroStats stay as they were.
            Debug.Log(err.Message);
        });
    }

    void showTab(Transform tabToShow)
    {
        // Hiding all four tabs first leaves exactly one visible after the next line.
        hideAllTabs();
        tabToShow.gameObject.SetActive(true);
    }

    void hideAllTabs()
    {
        _tabHero.gameObject.SetActive(false);
        _tabOccupations.gameObject.SetActive(false);
        _tabSkills.gameObject.SetActive(false);
        _tabElixirs.gameObject.SetActive(false);
    }

    void heroStatsUpdate()
    {
        var fullHeroStats = _heroStats.GetData();
        _skillPoints.text = "Skill points available: " + _heroStats.GetSkillPoints().ToString();
        _wisdomPoints.text = "Wisdom points available: " + _heroStats.GetWisdomPoints().ToString();

        _heroNameText.text = fullHeroStats.name;
        _raceText.text = fullHeroStats.race_name;
        _expText.text = fullHeroStats.experience.ToString() + " / " + fullHeroStats.xp_for_next_level.ToString();
        _healthText.text = fullHeroStats.health.ToString() + " / " + fullHeroStats.health_max.ToString();
        _staminaText.text = fullHeroStats.stamina.ToString() + " / " + fullHeroStats.stamina_max.ToString();
        _manaText.text = fullHeroStats.mana.ToString() + " / " + fullHeroStats.mana_max.ToString();
        _goldText.text = fullHeroStats.gold.ToString();

        _strengthValue.text = fullHeroStats.strength.ToString();
        _dexterityValue.text = fullHeroStats.dexterity.ToString();
        _intelligenceValue.text = fullHeroStats.intelligence.ToString();
        _enduranceValue.text = fullHeroStats.endurance.ToString();
        _quicknessValue.text = fullHeroStats.quickness.ToString();
        _vitalityValue.text = fullHeroStats.vitality.ToString();

        // All six add buttons are shown when at least one skill point remains and hidden together
        // at zero, so no attribute can be raised without a point.
        if (fullHeroStats.skill_points > 0)
        {
            _addStrength.gameObject.SetActive(true);
            _addDexterity.gameObject.SetActive(true);
            _addIntelligence.gameObject.SetActive(true);
            _addEndurance.gameObject.SetActive(true);
            _addQuickness.gameObject.SetActive(true);
            _addVitality.gameObject.SetActive(true);
        } else
        {
            _addStrength.gameObject.SetActive(false);
            _addDexterity.gameObject.SetActive(false);
            _addIntelligence.gameObject.SetActive(false);
            _addEndurance.gameObject.SetActive(false);
            _addQuickness.gameObject.SetActive(false);
            _addVitality.gameObject.SetActive(false);
        }
    }
}
