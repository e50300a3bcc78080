// The game server's stand-in (not part of the game): the monsters of each world and the fights
// against them, computed round by round from both sides' stats.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
    /// <summary>How long a killed monster stays away.</summary>
    public static TimeSpan Respawn = TimeSpan.FromSeconds(30);
    const int MaxRounds = 30;

    static readonly Dictionary<string, JObject> Enemies = Catalog.Assets("ScriptableObjects/Characters/NPCs/Monsters").ToDictionary(e => (string)e.asset["name"], e => e.asset);

    /// <summary>The monsters each world starts with: its own list here.</summary>
    static readonly (int world, string enemy, int x, int y)[] WorldMonsters = { (1, "Wolf", 3, 8), (1, "Bandit", 2, 2), (3, "Wolf", 10, 10) };

    class Monster
    {
        public string Id, Enemy, Facing = "left";
        public int World, X, Y;
    }

    readonly List<Monster> monsters = WorldMonsters.Select(m => new Monster { Id = Guid.NewGuid().ToString("N"), Enemy = m.enemy, World = m.world, X = m.x, Y = m.y }).ToList();

    void MapMonsters(WebApplication app)
    {
        app.MapGet("/npc/load/{worldId}", (HttpRequest request, int worldId) => ForHero(request, a => Json(new LoadNPCsResponse
        {
            success = true,
            monstra = new List<MonstrumOnMap>(),
            npcs = monsters.Where(m => m.World == worldId).Select(m => new NpcOnMap { id = m.Id, typeId = (string)Enemies[m.Enemy]["guid"], x = m.X, y = m.Y, facing = m.Facing }).ToList(),
        })));
        app.MapPost("/npc/fight/{npcId}", (HttpRequest request, string npcId) => ForHero(request, a => Fight(a, npcId)));
    }

    static Fighter HeroFighter(Account account)
    {
        var hero = account.Hero;
        var worn = account.Baggage.Where(i => i.in_use == 1).Select(i => Catalog.Item(i.item_id)).ToList();
        int weapon = worn.Where(i => i.Class == "WeaponSO").Sum(i => (int?)i.Asset["model"]["damage"] ?? 0);
        int armour = worn.Where(i => i.Class == "ArmourSO").Sum(i => (int?)i.Asset["model"]["armour"] ?? 0);
        return new Fighter
        {
            id = hero.id.ToString(), name = hero.name, level = hero.level, damage = hero.strength * 2 + weapon, defence = hero.endurance + armour,
            chanceToHit = Math.Min(95, 60 + hero.dexterity * 2), chanceToDodge = hero.quickness * 2, staminaUsageAttack = 1, staminaUsageDefence = 1,
            stamina = hero.stamina, staminaMax = hero.stamina_max, health = hero.health, healthMax = hero.health_max, mana = hero.mana, manaMax = hero.mana_max, distance = 1,
        };
    }

    static Fighter MonsterFighter(Monster monster)
    {
        var e = Enemies[monster.Enemy];
        return new Fighter
        {
            id = monster.Id, name = (string)e["name"], level = (int)e["level"], damage = (int)e["strength"] * 2, defence = (int)e["endurance"],
            chanceToHit = Math.Min(95, 60 + (int)e["dexterity"] * 2), chanceToDodge = (int)e["quickness"] * 2, staminaUsageAttack = 1, staminaUsageDefence = 1,
            stamina = (int)e["stamina"], staminaMax = (int)e["stamina"], health = (int)e["health"], healthMax = (int)e["health"], mana = (int)e["mana"], manaMax = (int)e["mana"], distance = 1,
        };
    }

    /// <summary>The hero attacks first; the sides strike in turn until one falls, the hero is out of
    /// stamina, or the rounds run out (the monster holds its ground).</summary>
    IResult Fight(Account account, string npcId)
    {
        var monster = monsters.FirstOrDefault(m => m.Id == npcId && m.World == account.Hero.world);
        if (monster == null) return Results.NotFound();
        var hero = account.Hero;
        Fighter attacker = HeroFighter(account), defender = MonsterFighter(monster);
        for (int round = 0; round < MaxRounds && attacker.health > 0 && defender.health > 0 && attacker.stamina > 0; round++)
        {
            var (striker, target) = round % 2 == 0 ? (attacker, defender) : (defender, attacker);
            striker.stamina = Math.Max(0, striker.stamina - striker.staminaUsageAttack);
            if (random.Next(100) < striker.chanceToHit - target.chanceToDodge)
                target.health = Math.Max(0, target.health - Math.Max(1, striker.damage - target.defence / 2));
        }
        bool heroWon = defender.health == 0;
        int gold = heroWon ? defender.level * 5 : Math.Min(hero.gold, 10);
        var outcome = new FightOutcome
        {
            winner = heroWon ? "attacker" : "defender", goldTaken = gold,
            experienceGained = new ExperienceGained { attacker = heroWon ? defender.level * 30 : 5, defender = heroWon ? 0 : attacker.level * 10 },
        };
        hero.health = attacker.health;
        hero.stamina = attacker.stamina;
        hero.gold += heroWon ? gold : -gold;
        GainExp(hero, outcome.experienceGained.attacker);
        if (heroWon) Kill(monster);
        return Json(new FightResponse { finalStats = new FinalStats { attacker = attacker, defender = defender }, fightOutcome = outcome });
    }

    /// <summary>Tells the world the monster died, and brings it back after a while.</summary>
    void Kill(Monster monster)
    {
        monsters.Remove(monster);
        _ = Send(TellAll(monster.World, "npc_killed", new WebSocketNpcKilledData { world_id = monster.World, npc_id = monster.Id }));
        Task.Delay(Respawn).ContinueWith(_ =>
        {
            var back = new Monster { Id = Guid.NewGuid().ToString("N"), Enemy = monster.Enemy, World = monster.World, X = monster.X, Y = monster.Y };
            List<(Connection, string)> outbox;
            lock (accounts)
            {
                monsters.Add(back);
                outbox = TellAll(back.World, "npc_spawned", new WebSocketNpcSpawnedData
                {
                    world_id = back.World, npc_id = back.Id, type_id = (string)Enemies[back.Enemy]["guid"], x = back.X, y = back.Y, facing = back.Facing,
                });
            }
            return Send(outbox);
        });
    }

    List<(Connection, string)> TellAll(int world, string action, object data)
    {
        var text = Newtonsoft.Json.JsonConvert.SerializeObject(new WebSocketPacket { action = action, data = data });
        return connections.Where(c => c.Hero != null && c.Hero.world == world).Select(c => (c, text)).ToList();
    }
}
