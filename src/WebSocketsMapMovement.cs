/*
 * Sends hero movement messages over the WebSockets connection. Each public method builds a payload
 * tagged with the current hero ID from HeroStats and wraps it in a WebSocketPacket under an action
 * name. It then serializes the packet with Json.NET and sends the string. webSockets is only
 * assigned in Start, so these methods need Start to have run first.
 */
using Newtonsoft.Json;
using UnityEngine;

// Schemas
public class WebSocketNewPathData
{
    /// <summary>
    /// Json.NET writes public field names as keys, so renaming a field in these payload classes
    /// changes the message format.
    /// </summary>
    public int heroID;
    public string path;
}

public class WebSocketHeroPositionData
{
    public int heroID;
    public int x;
    public int y;
}

public class WebSocketHeroChangeWorldData
{
    public int heroID;
    public int from;
    public int to;
}

public class WebSocketsMapMovement : MonoBehaviour
{
    private WebSockets webSockets;

    private void Start()
    {
        webSockets = WebSockets.Instance;
    }

    public void registerNewPath(string path)
    {
        WebSocketNewPathData data = new WebSocketNewPathData
        {
            heroID = HeroStats.Instance.GetID(),
            path = path,
        };

        // The action string selects the handling for the message, and data carries the payload
        // serialized with it.
        WebSocketPacket packet = new WebSocketPacket
        {
            action = "registerNewPath",
            data = data
        };

        webSockets.Send(JsonConvert.SerializeObject(packet));
    }

    public void updateHeroPosition(int x, int y)
    {
        WebSocketHeroPositionData data = new WebSocketHeroPositionData
        {
            heroID = HeroStats.Instance.GetID(),
            x = x,
            y = y,
        };

        WebSocketPacket packet = new WebSocketPacket
        {
            action = "updateHeroPosition",
            data = data
        };

        webSockets.Send(JsonConvert.SerializeObject(packet));
    }

    /// <summary>
    /// from and to are world numbers sent as given.
    /// </summary>
    public void changeWorld(int from, int to)
    {
        WebSocketHeroChangeWorldData data = new WebSocketHeroChangeWorldData
        {
            heroID = HeroStats.Instance.GetID(),
            from = from,
            to = to,
        };

        WebSocketPacket packet = new WebSocketPacket
        {
            action = "changeWorld",
            data = data
        };

        webSockets.Send(JsonConvert.SerializeObject(packet));
    }
}
