using UnityEngine;

/// <summary>
/// Marks a child of a locations container that is not a location of its own.
/// </summary>
public class LocationPlaceholder : MonoBehaviour
{
}
