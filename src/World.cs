/*
 * Sets up a world scene and keeps the other players' heroes in step with the server. Start puts
 * the saved bearer token on RestClient requests, hides the collision tilemap's renderer and
 * fetches the active heroes over REST. Each hero becomes a HeroDynamic child of this object,
 * registered in OtherHeroes. WebSocket events then add, remove or re-path those heroes on the main
 * thread, and OnDisable empties the registry.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Proyecto26;
using TMPro;
using UnityEngine.SceneManagement;



[System.Serializable]
public class WorldEnemyData
{
    public EnemySO enemySO;
    /// <summary>
    /// Range only limits the value in the Inspector; nothing here checks it at runtime.
    /// </summary>
    [Range(1, 100)]
    public int probability;
}

public class World : MonoBehaviour
{
    [SerializeField] private MineSO _mine;
    [SerializeField] int _NPCSpawnCount = 20;
    [SerializeField] private List<WorldEnemyData> _worldEnemies;
    [SerializeField] private HeroDynamic _heroDynamicPrefab;

    
    public MineSO GetMineInfo()
    {
        return _mine;
    }
    public int GetNPCSpawnCount()
    {
        return _NPCSpawnCount;
    }

    public List<WorldEnemyData> GetEnemies()
    {
        return _worldEnemies;
    }

    void Start()
    {
        // Every later RestClient call, including the one in loadOtherHeroes, sends this header.
        RestClient.DefaultRequestHeaders["Authorization"] = PlayerPrefs.GetString("bearer_token");
        // Reading WorldProps.Instance runs its static constructor, which loads the item and
        // character assets from Resources.
        WorldProps worldProps = WorldProps.Instance;
        HeroInventory inv = HeroInventory.Instance;

        int count = SceneManager.sceneCount;

        HideCollisionTilemap();
        loadOtherHeroes();
    }

    /// <summary>
    /// The socket's events come on its own thread, so each is handed to the main thread.
    /// </summary>
    private void OnEnable()
    {
        WebSockets.OnHeroEnteringWorld += heroEnteringWorld;
        WebSockets.OnHeroLeavingWorld += heroLeavingWorld;
        WebSockets.OnOtherHeroNewPath += otherHeroNewPath;
    }

    private void OnDisable()
    {
        WebSockets.OnHeroEnteringWorld -= heroEnteringWorld;
        WebSockets.OnHeroLeavingWorld -= heroLeavingWorld;
        WebSockets.OnOtherHeroNewPath -= otherHeroNewPath;
        // The other heroes belong to this world and go with it.
        foreach (HeroDynamic hero in OtherHeroes.Instance.GetHeroes().ToArray())
        {
            OtherHeroes.Instance.RemoveHero(hero);
        }
    }

    private void loadOtherHeroes()
    {
        RestClient.Get(Globals.apiBasePath + "/hero/getEssentialData").Then(res =>
        {
            EssentialDataResponse essentialData = JsonConvert.DeserializeObject<EssentialDataResponse>(res.Text);
            // The whole list is stored, including the player's own hero; filtering happens only in
            // addOtherHero.
            OtherHeroes.Instance.PopulateHeroesEssentials(essentialData.activeHeroes);
            foreach (HeroEssentials hero in essentialData.activeHeroes)
            {
                addOtherHero(hero);
            }
        });
    }

    private void addOtherHero(HeroEssentials hero)
    {
        // Skips the player's own hero and any id already registered, so the REST load and an
        // entering event for the same hero spawn just one object.
        if (hero.id == HeroStats.Instance.GetID() || OtherHeroes.Instance.HeroIdExists(hero.id))
        {
            return;
        }
        // Spawned as a child of this world object.
        HeroDynamic heroDynamic = Instantiate(_heroDynamicPrefab, transform);
        heroDynamic.Init(hero);
        OtherHeroes.Instance.AddHero(heroDynamic);
    }

    private void heroEnteringWorld(WebSocketHeroWorldData data)
    {
        MainThreadQueue.ExecuteOnMainThread(() =>
        {
            // Heroes entering any other world are ignored.
            if (data.world_id == HeroStats.Instance.GetCurrentWorldId())
            {
                addOtherHero(data.hero);
            }
        });
    }

    private void heroLeavingWorld(WebSocketHeroWorldData data)
    {
        MainThreadQueue.ExecuteOnMainThread(() =>
        {
            HeroDynamic hero = OtherHeroes.Instance.GetHeroById(data.hero_id);
            if (hero != null)
            {
                // Removed from the registry before being destroyed, so later lookups never return
                // a destroyed object.
                OtherHeroes.Instance.RemoveHero(hero);
                Destroy(hero.gameObject);
            }
        });
    }

    private void otherHeroNewPath(WebSocketNewPathData data)
    {
        MainThreadQueue.ExecuteOnMainThread(() =>
        {
            HeroDynamic hero = OtherHeroes.Instance.GetHeroById(data.heroID);
            if (hero != null)
            {
                // The path is rebuilt from the socket data; ids that match no registered hero are
                // ignored.
                hero.SetPathSteps(PathFinder.getPathStepsFromWebSocket(data.path));
            }
        });
    }

    private void HideCollisionTilemap()
    {
        // Only the renderer is switched off, so the tilemap and its tiles stay in the scene and
        // WorldMapHandler still reads them.
        var colTilemap = transform.Find("Grid/HiddenCollision");
        if (colTilemap == null) return;

        var renderer = colTilemap.GetComponent<UnityEngine.Tilemaps.TilemapRenderer>();
        if (renderer != null)
            renderer.enabled = false;
    }
}
