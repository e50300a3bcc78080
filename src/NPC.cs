/*
 * Creates its visual from a prefab in Awake, before Character.Start reads components from it.
 */
using TMPro;
using UnityEngine;

public class NPC : Character
{
    [SerializeField] private string name;
    [SerializeField] private GameObject characterVisualPrefab;

    private void Awake()
    {
        characterVisual = Instantiate(characterVisualPrefab, transform);
    }
    
}
