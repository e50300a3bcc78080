/*
 * Checks the world's map, the HUD and walking: the map bounds, walkability and export file, HUD
 * text following the hero's stats, step-by-step movement that reaches the server, refusals when
 * hurt or tired, mining on the hero's own tile, and the panel each location opens. WalkTo taps a
 * tile and advances the game one 60th of a second at a time until the hero has stood still for
 * half a second, returning the whole tiles it stood on. The walk tests compare that list and the
 * final position with what the server records. StepOntoLocations walks from one location to the
 * next along row 5, so each test starts from the hero's entry tile (5, 5).
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Proyecto26;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : GameTest
{
    const string Hud = "SharedCanvas/HUD/";

    /// <summary>Taps a tile and lets the hero walk until it stands still; returns the tiles it stood on.</summary>
    static List<Vector2> WalkTo(GameObject hero, float x, float y)
    {
        // The start tile goes in first, so a walk of n steps returns n + 1 tiles.
        var visited = new List<Vector2> { hero.transform.position };
        Player.Tap(x, y, true);
        float still = 0;
        // Stops after 900 frames (15 seconds) or once the hero has stood still for 0.5 seconds;
        // still resets to 0 whenever the position changes.
        for (int frame = 0; frame < 900 && still < 0.5f; frame++)
        {
            var before = hero.transform.position;
            Player.Wait(1f / 60f);
            var p = hero.transform.position;
            still = p == before ? still + 1f / 60f : 0;
            // Only whole-number positions count as tiles, and a tile equal to the last one
            // recorded is not added again.
            if (p.x == Mathf.Round(p.x) && p.y == Mathf.Round(p.y) && visited[^1] != (Vector2)p) visited.Add(p);
        }
        return visited;
    }

    [Fact]
    public void World_LoadsTheMapFromItsTilemaps()
    {
        EnterWorld();
        var map = WorldMap.Instance;
        Assert.Equal((0, 0, 30, 20), (map.xMin, map.yMin, map.xMax, map.yMax));
        Assert.True(map.isPositionWalkable(5, 5, false));
        Assert.False(map.isPositionWalkable(8, 4, false));
        Assert.False(map.isPositionWalkable(15, 15, false));
        // x = 30 is the map's xMax, yet (30, 5) is not walkable.
        Assert.False(map.isPositionWalkable(30, 5, false));
        // The hidden collision layer blocks walking but is not drawn.
        Assert.False(GameObject.Find("MAETERIA/Grid/HiddenCollision").GetComponent<UnityEngine.Tilemaps.TilemapRenderer>().enabled);
        // The REST client sends the stored bearer token as its Authorization header.
        Assert.Equal(PlayerPrefs.GetString("bearer_token"), RestClient.DefaultRequestHeaders["Authorization"]);
        string export = File.ReadAllText(Path.Combine(Application.persistentDataPath, "maeteria.json"));
        Assert.Contains("\"key\":\"Collision\"", export);
        // The map export holds the collision tile at (8, 4), the same tile found unwalkable above.
        Assert.Contains("\"position\":{\"x\":8,\"y\":4,\"z\":0}", export);
    }

    [Fact]
    public void Hud_ShowsTheHeroAndFollowsItsData()
    {
        EnterWorld();
        Assert.StartsWith("Guest", Text(Hud + "HeroTitle"));
        Assert.Equal("Level 1", Text(Hud + "LevelText"));
        Assert.Equal("0 / 100", Text(Hud + "ExpText"));
        Assert.Equal("100 / 100", Text(Hud + "HealthText"));
        Assert.Contains("stamina: 100", Text(Hud + "StatsText"));

        HeroStats.Instance.incrementNumericStat("stamina", -40);
        Assert.Equal("60 / 100", Text(Hud + "StaminaText"));
        // Worked: 100 - 40 = 60 of 100, so the bar fills to 0.6.
        Assert.Equal(0.6f, GameObject.Find(Hud + "StaminaBar").GetComponent<Image>().fillAmount, 3);
        Assert.Contains("stamina: 60", Text(Hud + "StatsText"));
    }

    [Fact]
    public void Walk_StepsTileByTileAndTellsTheServer()
    {
        var hero = EnterWorld("Elf");
        Assert.Equal(new Vector3(5, 5), hero.transform.position);
        Assert.NotNull(hero.GetComponentInChildren<SpriteRenderer>());

        var visited = WalkTo(hero, 7, 6);
        Assert.Equal(new Vector3(7, 6), hero.transform.position);
        // Three tiles mean two steps from (5, 5) to (7, 6), one of them diagonal.
        Assert.Equal(3, visited.Count);
        // Each step costs 1 stamina: 100 - 2 = 98.
        Assert.Equal("98 / 100", Text(Hud + "StaminaText"));
        Assert.Equal("Idle", hero.GetComponentInChildren<Animator>().state);
        Assert.True(Player.Until(() => HeroOnServer().x == 7));
        var onServer = HeroOnServer();
        Assert.Equal((7, 6, 98), (onServer.x, onServer.y, onServer.stamina));
        Assert.Equal("1;201", onServer.path);
    }

    [Fact]
    public void Walk_GoesAroundAWallAndNotToAnUnreachableTile()
    {
        var hero = EnterWorld();
        var visited = WalkTo(hero, 10, 5);
        Assert.Equal(new Vector3(10, 5), hero.transform.position);
        // No tile in column 8 between y 2 and 8 is crossed: the hero goes around that wall.
        Assert.DoesNotContain(visited, p => p.x == 8 && p.y >= 2 && p.y <= 8);

        WalkTo(hero, 8, 5);
        // (8, 5) is part of the wall, so the tap leaves the hero at (10, 5).
        Assert.Equal(new Vector3(10, 5), hero.transform.position);
    }

    [Fact]
    public void Walk_IsRefusedWhenWoundedOrTired()
    {
        var hero = EnterWorld();
        HeroStats.Instance.updateNumericStat("health", 0);
        Player.Tap(7, 5, true);
        Player.Wait(1f);
        Assert.Equal("Too wounded to move.", Text("SharedCanvas/InfoBubble/Text"));
        // The info bubble is fully shown when the refusal appears.
        Assert.Equal(1f, GameObject.Find("SharedCanvas/InfoBubble").GetComponent<CanvasGroup>().alpha);

        HeroStats.Instance.updateNumericStat("health", 100);
        HeroStats.Instance.updateNumericStat("stamina", 0);
        Player.Tap(7, 5, true);
        Player.Wait(1f);
        Assert.Equal("Too weak to move.", Text("SharedCanvas/InfoBubble/Text"));
        // Neither refusal moves the hero from (5, 5).
        Assert.Equal(new Vector3(5, 5), hero.transform.position);
    }

    [Fact]
    public void ClickOnTheHerosOwnTile_MinesInsteadOfWalking()
    {
        var hero = EnterWorld();
        // (5.2, 5.5) lies on the hero's own tile, so the tap tries to mine there instead of
        // walking.
        Player.Tap(5.2f, 5.5f, true);
        Assert.Equal("There is no ore here.", Text("SharedCanvas/InfoBubble/Text"));
        Player.Wait(0.5f);
        Assert.Equal(new Vector3(5, 5), hero.transform.position);
    }

    [Fact]
    public void StepOntoLocations_OpensEachKindsPanel()
    {
        var hero = EnterWorld();
        WalkTo(hero, 12, 5);
        Assert.True(Active("SharedCanvas/ShopPanel"));
        Assert.Equal("General Store", Text("SharedCanvas/ShopPanel/Top Bar/Title"));
        Assert.True(HeroStats.Instance.GetHeroIsInShop());

        WalkTo(hero, 14, 5);
        Assert.True(Active("SharedCanvas/BankPanel"));
        Assert.Equal("Bank of Maeteria", Text("SharedCanvas/BankPanel/Top Bar/Title"));
        // Leaving the shop for the bank clears the in-shop flag.
        Assert.False(HeroStats.Instance.GetHeroIsInShop());

        WalkTo(hero, 16, 5);
        // The passage panel is shown through its canvas group alpha rather than being activated.
        Assert.Equal(1f, GameObject.Find("SharedCanvas/PassagePanel").GetComponent<CanvasGroup>().alpha);
        Assert.Equal("North Gate", Text("SharedCanvas/PassagePanel/Top Bar/Title"));

        WalkTo(hero, 18, 5);
        Assert.Equal("Maeteria Port", Text("SharedCanvas/PortPanel/Top Bar/Title"));

        WalkTo(hero, 20, 5);
        Assert.Equal("Smithy", Text("SharedCanvas/ProductionPanel/Title"));
    }
}
