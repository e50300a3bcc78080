/*
 * Tutorial popup with an extra skip button, which asks the manager to confirm skipping and then
 * closes this popup.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialPopup : GenericPopup
{
    [SerializeField] private Button _skipTutorialButton;

    public void Initialize(string title, string description)
    {
        _skipTutorialButton.onClick.AddListener(SkipTutorial);


        base.Initialize(title, description);
    }

    void SkipTutorial()
    {
        // Tutorials turn off only if the player confirms the yes/no modal.
        TutorialManager.Instance.ConfirmSkipTutorial();
        Close();

    }

}
