/*
 * Makes a button's TextMeshPro label follow the colors in the Button's own ColorBlock. Awake
 * resolves the Button and the label once, and OnEnable resets the label to the normal color. While
 * the button is interactable, the four pointer callbacks switch the label among highlighted,
 * pressed and normal. While it is not interactable, Update holds the disabled color every frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonTextColorChangerTMP : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public TMP_Text buttonText;  // The TextMeshPro text component of the button.
    private Button button;  // The button component.

    private void Awake()
    {
        button = GetComponent<Button>();

        // Ensure the text component is assigned.
        if (buttonText == null)
        {
            // Falls back to the first TMP_Text on this object or its children when none was set in
            // the Inspector.
            buttonText = GetComponentInChildren<TMP_Text>();
        }

        if (button == null || buttonText == null)
        {
            Debug.LogWarning("Button or TMP_Text component not found. Ensure they are assigned.");
        }
    }

    private void OnEnable()
    {
        if (button != null && buttonText != null)
        {
            buttonText.color = button.colors.normalColor;
            // Clearing the EventSystem selection on re-enable keeps the button from coming back in
            // a selected look while its text shows the normal color; the ?. skips this when no
            // EventSystem exists.
            EventSystem.current?.SetSelectedGameObject(null);
        }
    }

    private void Update()
    {
        // Check if button is disabled
        if (button != null && buttonText != null && !button.interactable)
        {
            // Because this runs every frame, it overrides any color a pointer event set before the
            // button lost interactivity; once interactable again, the text keeps this color until
            // the next pointer event.
            buttonText.color = button.colors.disabledColor;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (button != null && button.interactable)
        {
            buttonText.color = button.colors.highlightedColor;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (button != null && button.interactable)
        {
            buttonText.color = button.colors.normalColor;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (button != null && button.interactable)
        {
            buttonText.color = button.colors.pressedColor;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (button != null && button.interactable)
        {
            // Release returns to highlighted rather than normal, matching a pointer still resting
            // over the button.
            buttonText.color = button.colors.highlightedColor;
        }
    }
}
