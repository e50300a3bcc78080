/*
 * Abstract base for character assets, holding the prefab for the character's visual, returned by
 * GetVisual.
 */
using UnityEngine;

public abstract class CharacterSO : BaseScriptableObject
{
    [SerializeField] protected GameObject _visualPrefab;

    public GameObject GetVisual() => _visualPrefab;
}
