/*
 * Consumable item asset pairing a Consumable model with its consumable type.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Items/Consumables")]
public class ConsumableSO : ItemSO
{    
    public Consumable model;
    public ConsumableType type;
}
