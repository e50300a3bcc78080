/*
 * Drives the production panel for one location: occupation level and experience bar, learn button,
 * tool count, line cards and queue. loadLocation opens the panel and fetches location info. From
 * that response it sets level and experience first, then fills the queue, tool display and line
 * cards. While the panel is enabled, it rebuilds the cards on inventory changes and handles
 * started productions by adding experience and applying level-ups. Learning the occupation goes
 * through a yes/no modal and a server request, and success sets level 1.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Proyecto26;
using RSG;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProductionCtrl : MonoBehaviour
{
    [SerializeField] private ProdLineSlot prodLineSlotPrefab;
    [SerializeField] private ProdLinesNextLevelSeparator prodLinesNextLevelSeparatorPrefab;
    [SerializeField] private ProdQueue prodQueue;
    [SerializeField] private Transform prodLinesWrapper;
    [SerializeField] private PopupManager _popupManager;

    [SerializeField] private TextMeshProUGUI _levelText;
    [SerializeField] private Button _learnButton;
    [SerializeField] private TextMeshProUGUI _learnButtonText;
    [SerializeField] private Transform _cantLearnWrapper;

    [SerializeField] private GameObject _occupationProgressBarWrapper;
    [SerializeField] private Image _occupationExp;
    [SerializeField] private TextMeshProUGUI _occupationExpText;


    /// <summary>
    /// Set by expUpdate and occupationLevelUp; the level also decides which production lines are
    /// listed and which show a required-level note.
    /// </summary>
    [SerializeField] private int _heroOccupationLevel = 0;
    [SerializeField] private int _heroOccupationExp;
    [SerializeField] private int _occupationExpCurrentLevel;
    [SerializeField] private int _occupationExpNextLevel;

    private ProductionLocationSO locationSO;
    private HeroInventory _heroInventory;
    private HeroStats _heroStats;
    /// <summary>
    /// Found by child name in Awake; shown while loading and hidden only after a successful load.
    /// </summary>
    private GameObject _loadingWrapper;
    private CanvasGroup _learnButtonCanvasGroup;
    private CanvasGroup _cantLearnWrapperCanvasGroup;
    private CanvasGroup _progressBarCanvasGroup;

    private void Awake()
    {
        _heroInventory = HeroInventory.Instance;
        _heroStats = HeroStats.Instance;
        // Children named LoadingWrapper, CloseButton, Title, Description/Text and Tool are looked
        // up by name, so a missing one makes the lookup throw.
        _loadingWrapper = transform.Find("LoadingWrapper").gameObject;
        _learnButton.onClick.AddListener(learnOccupation);
        _learnButtonCanvasGroup = _learnButton.gameObject.GetComponent<CanvasGroup>();
        _cantLearnWrapperCanvasGroup = _cantLearnWrapper.gameObject.GetComponent<CanvasGroup>();
        _progressBarCanvasGroup = _occupationProgressBarWrapper.GetComponent<CanvasGroup>();
    }

    void Start()
    {
        initializeCloseButton();
        // The panel starts hidden; loadLocation is what shows it.
        hidePanel();
    }

    private void Update()
    {
        // Rewritten every frame so any change to the level shows at once.
        _levelText.text = "Occupation Level: " + _heroOccupationLevel;
    }

    /// <summary>
    /// Subscriptions exist only while the panel is enabled, so events raised while it is hidden are
    /// not handled here.
    /// </summary>
    private void OnEnable()
    {
        HeroInventory.OnInventoryUpdated += reloadProductionLines;
        ProdQueue.OnProductionStarted += prodStarted;
    }

    private void OnDisable()
    {
        HeroInventory.OnInventoryUpdated -= reloadProductionLines;
        ProdQueue.OnProductionStarted -= prodStarted;
    }

    private void learnOccupation()
    {
        // The cost stated in the modal and the wisdom point check in expUpdate both use 3.
        string occupationName = this.locationSO.GetOccupation().name;
        int heroWisdomPoints = HeroStats.Instance.GetData().wisdom_points;
        _popupManager.AddYesNoModal(
            learnOccupationConfirmed,
            occupationName, // title
            $"Do you want to learn occupation {occupationName}? This will allow you to gain experience and unlock more items to produce.", // description
            $"Cost: 3WP (Wisdom Points), you have {heroWisdomPoints}WP" // addendum
        );
    }

    /// <summary>
    /// Runs only after the player confirms the modal.
    /// </summary>
    private void learnOccupationConfirmed(object nothing)
    {
        Debug.Log("learnOccupationConfirmed !!!!!!!!!!!!");

        RequestHelper request = new RequestHelper
        {
            Uri = Globals.apiBasePath + "/hero/learnOccupation",
            Params = new Dictionary<string, string> {
                { "occupation_id", this.locationSO.GetOccupation().guid.ToString() }
            },
            EnableDebug = true
        };

        RestClient.Post(request)
        .Then(res =>
        {
            Debug.Log(res.Text);
            LearnOccupationResponse learnOccupationResponse = JsonConvert.DeserializeObject<LearnOccupationResponse>(res.Text);
            if (learnOccupationResponse.success)
            {
                Debug.Log("SUCCESS: you've learned the occupation " + this.locationSO.GetOccupation().name);
                // A local level-up to 1 reuses occupationLevelUp for the popup, the wisdom point
                // deduction and rebuilding the line cards. expUpdate then sets experience 1 at
                // level 1, a bar fill of 1 / 50 = 0.02.
                LevelUpResponse levelUpResponse = new LevelUpResponse();
                levelUpResponse.level = 1;
                levelUpResponse.name = this.locationSO.GetOccupation().name;
                occupationLevelUp(levelUpResponse);
                expUpdate(1, 1);
            }
            else
            {
                Debug.Log("ERROR: " + learnOccupationResponse.message);
            }
            RestClient.ClearDefaultParams();
        })
        .Catch(err =>
        {
            Debug.Log(err.Message);
        });
    }

    private void initializeCloseButton()
    {
        transform.Find("CloseButton").gameObject.GetComponent<Button>().onClick.AddListener(hidePanel);
    }

    private void hidePanel()
    {
        gameObject.SetActive(false);
    }

    public void loadLocation(ProductionLocation foundLocation)
    {
        _loadingWrapper.SetActive(true); // enable loading spinner
        this.locationSO = (ProductionLocationSO)foundLocation.getLocationSO();
        this._learnButtonText.text = "Learn: " + this.locationSO.GetOccupation().name;

        this.gameObject.SetActive(true);
        this.transform.Find("Title").gameObject.GetComponent<TextMeshProUGUI>().text = locationSO.name;
        this.transform.Find("Description").Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = "desc...";

        // The line cards, queue, tool and experience are replaced only when the response arrives.
        loadDataFromAPI();
    }

    private void displayTool(int toolCount)
    {
        Transform toolTransform = this.transform.Find("Tool");
        toolTransform.Find("Image").GetComponent<Image>().sprite = this.locationSO.GetOccupation().GetTool().image;
        toolTransform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Tool: " + this.locationSO.GetOccupation().GetTool().name + " x" + toolCount;
    }

    private void reloadProductionLines()
    {
        removeAllProdLines();
        createProductionLines();
    }

    private void createProductionLines()
    {
        // The returned lines can include ones above the hero's level, which the separator below
        // marks off.
        ProductionLineSO[] productionLinesSO = this.locationSO.GetAvailableProductionLines(_heroOccupationLevel);
        bool nextLevelSeparatorAdded = false;
        foreach (ProductionLineSO productionLineSO in productionLinesSO)
        {
            // The separator is added once, before the first line in array order whose required
            // level is above the hero's, so later higher lines share it.
            if (productionLineSO.requiredOccupationLevel > _heroOccupationLevel && !nextLevelSeparatorAdded)
            {
                nextLevelSeparatorAdded = true;
                Instantiate(prodLinesNextLevelSeparatorPrefab, prodLinesWrapper);
            }

            ProdLineSlot prodLineSlot = Instantiate(prodLineSlotPrefab, prodLinesWrapper);
            prodLineSlot.loadProductionLineData(productionLineSO, _heroOccupationLevel);

            // Registration hands the card's drop callback to the queue.
            prodQueue.AddProdLineSlot(prodLineSlot);
        }
    }

    private void removeAllProdLines()
    {
        foreach (Transform child in prodLinesWrapper)
        {
            // Destroy is deferred, so old cards stay as children until the frame ends, next to the
            // newly created ones.
            Destroy(child.gameObject);
        }
    }

    private void loadDataFromAPI()
    {
        IPromise loadPromise = RestClient.Get(new RequestHelper
        {
            Uri = Globals.apiBasePath + "/production/get-location-info/" + this.locationSO.GetOccupation().guid,
            EnableDebug = true
        }
        ).Then(res =>
        {
            Debug.Log(res.Text);
            var prodLocationInfo = JsonConvert.DeserializeObject<ProdLocationInfoResponse>(res.Text);
            // Level is set before reloadProductionLines, which reads it to pick lines and to mark
            // required levels.
            expUpdate(prodLocationInfo.occupation_exp, prodLocationInfo.occupation_level);
            prodQueue.Initialize(prodLocationInfo.production_queue);
            displayTool(prodLocationInfo.tool_count);
            reloadProductionLines();

            _loadingWrapper.SetActive(false);
            RestClient.ClearDefaultParams();
        });
        // Catch is attached to the promise returned by Then, so it also receives errors thrown
        // inside that handler.
        loadPromise.Catch(err =>
        {
            Debug.Log(err.Message);
        });
    }

    private void prodStarted(ProdStartResponse prodStartResponse, int expGained)
    {
        AdHocSoundPlayer.Instance.PlayFragment(this.locationSO.GetOccupation().GetTool().GetSound(), 0, 2.5f);
        displayTool(prodStartResponse.toolCount);
        // Experience is added first, a level-up in the response then changes the level, and
        // expUpdate redraws with both.
        _heroOccupationExp += expGained;
        if (prodStartResponse.occupationLevelUp != null)
        {
            occupationLevelUp(prodStartResponse.occupationLevelUp);
        }
        expUpdate(_heroOccupationExp, _heroOccupationLevel);
    }

    /// <summary>
    /// Each level spans 50 experience, from 50 × (level − 1) to 50 × level. For example, level 2
    /// with 70 exp gives bounds 50 and 100 and a fill of 20 / 50 = 0.4. At level 0 the bounds are
    /// −50 and 0.
    /// </summary>
    private void expUpdate(int exp, int level)
    {
        this._heroOccupationExp = exp;
        this._heroOccupationLevel = level;

        // depending on if the occupation has been learnt
        if (level > 0)
        {
            UIHelper.Hide(_learnButtonCanvasGroup);
            UIHelper.Hide(_cantLearnWrapperCanvasGroup);
            UIHelper.Show(_progressBarCanvasGroup);
        }
        else
        {
            // An unlearned occupation shows the learn button only when the hero has the 3 wisdom
            // points it costs, and the can't-learn note otherwise.
            if (HeroStats.Instance.GetData().wisdom_points >= 3)
            {
                UIHelper.Show(_learnButtonCanvasGroup);
                UIHelper.Hide(_cantLearnWrapperCanvasGroup);
            }
            else
            {
                UIHelper.Hide(_learnButtonCanvasGroup);
                UIHelper.Show(_cantLearnWrapperCanvasGroup);
            }
            UIHelper.Hide(_progressBarCanvasGroup);
        }

        _occupationExpCurrentLevel = (50 * (_heroOccupationLevel - 1));
        _occupationExpNextLevel = (50 * _heroOccupationLevel);
        _occupationExp.fillAmount = (float)(_heroOccupationExp - _occupationExpCurrentLevel) / (_occupationExpNextLevel - _occupationExpCurrentLevel);
        _occupationExpText.text = this.locationSO.GetOccupation().name + " (level " + _heroOccupationLevel + "), exp: " + _heroOccupationExp + " / " + _occupationExpNextLevel;
    }

    public void occupationLevelUp(LevelUpResponse occupationLevelUp)
    {
        _heroOccupationLevel = occupationLevelUp.level;
        string occupationName = occupationLevelUp.name;
        _popupManager.AddLevelUpPopup("Gained new level as " + occupationName + ":", _heroOccupationLevel.ToString());
        // Every call, whether from learning or from a production level-up, takes 3 wisdom points.
        HeroStats.Instance.incrementNumericStat("wisdom_points", -3);
        reloadProductionLines();
        Debug.Log("You have levelled up! Your new level is: " + _heroOccupationLevel);
    }
}
