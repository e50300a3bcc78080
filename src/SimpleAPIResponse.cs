using UnityEngine;

[System.Serializable]
public class SimpleAPIResponse
{
    /// <summary>
    /// Indicates whether the request was successful.
    /// </summary>
    public bool success;

    /// <summary>
    /// Error message if the request failed; otherwise, null.
    /// </summary>
    public string error_message;

    /// <summary>
    /// Creates a SimpleAPIResponse instance from a JSON string.
    /// </summary>
    /// <param name="jsonString">The JSON string representing the response.</param>
    /// <returns>A SimpleAPIResponse instance.</returns>
    public static SimpleAPIResponse CreateFromJSON(string jsonString)
    {
        // Any reply with success and error_message keys fits; JsonUtility ignores extra keys, so
        // richer responses parse too.
        return JsonUtility.FromJson<SimpleAPIResponse>(jsonString);
    }
}
