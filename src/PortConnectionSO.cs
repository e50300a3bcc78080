/*
 * Holds a one-way link from a starting port to a destination port, with a travel time in seconds
 * and a cost. PortSO.GetConnections finds links by their starting port. GetDestinationName returns
 * the destination asset's Unity object name.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Locations/PortConnections")]
public class PortConnectionSO : LocationSO
{
    [SerializeField] private PortSO _startingPort;
    [SerializeField] private PortSO _destinationPort;
    [SerializeField] private int _travelTimeInSeconds;
    [SerializeField] private int _cost;

    public PortSO GetStartingPort() => _startingPort;
    public PortSO GetDestinationPort() => _destinationPort;
    public string GetDestinationName() => _destinationPort.name;
    public int GetTravelTime() => _travelTimeInSeconds;
    public int GetCost() => _cost;
}
