using System.Collections.Generic;
using UnityEngine;
using Proyecto26;
using TMPro;
using UnityEngine.SceneManagement;



/// <summary>
/// Inspector entry that pairs an enemy with a spawn probability, limited to 1 to 100 in the editor.
/// </summary>
[System.Serializable]
public class WorldEnemyData
{
    public EnemySO enemySO;
    [Range(1, 100)]
    public int probability;
}

public class World : MonoBehaviour
{
    [SerializeField] private MineSO _mine;
    [SerializeField] int _NPCSpawnCount = 20;
    [SerializeField] private List<WorldEnemyData> _worldEnemies;

    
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
        // Every later RestClient request carries this header. It is an empty string when no token
        // is stored.
        RestClient.DefaultRequestHeaders["Authorization"] = PlayerPrefs.GetString("bearer_token");
        // Reading Instance runs the WorldProps static constructor, so all assets load at scene
        // start.
        WorldProps worldProps = WorldProps.Instance;
        HeroInventory inv = HeroInventory.Instance;

        int count = SceneManager.sceneCount;

        HideCollisionTilemap();
    }

    /// <summary>
    /// Only the drawing is switched off. WorldMapHandler still marks the cells of this layer as
    /// unwalkable.
    /// </summary>
    private void HideCollisionTilemap()
    {
        var colTilemap = transform.Find("Grid/HiddenCollision");
        if (colTilemap == null) return;

        var renderer = colTilemap.GetComponent<UnityEngine.Tilemaps.TilemapRenderer>();
        if (renderer != null)
            renderer.enabled = false;
    }
}
