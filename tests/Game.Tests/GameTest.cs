using System.Linq;
using System.Net.Http;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the server stand-in once for the run, and the game afresh at its welcome screen for
/// each test, with the player's input of the host.
/// </summary>
public abstract class GameTest
{
    /// <summary>The server's first hero, id 1, is the admin: an account of the tests' own.</summary>
    protected const string AdminEmail = "admin@mail.test", AdminPassword = "secret1";

    static GameTest()
    {
        GameServer.Start(GameServer.DefaultUrl);
        RegisterOnServer("Admin", AdminEmail, AdminPassword);
    }

    protected static readonly HttpClient http = new HttpClient();
    protected bool quit;

    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        // The welcome tutorial would hold every other popup back until closed; its own test turns it on.
        PlayerPrefs.SetInt("TutorialActive", 0);
        Application.onQuit = () => quit = true;
        Program.Start(GameServer.DefaultUrl, "ws://localhost:8080");
        Player.Wait(0.1f);
    }

    protected const string Welcome = "Canvas/WelcomeScreen/";

    /// <summary>An address where no server answers: the game's requests to it fail, as when the network is down.</summary>
    protected const string NoServer = "http://localhost:9";

    protected static bool Active(string path) => GameObject.Find(path) != null;
    protected static string Text(string path) => GameObject.Find(path).GetComponent<TMP_Text>().text;
    protected static float Alpha(string path) => GameObject.Find(path.TrimEnd('/')).GetComponent<CanvasGroup>().alpha;

    /// <summary>Clicks a frame after the last step at the earliest, as a player can, then lets a frame pass.</summary>
    protected static void Click(string path)
    {
        Player.Wait(0.02f);
        Assert.True(Player.Click(path, PointerEventData.InputButton.Left), path);
        Player.Wait(0.05f);
    }

    protected static void Type(string path, string text) => Assert.True(Player.Type(path, text), path);

    protected static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

    /// <summary>Registers an account straight on the server, as another player would have.</summary>
    protected static void RegisterOnServer(string name, string email, string password, int raceId = 3) =>
        http.Send(new HttpRequestMessage(HttpMethod.Post, $"{GameServer.DefaultUrl}/auth/register?name={name}&raceId={raceId}&email={email}&password={password}"));

    /// <summary>Plays as a guest of the race and waits until the hero stands in the world.</summary>
    protected static GameObject EnterWorld(string race = "Human")
    {
        Click(Welcome + "WelcomePage/PlayAsGuestButton");
        Click(Welcome + "RaceChoicePage/Races/" + race);
        Click(Welcome + "RaceChoicePage/SubmitButton");
        Assert.True(Player.Until(() => Loaded("Shared") && GameObject.Find("Hero")?.transform.childCount > 0));
        // The baggage and equipment are loaded once a process; a later test's hero is a new start.
        if (entered)
        {
            HeroInventory.Instance.ReLoadHeroInventory();
            HeroEquipment.Instance.ReLoadHeroEquipment();
            var held = BaggageOnServer().Select(i => i.hero_item_id).OrderBy(i => i).ToList();
            Assert.True(Player.Until(() => HeroInventory.Instance.getHeroItems().Keys.OrderBy(i => i).SequenceEqual(held)));
        }
        entered = true;
        Player.Wait(0.3f);
        return GameObject.Find("Hero");
    }

    static bool entered;

    /// <summary>Clicks one of several objects of the same name.</summary>
    protected static void ClickOn(Component target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
    {
        string name = target.name;
        target.name = "Clicked";
        Assert.True(Player.Click(PathOf(target.transform), button));
        target.name = name;
    }

    protected static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>A request of the game's hero (with the token the game stored); the server's answer.</summary>
    protected static string AsHero(HttpMethod method, string path)
    {
        var request = new HttpRequestMessage(method, GameServer.DefaultUrl + path);
        request.Headers.TryAddWithoutValidation("Authorization", PlayerPrefs.GetString("bearer_token"));
        return http.Send(request).Content.ReadAsStringAsync().Result;
    }

    /// <summary>How many items the server holds as worn by the game's hero.</summary>
    protected static int HeroOnServerEquipment() =>
        Newtonsoft.Json.JsonConvert.DeserializeObject<HeroEquipmentResponse>(AsHero(HttpMethod.Get, "/hero/equipment")).data.Count;

    /// <summary>The baggage that the server holds for the game's hero.</summary>
    protected static HeroItem[] BaggageOnServer() => Newtonsoft.Json.JsonConvert.DeserializeObject<HeroItem[]>(AsHero(HttpMethod.Get, "/baggage/info"));

    /// <summary>The hero that the server holds for the token the game stored.</summary>
    protected static HeroFullData HeroOnServer() =>
        Newtonsoft.Json.JsonConvert.DeserializeObject<HeroFullDataResponse>(AsHero(HttpMethod.Get, "/hero/getFullData")).heroData;

    /// <summary>The game's hero buys one of an item straight from the server (as if elsewhere).</summary>
    protected static void BuyOnServer(string item) =>
        AsHero(HttpMethod.Post, "/baggage/purchase?quantity=1&item_id=" + WorldProps.Instance.getAllItems().First(i => i.name == item).guid);
}
