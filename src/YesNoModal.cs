/*
 * Yes/no modal that shows a title, description and extra text and starts at zero scale with a
 * target of 1. No only closes it, while Yes closes it and then calls the callback with null.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class YesNoModal : Modal
{
    [SerializeField] private Button _YesButton;
    [SerializeField] private Button _NoButton;
    [SerializeField] private TextMeshProUGUI _extraInfo;

    void Start()
    {
        // Close this modal
        _NoButton.onClick.AddListener(Close);
    }
    public void Close()
    {
        goalScale = 0;
    }

    public void Initialize(UnityAction<object> onConfirmAction, string title, string description, string extraInfo)
    {
        _title.text = title;
        _description.text = description;
        _extraInfo.text = extraInfo;

        _YesButton.onClick.AddListener(Close);
        // Listeners run in the order added, so Close runs before the callback.
        _YesButton.onClick.AddListener(() =>
        {
            onConfirmAction?.Invoke(null);
        });

        scale = 0;
        goalScale = 1;
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
