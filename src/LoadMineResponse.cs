/*
 * Shapes of a mine load reply: ore entries with id, amount and grid position; mine progress
 * counters with a timestamp; and the hero's occupation level, experience thresholds and tool
 * count.
 */
using System.Collections.Generic;

public class MineStatus
{
    public int collected { get; set; }
    public int total { get; set; }
    public int timestamp { get; set; }
}

public class OreLoadedFromAPI
{
    public string id { get; set; }
    public int amount { get; set; }
    public int x { get; set; }
    public int y { get; set; }
}

public class HeroDataMining
{
    public int occupationExp { get; set; }
    public int occupationLevel { get; set; }
    public int occupationExpCurrentLevel { get; set; }
    public int occupationExpNextLevel { get; set; }
    public int toolCount { get; set; }
}

public class LoadMineResponse
{
    public bool success { get; set; }
    /// <summary>
    /// Typed as object, so any JSON value kind is accepted here.
    /// </summary>
    public object errorMessage { get; set; }
    public List<OreLoadedFromAPI> ores { get; set; }
    public MineStatus mineStatus { get; set; }
    public HeroDataMining heroData { get; set; }
}
