/*
 * Supplies an A* search over a graph of vertices at integer positions. Vertex holds a position and
 * its neighbour list, and PriorityQueue keeps items sorted by ascending priority. NPCPathFinder
 * searches using straight-line distance as both the edge cost and the heuristic. The result is a
 * stack whose top is the first step after the start and whose bottom is the goal.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Vertex
{
    public int X { get; set; }
    public int Y { get; set; }
    public List<Vertex> Neighbors { get; private set; }

    public Vertex(int x, int y)
    {
        X = x;
        Y = y;
        Neighbors = new List<Vertex>();
    }

    public double DistanceTo(Vertex other)
    {
        // Euclidean distance: (0,0) to (3,4) gives 5.
        return System.Math.Sqrt(System.Math.Pow(X - other.X, 2) + System.Math.Pow(Y - other.Y, 2));
    }

    public override string ToString()
    {
        return $"({X}, {Y})";
    }
    public int GetX()
    {
        return X;
    }

    public int GetY()
    {
        return Y;
    }
}

public class PriorityQueue<T>
{
    private List<(T Item, double Priority)> elements = new List<(T Item, double Priority)>();

    public int Count => elements.Count;

    public void Enqueue(T item, double priority)
    {
        elements.Add((item, priority));
        // Sorting the whole list after each add keeps the lowest priority at index 0. Equal
        // priorities may come out in any order, because List.Sort is not stable.
        elements.Sort((x, y) => x.Priority.CompareTo(y.Priority));
    }

    public T Dequeue()
    {
        // Dequeue on an empty queue throws, so callers check Count first.
        var bestItem = elements[0].Item;
        elements.RemoveAt(0);
        return bestItem;
    }

    public bool Contains(T item)
    {
        return elements.Any(e => EqualityComparer<T>.Default.Equals(e.Item, item));
    }
}

public class NPCPathFinder
{
    private List<Vertex> vertices;

    public NPCPathFinder(List<Vertex> vertices)
    {
        this.vertices = vertices;
    }

    public Stack<Vertex> FindStrollPath(Vertex start, Vertex goal)
    {
        var openSet = new PriorityQueue<Vertex> ();
        var cameFrom = new Dictionary<Vertex, Vertex>();
        var gScore = new Dictionary<Vertex, double>();
        var fScore = new Dictionary<Vertex, double>();

        // Every neighbour must be in this list, or the gScore lookup below throws; DefineEdges
        // only links vertices taken from the same list.
        foreach (var vertex in vertices)
        {
            gScore[vertex] = double.MaxValue;
            fScore[vertex] = double.MaxValue;
        }

        gScore[start] = 0;
        fScore[start] = start.DistanceTo(goal);
        openSet.Enqueue(start, fScore[start]);

        while (openSet.Count > 0)
        {
            var current = openSet.Dequeue();

            // Where we want to go
            if (current == goal)
            {
                // The goal is recognised only when it is dequeued, so a cheaper route found after
                // first reaching it can still replace the earlier one.
                return ReconstructPath(cameFrom, current);
            }

            foreach (var neighbor in current.Neighbors)
            {
                var tentativeGScore = gScore[current] + current.DistanceTo(neighbor);
                // There is no closed set: a vertex is enqueued again each time a cheaper route to
                // it is found. Its older queue entries stay behind and are expanded again when
                // they are reached.
                if (tentativeGScore < gScore[neighbor])
                {
                    cameFrom[neighbor] = current;
                    gScore[neighbor] = tentativeGScore;
                    fScore[neighbor] = gScore[neighbor] + neighbor.DistanceTo(goal);

                    openSet.Enqueue(neighbor, fScore[neighbor]);
                }
            }
        }

        Debug.LogWarning("No path found.");
        return null;
    }

    private Stack<Vertex> ReconstructPath(Dictionary<Vertex, Vertex> cameFrom, Vertex current)
    {
        var totalPath = new Stack<Vertex>();
        totalPath.Push(current);

        while (cameFrom.ContainsKey(current))
        {
            current = cameFrom[current];
            totalPath.Push(current);
        }
        // Popping removes the start vertex, so the top of the stack is the first step to take;
        // when start equals goal the stack comes back empty.
        totalPath.Pop();
        return totalPath;
    }

}
