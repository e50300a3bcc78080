using UnityEngine;

[System.Serializable]
public class PurchaseItemResponse
{
    /// <summary>
    /// Indicates whether the purchase was successful.
    /// </summary>
    public bool success;

    /// <summary>
    /// Error message if the purchase failed; otherwise, null.
    /// </summary>
    public string error_message;

    /// <summary>
    /// New quantity of the purchased item in the hero's inventory.
    /// </summary>
    public int quantity;

    /// <summary>
    /// Creates a PurchaseItemResponse instance from a JSON string.
    /// </summary>
    /// <param name="jsonString">The JSON string representing the response.</param>
    /// <returns>A PurchaseItemResponse instance.</returns>
    public static PurchaseItemResponse CreateFromJSON(string jsonString)
    {
        // JsonUtility matches keys to field names exactly, so error_message must stay snake_case;
        // an absent key leaves a default, e.g. quantity 0.
        return JsonUtility.FromJson<PurchaseItemResponse>(jsonString);
    }
}
