// The game server's stand-in (not part of the game): mines and occupations. Each hero has its own
// ores in each mine; a spot mine's ore lies on the hero's tile, a mining world's around it.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
    /// <summary>How long emptied ore takes to grow back.</summary>
    public static TimeSpan Regrowth = TimeSpan.FromSeconds(60);
    const int OresPerMine = 5, StaminaPerOre = 2, ExpPerOre = 20, OccupationExpPerOre = 10;
    static readonly (int x, int y)[] AreaOreOffsets = { (1, 0), (2, 2), (-2, 1), (0, 3), (-1, -2) };
    static readonly Dictionary<string, JObject> Mines = Catalog.Assets("ScriptableObjects/Locations/Mines").ToDictionary(m => (string)m.asset["guid"], m => m.asset);
    static readonly Dictionary<string, string> OccupationGuids = Catalog.Assets("ScriptableObjects/Occupations").ToDictionary(o => o.path, o => (string)o.asset["guid"]);

    class MineState
    {
        public List<OreLoadedFromAPI> Ores = new List<OreLoadedFromAPI>();
        public int Collected;
        public DateTime Regrown;
    }

    class Occupation
    {
        public int Level, Exp;
    }

    readonly Dictionary<(int hero, string mine), MineState> mineStates = new Dictionary<(int, string), MineState>();
    readonly Dictionary<(int hero, string occupation), Occupation> occupations = new Dictionary<(int, string), Occupation>();
    readonly Random random = new Random(7);

    void MapMining(WebApplication app)
    {
        app.MapGet("/mine/load/{mineId}", (HttpRequest request, string mineId) => ForHero(request, a => LoadMine(a, mineId, false)));
        app.MapPost("/mine/regenerate/{mineId}", (HttpRequest request, string mineId) => ForHero(request, a => LoadMine(a, mineId, true)));
        app.MapPost("/mine/ore/{mineId}", (HttpRequest request, string mineId, string ore_id) => ForHero(request, a => MineOre(a, mineId, ore_id)));
        app.MapPost("/hero/learnOccupation", (HttpRequest request, string occupation_id) => ForHero(request, a => LearnOccupation(a.Hero, occupation_id)));
    }

    Occupation OccupationOf(HeroFullData hero, string occupationGuid) =>
        occupations.TryGetValue((hero.id, occupationGuid), out var o) ? o : null;

    IResult LearnOccupation(HeroFullData hero, string occupationGuid)
    {
        if (!OccupationGuids.ContainsValue(occupationGuid)) return Json(new LearnOccupationResponse { success = false, message = "There is no such occupation." });
        if (OccupationOf(hero, occupationGuid) != null) return Json(new LearnOccupationResponse { success = false, message = "You know this occupation already." });
        if (hero.wisdom_points < 3) return Json(new LearnOccupationResponse { success = false, message = "Not enough wisdom points: learning takes 3." });
        hero.wisdom_points -= 3;
        occupations[(hero.id, occupationGuid)] = new Occupation { Level = 1, Exp = 1 };
        return Json(new LearnOccupationResponse { success = true });
    }

    /// <summary>An occupation's level: one for every 50 experience, as the production panel shows it.</summary>
    static int OccupationLevel(int exp) => exp / 50 + 1;

    /// <summary>Adds occupation experience; returns the new level when one was reached.</summary>
    static LevelUpResponse GainOccupationExp(Occupation occupation, string name, int exp)
    {
        occupation.Exp += exp;
        int level = occupation.Level;
        occupation.Level = OccupationLevel(occupation.Exp);
        return occupation.Level > level ? new LevelUpResponse { name = name, level = occupation.Level } : null;
    }

    HeroDataMining MiningData(Account account, JObject mine)
    {
        var occupation = OccupationOf(account.Hero, OccupationGuids[(string)mine["occupation"]]);
        var tool = Catalog.Named(((string)mine["tool"]).Split('/').Last());
        return new HeroDataMining
        {
            occupationExp = occupation?.Exp ?? 0, occupationLevel = occupation?.Level ?? 0,
            occupationExpCurrentLevel = 50 * ((occupation?.Level ?? 1) - 1),
            occupationExpNextLevel = 50 * (occupation?.Level ?? 1),
            toolCount = account.Baggage.Where(i => i.item_id == tool.Guid).Sum(i => i.quantity),
        };
    }

    static MineStatus Status(MineState state) =>
        new MineStatus { collected = state.Collected, total = OresPerMine, timestamp = (int)new DateTimeOffset(state.Regrown).ToUnixTimeSeconds() };

    /// <summary>The hero's ores of a mine; new ore when there is none yet, or, when asked, once it has grown back.</summary>
    IResult LoadMine(Account account, string mineId, bool regenerate)
    {
        if (!Mines.TryGetValue(mineId, out var mine)) return Json(new LoadMineResponse { success = false, errorMessage = "There is no such mine." });
        var hero = account.Hero;
        bool fresh = !mineStates.TryGetValue((hero.id, mineId), out var state);
        if (regenerate && !fresh && (state.Collected < OresPerMine || DateTime.UtcNow < state.Regrown))
            return Json(new LoadMineResponse { success = false, errorMessage = "The ore has not grown back yet." });
        if (fresh || regenerate)
        {
            bool spot = !Enum.IsDefined(typeof(WorldName), (ushort)hero.world) || !WorldMiningLocations.MiningLocations.GetValueOrDefault((WorldName)hero.world);
            state = mineStates[(hero.id, mineId)] = new MineState();
            state.Ores = spot
                ? new List<OreLoadedFromAPI> { new OreLoadedFromAPI { id = Guid.NewGuid().ToString("N"), amount = OresPerMine, x = hero.x, y = hero.y } }
                : AreaOreOffsets.Select(o => new OreLoadedFromAPI { id = Guid.NewGuid().ToString("N"), amount = 1, x = hero.x + o.x, y = hero.y + o.y }).ToList();
        }
        return Json(new LoadMineResponse { success = true, ores = state.Ores, mineStatus = Status(state), heroData = MiningData(account, mine) });
    }

    IResult MineOre(Account account, string mineId, string oreId)
    {
        var hero = account.Hero;
        var state = mineStates.GetValueOrDefault((hero.id, mineId));
        var ore = state?.Ores.FirstOrDefault(o => o.id == oreId);
        if (ore == null || !Mines.TryGetValue(mineId, out var mine)) return Json(new MineOreResponse { success = false, errorMessage = "There is no ore here." });
        string occupationGuid = OccupationGuids[(string)mine["occupation"]];
        var occupation = OccupationOf(hero, occupationGuid);
        var data = MiningData(account, mine);
        string refusal = occupation == null ? "You need to learn " + ((string)mine["occupation"]).Split('/').Last() + " first."
            : data.toolCount == 0 ? "You need a " + ((string)mine["tool"]).Split('/').Last() + "."
            : hero.stamina < StaminaPerOre ? "Too tired to mine."
            : hero.baggage_taken >= hero.baggage_max ? "Your baggage is full."
            : null;
        if (refusal != null) return Json(new MineOreResponse { success = false, errorMessage = refusal, mineStatus = Status(state), heroData = data });

        ore.amount--;
        if (ore.amount == 0) state.Ores.Remove(ore);
        state.Collected++;
        // In whole seconds, as the mine status tells it.
        if (state.Collected >= OresPerMine) state.Regrown = DateTimeOffset.FromUnixTimeSeconds(DateTimeOffset.UtcNow.Add(Regrowth).ToUnixTimeSeconds()).UtcDateTime;
        int roll = random.Next(mine["ores"].Sum(o => (int)o["probability"]));
        var found = mine["ores"].First(o => (roll -= (int)o["probability"]) < 0);
        Give(account, Catalog.Named(((string)found["ore"]).Split('/').Last()), 1);
        hero.stamina -= StaminaPerOre;
        int level = hero.level;
        GainExp(hero, ExpPerOre);
        var occupationLevelUp = GainOccupationExp(occupation, ((string)mine["occupation"]).Split('/').Last(), OccupationExpPerOre);
        return Json(new MineOreResponse
        {
            success = true, minedOre = new MinedOre { id = ore.id, amount = ore.amount, minedInFull = ore.amount == 0 },
            mineStatus = Status(state), heroData = MiningData(account, mine), expGained = ExpPerOre, staminaUsed = StaminaPerOre,
            heroLevelUp = hero.level > level ? new LevelUpResponse { name = hero.name, level = hero.level } : null,
            occupationLevelUp = occupationLevelUp,
        });
    }
}
