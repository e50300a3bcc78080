/// <summary>
/// Mining reply: the mined ore with amount and a full-mined flag, mine and hero occupation status,
/// experience gained, stamina used, and hero or occupation level-ups given as name and level.
/// </summary>
public class MinedOre
{
    public string id { get; set; }
    public int amount { get; set; }
    public bool minedInFull { get; set; }
}

public class LevelUpResponse{
    public string name { get; set; }
    public int level { get; set; }

}

public class MineOreResponse
{
    public bool success { get; set; }
    public object errorMessage { get; set; }
    public MinedOre minedOre { get; set; }
    public MineStatus mineStatus { get; set; }
    public HeroDataMining heroData { get; set; }
    public int expGained { get; set; }
    public int staminaUsed { get; set; }
    public LevelUpResponse heroLevelUp { get; set; }
    public LevelUpResponse occupationLevelUp { get; set; }

}
