/*
 * Loads the current world's monsters from the server when the scene starts, places casual
 * characters on the movement graph, and every few seconds sends the non-animal ones on a random
 * stroll. Monsters are kept in _monsters under their server id, and placeMonster refuses an id
 * already present, so the initial load and websocket spawn notices can overlap without duplicates.
 * fight posts to the server, and fought applies the outcome to HeroStats, removes a beaten monster
 * and raises OnFightEnded. Websocket kill and spawn events run through MainThreadQueue and are
 * ignored for other worlds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Proyecto26;
using UnityEngine;

/// <summary>
/// Places the world's monsters from the server and its casual people and animals, runs the hero's
/// fights, and follows the monsters that other players kill or that come back.
/// </summary>
public class NPCCtrl : MonoBehaviour
{
    /// <summary>
    /// Carries the animation the hero should play next: "Idle" after a win or a failed request,
    /// "Dying" after a loss.
    /// </summary>
    public delegate void FightEnded(string animation);
    public static event FightEnded OnFightEnded;

    [SerializeField] private NPCdynamic _npcPrefab;
    /// <summary>
    /// Seconds between stroll rounds; it is read at every wait, so a change applies from the next
    /// round.
    /// </summary>
    [SerializeField] private float _strollInterval = 5f;

    /// <summary>
    /// Lookups skip null entries, which Unity reports for destroyed objects.
    /// </summary>
    private readonly List<NPCdynamic> _monsters = new List<NPCdynamic>();
    /// <summary>
    /// Only non-animal casuals are kept, because only they are re-pathed by stroll; animals get
    /// AnimalBehaviour and are not tracked.
    /// </summary>
    private readonly List<NPCdynamic> _casuals = new List<NPCdynamic>();

    private void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so the static events do not call a disabled
        // controller.
        WebSockets.OnNpcKilled += npcKilled;
        WebSockets.OnNpcSpawned += npcSpawned;
    }

    private void OnDisable()
    {
        WebSockets.OnNpcKilled -= npcKilled;
        WebSockets.OnNpcSpawned -= npcSpawned;
    }

    void Start()
    {
        loadMonsters();
        placeCasualCharacters();
        StartCoroutine(stroll());
    }

    private void loadMonsters()
    {
        // The world id is read when the request is sent; the answer arrives later, and a failure
        // is only logged.
        RestClient.Get(Globals.apiBasePath + "/npc/load/" + HeroStats.Instance.GetCurrentWorldId()).Then(res =>
        {
            Debug.Log(res.Text);
            LoadNPCsResponse response = JsonConvert.DeserializeObject<LoadNPCsResponse>(res.Text);
            foreach (NpcOnMap npc in response.npcs)
            {
                placeMonster(npc.id, npc.typeId, npc.x, npc.y, npc.facing);
            }
        }).Catch(err => Debug.Log(err.Message));
    }

    private void placeMonster(string id, string typeId, int x, int y, string facing)
    {
        CharacterSO character = WorldProps.Instance.getNPCById(typeId);
        // Unknown type ids are skipped, and an id already on the map is not placed twice, as when
        // a spawn notice repeats a monster the load already placed.
        if (character == null || _monsters.Any(m => m != null && m.GetId() == id))
        {
            return;
        }
        NPCdynamic monster = Instantiate(_npcPrefab, transform);
        monster.Init(id, character, x, y, facing);
        _monsters.Add(monster);
    }

    /// <summary>
    /// Each casual character starts on a vertex of the movement graph (listed after the locations);
    /// animals act by themselves.
    /// </summary>
    private void placeCasualCharacters()
    {
        // Without a tagged movement graph no casuals are placed, and stroll then loops over an
        // empty list.
        if (GameObject.FindWithTag("MovementGraph") == null)
        {
            return;
        }
        List<Vertex> vertices = NPCPathFinderMenager.Instance.GetVertexList();
        CharacterSO[] casuals = WorldProps.Instance.GetAllCasualNPCs();
        for (int i = 0; i < casuals.Length && vertices.Count > 0; i++)
        {
            // Takes vertices from the end of the list backwards and wraps around: with 3 vertices
            // and 5 casuals, i = 0..4 gives indices 2, 1, 0, 2, 1.
            Vertex start = vertices[vertices.Count - 1 - i % vertices.Count];
            NPCdynamic casual = Instantiate(_npcPrefab, transform);
            // The character asset's guid serves as the casual's id, and every casual starts facing
            // right.
            casual.Init(casuals[i].guid, casuals[i], start.X, start.Y, "right");
            if (casuals[i] is AnimalSO)
            {
                casual.gameObject.AddComponent<AnimalBehaviour>();
            }
            else
            {
                _casuals.Add(casual);
            }
        }
    }

    private IEnumerator stroll()
    {
        // Runs until the component's coroutines stop; each round gives every strolling casual a
        // new path.
        while (true)
        {
            yield return new WaitForSeconds(_strollInterval);
            foreach (NPCdynamic casual in _casuals)
            {
                casual.SetRandomPath();
            }
        }
    }

    public void fight(GameObject npc)
    {
        // Expects NPCdynamic on the object; the request carries no body, since the monster id
        // travels in the path.
        NPCdynamic monster = npc.GetComponent<NPCdynamic>();
        RestClient.Post(new RequestHelper
        {
            Uri = Globals.apiBasePath + "/npc/fight/" + monster.GetId(),
            EnableDebug = true
        }).Then(res =>
        {
            Debug.Log(res.Text);
            fought(monster, JsonConvert.DeserializeObject<FightResponse>(res.Text));
        }).Catch(err =>
        {
            Debug.Log(err.Message);
            // A failed request still returns the hero to Idle, so the fight state ends.
            OnFightEnded?.Invoke("Idle");
        });
    }

    private void fought(NPCdynamic monster, FightResponse response)
    {
        // Health and stamina are set to the server's final values and experience is added either
        // way; gold goes up by goldTaken on a win and down by it on a loss, so 15 becomes +15 or
        // -15.
        bool heroWon = response.fightOutcome.winner == "attacker";
        Fighter hero = response.finalStats.attacker;
        HeroStats.Instance.updateNumericStat("health", hero.health);
        HeroStats.Instance.updateNumericStat("stamina", hero.stamina);
        HeroStats.Instance.incrementNumericStat("gold", heroWon ? response.fightOutcome.goldTaken : -response.fightOutcome.goldTaken);
        HeroStats.Instance.AddExp(response.fightOutcome.experienceGained.attacker);
        if (heroWon)
        {
            // Removed before Die, so a later kill notice for the same id finds nothing.
            _monsters.Remove(monster);
            monster.Die();
            UIManager.Instance.ShowInfoBubble("You defeated " + monster.name + ".");
        }
        else
        {
            monster.Action("Idle");
            UIManager.Instance.ShowWarningBubble(monster.name + " defeated you.");
        }
        OnFightEnded?.Invoke(heroWon ? "Idle" : "Dying");
    }

    private void npcKilled(string uuid, int worldId)
    {
        // Queued on MainThreadQueue so the list and scene objects are handled on Unity's main
        // thread.
        MainThreadQueue.ExecuteOnMainThread(() =>
        {
            NPCdynamic monster = _monsters.FirstOrDefault(m => m != null && m.GetId() == uuid);
            // Kills in other worlds are ignored, and an id no longer in the list, such as one the
            // hero already defeated, does nothing.
            if (monster != null && worldId == HeroStats.Instance.GetCurrentWorldId())
            {
                _monsters.Remove(monster);
                monster.Die();
            }
        });
    }

    private void npcSpawned(WebSocketNpcSpawnedData data)
    {
        MainThreadQueue.ExecuteOnMainThread(() =>
        {
            if (data.world_id == HeroStats.Instance.GetCurrentWorldId())
            {
                // placeMonster drops the notice when the type is unknown or the id is already on
                // the map.
                placeMonster(data.npc_id, data.type_id, data.x, data.y, data.facing);
            }
        });
    }
}
