/*
 * Drives the mine status panel: title, tool, mining and occupation progress bars, a learn button
 * and an ore regeneration timer. Mine data comes from the World at Start when the hero is in a
 * mining location, or from spot and area mine enter events, while exit events hide the panel. Each
 * MineCtrl status update redraws every widget and shows the panel. When all ore is mined and the
 * regeneration time is still ahead, a coroutine counts down each second and redraws once the time
 * passes.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMineStatus : MonoBehaviour
{
    [SerializeField] private GameObject _mineStatusWrapper;
    [SerializeField] private TextMeshProUGUI _mineTitle;
    [SerializeField] private Image _toolImage;
    [SerializeField] private TextMeshProUGUI _toolQuantity;
    [SerializeField] private GameObject _occupationProgressBarWrapper;
    [SerializeField] private Image _occupationExp;
    [SerializeField] private TextMeshProUGUI _occupationExpText;
    [SerializeField] private GameObject _progressBarWrapper;
    [SerializeField] private Image _collected;
    [SerializeField] private TextMeshProUGUI _collectedText;
    [SerializeField] private GameObject _allCollectedWrapper;
    [SerializeField] private TextMeshProUGUI _newAvailableInText;
    [SerializeField] private Transform _regenerateOresButton;
    [SerializeField] private Transform _learnButton;
    [SerializeField] private TextMeshProUGUI _learnButtonText;
    [SerializeField] private MineCtrl _mineCtrl;
    [SerializeField] private PopupManager _popupManager;

    /// <summary>
    /// Cached in Awake, so each wrapper and button must carry a CanvasGroup.
    /// </summary>
    private CanvasGroup _allCollectedWrapperCanvasGroup;
    private CanvasGroup _occupationProgressBarWrapperCanvasGroup;
    private CanvasGroup _progressBarWrapperCanvasGroup;
    private CanvasGroup _regenerateOresButtonCanvasGroup;
    private CanvasGroup _learnButtonCanvasGroup;
    /// <summary>
    /// The last status and hero data are kept so the countdown can redraw with them when it ends.
    /// </summary>
    private MineStatus _mineStatus;
    private HeroDataMining _heroData;
    private MineSO _mineInfo;
    /// <summary>
    /// Set by initialize and used by the learn button and the experience text.
    /// </summary>
    private string _occupationName;

    private void Awake()
    {
        WorldProps.Instance.heroIsInMiningLocation();

        _allCollectedWrapperCanvasGroup = _allCollectedWrapper.GetComponent<CanvasGroup>();
        _occupationProgressBarWrapperCanvasGroup = _occupationProgressBarWrapper.GetComponent<CanvasGroup>();
        _progressBarWrapperCanvasGroup = _progressBarWrapper.GetComponent<CanvasGroup>();
        _regenerateOresButtonCanvasGroup = _regenerateOresButton.GetComponent<CanvasGroup>();
        _learnButtonCanvasGroup = _learnButton.gameObject.GetComponent<CanvasGroup>();

        Button learnButton = _learnButton.GetComponent<Button>();
        learnButton.onClick.AddListener(learnOccupation);
    }

    /// <summary>
    /// <inheritdoc cref="MonoBehaviour"/>
    /// </summary>
    void Start()
    {
        if (WorldProps.Instance.heroIsInMiningLocation())
        {
            _mineInfo = GameObject.FindWithTag("World").GetComponent<World>().GetMineInfo();
            initialize();
        }

        // The panel starts hidden and appears on the first status update.
        UIHelper.Hide(_mineStatusWrapper.GetComponent<CanvasGroup>());

        Button button = _regenerateOresButton.GetComponent<Button>();
        button.onClick.AddListener(RegenerateOresButtonClick);
    }

    private void initialize()
    {
        _mineTitle.text = _mineInfo.GetName();
        _toolImage.sprite = _mineInfo.GetTool().image;
        // Gets the tool image and occupation name from the current MineSO; called at Start and on
        // each mine enter event.
        _occupationName = _mineInfo.GetOccupation().name;

        _learnButtonText.text = "Learn: " + _occupationName;
    }

    private void RegenerateOresButtonClick()
    {
        _mineCtrl.RegenerateOres();

    }

    private void OnEnable()
    {
        // Static events are subscribed while enabled and removed on disable, so a disabled panel
        // gets no updates.
        MineCtrl.OnMineStatusUpdated += mineStatusUpdate;
        SpotMine.OnMineEnter += mineStatusInitialize;
        SpotMine.OnMineExit += mineStatusHide;

        AreaMine.OnMineEnter += mineStatusInitialize;
        AreaMine.OnMineExit += mineStatusHide;
    }

    private void OnDisable()
    {
        MineCtrl.OnMineStatusUpdated -= mineStatusUpdate;
        SpotMine.OnMineEnter -= mineStatusInitialize;
        SpotMine.OnMineExit -= mineStatusHide;

        AreaMine.OnMineEnter -= mineStatusInitialize;
        AreaMine.OnMineExit -= mineStatusHide;
    }

    private void mineStatusInitialize(MineSO locationSO)
    {
        _mineInfo = locationSO;
        initialize();
    }

    private void mineStatusHide()
    {
        UIHelper.Hide(_mineStatusWrapper.GetComponent<CanvasGroup>());
    }

    /// <summary>
    /// Refreshes all widgets from the latest status and hero data.
    /// </summary>
    private void mineStatusUpdate(MineStatus mineStatus, HeroDataMining heroData)
    {
        _mineStatus = mineStatus;
        _heroData = heroData;

        // The level stays 0 unless the hero has experience, which leads to the learn button below.
        int heroOccupationLevel = 0;

        // hero data occupation info
        if (heroData != null)
        {
            _toolQuantity.text = "x" + heroData.toolCount.ToString();
            if (heroData.occupationExp > 0)
            {
                heroOccupationLevel = heroData.occupationLevel;
                int currentLevelThreshold = heroData.occupationExpCurrentLevel;
                int nextLevelThreshold = heroData.occupationExpNextLevel;
                // Example: thresholds 100 and 250 with 160 exp give 60 / 150 = 0.4 fill and the
                // text "... exp: 160 / 250".
                int expProgress = heroData.occupationExp - currentLevelThreshold;
                int expNeededForLevelUp = nextLevelThreshold - currentLevelThreshold;

                _occupationExp.fillAmount = (float)expProgress / expNeededForLevelUp;
                _occupationExpText.text = _occupationName + " (level " + heroOccupationLevel.ToString() + "), exp: " + heroData.occupationExp.ToString() + " / " + nextLevelThreshold.ToString();
            }
        }

        // mining info
        if (mineStatus.collected >= mineStatus.total)
        {
            // The timestamp is in Unix seconds and marks when new ore becomes available.
            DateTime newOreDateTime = DateTimeOffset.FromUnixTimeSeconds(mineStatus.timestamp).UtcDateTime;
            DateTime currentUnixDateTime = DateTime.UtcNow;

            UIHelper.Show(_occupationProgressBarWrapperCanvasGroup);
            UIHelper.Hide(_progressBarWrapperCanvasGroup);
            UIHelper.Show(_allCollectedWrapperCanvasGroup);

            UIHelper.Hide(_learnButtonCanvasGroup);

            if (newOreDateTime > currentUnixDateTime)
            {
                UIHelper.Hide(_regenerateOresButtonCanvasGroup);
                // Each update that finds ore still pending restarts the one countdown.
                StopAllCoroutines();
                StartCoroutine(timerUpdateLoop());
            }
            else
            {
                // Once the regeneration time has passed, the button to regenerate ores is offered.
                UIHelper.Show(_regenerateOresButtonCanvasGroup);
                _newAvailableInText.text = "Click here to re-generate resources...";
            }
        }
        else
        {
            UIHelper.Show(_progressBarWrapperCanvasGroup);
            UIHelper.Hide(_allCollectedWrapperCanvasGroup);

            // Example: 3 of 10 mined shows "Mined 3 / 10" with fill 0.3.
            _collectedText.text = "Mined " + mineStatus.collected.ToString() + " / " + mineStatus.total.ToString();
            _collected.fillAmount = (float)mineStatus.collected / (float)mineStatus.total;
        }

        // This check runs after both branches, so the level alone decides the final state of the
        // occupation bar and the learn button.
        if (heroOccupationLevel > 0)
        {
            UIHelper.Show(_occupationProgressBarWrapperCanvasGroup);
            UIHelper.Hide(_learnButtonCanvasGroup);
        }
        else
        {
            UIHelper.Hide(_occupationProgressBarWrapperCanvasGroup);
            UIHelper.Show(_learnButtonCanvasGroup);
        }



        UIHelper.Show(_mineStatusWrapper.GetComponent<CanvasGroup>());
    }

    /// <summary>
    /// The cost in the message is fixed text, and only the current wisdom points come from
    /// HeroStats.
    /// </summary>
    private void learnOccupation()
    {
        string occupationName = _occupationName;
        int heroWisdomPoints = HeroStats.Instance.GetData().wisdom_points;
        // Confirming calls MineCtrl.LearnOccupationConfirmed.
        _popupManager.AddYesNoModal(
            _mineCtrl.LearnOccupationConfirmed,
            occupationName,
            "Do you want to learn occupation " + occupationName + "? This will allow you to collect resources in this location.",
            "Cost: 3WP (Wisdom Points), you have " + heroWisdomPoints.ToString() + "WP");
    }

    private IEnumerator timerUpdateLoop()
    {
        // The end time is read once when the coroutine starts.
        DateTime dateTimeFromUnix = DateTimeOffset.FromUnixTimeSeconds(_mineStatus.timestamp).UtcDateTime;

        while (true)
        {
            timerUpdate();

            DateTime currentUnixDateTime = DateTime.UtcNow;

            // After the time passes, the redraw takes the "regenerate" path and the loop ends.
            if (dateTimeFromUnix < currentUnixDateTime)
            {
                // The last hero data keeps the occupation shown as known.
                mineStatusUpdate(_mineStatus, _heroData);
                yield break;
            }

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// DatetimeFormatter turns the stored timestamp into the remaining-time text.
    /// </summary>
    private void timerUpdate()
    {
        string newAvailableRemainingTime = DatetimeFormatter.GetRemainingTimeInHoursMinutesSeconds(_mineStatus.timestamp);

        _newAvailableInText.text = "New available in: " + newAvailableRemainingTime;
    }
}
