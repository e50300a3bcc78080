/*
 * Fills the description and level labels, then calls the base Popup setup so the popup scales in
 * from zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPopup : Popup
{
    [SerializeField]
    private TextMeshProUGUI _description;

    [SerializeField]
    private TextMeshProUGUI _level;

    public void Initialize(string description, string extraInfo)
    {
        _description.text = description;
        _level.text = extraInfo;

        Initialize();
    }
}
