using System.Collections.Generic;
using UnityEngine;

namespace DatabaseSystem.Managers
{
    /// <summary>
    /// The consumable items of the game, keyed by their guid.
    /// </summary>
    public class ItemsDataManager : ScriptableObject
    {
        private Dictionary<string, Consumable> _items = new Dictionary<string, Consumable>();

        /// <summary>
        /// Builds the set from the consumable item assets; the model's guid is not serialized, so
        /// it is filled here from its asset.
        /// </summary>
        public void Initialize()
        {
            foreach (ConsumableSO consumable in Resources.LoadAll<ConsumableSO>("ScriptableObjects/Items"))
            {
                consumable.model.guid = consumable.guid;
                _items[consumable.guid] = consumable.model;
            }
        }

        public Dictionary<string, Consumable> GetAllDataObjects() => _items;
    }
}
