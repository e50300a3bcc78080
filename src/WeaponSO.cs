/*
 * Weapon item asset pairing a Weapon model with a Sonity SoundEvent and a weapon type, both
 * returned by getters.
 */
using Sonity;
using UnityEngine;

[CreateAssetMenu(menuName = "Items/Weapons")]
public class WeaponSO : ItemSO
{
    public Weapon model;

    [SerializeField] private SoundEvent weaponSound;
    [SerializeField] private WeaponType type;

    public SoundEvent GetSound() => weaponSound;
    public WeaponType GetItemType() => type;
}
