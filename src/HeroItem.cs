using Newtonsoft.Json;

[System.Serializable]
public class HeroItem
{
    /// <summary>
    /// Field names mirror the server's JSON keys; the parser matches them exactly.
    /// </summary>
    public int hero_item_id;
    public string guid;
    public string item_id;
    public string name;
    public string image; 
    public string weapon; 
    public int? type_id;    // Equipment = 3
    public int? points; // armor or damage
    public int? durability; // equipment durability
    public int quantity;  // can be from 1 to 99
    public int? in_use;  // 0 or 1
    public int? shop_item_id;
    public int? price;
    public int? priceMin;
    public int? priceMax;
    public int? quick_belt; // 0 or 1, id of short position in a quick belt
    public string parameters;

    /// <summary>
    /// Absent keys keep their default values; malformed JSON makes the parser throw. JsonConvert,
    /// unlike JsonUtility, fills the nullable fields.
    /// </summary>
    public static HeroItem CreateFromJSON(string jsonString)
    {
        return JsonConvert.DeserializeObject<HeroItem>(jsonString);
    }
}
