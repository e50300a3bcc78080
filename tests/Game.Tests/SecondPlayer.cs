/*
 * Acts as a second client. The constructor registers a guest hero over HTTP, keeps its token and
 * full data, opens a websocket and starts a background loop that stores each received message. Get
 * adds the token as a bearer header to every request. Send and StepTo write game packets and block
 * until they are sent. Heard searches the stored messages under the same lock the loop uses, and
 * Dispose closes the socket, which ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

/// <summary>Another player: a guest hero on the server, speaking the game's websocket messages.</summary>
public sealed class SecondPlayer : IDisposable
{
    readonly ClientWebSocket socket = new ClientWebSocket();
    readonly HttpClient http = new HttpClient();
    readonly List<string> heard = new List<string>();
    public readonly HeroFullData Hero;
    public readonly string Token;

    public SecondPlayer(int raceId = 4)
    {
        // Registration blocks on .Result. The token must be stored before Get is called for the
        // hero's full data, because Get sends it.
        var registration = JsonConvert.DeserializeObject<EmailRegistrationResponse>(
            http.PostAsync($"{GameServer.DefaultUrl}/auth/registerGuest?raceId={raceId}", null).Result.Content.ReadAsStringAsync().Result);
        Token = registration.data.token;
        Hero = JsonConvert.DeserializeObject<HeroFullDataResponse>(Get("/hero/getFullData")).heroData;
        socket.ConnectAsync(new Uri("ws://localhost:8080"), CancellationToken.None).Wait();
        // The listening loop runs on the thread pool and is not awaited, so messages keep arriving
        // while tests run.
        Task.Run(Listen);
    }

    string Get(string path)
    {
        var request = new HttpRequestMessage(HttpMethod.Get, GameServer.DefaultUrl + path);
        request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + Token);
        return http.Send(request).Content.ReadAsStringAsync().Result;
    }

    /// <summary>Enters its world as the game does, by the world's data request, and stands; the answer names the heroes there.</summary>
    public EssentialDataResponse Enter() => JsonConvert.DeserializeObject<EssentialDataResponse>(Get("/hero/getEssentialData"));

    async Task Listen()
    {
        var buffer = new byte[65536];
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                var result = await socket.ReceiveAsync(buffer, CancellationToken.None);
                // Each receive's Count bytes become one stored string, added under the lock
                // because Heard reads the list from the test thread.
                lock (heard) heard.Add(Encoding.UTF8.GetString(buffer, 0, result.Count));
            }
        }
        catch (Exception) { }
    }

    /// <summary>Whether its socket heard of that hero in that action.</summary>
    public bool Heard(string action, int heroId)
    {
        // The comma after the id keeps hero 1 from matching a message about hero 12.
        lock (heard) return heard.Exists(m => m.Contains($"\"action\":\"{action}\"") && m.Contains($"\"hero_id\":{heroId},"));
    }

    public void Send(string action, object data) =>
        socket.SendAsync(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new WebSocketPacket { action = action, data = data })),
            WebSocketMessageType.Text, true, CancellationToken.None).Wait();

    public void StepTo(int x, int y) => Send("updateHeroPosition", new WebSocketHeroPositionData { heroID = Hero.id, x = x, y = y });

    public void Dispose()
    {
        // Closing is only tried while open; the socket is disposed in either case.
        if (socket.State == WebSocketState.Open) socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait();
        socket.Dispose();
    }
}
