/*
 * Complete hero record with properties named after JSON keys. It holds every value HeroEssentials
 * has, plus attributes, maximum health, stamina and mana, bank, race and profession names, and
 * experience thresholds for the current and next level.
 */
using Newtonsoft.Json;
using System;
public class HeroFullData
{
    public int id { get; set; }
    public int user_id { get; set; }
    public int race_id { get; set; }
    /// <summary>
    /// Nullable, so a JSON null here does not fail as it would for a plain int.
    /// </summary>
    public int? profession_id { get; set; }
    public int skill_points { get; set; }
    public int wisdom_points { get; set; }
    public string occupied_with { get; set; }
    public int MM { get; set; }
    public int stamina_max { get; set; }
    public int health_max { get; set; }
    public int mana_max { get; set; }
    public int strength { get; set; }
    public int dexterity { get; set; }
    public int intelligence { get; set; }
    public int vitality { get; set; }
    public int quickness { get; set; }
    public int endurance { get; set; }
    public int gender { get; set; }
    public int bank { get; set; }
    /// <summary>
    /// Typed as object, so any JSON value kind is accepted in whatever form the deserializer
    /// produces.
    /// </summary>
    public object created_at { get; set; }
    /// <summary>
    /// Typed as DateTime, so the incoming text must be a date the deserializer can parse.
    /// </summary>
    public DateTime updated_at { get; set; }
    public string race_name { get; set; }
    public string profession_name { get; set; }
    public string name { get; set; }
    public int health { get; set; }
    public int stamina { get; set; }
    public int world { get; set; }
    public int x { get; set; }
    public int y { get; set; }
    public int mana { get; set; }
    public int energy { get; set; }
    public int gold { get; set; }
    public int experience { get; set; }
    public int level { get; set; }
    public int baggage_taken { get; set; }
    public int baggage_max { get; set; }
    public int baggage_extra { get; set; }
    public int occupation_start { get; set; }
    public int occupation_finish { get; set; }
    public string facing { get; set; }
    public string state { get; set; }
    public string step_init { get; set; }
    public int previous_position { get; set; }
    public string path { get; set; }
    public int xp_for_current_level { get; set; }
    public int xp_for_next_level { get; set; } 
}
