/*
 * Describes a fight: per-fighter combat stats, rounds with outcome, hit zone, damage and stat
 * snapshots, and a final result with winner, gold taken and experience for both sides. FinalStats,
 * InitialStats and NewStats share one shape, an attacker Fighter and a defender Fighter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class Fighter
{
    public string id { get; set; }
    public string name { get; set; }
    public int level { get; set; }
    public int damage { get; set; }
    public int defence { get; set; }
    public int chanceToHit { get; set; }
    public int chanceToDodge { get; set; }
    public int staminaUsageAttack { get; set; }
    public int staminaUsageDefence { get; set; }
    public int stamina { get; set; }
    public int staminaMax { get; set; }
    public int health { get; set; }
    public int healthMax { get; set; }
    public int mana { get; set; }
    public int manaMax { get; set; }
    public int distance { get; set; }
}

public class DestroyedEquipment
{
    /// <summary>
    /// JSON keys "1" and "2" are not valid C# names, so JsonProperty maps them to _1 and _2. Their
    /// list items stay untyped objects.
    /// </summary>
    [JsonProperty("1")]
    public List<object> _1 { get; set; }

    [JsonProperty("2")]
    public List<object> _2 { get; set; }
}

public class ExperienceGained
{
    public int attacker { get; set; }
    public int defender { get; set; }
}

public class FightOutcome
{
    public string winner { get; set; }
    public int goldTaken { get; set; }
    public ExperienceGained experienceGained { get; set; }
}

public class FightRound
{
    public string attacker { get; set; }
    public string defender { get; set; }
    public string outcome { get; set; }
    public string hitInto { get; set; }
    /// <summary>
    /// Nullable, so a round whose JSON damage is null or missing keeps null instead of reading as
    /// 0.
    /// </summary>
    public int? damage { get; set; }
    public DestroyedEquipment destroyedEquipment { get; set; }
    public NewStats newStats { get; set; }
}

public class FinalStats
{
    public Fighter attacker { get; set; }
    public Fighter defender { get; set; }
}

public class InitialStats
{
    public Fighter attacker { get; set; }
    public Fighter defender { get; set; }
}

public class NewStats
{
    public Fighter attacker { get; set; }
    public Fighter defender { get; set; }
}

public class FightResponse
{
    public FinalStats finalStats { get; set; }
    public FightOutcome fightOutcome { get; set; }
}
