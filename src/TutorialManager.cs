using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Shows each tutorial step once as a popup, looking steps up by the asset name of TutorialStep
/// assets loaded from Resources. Seen state is stored in PlayerPrefs under each step's name
/// (missing or 1 means unseen, 0 means seen), and a global "TutorialActive" pref turns the whole
/// tutorial on or off. Awake registers the singleton, builds the lookup and shows "Welcome". Other
/// code calls CheckAndShowTutorial with a step name.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager Instance;

    private PopupManager _popupManager;
    private Dictionary<string, TutorialStep> tutorialStepsDictionary;
    private bool tutorialActive;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        _popupManager = GetComponent<PopupManager>();
        // Missing pref defaults to 1, so a new player has tutorials on.
        tutorialActive = PlayerPrefs.GetInt("TutorialActive", 1) == 1;
        InitializeTutorialDictionary();

        CheckAndShowTutorial("Welcome");
    }



    void InitializeTutorialDictionary()
    {
        var tutorialSteps = Resources.LoadAll<TutorialStep>("ScriptableObjects/Tutorial");

        tutorialStepsDictionary = new Dictionary<string, TutorialStep>();

        foreach (var step in tutorialSteps)
        {
            // Steps are keyed by asset name, not by title.
            if (string.IsNullOrEmpty(step.name))
            {
                Debug.LogError($"Tutorial step \"{step}\" has an empty name! Please assign a valid name.");
            }
            else if (!tutorialStepsDictionary.ContainsKey(step.name))
            {
                // The first asset with a given name is kept and later ones are ignored.
                tutorialStepsDictionary[step.name] = step;
            }
            else
            {
                Debug.LogWarning("Duplicate tutorial step name found: " + step.name + ". Only the first occurrence will be used.");
            }
        }
    }

    public void CheckAndShowTutorial(string conditionKey)
    {
        if (!tutorialActive)
            return;
        // An unknown key does nothing.
        if (tutorialStepsDictionary.TryGetValue(conditionKey, out TutorialStep step))
        {
            if (ShouldShowTutorial(step))
            {
                ShowPopup(step);
                // The step is marked seen as soon as its popup is queued, so it will not show
                // again even if dismissed at once.
                MarkStepCompleted(step);
            }
        }
    }


    bool ShouldShowTutorial(TutorialStep step)
    {
        return PlayerPrefs.GetInt(step.name, 1) == 1;
    }

    void ShowPopup(TutorialStep step)
    {
        Debug.Log("Tutorial step: " + step.title);
        _popupManager.AddTutorialPopup(step.title, step.message);
    }

    void MarkStepCompleted(TutorialStep step)
    {
        PlayerPrefs.SetInt(step.name, 0);
    }

    /// <summary>
    /// The unused object parameter matches the UnityAction&lt;object&gt; callback given to
    /// AddYesNoModal.
    /// </summary>
    public void DisableTutorials(object nothing)
    {
        tutorialActive = false;
        PlayerPrefs.SetInt("TutorialActive", 0);

    }


    public void EnableTutorials()
    {
        tutorialActive = true;
        PlayerPrefs.SetInt("TutorialActive", 1);
    }

    /// <summary>
    /// Marks every step unseen and turns the tutorial on again, then shows Welcome.
    /// </summary>
    public void ResetTutorialProgress()
    {
        // Assets are reloaded here, so duplicate-named steps also have their shared key reset.
        var tutorialSteps = Resources.LoadAll<TutorialStep>("ScriptableObjects/Tutorial");
        foreach (var step in tutorialSteps)
        {
            PlayerPrefs.SetInt(step.name, 1);
        }
        EnableTutorials();
        Debug.Log("Resetted Tutorial");
        CheckAndShowTutorial("Welcome");
    }

    public void ConfirmSkipTutorial()
    {
        _popupManager.AddYesNoModal(DisableTutorials, "Skip Tutorial?", "Do you want to skip tutorial entirely?", "Note: You may restart it from the Options menu");
    }
}
