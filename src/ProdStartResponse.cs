using Newtonsoft.Json;

[System.Serializable]
public class ProdStartResponse
{
    public bool success;
    public string message;
    public int quantity;
    public int toolCount;
    public ProdQueueItem producedItem;
    public LevelUpResponse heroLevelUp { get; set; }
    public LevelUpResponse occupationLevelUp { get; set; }
    /// <summary>
    /// Malformed JSON makes the parser throw; absent keys leave fields at their defaults, e.g.
    /// toolCount 0. JsonConvert, unlike JsonUtility, fills the level-up properties.
    /// </summary>
    public static ProdStartResponse CreateFromJSON(string jsonString)
    {
        return JsonConvert.DeserializeObject<ProdStartResponse>(jsonString);
    }
}
