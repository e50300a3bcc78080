/*
 * Mine location asset naming its occupation and tool and listing ores, each paired with an
 * inspector probability that Range limits to 1–100. The getters return the stored objects
 * themselves, so changing the returned list changes the asset.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OreData
{
    public OreSO ore;
    [Range(1, 100)]
    public int probability;
}

[CreateAssetMenu(menuName = "Locations/Mines")]
public class MineSO : LocationSO
{
    [SerializeField] private string name;
    [SerializeField] private OccupationSO occupation;
    [SerializeField] private ToolSO tool;
    [SerializeField] private List<OreData> ores = new List<OreData>();
    
    public string GetName()
    {
        return name;
    }
    
    public OccupationSO GetOccupation()
    {
        return occupation;
    }
    
    public ToolSO GetTool()
    {
        return tool;
    }
    
    public List<OreData> GetOres()
    {
        return ores;
    }
}
