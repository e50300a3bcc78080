/*
 * Holds a hero id and title set by Init, and logs an attack on that id when its button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ActionMenu : MonoBehaviour
{
    [SerializeField] private Button _attackButton;
    [SerializeField] private TMP_Text _heroTitle;
    private int _heroId;

    private void OnEnable()
    {
        _attackButton.onClick.AddListener(attack);
    }

    private void OnDisable()
    {
        _attackButton.onClick.RemoveListener(attack);
    }

    public void Init(int id, string text)
    {
        Debug.Log("ActionMenu->Init...");
        // The id is only stored here and read later by attack, so until Init runs it stays 0.
        _heroId = id;
        _heroTitle.text = text;
    }

    private void attack()
    {
        Debug.Log("Attacking hero ID... " + _heroId);
    }

}
