/*
 * Modal that asks for a quantity by offering three choices, 1, half and all, and passes the chosen
 * number to a callback. Initialize fills the texts, wires the buttons and starts the modal at zero
 * scale with a target of 1.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class QuantityModal : Modal
{
    [SerializeField] private Button closeButton;
    [SerializeField] private Button singleButton;
    [SerializeField] private Button halfButton;
    [SerializeField] private Button allButton;
    /// <summary>
    /// Only sets goalScale to 0; the object stays active here.
    /// </summary>
    public void Close()
    {
        goalScale = 0;
    }

    public void Initialize(UnityAction<object> onAction, string title, string description, int quantity)
    {
        _title.text = title;
        _description.text = description;

        // Close button
        closeButton.onClick.AddListener(Close);

        // Single button
        singleButton.onClick.AddListener(Close);
        // Listeners run in the order added, so Close runs before the callback.
        singleButton.onClick.AddListener(() =>
        {
            // Call the action with quantity 1
            onAction?.Invoke(1);
        });

        // Half button
        halfButton.GetComponentInChildren<TextMeshProUGUI>().text = (quantity / 2).ToString();
        halfButton.onClick.AddListener(Close);
        halfButton.onClick.AddListener(() =>
        {
            onAction?.Invoke(quantity / 2);
        });

        // All button
        allButton.GetComponentInChildren<TextMeshProUGUI>().text = quantity.ToString();
        allButton.onClick.AddListener(Close);
        allButton.onClick.AddListener(() =>
        {
            onAction?.Invoke(quantity);
        });

        // The modal starts collapsed to zero with a target scale of 1.
        scale = 0;
        goalScale = 1;
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
