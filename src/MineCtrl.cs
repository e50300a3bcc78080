/*
 * Spawns and mines the ores of whichever mine SpotMine or AreaMine reports entering, and clears
 * them again on exit. A load asks the server for the mine's ores and creates one Ore per entry
 * under this object, listed in _ores. Mining picks an ore, either the object that was hit or the
 * one at the hero's position. It posts the ore id and then applies the answer: the ore's amount,
 * its removal when mined in full, stamina, experience, the inventory reload and a level-up popup.
 * Listeners get the new mine status after each load and each successful mining.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Proyecto26;
using UnityEngine;

/// <summary>
/// Loads the current mine's ores from the server, puts an ore object at each position, and mines
/// them; the hero's raycast finds the ores by their colliders.
/// </summary>
public class MineCtrl : MonoBehaviour
{
    /// <summary>
    /// Raised when a mining attempt ends, whether the server refused it or no ore was found; a
    /// failed request does not raise it.
    /// </summary>
    public delegate void OreMined();
    public static event OreMined OnOreMined;

    /// <summary>
    /// Carries the server's mine status and hero mining data after each successful load, regenerate
    /// or mining.
    /// </summary>
    public delegate void MineStatusUpdated(MineStatus mineStatus, HeroDataMining heroData);
    public static event MineStatusUpdated OnMineStatusUpdated;

    [SerializeField] private Ore _orePrefab;
    [SerializeField] private PopupManager _popupManager;

    /// <summary>
    /// The mine being worked. It is null outside a mine, so mine() refuses.
    /// </summary>
    private MineSO _mine;
    /// <summary>
    /// May hold ores whose objects were already destroyed, hence the null checks when reading it.
    /// </summary>
    private readonly List<Ore> _ores = new List<Ore>();

    /// <summary>
    /// Both entry sources share one handler, and OnDisable must remove all four subscriptions.
    /// </summary>
    private void OnEnable()
    {
        SpotMine.OnMineEnter += loadMine;
        AreaMine.OnMineEnter += loadMine;
        SpotMine.OnMineExit += leaveMine;
        AreaMine.OnMineExit += leaveMine;
    }

    private void OnDisable()
    {
        SpotMine.OnMineEnter -= loadMine;
        AreaMine.OnMineEnter -= loadMine;
        SpotMine.OnMineExit -= leaveMine;
        AreaMine.OnMineExit -= leaveMine;
    }

    /// <summary>
    /// _mine is set at once, before the answer arrives.
    /// </summary>
    private void loadMine(MineSO mine)
    {
        _mine = mine;
        RestClient.Get(Globals.apiBasePath + "/mine/load/" + mine.guid).Then(res =>
        {
            Debug.Log(res.Text);
            mineLoaded(JsonConvert.DeserializeObject<LoadMineResponse>(res.Text));
        }).Catch(err => Debug.Log(err.Message));
    }

    /// <summary>
    /// On failure the old ores stay; on success they are cleared first, so reloading or
    /// regenerating does not stack duplicates.
    /// </summary>
    private void mineLoaded(LoadMineResponse response)
    {
        if (!response.success)
        {
            UIManager.Instance.ShowWarningBubble("Couldn't load the mine.\nError: " + response.errorMessage);
            return;
        }
        clearOres();
        foreach (OreLoadedFromAPI oreData in response.ores)
        {
            // Server x and y become the world position with z at zero.
            Ore ore = Instantiate(_orePrefab, new Vector3(oreData.x, oreData.y), Quaternion.identity, transform);
            ore.id = oreData.id;
            ore.amount = oreData.amount;
            _ores.Add(ore);
        }
        OnMineStatusUpdated?.Invoke(response.mineStatus, response.heroData);
    }

    private void leaveMine()
    {
        _mine = null;
        clearOres();
    }

    private void clearOres()
    {
        foreach (Ore ore in _ores)
        {
            if (ore != null)
            {
                Destroy(ore.gameObject);
            }
        }
        _ores.Clear();
    }

    public void MineOre(GameObject ore)
    {
        mine(ore.GetComponent<Ore>());
    }

    public void MineOreAtHeroPosition(Vector3 position)
    {
        // Only x and y are compared, so a hero at (3, 4, -1) matches an ore at (3, 4, 0). The
        // comparison is exact, so any offset finds nothing.
        mine(_ores.FirstOrDefault(ore => ore != null && (Vector2)ore.transform.position == (Vector2)position));
    }

    private void mine(Ore ore)
    {
        if (_mine == null || ore == null)
        {
            UIManager.Instance.ShowWarningBubble("There is no ore here.");
            // Raised here too, so an attempt with no ore still ends with the event.
            OnOreMined?.Invoke();
            return;
        }
        RestClient.Post(new RequestHelper
        {
            Uri = Globals.apiBasePath + "/mine/ore/" + _mine.guid,
            Params = new Dictionary<string, string> { { "ore_id", ore.id } },
            EnableDebug = true
        }).Then(res =>
        {
            Debug.Log(res.Text);
            oreMined(ore, JsonConvert.DeserializeObject<MineOreResponse>(res.Text));
            RestClient.ClearDefaultParams();
        }).Catch(err => Debug.Log(err.Message));
    }

    private void oreMined(Ore ore, MineOreResponse response)
    {
        // Raised before the success check, so server-side refusals also fire it.
        OnOreMined?.Invoke();
        if (!response.success)
        {
            UIManager.Instance.ShowWarningBubble("Couldn't mine.\nError: " + response.errorMessage);
            return;
        }
        // A fully mined ore also leaves _ores, so position lookups no longer find it.
        ore.amount = response.minedOre.amount;
        if (response.minedOre.minedInFull)
        {
            _ores.Remove(ore);
            Destroy(ore.gameObject);
        }
        // Negated to lower stamina: staminaUsed 5 takes 5 off.
        HeroStats.Instance.incrementNumericStat("stamina", -response.staminaUsed);
        HeroStats.Instance.AddExp(response.expGained);
        HeroInventory.Instance.ReLoadHeroInventory();
        if (response.occupationLevelUp != null)
        {
            _popupManager.AddLevelUpPopup("Gained new " + response.occupationLevelUp.name + " level: ", "" + response.occupationLevelUp.level);
        }
        OnMineStatusUpdated?.Invoke(response.mineStatus, response.heroData);
    }

    public void RegenerateOres()
    {
        // Regeneration answers in the same shape as a load, so the ores are rebuilt through
        // mineLoaded.
        RestClient.Post(new RequestHelper
        {
            Uri = Globals.apiBasePath + "/mine/regenerate/" + _mine.guid,
            EnableDebug = true
        }).Then(res =>
        {
            Debug.Log(res.Text);
            mineLoaded(JsonConvert.DeserializeObject<LoadMineResponse>(res.Text));
        }).Catch(err => Debug.Log(err.Message));
    }

    /// <summary>
    /// The answer of the yes/no modal that UIMineStatus opens; learning goes to the server as
    /// ProductionCtrl's does, and the mine is loaded again to show the occupation.
    /// </summary>
    public void LearnOccupationConfirmed(object nothing)
    {
        RestClient.Post(new RequestHelper
        {
            Uri = Globals.apiBasePath + "/hero/learnOccupation",
            Params = new Dictionary<string, string> { { "occupation_id", _mine.GetOccupation().guid } },
            EnableDebug = true
        }).Then(res =>
        {
            Debug.Log(res.Text);
            LearnOccupationResponse response = JsonConvert.DeserializeObject<LearnOccupationResponse>(res.Text);
            RestClient.ClearDefaultParams();
            if (response.success)
            {
                // Takes 3 wisdom points off locally, then reloads the mine to refresh its status.
                HeroStats.Instance.incrementNumericStat("wisdom_points", -3);
                loadMine(_mine);
            }
            else
            {
                UIManager.Instance.ShowWarningBubble("Couldn't learn " + _mine.GetOccupation().name + ".\nError: " + response.message);
            }
        }).Catch(err => Debug.Log(err.Message));
    }
}
