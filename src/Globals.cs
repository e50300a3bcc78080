/// <summary>
/// Holds the REST base path and WebSocket address that other code joins request paths onto.
/// </summary>
public static class Globals
{
    public static string apiBasePath = "https://api.game-server.example";
    public static string wsAddress = "wss://api.game-server.example:8080";
    
}
