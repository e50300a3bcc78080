/*
 * Shows a loading screen and loads the current world scene, then the "Shared" scene on top of it,
 * driving a progress bar and an elapsed-time label. InitiateLoader puts the bar at 0.25 while data
 * is fetched, and LoadScenes starts the timer and the coroutine that owns the rest. For worlds
 * other than "_journey", Shared is requested after the world is released, and one second after
 * Shared reaches 0.9 it is activated and the screen hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using Proyecto26;

public class CombinedLoader : MonoBehaviour
{
    [SerializeField] private GameObject loadingScreen;
    [SerializeField] private Slider progressBar;
    [SerializeField] private TMP_Text loadingText;
    [SerializeField] private TMP_Text timerText;

    /// <summary>
    /// Unix milliseconds captured by LoadScenes; UpdateTimer measures from here, so LoadScenes must
    /// run first.
    /// </summary>
    private long initialTime;

    public void InitiateLoader()
    {
        loadingScreen.SetActive(true);
        loadingText.text = "Fetching data from the server... ";
        if (progressBar != null)
        {
            progressBar.value = 0.25f;
        }
    }

    public void LoadScenes()
    {
        initialTime = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        StartCoroutine(LoadGameScenes());
    }

    public void HideLoader()
    {
        loadingScreen.SetActive(false);
    }

    private IEnumerator LoadGameScenes()
    {
        loadingScreen.SetActive(true);

        // Needs a SceneLoader on the same GameObject; its current scene name picks the world to
        // load.
        string worldScene = gameObject.GetComponent<SceneLoader>().GetCurrentSceneName();
        string sharedScene = "Shared";

        loadingText.text += "\nLoading \"" + worldScene + "\" scene... ";
        // Single mode unloads every open scene, including the one running this loader, so the
        // world waits at 0.9 until Shared has been asked for below.
        var worldOperation = SceneManager.LoadSceneAsync(worldScene, LoadSceneMode.Single);
        worldOperation.allowSceneActivation = false;

        // With weight 0.25 and world progress 0.4 the bar shows 0.5 + 0.1 = 0.6; "_journey" uses
        // weight 1, so 0.5 + 0.9 = 1.4 is clamped to 1.
        float progressWeight = 0.25f;
        if (worldScene == "_journey")
        {
            progressWeight = 1;
        }

        // Unity reports progress up to 0.9 while activation is held back, so the loop ends there
        // rather than at 1.
        while (worldOperation.progress < 0.9f)
        {
            UpdateProgress(0.5f + worldOperation.progress * progressWeight);
            yield return null;
        }

        worldOperation.allowSceneActivation = true;

        if (worldScene != "_journey")
        {
            loadingText.text += "\nLoading \"" + sharedScene + "\" scene... ";
            var sharedOperation = SceneManager.LoadSceneAsync(sharedScene, LoadSceneMode.Additive);

            // The bar moves from 0.75 and, at weight 0.25, stops at 0.975 when Shared reaches 0.9.
            while (sharedOperation.progress < 0.9f)
            {
                UpdateProgress(0.75f + sharedOperation.progress * progressWeight);
                yield return null;
            }

            UpdateTimer();

            Debug.Log("adding Done after Shared");

            StartCoroutine(SharedSceneActivation(sharedOperation));
        }
    }

    /// <summary>
    /// Waits one second, then lets Shared activate and hides the loading screen; only the
    /// non-"_journey" path reaches this.
    /// </summary>
    private IEnumerator SharedSceneActivation(AsyncOperation sharedOperation)
    {
        Debug.Log("SharedSceneActivation in 1s...");

        yield return new WaitForSeconds(1f);
        Debug.Log("SharedSceneActivation now");
        sharedOperation.allowSceneActivation = true;

        loadingScreen.SetActive(false);
    }

    private void UpdateProgress(float progress)
    {
        if (progressBar != null)
        {
            // The value is clamped to the 0..1 range, which the "_journey" weight can exceed.
            progressBar.value = Mathf.Clamp01(progress);
        }
    }

    private void UpdateTimer()
    {
        // Milliseconds since LoadScenes divided by 1000, shown to one decimal place, so 2345 ms
        // reads "2.3s".
        double elapsedTime = (System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - initialTime) / 1000d;
        timerText.text = $"{elapsedTime:F1}s";
    }
}
