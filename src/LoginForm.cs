/*
 * Sends the entered email and password as parameters in a POST to the login path under
 * Globals.apiBasePath, showing a loading wrapper while the request runs. When the JSON reply has
 * status "success", it stores "Bearer " plus the access token and the user name in PlayerPrefs,
 * then calls Play on the parent's WelcomeScreen. Any other status is only logged.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Proyecto26;

public class LoginForm : MonoBehaviour
{
    [SerializeField] private TMP_InputField email;
    /// <summary>
    /// Text is read from the input fields, not their labels, which mask the password.
    /// </summary>
    [SerializeField] private TMP_InputField password;
    [SerializeField] private Button loginButton;
    [SerializeField] private GameObject loadingWrapper;

    /// <summary>
    /// Holds the most recent request; each Login call replaces it.
    /// </summary>
    private RequestHelper currentRequest;

    void Start()
    {
        // Login is wired here in Start, so clicks before Start do nothing.
        loginButton.onClick.AddListener(Login);
    }

    public void DisableLoadingWrapper()
    {
        loadingWrapper.SetActive(false);
    }

    private void Login()
    {
        loadingWrapper.SetActive(true);
        Debug.Log("email: " + email.text);

        currentRequest = new RequestHelper
        {
            Uri = Globals.apiBasePath + "/auth/login",
            Params = new System.Collections.Generic.Dictionary<string, string>
            {
                { "email", email.text },
                { "password", password.text },
            },
            EnableDebug = true
        };

        RestClient.Post(currentRequest).Then(res =>
        {
            // The spinner is hidden on any response, and in Catch.
            loadingWrapper.SetActive(false);

            // The body is parsed before the status is checked, so the reply must deserialize into
            // EmailLoginResponse on both outcomes.
            EmailLoginResponse response = Newtonsoft.Json.JsonConvert.DeserializeObject<EmailLoginResponse>(res.Text);

            if (response.status == "success")
            {
                Debug.Log("Login Successful!");
                PlayerPrefs.SetString("bearer_token", "Bearer " + response.data.access_token);
                PlayerPrefs.SetString("loggedInAs", response.data.user_name);
                // The form's parent must carry the WelcomeScreen component.
                gameObject.transform.parent.GetComponent<WelcomeScreen>().Play();
            }
            else
            {
                Debug.Log("Not Logged In. Error: ");
            }

        }).Catch(err =>
        {
            Debug.Log(err.Message);
            loadingWrapper.SetActive(false);
        });
    }
}
