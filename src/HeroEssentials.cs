/*
 * Core hero state covering stats, world and grid position, baggage, occupation timing and movement
 * fields. CreateFromJSON fills it with Unity's JsonUtility.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class HeroEssentials
{
    public int id;
    public string name;
    public int race_id;
    public int health;
    public int stamina;
    public int world;
    public int x;
    public int y;
    public int mana;
    public int energy;
    public int gold;
    public int experience;
    public int level;
    public int baggage_taken;
    public int baggage_max;
    public int baggage_extra;
    
    public string occupied_with;
    public int occupation_start;
    public int occupation_finish;

    public string facing = "right";
    public string state = "idle";
    public string step_init;
    public int previous_position;
    public string path;

    /// <summary>
    /// JsonUtility matches JSON keys to these public fields by their exact names, and throws on
    /// malformed JSON.
    /// </summary>
    public static HeroEssentials CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<HeroEssentials>(jsonString);
    }
}
