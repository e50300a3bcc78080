// The game server's stand-in (not part of the game): the hero's baggage and equipment.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public partial class GameServer
{
    static readonly (string, int)[] StartingItems =
    {
        ("Short Sword", 1), ("Iron Helmet", 1), ("Leather Breastplate", 1), ("Bread", 5), ("Water", 3), ("Health Potion", 1),
        ("Pickaxe", 1), ("Hammer", 1), ("Copper Ore", 4), ("Gold Nugget", 1), ("Copper Bar", 2),
    };

    /// <summary>The shop tiles of the world scenes (host/Scenes.cs): selling happens there only.</summary>
    static readonly (int world, int x, int y)[] ShopTiles = { (1, 12, 5) };

    int nextItemId;

    void MapBaggage(WebApplication app)
    {
        app.MapGet("/baggage/info", (HttpRequest request) => ForHero(request, a => Json(a.Baggage.Where(i => i.in_use != 1))));
        app.MapGet("/hero/equipment", (HttpRequest request) => ForHero(request, a => Json(new HeroEquipmentResponse
        {
            success = true,
            data = a.Baggage.Where(i => i.in_use == 1).Select(i => new HeroEquipmentItem
            {
                item_id = i.item_id, hero_item_id = i.hero_item_id, type_id = i.type_id ?? 0, durability = i.durability ?? 0,
            }).ToList(),
        })));
        app.MapPost("/baggage/use", (HttpRequest request, int baggage_item_id) => ForHero(request, a => Use(a, baggage_item_id)));
        app.MapPost("/baggage/drop", (HttpRequest request, int baggage_item_id, int quantity) => ForHero(request, a => Drop(a, baggage_item_id, quantity)));
        app.MapPost("/baggage/sell", (HttpRequest request, int baggage_item_id, int quantity) => ForHero(request, a => Sell(a, baggage_item_id, quantity)));
        app.MapPost("/baggage/equipHero", (HttpRequest request, int baggage_item_id, int state) => ForHero(request, a => Equip(a, baggage_item_id, state == 1)));
        app.MapPost("/baggage/purchase", (HttpRequest request, string item_id, int quantity) => ForHero(request, a => Purchase(a, item_id, quantity)));
        app.MapGet("/bank/info", (HttpRequest request) => ForHero(request, a => Json(new BankInfoResponse { success = true, gold = a.Hero.gold, bank = a.Hero.bank })));
        app.MapPost("/bank/insert", (HttpRequest request, int amount) => ForHero(request, a => MoveGold(a.Hero, amount, "Not enough gold in your pocket.")));
        app.MapPost("/bank/remove", (HttpRequest request, int amount) => ForHero(request, a => MoveGold(a.Hero, -amount, "Not enough gold in the bank.")));
        app.MapPost("/baggage/unEquipHeroAll", (HttpRequest request) => ForHero(request, a =>
        {
            a.Baggage.ForEach(i => i.in_use = 0);
            return Json(new SimpleAPIResponse { success = true });
        }));
    }

    /// <summary>Puts items into the baggage, onto a stack of the same item where there is one.</summary>
    void Give(Account account, CatalogItem item, int quantity)
    {
        var stack = account.Baggage.FirstOrDefault(i => i.item_id == item.Guid && i.in_use != 1 && i.type_id == null);
        if (stack != null) stack.quantity += quantity;
        else account.Baggage.Add(new HeroItem
        {
            hero_item_id = ++nextItemId, item_id = item.Guid, guid = item.Guid, name = item.Name, quantity = quantity,
            type_id = item.TypeId, in_use = 0, durability = item.TypeId == null ? null : (int?)item.Asset["model"]?["durabilityMax"],
        });
        Count(account);
    }

    static void Count(Account account) => account.Hero.baggage_taken = account.Baggage.Where(i => i.in_use != 1).Sum(i => i.quantity);

    static IResult Refuse(string message) => Json(new UseItemResponse { success = false, error_message = message });

    /// <summary>Takes a quantity off a stack; false when there is not that much.</summary>
    static bool Take(Account account, HeroItem held, int quantity)
    {
        if (quantity < 1 || quantity > held.quantity) return false;
        held.quantity -= quantity;
        if (held.quantity == 0) account.Baggage.Remove(held);
        Count(account);
        return true;
    }

    static HeroItem Held(Account account, int baggageItemId) => account.Baggage.FirstOrDefault(i => i.hero_item_id == baggageItemId && i.in_use != 1);

    IResult Use(Account account, int baggageItemId)
    {
        var held = Held(account, baggageItemId);
        var item = held == null ? null : Catalog.Item(held.item_id);
        if (item == null) return Refuse("You don't have this item.");
        if (item.Class != "ConsumableSO") return Refuse("This item can't be used.");
        var hero = account.Hero;
        Take(account, held, 1);
        hero.health = Math.Min(hero.health_max, hero.health + item.Recovery("health"));
        hero.stamina = Math.Min(hero.stamina_max, hero.stamina + item.Recovery("stamina"));
        hero.mana = Math.Min(hero.mana_max, hero.mana + item.Recovery("mana"));
        return Json(new UseItemResponse
        {
            success = true,
            hero_data_to_update = new HeroDataToUpdate { health = hero.health, stamina = hero.stamina, mana = hero.mana, gold = hero.gold, baggage_taken = hero.baggage_taken },
        });
    }

    IResult Drop(Account account, int baggageItemId, int quantity)
    {
        var held = Held(account, baggageItemId);
        if (held == null) return Refuse("You don't have this item.");
        return Take(account, held, quantity) ? Json(new UseItemResponse { success = true }) : Refuse("You don't have that many.");
    }

    /// <summary>Sells for half what the shop asks (at least 1 gold each), on a shop's tile only.</summary>
    IResult Sell(Account account, int baggageItemId, int quantity)
    {
        var hero = account.Hero;
        var held = Held(account, baggageItemId);
        if (!ShopTiles.Contains((hero.world, hero.x, hero.y))) return Json(new SellItemResponse { success = false, error_message = "There is no shop here." });
        if (held == null || quantity < 1 || quantity > held.quantity) return Json(new SellItemResponse { success = false, error_message = "You don't have that many." });
        int price = Catalog.ShopPrices.Values.Select(p => p.GetValueOrDefault(held.item_id)).DefaultIfEmpty(0).Max();
        int gold = Math.Max(1, price / 2) * quantity;
        Take(account, held, quantity);
        hero.gold += gold;
        return Json(new SellItemResponse { success = true, gold = gold, quantity = quantity });
    }

    /// <summary>Buys at the price of a shop that sells the item, with the gold and room it takes.</summary>
    IResult Purchase(Account account, string itemId, int quantity)
    {
        var hero = account.Hero;
        var prices = Catalog.ShopPrices.Values.Where(p => p.ContainsKey(itemId)).Select(p => p[itemId]).ToList();
        string refusal = prices.Count == 0 ? "This item is not sold here."
            : quantity < 1 ? "Nothing to buy."
            : prices.Min() * quantity > hero.gold ? "Not enough gold."
            : hero.baggage_taken + quantity > hero.baggage_max ? "Your baggage is full."
            : null;
        if (refusal != null) return Json(new PurchaseItemResponse { success = false, error_message = refusal });
        hero.gold -= prices.Min() * quantity;
        Give(account, Catalog.Item(itemId), quantity);
        return Json(new PurchaseItemResponse { success = true, quantity = quantity });
    }

    /// <summary>Moves gold from the pocket into the bank (a negative amount moves it back).</summary>
    static IResult MoveGold(HeroFullData hero, int amount, string refusal)
    {
        if (amount > hero.gold || -amount > hero.bank) return Json(new BankInfoResponse { success = false, errorMessage = refusal, gold = hero.gold, bank = hero.bank });
        hero.gold -= amount;
        hero.bank += amount;
        return Json(new BankInfoResponse { success = true, gold = hero.gold, bank = hero.bank });
    }

    /// <summary>Puts an item on (taking off what held its slot) or takes it off.</summary>
    IResult Equip(Account account, int baggageItemId, bool on)
    {
        var held = account.Baggage.FirstOrDefault(i => i.hero_item_id == baggageItemId);
        if (held?.type_id == null) return Json(new SimpleAPIResponse { success = false, error_message = "This item can't be worn." });
        if (on)
            foreach (var worn in account.Baggage.Where(i => i.in_use == 1 && i.type_id == held.type_id)) worn.in_use = 0;
        held.in_use = on ? 1 : 0;
        Count(account);
        return Json(new SimpleAPIResponse { success = true });
    }
}
