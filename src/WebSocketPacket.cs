using UnityEngine;

/// <summary>
/// Envelope for every socket message: action picks the handler and data holds that action's
/// payload.
/// </summary>
public class WebSocketPacket
{
    // packet format for websockets
    public string action;
    /// <summary>
    /// Newtonsoft leaves an untyped payload as a JSON object, so handlers re-serialize it and read
    /// it again as their own type.
    /// </summary>
    public object data;
}
