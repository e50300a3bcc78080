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

    /// <summary>The equipment number of the slot an equipped item takes (weapons 18, helm 23, chest 26).</summary>
    public int? TypeId => Class == "WeaponSO" ? 18 : Class != "ArmourSO" ? null : Kind == "helmet" ? 23 : 26;

    public int Recovery(string what) => (int?)Asset["model"]?[what + "Recovery"] ?? 0;
}

public static class Catalog
{
    static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

    /// <summary>An asset by its Resources path ("ScriptableObjects/…", without ".json"), as the assets name each other.</summary>
    public static JObject Asset(string path) => JObject.Parse(File.ReadAllText(Path.Combine(root, path + ".json")));

    /// <summary>The assets of a Resources folder (and its subfolders when deep), with their Resources paths.</summary>
    public static IEnumerable<(string path, JObject asset)> Assets(string folder, bool deep = false) => Directory
        .GetFiles(Path.Combine(root, folder), "*.json", deep ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
        .Select(f => Path.GetRelativePath(root, f)[..^5].Replace('\\', '/'))
        .Select(path => (path, Asset(path)));

    static readonly Dictionary<string, CatalogItem> byPath = Assets("ScriptableObjects/Items", true).ToDictionary(a => a.path, a => new CatalogItem
    {
        Guid = (string)a.asset["guid"], Name = a.path.Split('/').Last(), Class = (string)a.asset["class"], Kind = (string)a.asset["type"], Asset = a.asset,
    });

    /// <summary>What each shop asks for an item, by the item's guid: {shop name: {guid: price}}.</summary>
    public static readonly Dictionary<string, Dictionary<string, int>> ShopPrices = Assets("ScriptableObjects/Locations/Shops")
        .ToDictionary(a => a.path.Split('/').Last(), a => a.asset["availableItems"]
            .ToDictionary(i => byPath[(string)i["item"]].Guid, i => (int)i["price"]));

    public static CatalogItem Item(string guid) => byPath.Values.FirstOrDefault(i => i.Guid == guid);
    public static CatalogItem Named(string name) => byPath.Values.First(i => i.Name == name);
}
