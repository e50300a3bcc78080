/*
 * Port location asset tagged with a world name, which can list the connections that leave it.
 */
using System.Collections.Generic;
 using UnityEngine;
 
 [CreateAssetMenu(menuName = "Locations/Ports")]
public class PortSO : LocationSO
{
    [SerializeField] private WorldName _world;
    
    public WorldName GetWorldName() => _world;

    public List<PortConnectionSO> GetConnections()
    {
        // Every call loads all PortConnectionSO assets under this Resources path. It keeps those
        // whose starting port is this asset, compared by reference, and returns an empty list when
        // none match.
        PortConnectionSO[] _portConnections = Resources.LoadAll<PortConnectionSO>("ScriptableObjects/Locations/Port Connections");
        
        List<PortConnectionSO> connections = new List<PortConnectionSO>();
        foreach (var port in _portConnections)
        {
            if (port.GetStartingPort() == this)
            {
                connections.Add(port);
            }
        }

        return connections;
    }
}
