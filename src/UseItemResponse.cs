/*
 * Item-use reply read by JsonUtility: a success flag, error text, and a nested set of stamina,
 * health, mana, gold and baggage_taken values. Each type has its own CreateFromJSON.
 */
using System;
using UnityEngine;

[System.Serializable]
public class HeroDataToUpdate
{
    public int stamina;
    public int health;
    public int mana;
    public int gold;
    public int baggage_taken;

    public static HeroDataToUpdate CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<HeroDataToUpdate>(jsonString);
    }
}

[System.Serializable]
public class UseItemResponse
{
    public bool success;
    public string error_message;
    public HeroDataToUpdate hero_data_to_update;

    public static UseItemResponse CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<UseItemResponse>(jsonString);
    }
}
