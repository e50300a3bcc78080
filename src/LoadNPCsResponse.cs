/*
 * Map population reply: NPCs with type, grid position and facing, and monsters with their last
 * killer and birth time. It also carries success and error fields.
 */
using System.Collections.Generic;

public class NpcOnMap
{
    public string id { get; set; }
    public string typeId { get; set; }
    public int x { get; set; }
    public int y { get; set; }
    public string facing { get; set; }
}

public class MonstrumOnMap
{
    public string id { get; set; }
    public string lastKilledBy { get; set; }
    public int birthTime { get; set; }
    public string facing { get; set; }
}

public class LoadNPCsResponse
{
    public bool success { get; set; }
    public object errorMessage { get; set; }
    public List<NpcOnMap> npcs { get; set; }
    public List<MonstrumOnMap> monstra { get; set; }
}
