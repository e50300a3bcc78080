/*
 * Runs a test scene that loads the item data and logs it. Awake initializes the ItemsDataManager,
 * so its data exists before Start. Start then logs each entry's id, name and health recovery,
 * followed by the whole collection as indented JSON.
 */
using DatabaseSystem.Managers;
using UnityEngine;
using Newtonsoft.Json;

namespace DatabaseSystem.Tests
{
    public class InventoryTestContext : MonoBehaviour
    {
        [SerializeField] private ItemsDataManager itemsDataManager;


        private void Awake()
        {
            itemsDataManager.Initialize();
        }

        private void Start()
        {
            foreach (var itemEntry in itemsDataManager.GetAllDataObjects())
            {
                Debug.Log($"Added new item to backpack - id:[{itemEntry.Key}] name:[{itemEntry.Value.name}, healthRecovery:[{itemEntry.Value.healthRecovery}]]");
            }
            // Ignoring reference loops makes Json.NET skip any property that points back to an
            // object already being written, so cyclic object graphs are dumped instead of
            // throwing.
            Debug.Log(JsonConvert.SerializeObject(itemsDataManager.GetAllDataObjects(), Formatting.Indented, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore }));
        }
    }
}
