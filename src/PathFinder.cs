/*
 * Runs A* search on a grid of PathNode objects that is built once from the given bounds and reused
 * by every search. FindPath resets every node's cost and parent and seeds the open list with the
 * start node. It then repeatedly expands the open node with the lowest f-cost and relaxes its
 * neighbours with straight cost 10 and diagonal cost 14. On reaching the end node it follows the
 * parent links back into a start-to-end list. The open list, the closed set and the node costs are
 * shared fields, so searches on one instance must not overlap. getPathStepsFromWebSocket
 * separately turns a direction string into unit steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathFinder
{
    /// <summary>
    /// Costs are scaled by 10 so that the diagonal step, about 10·√2, stays an integer.
    /// </summary>
    private const int MOVE_ADJACENT_COST = 10;
    private const int MOVE_DIAGONAL_COST = 14;

    private Grid grid;
    private List<PathNode> openList;
    private HashSet<PathNode> closedList;

    public PathFinder(int xMin, int yMin, int xMax, int yMax)
    {
        grid = new Grid(xMin, yMin, xMax, yMax);
    }

    public Grid GetGrid()
    {
        return grid;
    }

    public void test(int x, int y)
    {
        Debug.Log("test in PathFinder: x = " + x.ToString() + ", y= " + y.ToString());
        grid.test(x, y);
    }

    public List<PathNode> FindPath(int startX, int startY, int endX, int endY)
    {
        // The endpoints go through the Vector3 overload of GetGridObject, while the reset loop and
        // neighbour lookup use the integer overload. A null from either endpoint lookup ends the
        // search with null.
        PathNode startNode = grid.GetGridObject(new Vector3(startX, startY, 0f));
        PathNode endNode = grid.GetGridObject(new Vector3(endX, endY, 0f));

        if (startNode == null || endNode == null)
        {
            // Invalid Path
            return null;
        }


        openList = new List<PathNode> { startNode };
        closedList = new HashSet<PathNode>();

        // Nodes keep gCost and cameFromNode from the previous search, so every node is reset
        // first. Otherwise a stale low gCost could block relaxation, and stale parents could end
        // up in the path.
        for (int y = 0; y < grid.GetHeight(); y++)
        {
            for (int x = 0; x < grid.GetWidth(); x++)
            {
                PathNode pathNode = grid.GetGridObject(x, y);
                pathNode.gCost = int.MaxValue;
                pathNode.cameFromNode = null;
                pathNode.CalculateFCost();
            }
        }

        // Zero cost makes the start node the first one expanded.
        startNode.gCost = 0;
        startNode.hCost = CalculateDistanceCost(startNode, endNode);
        startNode.CalculateFCost();

        while (openList.Count > 0)
        {
            // Linear scan of the open list, so each step costs time proportional to its size.
            PathNode currentNode = GetLowestFCostNode(openList);
            if (currentNode == endNode)
            {
                // Reached final node
                return CalculatePath(endNode);
            }

            // A node that has been expanded moves to the closed set and is never expanded again.
            openList.Remove(currentNode);
            closedList.Add(currentNode);

            foreach (PathNode neighbourNode in GetNeighbourList(currentNode))
            {
                if (closedList.Contains(neighbourNode)) continue;
                // Unwalkable cells go straight into the closed set, so later expansions skip them
                // at the first check.
                if (!neighbourNode.isWalkable)
                {
                    closedList.Add(neighbourNode);
                    continue;
                }

                int tentativeGCost = currentNode.gCost + CalculateDistanceCost(currentNode, neighbourNode);
                // Only a strictly cheaper route replaces the parent; on a tie the first route
                // found stays. Stepping diagonally from a node with gCost 20 gives 20 + 14 = 34.
                if (tentativeGCost < neighbourNode.gCost)
                {
                    neighbourNode.cameFromNode = currentNode;
                    neighbourNode.gCost = tentativeGCost;
                    neighbourNode.hCost = CalculateDistanceCost(neighbourNode, endNode);
                    neighbourNode.CalculateFCost();

                    // Contains is a linear search, which keeps the node from being listed twice.
                    if (!openList.Contains(neighbourNode))
                    {
                        openList.Add(neighbourNode);
                    }
                }
            }
        }

        // Out of nodes on the openList
        return null;
    }

    /// <summary>
    /// Octile distance: diagonal steps cover the shorter axis, and straight steps cover the rest.
    /// For (0,0) to (3,5): 14·3 + 10·2 = 62.
    /// </summary>
    private int CalculateDistanceCost(PathNode a, PathNode b)
    {
        int xDistance = Mathf.Abs(a.x - b.x);
        int yDistance = Mathf.Abs(a.y - b.y);
        int remaining = Mathf.Abs(xDistance - yDistance);
        return MOVE_DIAGONAL_COST * Mathf.Min(xDistance, yDistance) + MOVE_ADJACENT_COST * remaining;
    }

    /// <summary>
    /// The strict comparison keeps the earliest node on ties. The caller's loop guarantees the list
    /// is not empty.
    /// </summary>
    private PathNode GetLowestFCostNode(List<PathNode> pathNodeList)
    {
        PathNode lowestFCostNode = pathNodeList[0];
        foreach (PathNode pathNode in pathNodeList)
        {
            if (pathNode.fCost < lowestFCostNode.fCost)
                lowestFCostNode = pathNode;
        }
        return lowestFCostNode;
    }

    private List<PathNode> CalculatePath(PathNode endNode)
    {
        // Each result entry is what grid.translateToWorldPosition returns for a node, while the
        // walk follows cameFromNode on the grid's own nodes. It stops at the start node, whose
        // parent was reset to null, and the Reverse puts the start first.
        List<PathNode> path = new List<PathNode> { grid.translateToWorldPosition(endNode) };
        PathNode currentNode = endNode;
        while (currentNode.cameFromNode != null)
        {
            path.Add(grid.translateToWorldPosition(currentNode.cameFromNode));
            currentNode = currentNode.cameFromNode;
        }
        path.Reverse();
        return path;
    }

    private List<PathNode> GetNeighbourList(PathNode currentNode)
    {
        List<PathNode> neighbourList = new List<PathNode>();

        // Straight neighbours are added whether or not they are walkable, and FindPath filters
        // them. A diagonal is added only when both straight cells that share its corner are
        // walkable, so the path never cuts the corner of a blocked cell. Bounds are 0 to width−1
        // and 0 to height−1.
        if (currentNode.x - 1 >= 0)
        {
            // Add left
            neighbourList.Add(GetNode(currentNode.x - 1, currentNode.y));
            // Add left-down if admissible
            if (currentNode.y - 1 >= 0
                 && IsWalkable(currentNode.x - 1, currentNode.y)
                 && IsWalkable(currentNode.x, currentNode.y - 1))
                neighbourList.Add(GetNode(currentNode.x - 1, currentNode.y - 1));
            // Add left-up if admissible
            if (currentNode.y + 1 < grid.GetHeight()
                 && IsWalkable(currentNode.x - 1, currentNode.y)
                 && IsWalkable(currentNode.x, currentNode.y + 1))
                neighbourList.Add(GetNode(currentNode.x - 1, currentNode.y + 1));
        }

        if (currentNode.x + 1 < grid.GetWidth())
        {
            // Add right
            neighbourList.Add(GetNode(currentNode.x + 1, currentNode.y));
            // Add right-down if admissible
            if (currentNode.y - 1 >= 0
                 && IsWalkable(currentNode.x + 1, currentNode.y)
                 && IsWalkable(currentNode.x, currentNode.y - 1))
                neighbourList.Add(GetNode(currentNode.x + 1, currentNode.y - 1));
            // Add right-up if admissible
            if (currentNode.y + 1 < grid.GetHeight()
                 && IsWalkable(currentNode.x + 1, currentNode.y)
                 && IsWalkable(currentNode.x, currentNode.y + 1))
                neighbourList.Add(GetNode(currentNode.x + 1, currentNode.y + 1));
        }

        // Add down
        if (currentNode.y - 1 >= 0)
            neighbourList.Add(GetNode(currentNode.x, currentNode.y - 1));
        // Add up
        if (currentNode.y + 1 < grid.GetHeight())
            neighbourList.Add(GetNode(currentNode.x, currentNode.y + 1));

        return neighbourList;
    }

    private bool IsWalkable(int x, int y)
    {
        PathNode node = GetNode(x, y);
        // A cell that the grid returns as null counts as not walkable.
        return node != null && node.isWalkable;
    }

    public PathNode GetNode(int x, int y)
    {
        return grid.GetGridObject(x, y);
    }

    /// <summary>
    /// Each ';'-separated piece is parsed as an int and matched against the PathDirection values to
    /// give a unit step, such as (-1,0) for LEFT or (1,1) for RIGHT_UP. An unmatched number gives
    /// (0,0). int.Parse throws FormatException on a piece that is not a number, including an empty
    /// piece.
    /// </summary>
    public static List<Vector2> getPathStepsFromWebSocket(string path)
    {
        string[] directions = path.Split(';');
        List<Vector2> path2D = new List<Vector2>();

        foreach (string dir in directions)
        {
            int x, y;
            switch (int.Parse(dir))
            {
                case (int)PathDirection.LEFT:
                    x = -1;
                    y = 0;
                    break;
                case (int)PathDirection.DOWN:
                    x = 0;
                    y = -1;
                    break;
                case (int)PathDirection.RIGHT_DOWN:
                    x = 1;
                    y = -1;
                    break;
                case (int)PathDirection.LEFT_DOWN:
                    x = -1;
                    y = -1;
                    break;
                case (int)PathDirection.RIGHT:
                    x = 1;
                    y = 0;
                    break;
                case (int)PathDirection.UP:
                    x = 0;
                    y = 1;
                    break;
                case (int)PathDirection.LEFT_UP:
                    x = -1;
                    y = 1;
                    break;
                case (int)PathDirection.RIGHT_UP:
                    x = 1;
                    y = 1;
                    break;
                default:
                    x = 0;
                    y = 0;
                    break;
            }
            path2D.Add(new Vector2(x, y));
        }
        return path2D;
    }
}
