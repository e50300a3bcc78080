/*
 * Builds the shared WorldMap from the scene's tilemaps at Start and writes the blocking tiles to a
 * JSON file. initTilemaps indexes every Tilemap by its GameObject name. saveTilemapData first
 * sizes WorldMap from the bounds of the tilemaps outside the Collision and Water group. It then
 * walks each blocking layer, marks every occupied cell unwalkable and records its tile and
 * position. The list of TilemapData goes to FileHandler.SaveToJSON under filename.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class WorldMapHandler : MonoBehaviour
{
    private WorldMap worldMap;
    
    /// <summary>
    /// Keyed by tilemap name; a second tilemap with the same name makes Dictionary.Add throw
    /// ArgumentException.
    /// </summary>
    private Dictionary<string, Tilemap> tilemaps = new Dictionary<string, Tilemap>();
    [SerializeField] private string filename = "maeteria.json";


    // Start is called before the first frame update
    void Start()
    {
        worldMap = WorldMap.Instance;
        initTilemaps();
        saveTilemapData();
    }

    void initTilemaps()
    {
        // FindObjectsOfType returns only active objects, so tilemaps on inactive GameObjects are
        // neither sized nor marked.
        Tilemap[] tArray = FindObjectsOfType<Tilemap>();
        foreach (Tilemap t in tArray)
        {
            tilemaps.Add(t.name, t);
        }
    }

    void saveTilemapData()
    {
        List<TilemapData> tilemapObjects = new List<TilemapData>();

        // The grid must be sized first, because setPositionAsUnWalkable writes into gridArray.
        initWorldMap();

        foreach (KeyValuePair<string, Tilemap> entry in tilemaps)
        {
            // Only these named layers block movement; every other tilemap is left out of both the
            // grid and the file.
            if (entry.Key == "Collision" ||
                entry.Key == "Collision +1" ||
                entry.Key == "Collision +2" ||
                entry.Key == "HiddenCollision" ||
                entry.Key == "Water" ||
                entry.Key == "City Walls" ||
                entry.Key == "Lakes" ||
                entry.Key == "Hills"
                )
            {
                TilemapData tilemapData = new TilemapData();
                tilemapData.key = entry.Key;
                foreach (Vector3Int pos in entry.Value.cellBounds.allPositionsWithin)
                {
                    // cellBounds can cover empty cells, which return null and are skipped.
                    TileBase tile = entry.Value.GetTile(pos);

                    if (tile != null)
                    {
                        TileInfo tileInfo = new TileInfo(tile, pos);
                        tilemapData.tiles.Add(tileInfo);
                        // Tiles from the layers left out of the bounds can lie outside the grid;
                        // WorldMap silently drops those.
                        worldMap.setPositionAsUnWalkable(pos.x, pos.y);
                    }
                }

                tilemapObjects.Add(tilemapData);
            }
        }

        FileHandler.SaveToJSON<TilemapData>(tilemapObjects, filename);
    }

    void initWorldMap()
    {
        // The flags let the first counted tilemap seed each bound instead of 0. Without them, a
        // map whose tiles span x 5 to 40 would still stretch down to xMin 0.
        bool xMinSet = false;
        bool xMaxSet = false;
        bool yMinSet = false;
        bool yMaxSet = false;

        int xMin = 0;
        int xMax = 0;

        int yMin = 0;
        int yMax = 0;

        foreach (KeyValuePair<string, Tilemap> entry in tilemaps)
        {
            BoundsInt bb = entry.Value.cellBounds;
            if(entry.Key == "Collision" ||
                entry.Key == "Collision +1" ||
                entry.Key == "Collision +2" ||
                entry.Key == "Water")
            {
                //dont consider these tilemaps becasue the collisions will apply to the ground
                continue;
            }


            if (!xMinSet || bb.xMin < xMin)
            {
                xMinSet = true;
                xMin = bb.xMin;
            }
            if (!xMaxSet || bb.xMax > xMax)
            {
                xMaxSet = true;
                xMax = bb.xMax;
            }

            if (!yMinSet || bb.yMin < yMin)
            {
                yMinSet = true;
                yMin = bb.yMin;
            }
            if (!yMaxSet || bb.yMax > yMax)
            {
                yMaxSet = true;
                yMax = bb.yMax;
            }
        }

        // If every tilemap is skipped, all four bounds stay 0 and the grid is 0 by 0, so every
        // position reads as unwalkable.
        worldMap.initWorldMap(xMin, yMin, xMax, yMax);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

/// <summary>
/// One blocking layer's occupied tiles, with key set to the tilemap name.
/// </summary>
[System.Serializable]
public class TilemapData
{
    public string key;
    public List<TileInfo> tiles = new List<TileInfo>();
}

[System.Serializable]
public class TileInfo
{
    public TileBase tile;
    public Vector3Int position;

    public TileInfo(TileBase tile, Vector3Int pos)
    {
        this.tile = tile;
        this.position = pos;
    }
}
