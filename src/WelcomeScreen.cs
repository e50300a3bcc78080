/*
 * Runs the title screen. It switches between the welcome, race choice, login and registration
 * pages by toggling their GameObjects. It shows either the guest, login and registration buttons
 * or the play and logout buttons, depending on whether a bearer token is stored in PlayerPrefs.
 * Play fetches the hero's full data with that token, hands it to WorldProps and HeroStats, then
 * lets CombinedLoader load the game scenes. GuestRegistration obtains a token first and then calls
 * Play, as RegistrationForm does after registering.
 */
using System.Collections.Generic;
using UnityEngine;
using Proyecto26;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class WelcomeScreen : MonoBehaviour
{
    [SerializeField] private Transform welcomePage;
    [SerializeField] private Transform raceChoicePage;
    [SerializeField] private Transform loginPage;
    [SerializeField] private Transform registrationPage;

    [SerializeField] private UnityEngine.UI.Button openLoginFormButton;
    [SerializeField] private UnityEngine.UI.Button backToHomeFromLoginButton;
    [SerializeField] private UnityEngine.UI.Button startRegistrationButton;
    [SerializeField] private UnityEngine.UI.Button backToHomeFromRegisterButton;
    [SerializeField] private UnityEngine.UI.Button backToHomeFromRaceChoiceButton;
    [SerializeField] private UnityEngine.UI.Button submitFromRaceChoiceButton;
    [SerializeField] private UnityEngine.UI.Button loginButton;
    [SerializeField] private UnityEngine.UI.Button registerButton;
    [SerializeField] private UnityEngine.UI.Button playButton;
    [SerializeField] private UnityEngine.UI.Button playAsGuestButton;
    [SerializeField] private UnityEngine.UI.Button logoutButton;
    [SerializeField] private UnityEngine.UI.Button playBorsukButton;
    [SerializeField] private UnityEngine.UI.Button playSachemButton;
    [SerializeField] private UnityEngine.UI.Button exitButton;
    [SerializeField] private TextMeshProUGUI loggedInAsText;

    private WorldProps _worldProps;
    private HeroStats _heroStats;
    
    private bool _isLoggedIn;
    
    void Awake()
    {
        // The singletons are cached here and used later in Play's callback.
        _worldProps = WorldProps.Instance;
        _heroStats = HeroStats.Instance;
        
        playBorsukButton.gameObject.SetActive(false);
        playSachemButton.gameObject.SetActive(false);
    }

    void Start()
    {
        // Resets to the welcome page before the buttons are wired, whatever pages the scene left
        // active.
        BackToHome();
        openLoginFormButton.onClick.AddListener(OpenLoginForm);
        startRegistrationButton.onClick.AddListener(StartRegistration);
        backToHomeFromLoginButton.onClick.AddListener(BackToHome);
        // The back button on the registration page returns to race choice, the page that leads
        // there.
        backToHomeFromRegisterButton.onClick.AddListener(BackToRaceChoice);
        backToHomeFromRaceChoiceButton.onClick.AddListener(BackToHome);
        playButton.onClick.AddListener(Play);
        playAsGuestButton.onClick.AddListener(PlayAsGuest);
        logoutButton.onClick.AddListener(LogOut);
        playBorsukButton.onClick.AddListener(PlayBorsuk);
        playSachemButton.onClick.AddListener(PlaySachem);
        exitButton.onClick.AddListener(exitGame);

        // Only the key's presence is checked here; the token is not validated, and Play hides the
        // loader if its request fails.
        if (PlayerPrefs.HasKey("bearer_token"))
        {
            Debug.Log("Found bearer_token in PlayerPrefs");
            playAsGuestButton.gameObject.SetActive(false);
            openLoginFormButton.gameObject.SetActive(false);
            startRegistrationButton.gameObject.SetActive(false);
            loggedInAsText.text = "Logged in as " + PlayerPrefs.GetString("loggedInAs");
        }
        else
        {
            loggedInAsText.gameObject.SetActive(false);
            playButton.gameObject.SetActive(false);
            logoutButton.gameObject.SetActive(false);
        }
    }

    void OpenLoginForm()
    {
        welcomePage.gameObject.SetActive(false);
        loginPage.gameObject.SetActive(true);
        // Hides any loading overlay left from an earlier attempt when the page opens again.
        loginPage.gameObject.GetComponent<LoginForm>().DisableLoadingWrapper();
    }

    void OpenRaceChoicePage()
    {
        welcomePage.gameObject.SetActive(false);
        raceChoicePage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the race choice page as well, because registration follows it.
    /// </summary>
    public void OpenRegistrationForm()
    {
        welcomePage.gameObject.SetActive(false);
        raceChoicePage.gameObject.SetActive(false);
        registrationPage.gameObject.SetActive(true);
        registrationPage.gameObject.GetComponent<RegistrationForm>().DisableLoadingWrapper();
    }

    void BackToHome()
    {
        welcomePage.gameObject.SetActive(true);
        loginPage.gameObject.SetActive(false);
        raceChoicePage.gameObject.SetActive(false);
        registrationPage.gameObject.SetActive(false);
    }
    
    void LogOut()
    {
        // Without the token, the next Start shows the guest, login and registration buttons, and
        // this method does the same for the current screen.
        PlayerPrefs.DeleteKey("bearer_token");
        PlayerPrefs.DeleteKey("loggedInAs");
        playAsGuestButton.gameObject.SetActive(true);
        openLoginFormButton.gameObject.SetActive(true);
        startRegistrationButton.gameObject.SetActive(true);
        loggedInAsText.text = "";
        loggedInAsText.gameObject.SetActive(false);
        playButton.gameObject.SetActive(false);
        logoutButton.gameObject.SetActive(false);
    }

    void BackToRaceChoice()
    {
        // The welcome page is left as it is, because it is already hidden once race choice has
        // been opened.
        raceChoicePage.gameObject.SetActive(true);
        registrationPage.gameObject.SetActive(false);
    }

    public void PlayBorsuk()
    {
    }

    public void PlaySachem()
    {
    }

    public void Play()
    {
        // The loader starts before the request and is only told to load scenes on success; a
        // failed request (a stale token, say) hides it again.
        gameObject.GetComponent<CombinedLoader>().InitiateLoader();
        
        // Sets the token on RestClient's default headers, so this request and later ones carry it;
        // the stored value already includes the "Bearer " prefix.
        RestClient.DefaultRequestHeaders["Authorization"] = PlayerPrefs.GetString("bearer_token");
        RestClient.Get(Globals.apiBasePath + "/hero/getFullData")
            .Then(res => {
                Debug.Log("Welcome.getFullDataFromAPI: " + res.Text);
                HeroFullDataResponse heroFullDataResponse = JsonConvert.DeserializeObject<HeroFullDataResponse>(res.Text);
                // The server start time goes to WorldProps before the hero data is stored, and
                // scenes load only after both are set.
                _worldProps.SetServerStartTimestamp(heroFullDataResponse.serverStartTime);
                _heroStats.SetFullData(heroFullDataResponse.heroData);
                gameObject.GetComponent<CombinedLoader>().LoadScenes();
            })
            .Catch(err => {
                Debug.Log(err.Message);
                gameObject.GetComponent<CombinedLoader>().HideLoader();
            });
    }

    void PlayAsGuest()
    {
        // Both entry points open the same race choice page and differ only in the stored AsGuest
        // value: 1 here, 0 in StartRegistration.
        PlayerPrefs.SetInt("AsGuest", 1);
        OpenRaceChoicePage();
    }

    void StartRegistration()
    {
        PlayerPrefs.SetInt("AsGuest", 0);
        OpenRaceChoicePage();
    }

    public void GuestRegistration()
    {
        // Shows the loader for the guest request; on success, Play calls InitiateLoader once more
        // before its own request.
        gameObject.GetComponent<CombinedLoader>().InitiateLoader();
        
        RequestHelper currentRequest = new RequestHelper
        {
            Uri = Globals.apiBasePath + "/auth/registerGuest",
            Params = new Dictionary<string, string>
            {
                { "raceId", PlayerPrefs.GetInt("race_id").ToString() }
            },
            EnableDebug = true
        };
        
        // Only the race id is sent, and the name stored on success comes back from the server in
        // data.name.
        RestClient.Post(currentRequest)
            .Then((ResponseHelper res) => {
                Debug.Log(res.Text);
                EmailRegistrationResponse jsonResponse = JsonConvert.DeserializeObject<EmailRegistrationResponse>(res.Text);
                EmailRegistrationResponseData data = jsonResponse.data;

                // On an unsuccessful response the loader started above is hidden again.
                if (jsonResponse.success)
                {
                    // Stored the same way as after email registration, and Play then uses it
                    // straight away.
                    PlayerPrefs.SetString("bearer_token", "Bearer " + jsonResponse.data.token);
                    PlayerPrefs.SetString("loggedInAs", jsonResponse.data.name);
                    Play();
                }
                else
                {
                    gameObject.GetComponent<CombinedLoader>().HideLoader();
                }
            })
            .Catch(err => {
                Debug.Log(err.Message);
                gameObject.GetComponent<CombinedLoader>().HideLoader();
            });
    }
    
    void exitGame()
    {
        Application.Quit();
    }
}
