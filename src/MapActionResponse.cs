using UnityEngine;

[System.Serializable]
public class MapActionResponse
{
    /// <summary>
    /// Indicates whether the map action was successful.
    /// </summary>
    public bool success;

    /// <summary>
    /// Error message if the map action failed; otherwise, null.
    /// </summary>
    public string errorMessage;

    /// <summary>
    /// Updated data of the hero after the map action.
    /// </summary>
    public HeroEssentials playerData;

    /// <summary>
    /// Creates a MapActionResponse instance from a JSON string.
    /// </summary>
    /// <param name="jsonString">The JSON string representing the response.</param>
    /// <returns>A MapActionResponse instance.</returns>
    public static MapActionResponse CreateFromJSON(string jsonString)
    {
        // errorMessage is camelCase here, while shop responses use error_message; JsonUtility
        // matches names exactly.
        return JsonUtility.FromJson<MapActionResponse>(jsonString);
    }
}
