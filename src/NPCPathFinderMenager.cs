/*
 * Holds the single, lazily created NPC movement graph and answers stroll requests against it. On
 * first access it collects vertices from the scene, links every pair within a distance threshold,
 * and hands the finished list to NPCPathFinder. Requests are matched to vertices by exact integer
 * coordinates, so an NPC must stand on a graph vertex to get a path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NPCPathFinderMenager
{
    private static NPCPathFinderMenager _instance;

    private NPCPathFinder pathfinding;
    private List<Vertex> locationsList;
    private List<Vertex> targetList;
    private List<Vertex> vertexList;

    public static NPCPathFinderMenager Instance
    {
        get
        {
            // The instance is created on first use, so the tagged scene objects must exist by
            // then; after that the graph is never rebuilt.
            if (_instance == null)
            {
                _instance = new NPCPathFinderMenager();
            }

            return _instance;
        }
    }

    private NPCPathFinderMenager()
    {
        var lists = NPCPathVertexCollector.CollectVerticesFromGameObjects();
        locationsList = lists.locationsList;
        targetList = lists.targetList;
        vertexList = lists.vertexList;

        DefineEdges(vertexList);

        pathfinding = new NPCPathFinder(vertexList);
    }
    private void DefineEdges(List<Vertex> vertices, double threshold = 8)
    {
        foreach (var v1 in vertices)
        {
            foreach (var v2 in vertices)
            {
                // Every ordered pair is visited, so each link is added in both directions. With
                // threshold 8, (0,0) and (6,5), about 7.8 apart, are linked, while (0,0) and
                // (6,6), about 8.5 apart, are not.
                if (v1 != v2 && v1.DistanceTo(v2) <= threshold)
                {
                    v1.Neighbors.Add(v2);
                }
            }
        }
    }

    public Stack<Vertex> GetRandomStroll(int startX, int startY)
    {
        var rand = new System.Random();
        // targetList must not be empty. The goal may turn out to be the start vertex itself, which
        // yields an empty stack.
        var goal = targetList[rand.Next(targetList.Count)];
        return GetStrollPath(startX, startY, goal.X, goal.Y);
    }

    private Stack<Vertex> GetStrollPath(int startX, int startY, int goalX, int goalY)
    {
        var startVertex = vertexList.FirstOrDefault(v => v.X == startX && v.Y == startY);
        var goalVertex = vertexList.FirstOrDefault(v => v.X == goalX && v.Y == goalY);
        // Null here means the start or goal coordinates are not a graph vertex, whereas null from
        // FindStrollPath means the two vertices are not connected.
        if (startVertex == null)
        {
            return null;
        }
        if (goalVertex == null)
        {
            return null;
        }

        return pathfinding.FindStrollPath(startVertex, goalVertex);
    }

    public List<Vertex> GetVertexList()
    {
        return vertexList;
    }

    public bool PositionIsLocation(int x, int y)
    {
        foreach (var location in locationsList)
         {
            if (location.GetX() == x && location.GetY() == y)
            {
                return true;
            }
         }
         return false;
    }
}
