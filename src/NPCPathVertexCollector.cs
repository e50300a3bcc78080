/*
 * Builds the vertex lists for the NPC movement graph from two tagged scene objects. Children of
 * LocationsWrapper become locations, targets and vertices, except those that carry SpotMine.
 * Children of MovementGraph become vertices, and also targets when they carry NPCTarget. The same
 * Vertex object is added to every list it belongs to, so reference comparisons across the lists
 * hold.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCPathVertexCollector
{
    public static (List<Vertex> locationsList, List<Vertex> targetList, List<Vertex> vertexList) CollectVerticesFromGameObjects()
    {
        GameObject worldLocations = GameObject.FindWithTag("LocationsWrapper");
        GameObject movementGraph = GameObject.FindWithTag("MovementGraph");

        var locationsList = new List<Vertex>();
        var targetList = new List<Vertex>();
        var vertexList = new List<Vertex>();

        foreach (Transform child in worldLocations.transform)
        {
            if (child.gameObject.GetComponent<SpotMine>() != null)
            {
                Debug.Log("Skipping " + child.gameObject.name + "... NOT ADDED to NPCPathVertexCollector.TargetList ");
                continue;
            }
            // World positions are rounded to whole units, and Mathf.RoundToInt sends halves to the
            // even number, so 2.5 becomes 2 and 3.5 becomes 4.
            var v = new Vertex(Mathf.RoundToInt(child.transform.position.x), Mathf.RoundToInt(child.transform.position.y));
            locationsList.Add(v);
            targetList.Add(v);
            vertexList.Add(v);
        }
        foreach (Transform child in movementGraph.transform)
        {
            var v = new Vertex(Mathf.RoundToInt(child.transform.position.x), Mathf.RoundToInt(child.transform.position.y));
            vertexList.Add(v);
            if (child.gameObject.GetComponent<NPCTarget>() != null)
            {
                targetList.Add(v);
            }
        }

        return (locationsList, targetList, vertexList);
    }
}
