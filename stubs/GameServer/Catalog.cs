// The game server's stand-in (not part of the game): the item and shop assets of src/Resources,
// read as the data they are, for item ids, kinds, recoveries and prices.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

public class CatalogItem
{
    public string Guid, Name, Class, Kind;
    public JObject Asset;

    /// <summary>The equipment number of the slot an equipped item takes (weapons 18, helm 23, chest 26, gloves 27).</summary>
    public int? TypeId => Class == "WeaponSO" ? 18 : Class != "ArmourSO" ? null : Kind switch
    {
        "helmet" => 23, "breastplate" => 26, "gloves" => 27, "bracers" => 29, "greaves" => 30, _ => 31,
    };

    public int Recovery(string what) => (int?)Asset["model"]?[what + "Recovery"] ?? 0;
}

public static class Catalog
{
    static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");
    static readonly Dictionary<string, CatalogItem> byPath = Directory
        .GetFiles(Path.Combine(root, "ScriptableObjects", "Items"), "*.json", SearchOption.AllDirectories)
        .ToDictionary(f => Path.GetRelativePath(root, f)[..^5].Replace('\\', '/'), f =>
        {
            var asset = JObject.Parse(File.ReadAllText(f));
            return new CatalogItem { Guid = (string)asset["guid"], Name = Path.GetFileNameWithoutExtension(f), Class = (string)asset["class"], Kind = (string)asset["type"], Asset = asset };
        });

    /// <summary>What each shop asks for an item, by the item's guid: {shop name: {guid: price}}.</summary>
    public static readonly Dictionary<string, Dictionary<string, int>> ShopPrices = Directory
        .GetFiles(Path.Combine(root, "ScriptableObjects", "Locations", "Shops"), "*.json")
        .ToDictionary(f => Path.GetFileNameWithoutExtension(f), f => JObject.Parse(File.ReadAllText(f))["availableItems"]
            .ToDictionary(i => byPath[(string)i["item"]].Guid, i => (int)i["price"]));

    public static CatalogItem Item(string guid) => byPath.Values.FirstOrDefault(i => i.Guid == guid);
    public static CatalogItem Named(string name) => byPath.Values.First(i => i.Name == name);
}
