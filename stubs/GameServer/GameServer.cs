// The game server's stand-in (not part of the game): the REST paths the game calls and the
// websocket, on this machine, with accounts and heroes kept in memory. Answers use the game's own
// response classes, so their field names match what the game reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
    public const string DefaultUrl = "http://localhost:8080";
    public static readonly string[] RaceNames = { "Halfling", "Elf", "Human", "Dwarf", "Troll", "Vampire" };
    /// <summary>Where a new hero stands: a walkable tile of world 1.</summary>
    public const int StartWorld = 1, StartX = 5, StartY = 5;

    class Account
    {
        public string Email, Password, Token;
        public HeroFullData Hero;
        public List<HeroItem> Baggage = new List<HeroItem>();
    }

    readonly List<Account> accounts = new List<Account>();
    /// <summary>When the server started: the game's clock counts a game minute for each real second since.</summary>
    public static DateTime StartTime = DateTime.UtcNow;
    int nextId;

    /// <summary>`dotnet run --project stubs/GameServer [url]`: serves until stopped.</summary>
    public static void Main(string[] args) => Start(args.Length > 0 ? args[0] : DefaultUrl).WaitForShutdown();

    /// <summary>Starts a server on the url and returns the running application.</summary>
    public static WebApplication Start(string url)
    {
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(url);
        var app = builder.Build();
        new GameServer().Map(app);
        app.StartAsync().Wait();
        return app;
    }

    void Map(WebApplication app)
    {
        app.UseWebSockets();
        app.Use(async (context, next) =>
        {
            if (context.WebSockets.IsWebSocketRequest) await Listen(await context.WebSockets.AcceptWebSocketAsync());
            else await next(context);
        });
        app.MapPost("/auth/login", (string email, string password) => Locked(() => Login(email, password)));
        app.MapPost("/auth/register", (string name, int raceId, string email, string password) => Locked(() => Register(name, raceId, email, password)));
        app.MapPost("/auth/registerGuest", (int raceId) => Locked(() => Register(null, raceId, null, null)));
        MapBaggage(app);
        MapMining(app);
        MapMonsters(app);
        MapProduction(app);
        MapTravel(app);
        app.MapPost("/hero/allocateAttributePoint", (HttpRequest request, string attribute) => ForHero(request, a => AllocateAttributePoint(a.Hero, attribute)));
        app.MapGet("/hero/getEssentialData", (HttpRequest request) => Locked(() => HeroOf(request) is HeroFullData hero ? Json(Enter(hero)) : Results.Unauthorized()));
        app.MapGet("/hero/getFullData", (HttpRequest request) => Locked(() => HeroOf(request) is HeroFullData hero
            ? Json(new HeroFullDataResponse { success = true, heroData = hero, serverStartTime = StartTime.ToString("yyyy-MM-dd HH:mm:ss") })
            : Results.Unauthorized()));
    }

    IResult Locked(Func<IResult> answer)
    {
        lock (accounts) return answer();
    }

    static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value), "application/json");

    HeroFullData HeroOf(HttpRequest request)
    {
        var hero = AccountOf(request)?.Hero;
        if (hero != null) Arrive(hero);
        return hero;
    }

    Account AccountOf(HttpRequest request)
    {
        string header = request.Headers.Authorization.ToString();
        return accounts.FirstOrDefault(a => header == "Bearer " + a.Token);
    }

    /// <summary>A hero's request: refused without a known token.</summary>
    IResult ForHero(HttpRequest request, Func<Account, IResult> answer) => Locked(() => AccountOf(request) is Account account ? answer(account) : Results.Unauthorized());

    IResult Login(string email, string password)
    {
        var account = accounts.FirstOrDefault(a => a.Email != null && a.Email == email && a.Password == password);
        if (account == null) return Json(new EmailLoginResponse { status = "error" });
        return Json(new EmailLoginResponse
        {
            status = "success",
            data = new EmailLoginResponseData
            {
                access_token = account.Token, token_type = "bearer", user_id = account.Hero.user_id,
                user_name = account.Hero.name, expires_in = 86400, race_id = account.Hero.race_id,
            },
        });
    }

    /// <summary>A registration, or a guest's when there is no name: a new account with a new hero.</summary>
    IResult Register(string name, int raceId, string email, string password)
    {
        bool nameTaken = name != null && accounts.Any(a => a.Hero.name == name);
        bool emailTaken = email != null && accounts.Any(a => a.Email == email);
        if (nameTaken || emailTaken || raceId < 1 || raceId > RaceNames.Length)
            return Json(new EmailRegistrationResponse
            {
                success = false,
                data = new EmailRegistrationResponseData
                {
                    name = nameTaken ? "The name has already been taken." : null,
                    email = emailTaken ? "The email has already been taken." : null,
                },
            });
        int id = ++nextId;
        var account = new Account { Email = email, Password = password, Token = Guid.NewGuid().ToString("N"), Hero = NewHero(id, name ?? "Guest" + id, raceId) };
        foreach (var (item, quantity) in StartingItems) Give(account, Catalog.Named(item), quantity);
        accounts.Add(account);
        return Json(new EmailRegistrationResponse { success = true, data = new EmailRegistrationResponseData { token = account.Token, name = account.Hero.name, email = email } });
    }

    static readonly string[] Attributes = { "strength", "dexterity", "intelligence", "vitality", "quickness", "endurance" };

    IResult AllocateAttributePoint(HeroFullData hero, string attribute)
    {
        if (!Attributes.Contains(attribute)) return Json(new AddAttributePointResponse { success = false, message = "There is no attribute " + attribute + "." });
        if (hero.skill_points <= 0) return Json(new AddAttributePointResponse { success = false, message = "No attribute points left." });
        var property = typeof(HeroFullData).GetProperty(attribute);
        property.SetValue(hero, (int)property.GetValue(hero) + 1);
        hero.skill_points--;
        return Json(new AddAttributePointResponse { success = true, heroData = hero });
    }

    /// <summary>The experience a level needs in all: 100, 300, 600, …</summary>
    static int ExpForLevel(int level) => 50 * level * (level + 1);

    /// <summary>Adds experience; past the threshold the hero gains a level and attribute points.</summary>
    static void GainExp(HeroFullData hero, int exp)
    {
        hero.experience += exp;
        while (hero.experience >= hero.xp_for_next_level)
        {
            hero.level++;
            hero.skill_points += 3;
            hero.xp_for_current_level = hero.xp_for_next_level;
            hero.xp_for_next_level = ExpForLevel(hero.level);
        }
    }

    static HeroFullData NewHero(int id, string name, int raceId) => new HeroFullData
    {
        id = id, user_id = id, race_id = raceId, race_name = RaceNames[raceId - 1], name = name,
        level = 1, experience = 0, xp_for_current_level = 0, xp_for_next_level = ExpForLevel(1),
        health = 100, health_max = 100, stamina = 100, stamina_max = 100, mana = 50, mana_max = 50, energy = 100,
        strength = 5, dexterity = 5, intelligence = 5, vitality = 5, quickness = 5, endurance = 5,
        gold = 100, baggage_max = 40, skill_points = 3, wisdom_points = 3, world = StartWorld, x = StartX, y = StartY,
        facing = "down", state = "idle", occupied_with = "", updated_at = DateTime.UtcNow,
    };

    /// <summary>A hero's socket; the hero is known from its first packet. One message is sent on it at a time.</summary>
    class Connection
    {
        public WebSocket Socket;
        public HeroFullData Hero;
        public readonly SemaphoreSlim Sending = new SemaphoreSlim(1);
    }

    readonly List<Connection> connections = new List<Connection>();
    /// <summary>The heroes in their worlds: from the world's data request (or a hero's first packet) until its socket leaves.</summary>
    readonly HashSet<HeroFullData> present = new HashSet<HeroFullData>();

    /// <summary>The world's data request: the hero is in its world from now on, and the others hear it enter.</summary>
    EssentialDataResponse Enter(HeroFullData hero)
    {
        present.Add(hero);
        _ = Send(Tell(null, hero, "enter_world", WorldData(hero, hero.world)));
        return EssentialData(hero);
    }

    List<(Connection, string)> Leave(Connection connection, HeroFullData hero, int world)
    {
        present.Remove(hero);
        return Tell(connection, hero, "leave_world", WorldData(hero, world));
    }

    /// <summary>Reads a client's packets ({"action", "data"}) until it closes, then tells its world that the hero left.</summary>
    async Task Listen(WebSocket socket)
    {
        var connection = new Connection { Socket = socket };
        lock (accounts) connections.Add(connection);
        var buffer = new byte[4096];
        var message = new List<byte>();
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                var result = await socket.ReceiveAsync(buffer, CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                    break;
                }
                message.AddRange(buffer.Take(result.Count));
                if (!result.EndOfMessage) continue;
                var packet = JObject.Parse(Encoding.UTF8.GetString(message.ToArray()));
                message.Clear();
                List<(Connection, string)> outbox;
                lock (accounts) outbox = Handle(connection, (string)packet["action"], packet["data"]);
                await Send(outbox);
            }
        }
        catch (WebSocketException) { }
        finally
        {
            List<(Connection, string)> outbox = new List<(Connection, string)>();
            lock (accounts)
            {
                connections.Remove(connection);
                if (connection.Hero != null) outbox = Leave(connection, connection.Hero, connection.Hero.world);
            }
            await Send(outbox);
        }
    }

    static async Task Send(List<(Connection, string)> outbox)
    {
        foreach (var (to, text) in outbox)
        {
            await to.Sending.WaitAsync();
            try { await to.Socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None); }
            catch (Exception) { }
            finally { to.Sending.Release(); }
        }
    }

    /// <summary>What a hero tells of its walk: each step to a new tile costs one stamina. The
    /// other heroes of its world hear when it enters, walks, and changes world.</summary>
    List<(Connection, string)> Handle(Connection connection, string action, JToken data)
    {
        var outbox = new List<(Connection, string)>();
        var hero = accounts.FirstOrDefault(a => a.Hero.id == (int?)data?["heroID"])?.Hero;
        if (hero == null) return outbox;
        if (action == "updateHeroPosition")
        {
            hero.x = (int)data["x"];
            hero.y = (int)data["y"];
            hero.stamina = Math.Max(0, hero.stamina - 1);
        }
        if (connection.Hero != hero)
        {
            // A socket that speaks for another hero now (the player logged in again) leaves with the old one.
            if (connection.Hero != null) outbox.AddRange(Leave(connection, connection.Hero, connection.Hero.world));
            connection.Hero = hero;
        }
        if (present.Add(hero)) outbox.AddRange(Tell(connection, hero, "enter_world", WorldData(hero, hero.world)));
        switch (action)
        {
            case "registerNewPath":
                hero.path = (string)data["path"];
                outbox.AddRange(Tell(connection, hero, "registerNewPath", new WebSocketNewPathData { heroID = hero.id, path = hero.path }));
                break;
            case "changeWorld":
                // The passage or port request has moved the hero already; the packet says which world it left.
                // A hero at sea enters with its arrival's world data request.
                outbox.AddRange(Tell(connection, hero, "leave_world", WorldData(hero, (int)data["from"])));
                if (hero.occupied_with != JourneyScene) outbox.AddRange(Tell(connection, hero, "enter_world", WorldData(hero, hero.world)));
                break;
        }
        return outbox;
    }

    /// <summary>Every other socket hears of the hero: a socket says nothing of its hero before its first packet, and the game
    /// keeps what concerns its world (a hero entering it, and the paths and leaving of the heroes it shows).</summary>
    List<(Connection, string)> Tell(Connection from, HeroFullData hero, string action, object data)
    {
        var text = JsonConvert.SerializeObject(new WebSocketPacket { action = action, data = data });
        return connections.Where(c => c != from && c.Hero != hero).Select(c => (c, text)).ToList();
    }

    static WebSocketHeroWorldData WorldData(HeroFullData hero, int world) =>
        new WebSocketHeroWorldData { world_id = world, hero_id = hero.id, hero = Essentials(hero) };

    static HeroEssentials Essentials(HeroFullData hero) => JObject.FromObject(hero).ToObject<HeroEssentials>();

    EssentialDataResponse EssentialData(HeroFullData hero) => new EssentialDataResponse
    {
        heroData = Essentials(hero),
        activeHeroes = present.Where(h => h != hero && h.world == hero.world && h.occupied_with != JourneyScene).Select(Essentials).ToList(),
    };
}
