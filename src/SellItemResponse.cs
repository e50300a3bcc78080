using UnityEngine;

/// <summary>
/// Keys are snake_case to match the server; JsonUtility does not rename fields.
/// </summary>
[System.Serializable]
public class SellItemResponse
{
    /// <summary>
    /// Indicates whether the sell operation was successful.
    /// </summary>
    public bool success;

    /// <summary>
    /// Error message if the sell operation failed; otherwise, null.
    /// </summary>
    public string error_message;

    /// <summary>
    /// Gold of the hero after the sale.
    /// </summary>
    public int gold;

    /// <summary>
    /// Current quantity of the item after the sale.
    /// Optional field if the item was modified.
    /// </summary>
    public int quantity;

    /// <summary>
    /// Creates a SellItemResponse instance from a JSON string.
    /// </summary>
    /// <param name="jsonString">The JSON string representing the response.</param>
    /// <returns>A SellItemResponse instance.</returns>
    public static SellItemResponse CreateFromJSON(string jsonString)
    {
        // An absent quantity or gold key deserialises as 0, indistinguishable from a real zero.
        return JsonUtility.FromJson<SellItemResponse>(jsonString);
    }
}
