/*
 * Drives the email registration form. Each input is validated when editing ends, which shows or
 * hides its error message and sets a flag. Register sends the request only when all four flags are
 * set, posting name, stored race id, email and password. The response either stores the bearer
 * token and login name in PlayerPrefs and starts the game through the parent's WelcomeScreen, or
 * shows which of name and email the server rejected.
 */
using UnityEngine;
using UnityEngine.UI;
using Proyecto26;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using TMPro;

public class RegistrationForm : MonoBehaviour
{
    [SerializeField] private Transform name;
    [SerializeField] private Transform mail;
    [SerializeField] private Transform pass;
    [SerializeField] private Transform passConfirm;
    
    /// <summary>
    /// Each message is toggled by one validator or by the server response.
    /// </summary>
    [SerializeField] private GameObject nameTakenErrorMsg;
    [SerializeField] private GameObject nameInvalidErrorMsg;
    [SerializeField] private GameObject emailTakenErrorMsg;
    [SerializeField] private GameObject emailInvalidErrorMsg;
    [SerializeField] private GameObject passwordTooShortErrorMsg;
    [SerializeField] private GameObject passwordsDoNotMatchErrorMsg;
    [SerializeField] private GameObject titleComplete;

    [SerializeField] private TextMeshProUGUI heroName;
    [SerializeField] private TMP_InputField nameInputField;
    [SerializeField] private TextMeshProUGUI email;
    [SerializeField] private TMP_InputField emailInputField;
    [SerializeField] private TextMeshProUGUI password;
    [SerializeField] private TMP_InputField passwordInputField;
    [SerializeField] private TMP_InputField passwordConfirmationInputField;

    [SerializeField] private UnityEngine.UI.Button registerButton;

    private RequestHelper currentRequest;
    [SerializeField] private AudioSource swooshSound;
    [SerializeField] private AudioSource explosionSound;
    [SerializeField] private int movementSpeed = 3000;
    
    [SerializeField] private GameObject loadingWrapper;
    
    /// <summary>
    /// All four start false, so a field that was never edited keeps Register from sending.
    /// </summary>
    private bool nameValid;
    private bool emailValid;
    private bool passwordValid;
    private bool passwordConfirmed;
    
    private bool nameAnim;
    private bool mailAnim;
    private bool passAnim;
    private bool passConfirmAnim;
    private bool submitAnim;
    
    private bool soundPlayed;

    void Start()
    {
        registerButton.onClick.AddListener(Register);

        // Sets the playback start offsets, in seconds, for the two clips.
        swooshSound.time = 0.3f;
        explosionSound.time = 0.6f;
        
        nameTakenErrorMsg.SetActive(false);
        nameInvalidErrorMsg.SetActive(false);
        emailTakenErrorMsg.SetActive(false);
        emailInvalidErrorMsg.SetActive(false);
        passwordTooShortErrorMsg.SetActive(false);
        passwordsDoNotMatchErrorMsg.SetActive(false);

        nameInputField.onEndEdit.AddListener(ValidateName);
        emailInputField.onEndEdit.AddListener(ValidateEmail);
        passwordInputField.onEndEdit.AddListener(ValidatePassword);
        passwordConfirmationInputField.onEndEdit.AddListener(ValidateConfirmPassword);
    }

    public void DisableLoadingWrapper()
    {
        loadingWrapper.SetActive(false);
    }

    void ValidateName(string input)
    {
        // IsMatch without anchors passes any two consecutive non-newline characters anywhere, so
        // "a" fails while "ab" or " ab" passes.
        string pattern = @".{2,}";
        if (Regex.IsMatch(input, pattern))
        {
            nameInvalidErrorMsg.SetActive(false);
            nameValid = true;
        }
        else
        {
            nameInvalidErrorMsg.SetActive(true);
            nameValid = false;
        }
    }
    
    void ValidateEmail(string email)
    {
        string pattern = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";
        if (Regex.IsMatch(email, pattern))
        {
            emailInvalidErrorMsg.SetActive(false);
            emailValid = true;
        }
        else
        {
            emailInvalidErrorMsg.SetActive(true);
            emailValid = false;
        }
    }

    void ValidatePassword(string input)
    {
        // Unanchored like the name check, so any six consecutive non-newline characters pass, for
        // example "abcdef".
        string pattern = @".{6,}";
        if (Regex.IsMatch(input, pattern))
        {
            passwordTooShortErrorMsg.SetActive(false);
            passwordValid = true;
        }
        else
        {
            passwordTooShortErrorMsg.SetActive(true);
            passwordValid = false;
        }
        // A confirmation given earlier is checked again against the changed password.
        if (passwordConfirmationInputField.text != "")
        {
            ValidateConfirmPassword(passwordConfirmationInputField.text);
        }
    }

    void ValidateConfirmPassword(string input)
    {
        string pass = passwordInputField.text;
        // Compares against the password as it is now; ValidatePassword calls this again when the
        // password changes after confirming.
        if (input == pass)
        {
            passwordsDoNotMatchErrorMsg.SetActive(false);
            passwordConfirmed = true;
        }
        else
        {
            passwordsDoNotMatchErrorMsg.SetActive(true);
            passwordConfirmed = false;
        }
    }

    void Update()
    {
    }

    void Register()
    {
        // Returns with no feedback of its own, and a field that was never edited shows no error
        // either.
        if (!nameValid || !emailValid || !passwordValid || !passwordConfirmed)
        {
            return;
        }
       
        // Shown while the request runs; both the response callback and the error callback hide it
        // again.
        loadingWrapper.SetActive(true);

        Debug.Log("heroName: " + heroName.text);
        Debug.Log("email: " + this.email.text);
        


        // Values come from the input fields the validators checked, not their labels, which
        // mask the password.
        currentRequest = new RequestHelper
        {
            Uri = Globals.apiBasePath + "/auth/register",
            Params = new Dictionary<string, string>
            {
                { "name", nameInputField.text},
                { "raceId", PlayerPrefs.GetInt("race_id").ToString() },
                { "email", emailInputField.text },
                { "password", passwordInputField.text }
            },
            EnableDebug = true
        };
        
        // raceId comes from PlayerPrefs, where GetInt returns 0 if race_id was never stored.
        RestClient.Post(currentRequest)
            .Then((ResponseHelper res) => {
                Debug.Log(res.Text);
                
                loadingWrapper.SetActive(false);
                // Parsed before the success check, so success and failure share one response
                // shape, with data holding either the token or per-field errors.
                EmailRegistrationResponse jsonResponse = JsonConvert.DeserializeObject<EmailRegistrationResponse>(res.Text);
                EmailRegistrationResponseData data = jsonResponse.data;
                
                if (jsonResponse.success)
                {
                    Debug.Log("Registered Successfully!");
                    nameTakenErrorMsg.SetActive(false);
                    emailTakenErrorMsg.SetActive(false);
                    
                    // Stored with the "Bearer " prefix so that WelcomeScreen.Play can use it
                    // directly as the Authorization header.
                    PlayerPrefs.SetString("bearer_token", "Bearer " + jsonResponse.data.token);
                    PlayerPrefs.SetString("loggedInAs", nameInputField.text);
                    // Starts the game right away with the new token.
                    transform.parent.GetComponent<WelcomeScreen>().Play();
                }
                else
                {
                    Debug.Log("Not Registered. Error: ");
                    
                    // A non-null field in data marks that value as rejected, and each message is
                    // hidden again when its field comes back null.
                    if (null != jsonResponse.data.name)
                    {
                        Debug.Log(jsonResponse.data.name.ToString());
                        nameTakenErrorMsg.SetActive(true);
                    }
                    else
                    {
                        nameTakenErrorMsg.SetActive(false);
                    }
                
                    if (null != jsonResponse.data.email)
                    {
                        Debug.Log(jsonResponse.data.email.ToString());
                        emailTakenErrorMsg.SetActive(true);
                    }
                    else
                    {
                        emailTakenErrorMsg.SetActive(false);
                    }
                }
            })
            .Catch(err => {
                // On a request error only the loader is hidden, and the field errors keep their
                // earlier state.
                Debug.Log(err.Message);
                loadingWrapper.SetActive(false);
            });
    }
    
    /// <summary>
    /// Waits one second, then starts the game through the parent's WelcomeScreen, as a successful
    /// registration does.
    /// </summary>
    private IEnumerator PlayInASec()
    {
        Debug.Log("Play In A Sec...");
        yield return new WaitForSeconds(1);
        Debug.Log("Playing Now!");
        
        gameObject.transform.parent.GetComponent<WelcomeScreen>().Play();
    }
}
