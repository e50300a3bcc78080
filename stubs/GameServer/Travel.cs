// The game server's stand-in (not part of the game): passages and ports. The tiles where the
// world scenes (host/Scenes.cs) put them are listed here; where each leads comes from its asset.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
    static readonly (int world, int x, int y, string passage)[] PassageTiles = { (1, 16, 5, "North Gate"), (1, 16, 9, "Mine Shaft") };
    static readonly (int world, int x, int y, string port)[] PortTiles = { (1, 18, 5, "Maeteria Port"), (3, 18, 5, "Agresion Port") };
    const string JourneyScene = "_journey";

    void MapTravel(WebApplication app)
    {
        app.MapPost("/map/passage", (HttpRequest request) => ForHero(request, a => UsePassage(a.Hero)));
        app.MapPost("/map/port/{connectionId}", (HttpRequest request, string connectionId) => ForHero(request, a => Sail(a.Hero, connectionId)));
    }

    static IResult Moved(HeroFullData hero) => Json(new MapActionResponse { success = true, playerData = Essentials(hero) });
    static IResult NotMoved(string message) => Json(new MapActionResponse { success = false, errorMessage = message });

    /// <summary>The passage on the hero's tile takes it where the passage's asset leads.</summary>
    IResult UsePassage(HeroFullData hero)
    {
        var tile = PassageTiles.FirstOrDefault(p => (p.world, p.x, p.y) == (hero.world, hero.x, hero.y));
        if (tile.passage == null) return NotMoved("There is no passage here.");
        if (hero.health <= 0 || hero.stamina <= 0) return NotMoved("Too weak to use the passage.");
        var passage = Catalog.Asset("ScriptableObjects/Locations/Passages/" + tile.passage);
        hero.world = (int)passage["leadsToWorld"];
        hero.x = (int)passage["leadsToCoordX"];
        hero.y = (int)passage["leadsToCoordY"];
        return Moved(hero);
    }

    /// <summary>Sails from the port on the hero's tile: the hero is on the journey until it arrives at the destination port.</summary>
    IResult Sail(HeroFullData hero, string connectionId)
    {
        var connection = Catalog.Assets("ScriptableObjects/Locations/Port Connections").Select(c => c.asset).FirstOrDefault(c => (string)c["guid"] == connectionId);
        if (connection == null) return NotMoved("There is no such route.");
        string from = ((string)connection["_startingPort"]).Split('/').Last(), to = ((string)connection["_destinationPort"]).Split('/').Last();
        if (!PortTiles.Contains((hero.world, hero.x, hero.y, from))) return NotMoved("You are not at " + from + ".");
        if (hero.gold < (int)connection["_cost"]) return NotMoved("Not enough gold for the passage.");
        var destination = PortTiles.First(p => p.port == to);
        hero.gold -= (int)connection["_cost"];
        hero.occupied_with = JourneyScene;
        hero.occupation_start = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        hero.occupation_finish = hero.occupation_start + (int)connection["_travelTimeInSeconds"];
        (hero.world, hero.x, hero.y) = (destination.world, destination.x, destination.y);
        return Moved(hero);
    }

    /// <summary>A journey ends once its time is up.</summary>
    static void Arrive(HeroFullData hero)
    {
        if (hero.occupied_with == JourneyScene && DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= hero.occupation_finish) hero.occupied_with = "";
    }
}
