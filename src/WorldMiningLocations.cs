/*
 * Fixed world ids, with a table of which worlds count as mining locations. WorldProps casts the
 * hero's current world id to WorldName and reads this table.
 */
using System.Collections.Generic;
using UnityEngine;


public enum WorldName: ushort {
    MAETERIA = 1,
    KERBAS = 2,
    AGRESION = 3,
    FALLOUT = 4,
    DARK_MINER = 5,
};

public static class WorldMiningLocations
{
    public static Dictionary<WorldName, bool> MiningLocations = new Dictionary<WorldName, bool>
    {
        { WorldName.MAETERIA, false },
        { WorldName.KERBAS, true },
        { WorldName.AGRESION, false },
        { WorldName.FALLOUT, false },
        { WorldName.DARK_MINER, true }
    };
}
