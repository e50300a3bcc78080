using UnityEngine;
using UnityEngine.Tilemaps;

public class TilemapVisualizer : MonoBehaviour
{
    public Tilemap tilemap;          // Tilemap zum Prüfen
    public GameObject pivotMarkerPrefab; // (Optional) Marker-Prefab, das an Tile-Positionen gesetzt wird

    /// <summary>
    /// Runs once at Start; tiles painted later get no marker.
    /// </summary>
    void Start()
    {
        // Gehe alle belegten Tiles im Tilemap-Bounds durch
        foreach (var position in tilemap.cellBounds.allPositionsWithin)
        {
            // cellBounds can include empty cells, so HasTile limits this to painted tiles.
            if (tilemap.HasTile(position))
            {
                // Berechne die Weltposition des Tile-Zentrums
                Vector3 tileCenter = tilemap.GetCellCenterWorld(position);
                
                Debug.Log("TILEMAP OBJECT PIVOT: " + position);
                  // (Optional) Instanziiere einen Marker an dieser Position
                if (pivotMarkerPrefab != null)
                {
                    GameObject marker = Instantiate(pivotMarkerPrefab, tileCenter, Quaternion.identity);
                    // worldPositionStays true keeps the marker at the tile centre whatever this
                    // object's transform is.
                    marker.transform.SetParent(this.transform, true); // Parent setzen für bessere Übersicht
                }
            }
        }
    }
}
