/*
 * Checks how the world looks: lighting and lamps over a game day, date rollover, the minimap and
 * its tooltips, pulsing location lights, the end-of-demo fade, scene helper output, and the
 * loading animations. The game clock runs one game minute per real second from the server's start
 * time, so ClockStartsAt sets GameServer.StartTime back and ClockTo steps the engine until the HUD
 * shows a time. GlobalLight, LampsOn and FogAlpha look their objects up again on every read, so
 * they always see the current scene. Two tests capture Unity's log messages and unsubscribe in
 * finally.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

public class WorldLookTests : GameTest
{
    const string Hud = "SharedCanvas/HUD/";

    /// <summary>Sets the server's start so that the game's clock (a game minute a real second) now shows that day and time.</summary>
    static void ClockStartsAt(int day, int hour, int minute) =>
        GameServer.StartTime = DateTime.UtcNow.AddSeconds(-((day - 1) * 1440 + hour * 60 + minute));

    /// <summary>Half a game minute a frame, as the start's high frame step, until the clock shows the time.</summary>
    static void ClockTo(string time)
    {
        // Each 0.5-second step moves the clock half a game minute; 3000 steps cover 1500 game
        // minutes, more than a whole day, so any HH:MM is reached. If it is not, the assertion
        // below reports the last time shown.
        for (int frame = 0; frame < 3000 && Text(Hud + "Time") != time; frame++) Engine.Step(0.5f);
        Assert.Equal(time, Text(Hud + "Time"));
    }

    static Light2D GlobalLight => GameObject.Find("Global Light 2D").GetComponent<Light2D>();
    static float Vignette() => GameObject.Find("Global Volume").GetComponent<UnityEngine.Rendering.Volume>().profile.components.OfType<Vignette>().Single().intensity.value;
    /// <summary>
    /// All over the lamps' lights; an empty set of lamps would also count as on.
    /// </summary>
    static bool LampsOn => GameObject.Find("MAETERIA/LocationLights").GetComponentsInChildren<Light2D>().All(l => l.enabled);
    static float FogAlpha => GameObject.Find("MAETERIA/Fog").GetComponent<SpriteRenderer>().color.a;

    [Fact]
    public void DayAndNight_FollowTheClockThroughADay()
    {
        ClockStartsAt(1, 5, 50);
        EnterWorld();
        Assert.Equal("1st Jan, Year 1", Text(Hud + "Date"));
        Assert.StartsWith("05:5", Text(Hud + "Time"));
        // At 05:5x it is still night: dim light 0.3, vignette 0.5 and lamps lit.
        Assert.Equal((0.3f, 0.5f, true), (GlobalLight.intensity, Vignette(), LampsOn));
        // Fog alpha follows the light: 0.6 * 0.3 = 0.18.
        Assert.Equal(0.6f * 0.3f, FogAlpha, 3);

        ClockTo("06:30");
        Assert.Equal(0.65f, GlobalLight.intensity, 2);
        Assert.Equal(0.25f, Vignette(), 2);
        Assert.False(LampsOn);
        // At 06:30 the light is 0.65, so the fog is 0.6 * 0.65 = 0.39, and the lamps are off.
        Assert.Equal(0.6f * 0.65f, FogAlpha, 2);
        ClockTo("12:00");
        Assert.Equal(0.99f, GlobalLight.intensity, 2);

        ClockTo("21:30");
        // By 21:30 the light is back down to 0.65 and the lamps are lit again.
        Assert.Equal(0.65f, GlobalLight.intensity, 2);
        Assert.True(LampsOn);
        ClockTo("23:59");
        Assert.Equal(0.31f, GlobalLight.intensity, 2);
        ClockTo("00:00");
        // Passing midnight moves the date on by one day.
        Assert.Equal("2nd Jan, Year 1", Text(Hud + "Date"));
    }

    [Fact]
    public void Date_RollsFromTheLastDayOfAMonthToTheFirstOfTheNext()
    {
        ClockStartsAt(60, 23, 50);
        EnterWorld();
        // This month has a 60th day; one more minute rolls the date into the first day of the next
        // month.
        Assert.Equal("60th Jan, Year 1", Text(Hud + "Date"));
        ClockTo("00:00");
        Assert.Equal("1st Feb, Year 1", Text(Hud + "Date"));
    }

    [Fact]
    public void Minimap_ShowsTheWorldAroundTheHeroWithItsLocations()
    {
        EnterWorld();
        var image = GameObject.Find("SharedCanvas/Minimap/Image").GetComponent<RawImage>();
        // The camera's background, blended with the blank paper and turned sandy with more contrast.
        var pixel = ((Texture2D)image.texture).GetPixel(600, 600);
        Assert.Equal((0.81f, 0.78f, 0.58f), ((float)Math.Round(pixel.r, 2), (float)Math.Round(pixel.g, 2), (float)Math.Round(pixel.b, 2)));
        // A 20-unit view of the 30-unit capture around the hero at (5, 5), held inside the capture.
        var uv = image.uvRect;
        // Worked: 20 / 30 = 0.667 for the width and height; with the hero at (5, 5), the view is
        // pushed against the capture's edge, so x and y are 0.
        Assert.Equal((0f, 0f, 0.667f, 0.667f), (uv.x, (float)Math.Round(uv.y, 3), (float)Math.Round(uv.width, 3), (float)Math.Round(uv.height, 3)));
        const string Markers = "SharedCanvas/Minimap/Markers/";
        var heroMarker = GameObject.Find(Markers + "Hero Marker").transform.localPosition;
        Assert.Equal((-160f, 0f), ((float)Math.Round(heroMarker.x), (float)Math.Round(heroMarker.y)));
        Assert.True(Active(Markers + "General Store Marker"));
        // The store's marker shows and the mine's does not.
        Assert.False(Active(Markers + "Copper Mine Marker"));

        Assert.True(Player.Hover(Markers + "General Store Marker"));
        const string Tooltip = "SharedCanvas/MinimapOverlay/General Store Marker Tooltip (Clone)";
        Assert.Equal("General Store", Text(Tooltip + "/Text"));
        // The tooltip is a clone under the minimap overlay, placed 40 units above its marker.
        Assert.Equal(GameObject.Find(Markers + "General Store Marker").transform.localPosition + new Vector3(0, 40), GameObject.Find(Tooltip).transform.localPosition);
        Player.Hover(Hud + "HeroTitle");
        Player.Wait(0.05f);
        // Hovering something else removes the tooltip.
        Assert.False(Active(Tooltip));
    }

    [Fact]
    public void LocationLights_AreRestyledOrSwitchedOffAndPulse_MarkersBob()
    {
        EnterWorld();
        var shopLight = GameObject.Find("MAETERIA/Locations/General Store/Light").GetComponent<Light2D>();
        // Color32 is cast to Color so that the tuple comparison uses the same type as
        // shopLight.color.
        Assert.Equal(((Color)new Color32(0, 241, 202, 255), 0.9f, 0.56f, true), (shopLight.color, shopLight.intensity, shopLight.pointLightOuterRadius, shopLight.enabled));
        // Lights on these movement graph nodes are switched off.
        Assert.False(GameObject.Find("MAETERIA/MovementGraph/Node 2,12/Light").GetComponent<Light2D>().enabled);
        Assert.False(GameObject.Find("MAETERIA/MovementGraph/Node 6,13/Light").GetComponent<Light2D>().enabled);

        var marker = GameObject.Find("MAETERIA/Locations/General Store/Marker").transform;
        // One sample now and six more 0.3 seconds apart, 1.8 seconds in all.
        var falloffs = new[] { shopLight.falloffIntensity }.ToList();
        var heights = new[] { marker.position.y }.ToList();
        for (int i = 0; i < 6; i++)
        {
            Player.Wait(0.3f);
            falloffs.Add(shopLight.falloffIntensity);
            heights.Add(marker.position.y);
        }
        Assert.All(falloffs, f => Assert.InRange(f, 0.3f, 0.8f));
        // More than three different values show the falloff changes over time while staying in 0.3
        // to 0.8.
        Assert.True(falloffs.Distinct().Count() > 3);
        // The marker bobs within 0.05 of height 6.
        Assert.All(heights, y => Assert.InRange(y, 5.95f, 6.05f));
        Assert.True(heights.Distinct().Count() > 3);
    }

    [Fact]
    public void DemoEnd_TheChurchFadesToBlackWithItsText_SpaceFadesBack()
    {
        var hero = EnterWorld();
        var blackness = GameObject.Find("SharedCanvas/Blackness").GetComponent<Image>();
        var text = GameObject.Find("SharedCanvas/DemoText").GetComponent<TextMeshProUGUI>();
        var music = GameObject.Find("WorldMusic").GetComponent<AudioSource>();
        // The world opens fully black with the demo text invisible.
        Assert.Equal((1f, 0f), (blackness.color.a, text.color.a));
        // Stopping the music first lets the assertion below show that pressing space starts it
        // again.
        music.Stop();
        Player.Execute("key space");
        Assert.True(Player.Until(() => blackness.color.a == 0f, 3));
        Assert.True(music.isPlaying);

        // Past the graveyard into the church.
        hero.transform.position = new Vector3(23, 15);
        Player.Wait(0.1f);
        Player.Tap(26, 15, true);
        // Stepping onto the church tile first shows this message in the info bubble.
        Assert.True(Player.Until(() => Text("SharedCanvas/InfoBubble/Text") == "Czuję tu jakąś dziwną energię...", 3));
        Assert.True(Player.Until(() => hero.transform.position == new Vector3(26, 15), 5));
        Assert.True(Player.Until(() => blackness.color.a == 1f, 3));
        Assert.True(Player.Until(() => text.color.a == 0.8f, 2));
        Assert.True(Player.Until(() => text.color.a == 0f, 1));
        // The text rises to 0.8, fades out to 0, then comes back fully at 1, all while the screen
        // stays black.
        Assert.True(Player.Until(() => text.color.a == 1f, 5));

        Player.Execute("key space");
        // Space fades the black away again, as it did at the start.
        Assert.True(Player.Until(() => blackness.color.a == 0f, 3));
    }

    [Fact]
    public void SceneHelpers_SpawnPointsTileMarkersPathTooltipsAndButtonTexts()
    {
        var log = new System.Collections.Generic.List<string>();
        Application.LogCallback record = (message, stack, type) => log.Add(message);
        Application.logMessageReceived += record;
        try
        {
            EnterWorld();
            var points = GameObject.Find("MAETERIA/Spawn Area").transform.Cast<Transform>().ToList();
            // Each spawn point is named after its own position.
            Assert.All(points, p => Assert.Equal($"Point ({p.position.x}, {p.position.y})", p.name));
            Assert.Contains(points, p => p.position == new Vector3(15, 14));
            // Not on the hidden collision, nor outside the triangle.
            Assert.DoesNotContain(points, p => p.position == new Vector3(15, 15) || p.position == new Vector3(13, 17));
            // The first tile marker sits at a tile's center, (3.5, 12.5).
            Assert.Equal(new Vector3(3.5f, 12.5f), GameObject.Find("MAETERIA/TilemapVisualizer").transform.GetChild(0).position);
            string locations = System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "locations.json"));
            // The location list is written as JSON to the persistent data path, with the store on
            // tile (12, 5).
            Assert.Contains("{\"name\":\"General Store\",\"type\":0,\"tile\":{\"x\":12,\"y\":5,\"z\":0}}", locations);

            Player.Tap(7, 5, true);
            // Waits for the logged path step that ends on (7, 5).
            Assert.True(Player.Until(() => log.Contains("6, 5 -> 7, 5")));

            Player.Hover(Hud + "ExpBar");
            Assert.True(Active(Hud + "ExpBarTooltip"));
            Player.Hover(Hud + "HealthBar");
            // Hovering the health bar hides the experience tooltip, so only one bar tooltip shows
            // at a time.
            Assert.Equal((false, true), (Active(Hud + "ExpBarTooltip"), Active(Hud + "HealthBarTooltip")));

            var button = GameObject.Find("SharedCanvas/MenuBar/HeroButton").GetComponent<Button>();
            Player.Hover("SharedCanvas/MenuBar/HeroButton");
            Assert.Equal(button.colors.highlightedColor, button.GetComponentInChildren<TMP_Text>().color);
            Player.Hover(Hud + "StaminaBar");
            // The button's text takes the highlighted color while hovered and the normal color
            // once the pointer leaves.
            Assert.Equal(button.colors.normalColor, button.GetComponentInChildren<TMP_Text>().color);
            Assert.True(Active(Hud + "StaminaBarTooltip"));
        }
        finally { Application.logMessageReceived -= record; }
    }

    [Fact]
    public void LoadingAnimations_TurnAndFill()
    {
        // Shown while the world loads.
        var screen = GameObject.Find("Canvas/WelcomeScreen").transform.Find("LoadingScreen").gameObject;
        screen.SetActive(true);
        Player.Wait(0.25f);
        // Reads a child's z Euler angle, which Unity reports in 0 to 360.
        float Z(string name) => screen.transform.Find(name).eulerAngles.z;
        // 200 degrees a second, one way and the other, and in steps of 72 degrees.
        Assert.InRange(Z("SimpleLoading"), 305f, 315f);
        Assert.InRange(Z("rotatetotate"), 45f, 55f);
        Assert.Equal(0f, Z("simplerotate") % 72f, 2);
        var fills = new[] { "loadingbar", "loadingcolorful" }.Select(n => screen.transform.Find(n).GetComponent<Image>().fillAmount).ToList();
        // Both bars have filled to between 0.1 and 0.15 after 0.25 seconds.
        Assert.All(fills, f => Assert.InRange(f, 0.1f, 0.15f));
    }
}
