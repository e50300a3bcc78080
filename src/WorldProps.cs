/*
 * Process-wide catalogue of game assets and world facts. The static constructor creates the single
 * instance, and its constructor loads items, NPCs, casual NPCs and hero characters from Resources
 * once. Lookups scan those arrays by guid and return the first match, or null. World questions
 * read the hero's current world id from HeroStats and interpret it through WorldName and
 * WorldMiningLocations.
 */
using System;
using UnityEngine;


public class WorldProps
{
    private ItemSO[] items;
    private CharacterSO[] NPCs;
    private CharacterSO[] casualNPCs;
    private CharacterSO[] heroCharacters;
    private CharacterSO[] characters;
    /// <summary>
    /// Stored and returned exactly as given, with no parsing.
    /// </summary>
    private string _serverStartTimestamp;

    private static readonly WorldProps instance;

    static WorldProps()
    {
        instance = new WorldProps();
    }

    private WorldProps()
    {
        // The loading runs inside the constructor, so the first access to Instance bears its cost;
        // the arrays are not reloaded afterwards.
        loadAllItems();
        loadAllNPCs();
        loadCasualNPCs();
        loadHeroCharacters();
    }

    public void SetServerStartTimestamp(string serverStartTimestamp)
    {
        _serverStartTimestamp = serverStartTimestamp;
    }
    public string GetServerStartTimestamp()
    {
        return _serverStartTimestamp;
    }

    private void loadAllItems()
    {
        items = Resources.LoadAll<ItemSO>("ScriptableObjects/Items");
    }

    private void loadAllCharacters()
    {
        characters = Resources.LoadAll<CharacterSO>("ScriptableObjects/Characters");
    }

    private void loadAllNPCs()
    {
        NPCs = Resources.LoadAll<CharacterSO>("ScriptableObjects/Characters/NPCs");
    }

    private void loadCasualNPCs()
    {
        casualNPCs = Resources.LoadAll<CharacterSO>("ScriptableObjects/Characters/NPCs/Casual");
    }

    private void loadHeroCharacters()
    {
        heroCharacters = Resources.LoadAll<CharacterSO>("ScriptableObjects/Characters/Heroes");
    }


    public static WorldProps Instance
    {
        get { return instance; }
    }



    public ItemSO[] getAllItems()
    {
        return items;
    }

    public string getSceneNameByHeroWorld()
    {
        int worldId = HeroStats.Instance.GetCurrentWorldId();
        // Enum.GetName returns null for an id with no WorldName member. For example, id 2 gives
        // "KERBAS".
        string sceneName = Enum.GetName(typeof(WorldName), worldId);
        return sceneName;
    }

    public bool heroIsInMiningLocation()
    {
        int worldIdInt = HeroStats.Instance.GetCurrentWorldId();
        // A checked cast makes an id outside 0 to 65535 throw OverflowException instead of
        // wrapping. For example, 5 is DARK_MINER and returns true, 1 is MAETERIA and returns
        // false, and 9 is undefined and returns false.
        ushort worldId = checked((ushort)worldIdInt);
        if (Enum.IsDefined(typeof(WorldName), worldId))
        {
            WorldName worldName = (WorldName)worldId;
            // A defined world that is missing from the table also returns false.
            if (WorldMiningLocations.MiningLocations.TryGetValue(worldName, out bool isMine))
            {
                return isMine;
            }
        }

        return false;
    }

    public bool IsHeroWorldUnderground()
    {
        int hId = HeroStats.Instance.GetCurrentWorldId();
        // Matched against the raw int, so 1000 returns true even though it has no WorldName
        // member.
        switch (hId)
        {
            case (int)WorldName.KERBAS:
                return true;

            case (int)WorldName.DARK_MINER:
                return true;
            
            case 1000:
                return true;
            
            default:
                return false;
        }
    }

    public ItemSO getItemById(string guid)
    {
        // Linear scan on every call, so the cost grows with the number of item assets.
        foreach(ItemSO item in items){
            if(item.guid == guid){
                return item;
            }
        }
        return null;
    }

    public CharacterSO getNPCById(string guid)
    {
        foreach(CharacterSO npc in NPCs){
            if(npc.guid == guid){
                return npc;
            }
        }
        return null;
    }

    public CharacterSO[] GetAllCasualNPCs()
    {
        return casualNPCs;
    }

    public HeroSO getHeroCharacterByRaceId(int raceId)
    {
        string guid;
        // Race ids 1 to 6 each select a fixed hero asset guid.
        switch (raceId)
        {
            case 1:
                guid = "8b8ce714-baf4-42c5-bdea-c55b217ea80c";
                break;
            case 2:
                guid = "6b114af9-87df-4343-9879-94d552839ccf";
                break;
            case 3:
                guid = "63b003a7-463b-494f-97a6-ba3f6f9c58e2";
                break;
            case 4:
                guid = "7549749c-072e-439c-b016-eccce8043bdb";
                break;
            case 5:
                guid = "29d4d445-d965-4d4d-9e4d-8f04724fff4a";
                break;
            case 6:
                guid = "110c4dbc-cd16-473d-bf4c-614556bd4f5c";
                break;
            default:
                guid = "";
                break;
        }
        
        // Returns the first hero asset whose guid matches, or null when none does.
        foreach(HeroSO hero in heroCharacters){
            if(hero.guid == guid){
                return hero;
            }
        }
        return null;
    }
}
