/*
 * Holds the hero's full data as a singleton through which other code reads and changes stats. The
 * bulk updates, the named-stat updates, AddExp and DecreaseGold each raise OnHeroDataUpdated so
 * listeners can redraw. The occupation, world, position and shop setters change data without
 * raising it. Every data member reads _data, so SetFullData must run before any of them. An
 * experience gain that reaches xp_for_next_level plays a sound and refetches the full data from
 * the API, after which OnHeroLevelUp carries the server's level.
 */
using UnityEngine;
using Proyecto26;
using Sonity;
using Newtonsoft.Json;

public class HeroStats
{
    /// <summary>
    /// This is null until SetFullData runs, and a level-up refresh replaces it wholesale.
    /// </summary>
    private HeroFullData _data;

    /// <summary>
    /// Kept outside _data, so a full-data refresh leaves it unchanged.
    /// </summary>
    private bool _heroIsInShop;
    public delegate void HeroDataUpdate();
    public static event HeroDataUpdate OnHeroDataUpdated;    
    
    public delegate void HeroLevelUp(int level);
    public static event HeroLevelUp OnHeroLevelUp;
    
    private static readonly HeroStats _instance = new HeroStats();
    static HeroStats()
    {    
    }
    private HeroStats()
    {
    }
    public static HeroStats Instance
    {
        get
        {
            return _instance;            
        }
    }
    
    public void SetFullData(HeroFullData heroFullData)
    {
        _data = heroFullData;
    }

    public void updateDataWithEssentials(HeroEssentials heroDataToUpdate)
    {
        // Copies only these fields, so others such as name, skill points and xp_for_next_level
        // keep their values.
        _data.world = heroDataToUpdate.world;
        _data.gold = heroDataToUpdate.gold;
        _data.race_id = heroDataToUpdate.race_id;
        _data.level = heroDataToUpdate.level;
        _data.experience = heroDataToUpdate.experience;
        _data.x = heroDataToUpdate.x;
        _data.y = heroDataToUpdate.y;
        _data.baggage_taken = heroDataToUpdate.baggage_taken;
        _data.baggage_max = heroDataToUpdate.baggage_max;
        _data.baggage_extra = heroDataToUpdate.baggage_extra;
        _data.stamina = heroDataToUpdate.stamina;
        _data.health = heroDataToUpdate.health;
        _data.mana = heroDataToUpdate.mana;
        _data.energy = heroDataToUpdate.energy;
        _data.occupied_with = heroDataToUpdate.occupied_with;
        _data.occupation_start = heroDataToUpdate.occupation_start;
        _data.occupation_finish = heroDataToUpdate.occupation_finish;        
        OnHeroDataUpdated?.Invoke();
    }

    public void updateNumericStat(string statName, int statValue)
    {
        // Matches properties by name. An unknown name changes nothing but still raises the update
        // event.
        foreach (System.ComponentModel.PropertyDescriptor descriptor in System.ComponentModel.TypeDescriptor.GetProperties(_data))
        {
            if(descriptor.Name == statName)
            {
                descriptor.SetValue(_data, statValue);
            }
        }
        OnHeroDataUpdated?.Invoke();
    }

    public void incrementNumericStat(string statName, int statIncrement)
    {
        // Experience goes through AddExp so the level-up check runs.
        if(statName == "experience")
        {
            AddExp(statIncrement);
            return;
        }
        // The current value is cast to int, so the named property must hold an int. For example,
        // 150 with an increment of -10 becomes 140.
        int currectStatValue = (int)_data.GetType().GetProperty(statName).GetValue(_data, null);
        int newStatValue = currectStatValue + statIncrement;
        _data.GetType().GetProperty(statName).SetValue(_data, newStatValue);        
        OnHeroDataUpdated?.Invoke();
    }
    
    public void updateStats(HeroDataToUpdate heroDataToUpdate)
    {
        // Applies the subset returned by the use-item call: stamina, health, mana, gold and
        // baggage count.
        _data.stamina = heroDataToUpdate.stamina;
        _data.health = heroDataToUpdate.health;
        _data.mana = heroDataToUpdate.mana;
        _data.gold = heroDataToUpdate.gold;
        _data.baggage_taken = heroDataToUpdate.baggage_taken;
        OnHeroDataUpdated?.Invoke();
    }

    public void AddExp(int expGained)
    {
        _data.experience += expGained;
        Debug.Log("Adding exp: " + expGained);
        // One check runs per gain. Experience 90 plus 15 against a threshold of 100 triggers one
        // refresh. Experience is not reduced here, because the refetched data supplies the new
        // values.
        if(_data.experience >= _data.xp_for_next_level)
        {
            heroLevelUp();
        }
        OnHeroDataUpdated?.Invoke();
    }

    public void DecreaseGold(int goldSpent)
    {
        _data.gold -= goldSpent;
        OnHeroDataUpdated?.Invoke();
    }

    private void heroLevelUp()
    {
        AdHocSoundPlayer.Instance.PlayLevelUp();
        // The new level and stats come from the server rather than being computed locally.
        getFullDataFromAPI();
    }

    private void getFullDataFromAPI()
    {
        // Reapplies the bearer token as a default header before the request.
        RestClient.DefaultRequestHeaders["Authorization"] = PlayerPrefs.GetString("bearer_token");
        RestClient.Get(Globals.apiBasePath + "/hero/getFullData").Then(res =>
        {
            Debug.Log("HeroStats.getFullDataFromAPI: " + res.Text);
            // The hero data sits in the heroData field of the response wrapper.
            HeroFullData heroFullData = JsonConvert.DeserializeObject<HeroFullDataResponse>(res.Text).heroData;
            _data = heroFullData;
            Debug.Log("printFullStats:" + printFullStats());
            OnHeroDataUpdated?.Invoke();
            Debug.Log("Gained new Hero level: " + _data.level);
            // The event carries the level that the refresh brought.
            OnHeroLevelUp?.Invoke(_data.level);
        });
    }

    public string printStats()
    {
        return "<b>" + _data.name + "</b> (ID: " + _data.id + "), lvl " + _data.level + ", stamina: " + _data.stamina + ", health: " + _data.health + ", mana: " + _data.mana + ", gold: " + _data.gold + ", XP: " + _data.experience + " / " + _data.xp_for_next_level;
    }
    
    public string printFullStats()
    {
        return "name: " + _data.name + ", race: " + _data.race_name + ", profession: " + _data.profession_name + ", attribute points: " + _data.skill_points;
    }
    
    public string printInventoryCount()
    {
        // Capacity is base plus extra. For example, 12 taken with a max of 20 and an extra of 5
        // gives "12 / 25".
        return _data.baggage_taken + " / " + (_data.baggage_max + _data.baggage_extra);
    }

    public HeroFullData GetData()
    {
        return this._data;
    }

    public int GetID()
    {
        return this._data.id;
    }

    public int GetSkillPoints()
    {
        return this._data.skill_points;
    }

    public int GetWisdomPoints()
    {
        return this._data.wisdom_points;
    }

    public void SetOccupiedWith(string occupiedWith)
    {
        _data.occupied_with = occupiedWith;
    }

    public string GetOccupiedWith()
    {
        return _data.occupied_with;
    }

    public void SetCurrentWorldId(int worldId)
    {
        _data.world = worldId;
    }

    public int GetCurrentWorldId()
    {
        return _data.world;
    }       
    
    public int GetLevel()
    {
        return _data.level;
    }

    public bool HasHealth()
    {
        // Zero or negative counts as having no health, and HasStamina uses the same rule.
        return _data.health > 0;
    }

    public bool HasStamina()
    {
        return _data.stamina > 0;
    }

    public Vector2 GetPosition()
    {
        return new Vector2(_data.x, _data.y);
    }

    public void SetPosition(int x, int y)
    {
        _data.x = x;
        _data.y = y;
    }

    public void SetHeroIsInShop(bool isInShop)
    {
        this._heroIsInShop = isInShop;
    }

    public bool GetHeroIsInShop()
    {
        return this._heroIsInShop;
    }

    public void TriggerHeroStatsUpdate()
    {
        OnHeroDataUpdated?.Invoke();
    }
}
