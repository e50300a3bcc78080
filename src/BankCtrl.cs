/*
 * Drives a bank panel that moves gold between the hero's pocket and bank savings through a web
 * API. loadBank opens the panel and fetches the current balances. The six buttons wired in Start
 * send deposit or withdraw requests for 10, 50 or 100 percent of a cached balance. Every reply
 * goes through processAPIResponse, which on success replaces both cached balances, pushes the
 * pocket gold into HeroStats and redraws the amounts and button labels. The loading overlay is
 * shown when a request starts and hidden when a reply or failure arrives.
 */
using System;
using System.Collections.Generic;
using Proyecto26;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BankCtrl : MonoBehaviour
{
    /// <summary>
    /// Awake caches the overlay and the ops container so later lookups start from them.
    /// </summary>
    GameObject _loadingWrapper;
    Transform _opsWrapper;

    /// <summary>
    /// Last balances reported by the server. They stay 0 until the first successful reply, so a
    /// button clicked before then requests an amount of 0.
    /// </summary>
    int _myPocketGold = 0;
    int _myBankSavings = 0;

    void Awake()
    {
        this._loadingWrapper = transform.Find("LoadingWrapper").gameObject;
        this._opsWrapper = transform.Find("OpsWrapper");
    }

    // Start is called before the first frame update
    void Start()
    {
        // close panel
        GameObject CloseButton = transform.Find("Top Bar/CloseButton").gameObject;
        Button CloseButtonButton = CloseButton.GetComponent<Button>();
        CloseButtonButton.onClick.AddListener(HideBankPanel);

        this.bindButtonsOnlickEvents();

        // Hides the panel after its buttons are wired; loadBank reactivates it.
        gameObject.SetActive(false);
    }

    private void bindButtonsOnlickEvents()
    {
        // Each argument is a percent of the balance cached at click time, not a fixed gold amount.
        this._opsWrapper.Find("Deposit10 Button").GetComponent<Button>().onClick.AddListener(
            () => { depositMoney(10); }
        );
        this._opsWrapper.Find("Deposit50 Button").GetComponent<Button>().onClick.AddListener(
            () => { depositMoney(50); }
        );
        this._opsWrapper.Find("Deposit100 Button").GetComponent<Button>().onClick.AddListener(
            () => { depositMoney(100); }
        );
        this._opsWrapper.Find("Withdraw10 Button").GetComponent<Button>().onClick.AddListener(
            () => { withdrawMoney(10); }
        );
        this._opsWrapper.Find("Withdraw50 Button").GetComponent<Button>().onClick.AddListener(
            () => { withdrawMoney(50); }
        );
        this._opsWrapper.Find("Withdraw100 Button").GetComponent<Button>().onClick.AddListener(
            () => { withdrawMoney(100); }
        );
    }

    private void HideBankPanel()
    {
        gameObject.SetActive(false);
    }

    public void loadBank(Bank foundLocation)
    {
        gameObject.SetActive(true);

        this._loadingWrapper.SetActive(true);

        GameObject Title = transform.Find("Top Bar/Title").gameObject;
        TextMeshProUGUI TitleText = Title.GetComponent<TextMeshProUGUI>();

        TitleText.text = foundLocation.locationSO.name;


        // we call getInfo endpoint
        RestClient.Get(Globals.apiBasePath + "/bank/info").Then(res =>
        {
            Debug.Log("there");
            Debug.Log(res.Text);

            // The same handler parses the info, insert and remove replies, so all three are read
            // as a BankInfoResponse.
            this.processAPIResponse(res.Text);
        }).Catch(requestFailed);
    }

    private void processAPIResponse(string response)
    {
        BankInfoResponse bankInfo = JsonConvert.DeserializeObject<BankInfoResponse>(response);

        // On failure the cached balances and labels keep their previous values, and only a warning
        // bubble is shown.
        if (bankInfo.success) {

            this._myPocketGold = bankInfo.gold;
            this._myBankSavings = bankInfo.bank;

            // we update the global variable with the amount of gold
            HeroStats.Instance.updateNumericStat("gold", bankInfo.gold);
            
            this.setAmountsInUI();
        } else {
            Debug.Log("This didn't work. Error: " + bankInfo.errorMessage);

            UIManager.Instance.ShowWarningBubble("This didn't work.\nError: " + bankInfo.errorMessage);
        }

        // Runs after both branches, so a reply that parses clears the overlay whether or not it
        // reports success.
        this._loadingWrapper.SetActive(false);
    }

    /// <summary>
    /// A request that got no answer leaves the panel usable again.
    /// </summary>
    private void requestFailed(Exception err)
    {
        Debug.Log(err.Message);
        this._loadingWrapper.SetActive(false);
    }

    // sets pocket amount and deposit amount
    private void setAmountsInUI()
    {
        this._opsWrapper.Find("Pocket Amount").gameObject.GetComponent<TextMeshProUGUI>().text = this._myPocketGold.ToString();
        this._opsWrapper.Find("Bank Amount").gameObject.GetComponent<TextMeshProUGUI>().text = this._myBankSavings.ToString();

        // Each label shows the gold its button would move, rounded like the request amount. With 7
        // gold, 7 * 0.50 = 3.5, and Math.Round rounds halves to even, so it shows 4.
        this._opsWrapper.Find("Deposit10 Button").Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = Math.Round(this._myPocketGold * 0.1).ToString();
        this._opsWrapper.Find("Deposit50 Button").Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = Math.Round(this._myPocketGold * 0.50).ToString();
        this._opsWrapper.Find("Deposit100 Button").Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = this._myPocketGold.ToString();

        this._opsWrapper.Find("Withdraw10 Button").Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = Math.Round(this._myBankSavings * 0.1).ToString();
        this._opsWrapper.Find("Withdraw50 Button").Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = Math.Round(this._myBankSavings * 0.50).ToString();
        this._opsWrapper.Find("Withdraw100 Button").Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = this._myBankSavings.ToString();
    }

    /// <summary>
    /// Sends amount = pocket gold * percent / 100, rounded half to even. For 45 gold and 10
    /// percent, 450 / 100.0 = 4.5 rounds to 4. processAPIResponse already hides the overlay before
    /// this callback hides it again.
    /// </summary>
    private void depositMoney(int percent)
    {
        this._loadingWrapper.SetActive(true);

        // we call insert endpoint
        RestClient.Post(new RequestHelper
        {
            Uri = Globals.apiBasePath + "/bank/insert",
            Params = new Dictionary<string, string>
            {
                { "amount", Math.Round(this._myPocketGold * percent / 100.0, 0).ToString() },
            },
            EnableDebug = true
        }).Then(res =>
        {
            Debug.Log("now here");
            this.processAPIResponse(res.Text);
            this._loadingWrapper.SetActive(false);
        }).Catch(requestFailed);
    }

    /// <summary>
    /// Mirrors depositMoney, but uses the cached bank savings and the remove endpoint. 100 percent
    /// requests the whole balance.
    /// </summary>
    private void withdrawMoney(int percent)
    {
        this._loadingWrapper.SetActive(true);

        // we call remove endpoint
        RestClient.Post(new RequestHelper
        {
            Uri = Globals.apiBasePath + "/bank/remove",
            Params = new Dictionary<string, string>
            {
                { "amount", Math.Round(this._myBankSavings * percent / 100.0, 0).ToString() },
            },
            EnableDebug = true
        }).Then(res =>
        {
            Debug.Log("now there");
            this.processAPIResponse(res.Text);
            this._loadingWrapper.SetActive(false);
        }).Catch(requestFailed);
    }
}
