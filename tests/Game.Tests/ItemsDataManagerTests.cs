/*
 * Checks that InventoryTestContext, loaded in a registered scene with a fresh ItemsDataManager,
 * logs one line for each consumable item and then the whole set as JSON. Log messages are captured
 * through Application.logMessageReceived while the scene loads and runs briefly. They are then
 * compared with the item JSON files on disk whose class is ConsumableSO.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DatabaseSystem.Managers;
using DatabaseSystem.Tests;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ItemsDataManagerTests : GameTest
{
    [Fact]
    public void InventoryTestContext_LogsEveryConsumableAndTheSet()
    {
        var log = new List<string>();
        Application.LogCallback record = (message, stack, type) => log.Add(message);
        // The handler is removed after the 0.1 s wait, so only messages from the scene load and
        // its first moments are compared.
        Application.logMessageReceived += record;
        SceneManager.Register("InventoryTest", () =>
            Build.Object("Context").AddComponent<InventoryTestContext>().Set("itemsDataManager", ScriptableObject.CreateInstance<ItemsDataManager>()));
        SceneManager.LoadScene("InventoryTest");
        Player.Wait(0.1f);
        Application.logMessageReceived -= record;

        var consumables = Directory.GetFiles(Path.Combine(Resources.root, "ScriptableObjects/Items"), "*.json", SearchOption.AllDirectories)
            .Select(f => JObject.Parse(File.ReadAllText(f))).Where(a => (string)a["class"] == "ConsumableSO").ToList();
        foreach (var c in consumables)
            Assert.Contains($"Added new item to backpack - id:[{c["guid"]}] name:[{c["model"]["name"]}, healthRecovery:[{c["model"]["healthRecovery"]}]]", log);
        // The last captured message must parse as a JSON object keyed by item guid, and both key
        // lists are sorted so their order does not matter.
        var set = JObject.Parse(log.Last());
        Assert.Equal(consumables.Select(c => (string)c["guid"]).OrderBy(g => g), set.Properties().Select(p => p.Name).OrderBy(g => g));
        Assert.Equal(30, (int)set[(string)consumables.First(c => (string)c["model"]["name"] == "Health Potion")["guid"]]["healthRecovery"]);
    }
}
