/*
 * Holds one grid cell's coordinates, walkability and A* state. gCost is the cost from the start,
 * hCost is the estimate to the end, and cameFromNode is the parent used to rebuild the path.
 */
using UnityEngine;

public class PathNode
{
    private Grid grid;
    public int x;
    public int y;

    public int gCost;
    public int hCost;
    public int fCost;

    public bool isWalkable;
    public PathNode cameFromNode;

    public PathNode(Grid grid, int x, int y, bool isWalkable)
    {
        this.grid = grid;
        this.x = x;
        this.y = y;
        this.isWalkable = isWalkable;
    }

    /// <summary>
    /// fCost does not update by itself, so it must be recomputed after gCost or hCost changes, as
    /// FindPath does.
    /// </summary>
    public void CalculateFCost()
    {
        fCost = gCost + hCost;
    }

    public override string ToString()
    {
        return x + "," + y;
    }
}
