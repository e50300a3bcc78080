using System;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

/// <summary>Another player: a guest hero on the server, speaking the game's websocket messages.</summary>
public sealed class SecondPlayer : IDisposable
{
    readonly ClientWebSocket socket = new ClientWebSocket();
    public readonly HeroFullData Hero;
    public readonly string Token;

    public SecondPlayer(int raceId = 4)
    {
        var http = new HttpClient();
        var registration = JsonConvert.DeserializeObject<EmailRegistrationResponse>(
            http.PostAsync($"{GameServer.DefaultUrl}/auth/registerGuest?raceId={raceId}", null).Result.Content.ReadAsStringAsync().Result);
        Token = registration.data.token;
        var request = new HttpRequestMessage(HttpMethod.Get, GameServer.DefaultUrl + "/hero/getFullData");
        request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + registration.data.token);
        Hero = JsonConvert.DeserializeObject<HeroFullDataResponse>(http.Send(request).Content.ReadAsStringAsync().Result).heroData;
        socket.ConnectAsync(new Uri("ws://localhost:8080"), CancellationToken.None).Wait();
    }

    public void Send(string action, object data) =>
        socket.SendAsync(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new WebSocketPacket { action = action, data = data })),
            WebSocketMessageType.Text, true, CancellationToken.None).Wait();

    public void StepTo(int x, int y) => Send("updateHeroPosition", new WebSocketHeroPositionData { heroID = Hero.id, x = x, y = y });

    public void Dispose()
    {
        if (socket.State == WebSocketState.Open) socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait();
        socket.Dispose();
    }
}
