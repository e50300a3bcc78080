using UnityEngine;

/// <summary>
/// What the export holds of a location: its name, its type and the tile it stands on.
/// </summary>
[System.Serializable]
public class LocationData
{
    public string name;
    public LocationType type;
    public Vector3Int tile;

    public LocationData(Location location)
    {
        name = location.name;
        type = location.type;
        tile = new Vector3Int((int)location.transform.position.x, (int)location.transform.position.y, 0);
    }
}
