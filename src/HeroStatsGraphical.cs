/*
 * Fills the HUD with the hero's name, level, experience, health and stamina, redrawing whenever
 * HeroStats raises OnHeroDataUpdated. The singleton is cached in Awake, and the handler is
 * attached only while the component is enabled. Start asks HeroStats to raise the event once, so
 * the HUD is filled without waiting for the next change.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HeroStatsGraphical : MonoBehaviour
{
    private HeroStats _heroStats;

    [SerializeField] TextMeshProUGUI _heroTitle;

    [SerializeField] Image _exp;

    [SerializeField] TextMeshProUGUI _expText;

    [SerializeField] Image _health;

    [SerializeField] TextMeshProUGUI _healthText;

    [SerializeField] Image _stamina;

    [SerializeField] TextMeshProUGUI _staminaText;

    [SerializeField] TextMeshProUGUI _levelText;

    private void Awake()
    {
        _heroStats = HeroStats.Instance;
    }

    void Start()
    {
        // OnEnable runs before Start, so the handler is already subscribed when this update is
        // triggered.
        _heroStats.TriggerHeroStatsUpdate();
    }

    void OnEnable()
    {
        HeroStats.OnHeroDataUpdated += heroStatsUpdate;
    }

    void OnDisable()
    {
        HeroStats.OnHeroDataUpdated -= heroStatsUpdate;
    }

    void heroStatsUpdate()
    {
        var heroStats = _heroStats.GetData();
        _heroTitle.text = heroStats.name;
        _expText.text = heroStats.experience.ToString() + " / " + heroStats.xp_for_next_level.ToString();
        _healthText.text = heroStats.health.ToString() + " / " + heroStats.health_max.ToString();
        _staminaText.text = heroStats.stamina.ToString() + " / " + heroStats.stamina_max.ToString();
        _levelText.text = "Level " + heroStats.level.ToString();

        // The bar shows progress within the current level, not total experience: with the level
        // starting at 100 XP, the next at 200 and 150 XP earned, the fill is 50 / 100 = 0.5.
        _exp.fillAmount = (float)(heroStats.experience - heroStats.xp_for_current_level) / (float)(heroStats.xp_for_next_level - heroStats.xp_for_current_level);
        _health.fillAmount = (float)heroStats.health / (float)heroStats.health_max;
        _stamina.fillAmount = (float)heroStats.stamina / (float)heroStats.stamina_max;
    }
}
