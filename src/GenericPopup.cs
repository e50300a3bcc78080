/*
 * Sets the popup's title and description text, then runs the base Popup setup that starts its
 * grow-in animation.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GenericPopup : Popup
{
    [SerializeField]
    private TextMeshProUGUI _title;

    [SerializeField]
    private TextMeshProUGUI _description;

    public void Initialize(string title, string description)
    {
        _title.text = title;
        _description.text = description;

        Initialize();
    }

}
