// The game server's stand-in (not part of the game): production at a production location, over
// the recipes of the production line assets, the hero's occupations, queue, baggage and tools.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
    /// <summary>How long one production takes.</summary>
    public static TimeSpan ProductionTime = TimeSpan.FromSeconds(10);
    const int QueueSlots = 6;

    /// <summary>Each recipe with the occupation of the location that offers it.</summary>
    static readonly List<(JObject line, string occupation)> Recipes = Catalog.Assets("ScriptableObjects/Locations/Production Locations")
        .SelectMany(location => location.asset["availableProductionLines"].Select(path => (Catalog.Asset((string)path), (string)location.asset["_occupation"])))
        .ToList();

    readonly Dictionary<int, List<ProdQueueItem>> queues = new Dictionary<int, List<ProdQueueItem>>();
    int nextQueueId;

    void MapProduction(WebApplication app)
    {
        app.MapGet("/production/get-location-info/{occupationId}", (HttpRequest request, string occupationId) => ForHero(request, a => Json(new ProdLocationInfoResponse
        {
            occupation_exp = OccupationOf(a.Hero, occupationId)?.Exp ?? 0,
            occupation_level = OccupationOf(a.Hero, occupationId)?.Level ?? 0,
            tool_count = ToolCount(a, OccupationGuids.First(o => o.Value == occupationId).Key),
            production_queue = Queue(a.Hero).Select(Timed).ToList(),
        })));
        app.MapPost("/production/start-production", (HttpRequest request, string item_id) => ForHero(request, a => StartProduction(a, item_id)));
        app.MapPost("/production/collect-produced", (HttpRequest request, int produced_item_id) => ForHero(request, a => Collect(a, produced_item_id)));
    }

    List<ProdQueueItem> Queue(HeroFullData hero) => queues.TryGetValue(hero.id, out var q) ? q : queues[hero.id] = new List<ProdQueueItem>();

    static ProdQueueItem Timed(ProdQueueItem item)
    {
        item.ready_in_seconds = Math.Max(0, (int)Math.Ceiling((item.ready_at - DateTime.UtcNow).TotalSeconds));
        return item;
    }

    /// <summary>How many of the occupation's tool the baggage holds.</summary>
    static int ToolCount(Account account, string occupationPath)
    {
        var occupation = Catalog.Asset(occupationPath);
        var tool = Catalog.Named(((string)occupation["_usedTool"]).Split('/').Last());
        return account.Baggage.Where(i => i.item_id == tool.Guid).Sum(i => i.quantity);
    }

    static CatalogItem ItemAt(JToken path) => path == null || path.Type == JTokenType.Null ? null : Catalog.Named(((string)path).Split('/').Last());

    IResult StartProduction(Account account, string itemId)
    {
        var hero = account.Hero;
        var (line, occupationPath) = Recipes.FirstOrDefault(r => ItemAt(r.line["produced"])?.Guid == itemId);
        if (line == null) return Json(new ProdStartResponse { success = false, message = "Nothing here makes that." });
        var occupation = OccupationOf(hero, OccupationGuids[occupationPath]);
        var ingredients = Enumerable.Range(1, 3).Select(i => (item: ItemAt(line["ingredient" + i]), quantity: (int?)line["ingredient" + i + "Quantity"] ?? 0))
            .Where(i => i.item != null && i.quantity > 0).ToList();
        string name = occupationPath.Split('/').Last();
        string refusal = occupation == null ? "You need to learn " + name + " first."
            : occupation.Level < (int)line["requiredOccupationLevel"] ? name + " level " + line["requiredOccupationLevel"] + " is needed."
            : ToolCount(account, occupationPath) == 0 ? "You need the tool for " + name + "."
            : ingredients.Any(i => account.Baggage.Where(b => b.item_id == i.item.Guid && b.in_use != 1).Sum(b => b.quantity) < i.quantity) ? "You don't have the ingredients."
            : Queue(hero).Count >= QueueSlots ? "The production queue is full."
            : null;
        if (refusal != null) return Json(new ProdStartResponse { success = false, message = refusal });

        foreach (var (item, quantity) in ingredients)
        {
            int left = quantity;
            foreach (var stack in account.Baggage.Where(b => b.item_id == item.Guid && b.in_use != 1).ToList())
            {
                int taken = Math.Min(left, stack.quantity);
                Take(account, stack, taken);
                left -= taken;
            }
        }
        var produced = new ProdQueueItem
        {
            id = ++nextQueueId, item_id = itemId, quantity = (int)line["producedQuantity"], ready_at = DateTime.UtcNow + ProductionTime,
        };
        Queue(hero).Add(produced);
        int level = hero.level;
        GainExp(hero, (int)line["heroExp"]);
        var occupationLevelUp = GainOccupationExp(occupation, name, (int)line["occupationExp"]);
        return Json(new ProdStartResponse
        {
            success = true, quantity = produced.quantity, toolCount = ToolCount(account, occupationPath), producedItem = Timed(produced),
            heroLevelUp = hero.level > level ? new LevelUpResponse { name = hero.name, level = hero.level } : null, occupationLevelUp = occupationLevelUp,
        });
    }

    IResult Collect(Account account, int producedId)
    {
        var produced = Queue(account.Hero).FirstOrDefault(p => p.id == producedId);
        if (produced == null) return Json(new CollectProducedResponse { success = false, message = "There is nothing to collect." });
        if (DateTime.UtcNow < produced.ready_at) return Json(new CollectProducedResponse { success = false, message = "Not ready yet." });
        Queue(account.Hero).Remove(produced);
        var item = Catalog.Item(produced.item_id);
        Give(account, item, produced.quantity);
        var heroItem = account.Baggage.Last(i => i.item_id == item.Guid);
        return Json(new CollectProducedResponse { success = true, heroItem = heroItem, quantity = produced.quantity });
    }
}
