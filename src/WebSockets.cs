/*
 * Singleton that opens one WebSocket connection when the class is first used. Incoming JSON
 * packets are routed by their action field and re-raised as static C# events for listeners
 * elsewhere in the game. Send writes raw strings back over the same connection. The constructor
 * sets the transport mode, attaches the message handler and then connects, in that order.
 */
using UnityEngine;
using WebSocketSharp;
using System.Security.Authentication;
using Newtonsoft.Json;

public class WebSockets
{
    private WebSocket _ws;
    private OtherHeroes otherHeroes;
    private NPCCtrl _npcCtrl;
    public delegate void OtherHeroNewPath(WebSocketNewPathData newPathData);
    public delegate void NpcKilled(string uuid, int worldId);
    public delegate void NpcSpawned(WebSocketNpcSpawnedData spawnedData);
    public delegate void HeroLeavingWorld(WebSocketHeroWorldData data);
    public delegate void HeroEnteringWorld(WebSocketHeroWorldData data);
    public static event OtherHeroNewPath OnOtherHeroNewPath;
    public static event NpcKilled OnNpcKilled;
    public static event NpcSpawned OnNpcSpawned;
    public static event HeroLeavingWorld OnHeroLeavingWorld;
    public static event HeroEnteringWorld OnHeroEnteringWorld;
    private static readonly WebSockets instance;

    static WebSockets()
    {
        // The static constructor builds the single instance, so the connection opens on first
        // access to WebSockets.
        instance = new WebSockets();
    }

    private WebSockets()
    {
        _ws = new WebSocket(Globals.wsAddress);

        // Only these three exact addresses use plain ws; any other address gets TLS settings.
        if (Globals.wsAddress == "ws://localhost:8080" || Globals.wsAddress == "ws://api2.game-host.example/ws" || Globals.wsAddress == "ws://api2.game-host.example:8080")
        {
            Debug.Log("Connecting to WS: " + Globals.wsAddress + " (NO SSL)");
        }
        else
        {
            // Restricts the secure connection to TLS 1.2.
            _ws.SslConfiguration.EnabledSslProtocols = SslProtocols.Tls12; // Set appropriate SSL protocols
            Debug.Log("Connecting to WSS: " + Globals.wsAddress + " (SSL)");
        }
        // The handler is attached before Connect, so a message arriving right after the
        // handshake has a listener.
        _ws.OnMessage += (sender, e) => {
            Debug.Log("Message Received from " + ((WebSocket)sender).Url + ", Data : " + e.Data);
            // Json.NET leaves the packet's data as an untyped object, so each case below
            // re-serializes it to JSON and deserializes that into the matching typed class.
            var message = JsonConvert.DeserializeObject<WebSocketPacket>(e.Data);
            // Actions not listed fall to the default case and are ignored.
            switch(message.action)
            {
                case "registerNewPath":
                    Debug.Log("WS ACTION: registerNewPath");
                    Debug.Log("message.data: " + message.data);
                    var newPathData = JsonConvert.DeserializeObject<WebSocketNewPathData>(JsonConvert.SerializeObject(message.data));
                    Debug.Log("Registering new path: (" + newPathData.heroID + ", " + newPathData.path + ")");
                    OnOtherHeroNewPath(newPathData);
                    break;
                case "updateHeroPosition":
                    // Position updates are decoded and logged but raise no event.
                    var heroPositionData = JsonConvert.DeserializeObject<WebSocketHeroPositionData>(JsonConvert.SerializeObject(message.data));
                    Debug.Log("Registered new position as: (" + heroPositionData.x + ", " + heroPositionData.y + ")");
                    break;
                case "npc_killed":
                    var npcKilledData = JsonConvert.DeserializeObject<WebSocketNpcKilledData>(JsonConvert.SerializeObject(message.data));
                    Debug.Log("NPC ID: (" + npcKilledData.npc_id + ") killed in World ID " + npcKilledData.world_id);
                    // Listeners receive the NPC id and world id as separate arguments rather than
                    // the payload object.
                    OnNpcKilled(npcKilledData.npc_id, npcKilledData.world_id);
                    break;
                case "npc_spawned":
                    var spawnedData = JsonConvert.DeserializeObject<WebSocketNpcSpawnedData>(JsonConvert.SerializeObject(message.data));
                    Debug.Log("SPAWNING NPC ID: (" + spawnedData.npc_id + ") in World ID " + spawnedData.world_id);
                    OnNpcSpawned(spawnedData);
                    break;
                case "enter_world":
                    Debug.Log("enter world: " + JsonConvert.SerializeObject(message.data));
                    var heroEnteringWorldData = JsonConvert.DeserializeObject<WebSocketHeroWorldData>(JsonConvert.SerializeObject(message.data));
                    Debug.Log("Hero ID: (" + heroEnteringWorldData.hero_id + ") enters World ID " + heroEnteringWorldData.world_id);
                    Debug.Log("Hero: " + JsonConvert.SerializeObject(heroEnteringWorldData.hero));
                    OnHeroEnteringWorld(heroEnteringWorldData);
                    break;
                case "leave_world":
                    var heroLeavingWorldData = JsonConvert.DeserializeObject<WebSocketHeroWorldData>(JsonConvert.SerializeObject(message.data));
                    Debug.Log("Hero ID: (" + heroLeavingWorldData.hero_id + ") leaves World ID " + heroLeavingWorldData.world_id);
                    OnHeroLeavingWorld(heroLeavingWorldData);
                    break;
                default:
                    break;
            }
        };

        // Connect is websocket-sharp's blocking call, so the first access to Instance waits for
        // the handshake to finish or fail.
        _ws.Connect();

        otherHeroes = OtherHeroes.Instance;
    }

    public static WebSockets Instance => instance;

    public void Send(string message)
    {
        // Sends the string as one text frame; callers must supply the already-serialized JSON.
        _ws.Send(message);
    }
}
