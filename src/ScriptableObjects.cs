/*
 * Plain serializable data for armour, consumables and weapons. Range attributes turn the marked
 * Inspector fields into bounded sliders, and guid is NonSerialized, so Unity neither saves nor
 * shows it.
 */
using UnityEngine;

[System.Serializable]
public class Armour
{
    [System.NonSerialized]
    public string guid;
    public string name;
    [Range(0, 1000)]
    public int armour;
    [Range(0, 5000)]
    public int durabilityMax;
    [Range(0, 10)]
    public int staminaUsage;
}

[System.Serializable]
public class Consumable
{
    [System.NonSerialized]
    public string guid;
    public string name;
    public int healthRecovery;
    public int staminaRecovery;
    public int manaRecovery;
}

[System.Serializable]
public class Weapon
{
    [System.NonSerialized]
    public string guid;
    public string name;
    [Range(0, 1000)]
    public int damage;
    [Range(0, 5000)]
    public int durabilityMax;
    [Range(0, 10)]
    public int staminaUsage;
}
