using UnityEngine;
using UnityEngine.Tilemaps;

public class GenerateSpawnablePositions : MonoBehaviour
{
    public GameObject pointPrefab; // Prefab des einzufügenden Punktes
    public Tilemap hiddenCollisionTilemap; // TilemapCollider

    /// <summary>
    /// Places a point at each whole-unit world position inside the parent polygon where the hidden
    /// collision tilemap has no tile.
    /// </summary>
    void Start()
    {
     
        // Holen des Colliders des Parent-Objekts
        PolygonCollider2D parentCollider = this.GetComponentInParent<PolygonCollider2D>();
        // GetComponentInParent also checks this object itself before its parents.
        if (parentCollider == null)
        {
            Debug.LogError("No PolygonCollider2D found on the parent object.");
            return;
        }

        if (hiddenCollisionTilemap == null)
        {
            Debug.LogError("No HiddenCollision Tilemap assigned.");
            return;
        }

        // Berechnen der Grenzen des Colliders
        Bounds colliderBounds = parentCollider.bounds;

        // Floor and Ceil widen the bounds to whole units, e.g. x from 1.3 to 4.6 gives 1 to 5.
        int minX = Mathf.FloorToInt(colliderBounds.min.x);
        int maxX = Mathf.CeilToInt(colliderBounds.max.x);
        int minY = Mathf.FloorToInt(colliderBounds.min.y);
        int maxY = Mathf.CeilToInt(colliderBounds.max.y);

        // Schleife durch jede Unit innerhalb der Grenzen
        for (int x = minX; x <= maxX; x++)
        {
            for (int y = minY; y <= maxY; y++)
            {
                // Points land on whole-unit coordinates; WorldToCell then maps each one to the
                // cell containing it.
                Vector2 worldPosition = new Vector2(x, y);

                // Prüfen, ob die Position innerhalb des Colliders liegt
                if (parentCollider.OverlapPoint(worldPosition))
                {
                    Vector3Int cellPosition = hiddenCollisionTilemap.WorldToCell(worldPosition);
                    // Prüfen, ob das Tile im HiddenCollision-Tilemap ist
                    if (!hiddenCollisionTilemap.HasTile(cellPosition))
                    {
                        // Prefab erstellen und als Kind des Parent-Objekts setzen
                        GameObject point = Instantiate(pointPrefab, worldPosition, Quaternion.identity, transform);
                        // Coordinates in the name keep duplicate prefabs distinguishable in the
                        // hierarchy.
                        point.name = $"Point ({x}, {y})"; // Optional: Name für einfachere Identifikation
                    }
                }
            }
        }
    }
}
