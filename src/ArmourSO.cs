/*
 * Armour item asset pairing an Armour model with an armour type returned by GetItemType.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Items/Armour")]
public class ArmourSO : ItemSO
{
    public Armour model;

    [SerializeField] private ArmourType type;

    public ArmourType GetItemType() => type;
}
