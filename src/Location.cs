using UnityEngine;

/// <summary>
/// A place on the map that the hero steps onto; each kind opens its own panel.
/// </summary>
public abstract class Location : MonoBehaviour
{
    public abstract LocationType type { get; }

    public abstract void loadLocation();
}
