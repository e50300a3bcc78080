/*
 * Finds the panel's close button, wires it to hide the panel and hides the panel at Start. Hiding
 * uses the CanvasGroup, so the object stays active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelWrapper : MonoBehaviour
{
    void Start()
    {
        // The "Top Bar/CloseButton" path is tried first, then a direct child; a missing button
        // only logs an error.
        GameObject closeButton = transform.Find("Top Bar/CloseButton")?.gameObject;

        if (closeButton == null)
        {
            // Try directly under the panel
            closeButton = transform.Find("CloseButton")?.gameObject;
        }

        if (closeButton != null)
        {
            Button button = closeButton.GetComponent<Button>();
            button.onClick.AddListener(HideUIPanel);
        }
        else
        {
            Debug.LogError("CloseButton not found!");
        }

        HideUIPanel();
    }


    public void HideUIPanel()
    {
        // Requires a CanvasGroup; alpha 0 with no raycasts leaves the panel invisible and unable
        // to take input.
        CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0;
    }
}
