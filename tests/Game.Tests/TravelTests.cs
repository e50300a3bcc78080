/*
 * Tests passages, ports and a mining world: walking the hero onto them, using their panels, and
 * checking which scenes are loaded and what the server records afterward. WalkVia taps tiles in
 * order and then waits until the server has the hero on the last one, because the server checks
 * its own copy of the position when a passage or port is used. SecondPlayer is a second websocket
 * client; the tests use it to hear broadcasts or to move the hero behind the first client's back.
 * Some tests set Globals.apiBasePath to NoServer for a while and restore GameServer.DefaultUrl,
 * and one moves GameServer.StartTime to choose the time of day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

public class TravelTests : GameTest
{
    const string Passage = "SharedCanvas/PassagePanel/";
    const string Bubble = "SharedCanvas/InfoBubble/Text";

    /// <summary>
    /// Each tile must be reached exactly within 15 before the next tap, so callers list tiles that
    /// form a walkable route; tiles[^1] requires at least one tile.
    /// </summary>
    static GameObject WalkVia(GameObject hero, params (int x, int y)[] tiles)
    {
        foreach (var (x, y) in tiles)
        {
            Player.Tap(x, y, true);
            Assert.True(Player.Until(() => hero.transform.position == new Vector3(x, y), 15));
        }
        Player.Wait(0.3f);
        // The server hears of each step over the websocket; a passage or port is used where it has the hero.
        var (lastX, lastY) = tiles[^1];
        // The is-var pattern fetches the hero from the server once per poll and compares both
        // coordinates from that single answer.
        Assert.True(Player.Until(() => HeroOnServer() is var onServer && (onServer.x, onServer.y) == (lastX, lastY)));
        return hero;
    }

    [Fact]
    public void WalkThroughAPassage_IntoAnotherWorld()
    {
        // The second player enters first, so it is in the starting world and can hear the hero
        // leave it.
        using var other = new SecondPlayer();
        other.Enter();
        var hero = WalkVia(EnterWorld(), (9, 9), (16, 5));
        // The passage panel is shown by its canvas group's alpha, not by activating it, so alpha 1
        // means open.
        Assert.Equal(1f, Alpha(Passage));
        Assert.Equal("North Gate", Text(Passage + "Top Bar/Title"));
        Assert.Equal("The road north, to Agresion.", Text(Passage + "OpsWrapper/PassageDetails/Text"));

        // Stamina is changed on the client only; the refusal below happens before any request, so
        // the server still has the hero in world 1.
        HeroStats.Instance.updateNumericStat("stamina", 0);
        Click(Passage + "OpsWrapper/WalkThruButton");
        Assert.Equal("To weak to use the passage.", Text(Bubble));
        Assert.Equal(1, HeroOnServer().world);
        // Puts back the stamina the server holds so the next click is not refused.
        HeroStats.Instance.updateNumericStat("stamina", HeroOnServer().stamina);

        // Read at once: the server's answer can unload the scenes a few frames later.
        Player.Wait(0.02f);
        Assert.True(Player.Click(Passage + "OpsWrapper/WalkThruButton", UnityEngine.EventSystems.PointerEventData.InputButton.Left));
        Assert.Equal("You are entering the passage...", Text(Bubble));
        // Waits for the new world and the Shared scene, and for the hero object to have children
        // again, meaning its body was respawned.
        Assert.True(Player.Until(() => Loaded("AGRESION") && Loaded("Shared") && GameObject.Find("Hero")?.transform.childCount > 0));
        Assert.False(Loaded("MAETERIA"));
        Player.Wait(0.2f);
        Assert.Equal(new Vector3(5, 5), GameObject.Find("Hero").transform.position);
        // World 3 is where this passage leads; the client and the server must agree on it and on
        // the tile (5, 5).
        Assert.Equal(3, HeroStats.Instance.GetCurrentWorldId());
        Assert.Equal((3, 5, 5), (HeroOnServer().world, HeroOnServer().x, HeroOnServer().y));
        // The other player in the first world saw the hero leave it.
        Assert.True(other.Heard("leave_world", HeroStats.Instance.GetID()));
    }

    [Fact]
    public void APassageTheServerRefuses_SaysWhy()
    {
        var hero = WalkVia(EnterWorld(), (9, 9), (16, 5));
        // The server holds the hero elsewhere (another client of the same hero moved it).
        using (var other = new SecondPlayer())
            other.Send("updateHeroPosition", new WebSocketHeroPositionData { heroID = HeroStats.Instance.GetID(), x = 15, y = 5 });
        Assert.True(Player.Until(() => HeroOnServer().x == 15));
        Click(Passage + "OpsWrapper/WalkThruButton");
        Assert.True(Player.Until(() => Text(Bubble).StartsWith("Couldn't use passage.")));
        Assert.Equal("Couldn't use passage.\nError: There is no passage here.", Text(Bubble));
        // The refused passage leaves the starting world loaded.
        Assert.True(Loaded("MAETERIA"));
    }

    [Fact]
    public void SailFromAPort_JourneyThenArrive()
    {
        var hero = WalkVia(EnterWorld(), (9, 9), (16, 6), (18, 5));
        Assert.Equal("Maeteria Port", Text("SharedCanvas/PortPanel/Top Bar/Title"));
        // The connection row is a prefab clone, so its path ends in "(Clone)".
        var row = "SharedCanvas/PortPanel/Connections/PortConnection(Clone)/";
        Assert.Equal("Destination: Agresion Port", Text(row + "Destination"));
        Assert.Equal("Duration: 5s", Text(row + "Duration"));
        Assert.Equal("Cost: 20gp", Text(row + "Cost"));

        Click(row + "StartButton");
        Assert.True(Player.Until(() => Loaded("_journey")));
        // During the journey the Shared scene is unloaded and only the journey scene runs.
        Assert.False(Loaded("Shared"));
        Assert.Equal("Agresion Port", PlayerPrefs.GetString("DestinationPort"));
        Assert.Equal("_journey", HeroOnServer().occupied_with);
        // The 20gp cost is taken on the server: 100 becomes 80.
        Assert.Equal(80, HeroOnServer().gold);
        Assert.True(Player.Until(() => Text("JourneyCanvas/JourneyInfo").Contains("Arriving in: ")));
        // The info text joins lines with a rich-text <br> tag rather than a newline.
        Assert.StartsWith("Destination: Agresion Port<br>Arriving in: ", Text("JourneyCanvas/JourneyInfo"));

        // The server is out of reach as the ship arrives; once it answers again, the game asks again.
        Globals.apiBasePath = NoServer;
        // The loading screen shows when the 5-second journey ends but the arrival request gets no
        // answer; the wait allows up to 15.
        Assert.True(Player.Until(() => Active("JourneyCanvas/JourneyInfo/LoadingScreen"), 15));
        Player.Wait(0.5f);
        Globals.apiBasePath = GameServer.DefaultUrl;

        Assert.True(Player.Until(() => Loaded("AGRESION") && Loaded("Shared") && GameObject.Find("Hero")?.transform.childCount > 0, 15));
        Player.Wait(0.2f);
        // The hero arrives on (18, 5), the same tile as the port it left from, now in the other
        // world.
        Assert.Equal(new Vector3(18, 5), GameObject.Find("Hero").transform.position);
        // Arrival clears the server's occupied_with mark that the journey set.
        Assert.Equal("", HeroOnServer().occupied_with);
    }

    [Fact]
    public void SailWithoutEnoughGold_IsRefused()
    {
        var hero = WalkVia(EnterWorld(), (9, 9), (16, 6), (18, 5));
        var log = new List<string>();
        // The refusal reaches the player only as a log message, so the test records every logged
        // message in a list.
        Application.LogCallback record = (message, stack, type) => log.Add(message);
        Application.logMessageReceived += record;
        try
        {
            // A 50-gold sword plus the helmet leave less than the 20 gold the crossing costs.
            BuyOnServer("Short Sword");
            BuyOnServer("Iron Helmet");
            Click("SharedCanvas/PortPanel/Connections/PortConnection(Clone)/StartButton");
            Assert.True(Player.Until(() => log.Contains("Can't use port. Error: Not enough gold for the passage.")));
            Assert.False(Loaded("_journey"));
            Assert.Equal("", HeroOnServer().occupied_with);
        }
        finally { Application.logMessageReceived -= record; }
    }

    [Fact]
    public void EnterAMiningWorld_ShowsItsMineAndOres_UnderItsOwnLight()
    {
        // Noon: no vignette by day above ground.
        GameServer.StartTime = DateTime.UtcNow.AddSeconds(-12 * 60);
        var hero = WalkVia(EnterWorld(), (9, 9), (16, 9));
        Assert.Equal(0f, Vignette());
        Assert.Equal("Mine Shaft", Text(Passage + "Top Bar/Title"));
        Click(Passage + "OpsWrapper/WalkThruButton");
        Assert.True(Player.Until(() => Loaded("KERBAS") && Loaded("Shared") && GameObject.Find("Hero")?.transform.childCount > 0));
        // The mine status panel fades in, so the test waits for full alpha before reading it.
        Assert.True(Player.Until(() => GameObject.Find("SharedCanvas/MineStatus").GetComponent<CanvasGroup>().alpha == 1f));
        Assert.Equal("Kerbas Mine", Text("SharedCanvas/MineStatus/Title"));
        Assert.Equal("Mined 0 / 5", Text("SharedCanvas/MineStatus/Progress/Text"));
        // Five Ore components match the "0 / 5" progress shown above.
        Assert.Equal(5, GameObject.Find("MineCtrl").GetComponentsInChildren<Ore>().Length);
        Assert.Equal(0f, Alpha("SharedCanvas/Minimap"));
        // Underground the vignette is 0.5 even though it is noon, while above ground it was 0.
        Assert.Equal(0.5f, Vignette());
    }

    /// <summary>
    /// Single throws unless the volume profile holds exactly one Vignette override, which makes a
    /// missing or doubled override fail the test.
    /// </summary>
    static float Vignette() => GameObject.Find("Global Volume").GetComponent<Volume>().profile.components.OfType<Vignette>().Single().intensity.value;
}
