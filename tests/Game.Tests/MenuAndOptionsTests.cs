/*
 * Drives the shared canvas through the player: panels opened and closed by keys and buttons, the
 * game menu's exit and quit-to-menu paths, and the sound, zoom, music and language options. It
 * also covers the admin panel and the debug log. A panel counts as shown at alpha 1 and hidden at
 * 0, read through PanelAlpha. Each test first enters the world, or logs in as admin for the
 * admin-only parts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

public class MenuAndOptionsTests : GameTest
{
    static float PanelAlpha(string panel) => Alpha("SharedCanvas/" + panel);
    /// <summary>
    /// Key and Set wait 0.05 s after acting so the UI has updated before the next assertion; Set
    /// also fails the test at once when the player could not set the control.
    /// </summary>
    static void Key(string key) { Player.Execute("key " + key); Player.Wait(0.05f); }
    static void Set(string path, string value) { Assert.True(Player.Set("SharedCanvas/" + path, value)); Player.Wait(0.05f); }

    /// <summary>
    /// Logs in through the welcome screen with the admin credentials. It waits until the Shared
    /// scene is loaded and the Hero object has children, then waits 0.3 s more before returning the
    /// hero.
    /// </summary>
    static GameObject LogInAsAdmin()
    {
        Click(Welcome + "WelcomePage/LoginButton");
        Type(Welcome + "LoginPage/Email", AdminEmail);
        Type(Welcome + "LoginPage/Password", AdminPassword);
        Click(Welcome + "LoginPage/LoginButton");
        Assert.True(Player.Until(() => Loaded("Shared") && GameObject.Find("Hero")?.transform.childCount > 0));
        Player.Wait(0.3f);
        return GameObject.Find("Hero");
    }

    [Fact]
    public void Panels_OpenAndCloseByTheirButtonsAndKeys()
    {
        EnterWorld();
        var click = GameObject.Find("SharedCanvas/MenuBar").GetComponent<AudioSource>();
        Key("h");
        Assert.Equal(1f, PanelAlpha("HeroPanel"));
        Assert.True(click.isPlaying);
        // After i then m, inventory and menu are both at alpha 1, so these two panels can be open
        // together.
        Key("i");
        Key("m");
        Assert.Equal((1f, 1f), (PanelAlpha("InventoryPanel"), PanelAlpha("MenuPanel")));
        // Options replaces the menu, and f1 in turn replaces options: each of these hides the one
        // it follows.
        Key("o");
        Assert.Equal((1f, 0f), (PanelAlpha("OptionsPanel"), PanelAlpha("MenuPanel")));
        Key("f1");
        Assert.Equal((1f, 0f), (PanelAlpha("ShortcutsPanel"), PanelAlpha("OptionsPanel")));
        // Without an admin login the a key leaves the admin panel hidden.
        Key("a");
        Assert.Equal(0f, PanelAlpha("AdminPanel"));
        // A single escape closes every panel in the list, whichever of them were open.
        Key("escape");
        Assert.All(new[] { "HeroPanel", "InventoryPanel", "MenuPanel", "OptionsPanel", "ShortcutsPanel", "AdminPanel" }, p => Assert.Equal(0f, PanelAlpha(p)));

        Key("f1");
        Click("SharedCanvas/ShortcutsPanel/Top Bar/CloseButton");
        Assert.Equal(0f, PanelAlpha("ShortcutsPanel"));
        Key("m");
        Click("SharedCanvas/MenuPanel/Top Bar/CloseButton");
        Assert.Equal(0f, PanelAlpha("MenuPanel"));
        // The options' X goes back to the menu.
        Key("o");
        Click("SharedCanvas/OptionsPanel/Top Bar/CloseButton");
        Assert.Equal((0f, 1f), (PanelAlpha("OptionsPanel"), PanelAlpha("MenuPanel")));
        Click("SharedCanvas/MenuBar/HeroButton");
        Assert.Equal(1f, PanelAlpha("HeroPanel"));
    }

    [Fact]
    public void GameMenu_OpensItsPanelsQuitsToTheMenuAndExits()
    {
        EnterWorld();
        Click("SharedCanvas/MenuBar/MenuButton");
        Assert.Equal(1f, PanelAlpha("MenuPanel"));
        // For a hero logged in without admin rights the menu has no admin button;
        // AdminPanel_ForHeroOne_MovesTheHero checks the opposite case.
        Assert.False(Active("SharedCanvas/MenuPanel/AdminButton"));
        Click("SharedCanvas/MenuPanel/OptionsButton");
        Assert.Equal(1f, PanelAlpha("OptionsPanel"));
        Click("SharedCanvas/MenuBar/MenuButton");
        Click("SharedCanvas/MenuPanel/ShortcutsButton");
        Assert.Equal(1f, PanelAlpha("ShortcutsPanel"));
        Click("SharedCanvas/MenuBar/MenuButton");
        Click("SharedCanvas/MenuPanel/ExitButton");
        // Exit only sets the quit flag checked here, and the test goes on to use the same menu for
        // quit-to-menu.
        Assert.True(quit);

        // Read before quitting so the welcome page's "Logged in as" text can be compared with the
        // stored login.
        string name = PlayerPrefs.GetString("loggedInAs");
        Click("SharedCanvas/MenuPanel/QuitToMenuButton");
        Assert.True(Player.Until(() => Loaded("WelcomeScreen") && Active(Welcome + "WelcomePage/LoggedInAsText")));
        Assert.False(Loaded("Shared"));
        Assert.Equal("Logged in as " + name, Text(Welcome + "WelcomePage/LoggedInAsText"));
        Click(Welcome + "WelcomePage/PlayButton");
        Assert.True(Player.Until(() => Loaded("MAETERIA") && Loaded("Shared")));
    }

    [Fact]
    public void Options_VolumesMuteZoomAndSongs()
    {
        var hero = EnterWorld();
        const string options = "SharedCanvas/OptionsPanel/";
        var music = GameObject.FindWithTag("WorldMusic").GetComponent<AudioSource>();
        var sounds = GameObject.Find("AdHocSoundPlayer").GetComponents<AudioSource>()[0];
        // The sound slider starts at 8 before any change is made.
        Assert.Equal(8f, GameObject.Find(options + "SoundSlider").GetComponent<Slider>().value);

        Key("o");
        Set("OptionsPanel/SoundSlider", "3");
        Set("OptionsPanel/MusicSlider", "2");
        Assert.Equal((3, 2), (PlayerPrefs.GetInt("SoundVolume"), PlayerPrefs.GetInt("MusicVolume")));
        // Slider steps become volume in tenths: sound 3 gives 0.3 on the hero's source and the
        // sound player's, and music 2 gives 0.2, each compared to three decimals.
        Assert.Equal(0.3f, hero.GetComponent<AudioSource>().volume, 3);
        Assert.Equal(0.3f, sounds.volume, 3);
        Assert.Equal(0.2f, music.volume, 3);

        Click(options + "MuteToggle");
        Assert.True(GameObject.Find(options + "MuteToggle").GetComponent<Toggle>().isOn);
        Assert.Equal(1, PlayerPrefs.GetInt("MuteAllSound"));
        // Muting sets music and sounds to 0; u then restores the music to the 0.2 set by its
        // slider.
        Assert.Equal((0f, 0f), (music.volume, sounds.volume));
        Key("u");
        Assert.Equal(0.2f, music.volume, 3);

        Set("OptionsPanel/ZoomSlider", "5");
        // Zoom slider 5 stores 9 as CameraZoom, but the camera's orthographic size follows only
        // after the extra wait.
        Assert.Equal(9f, PlayerPrefs.GetFloat("CameraZoom"));
        Player.Wait(0.05f);
        Assert.Equal(9f, Camera.main.orthographicSize);

        // The next-song button and period each change the clip, and comma goes back one, so the
        // first clip returns between them.
        var song = music.clip;
        Click(options + "NextSongButton");
        Assert.NotEqual(song, music.clip);
        Key("comma");
        Assert.Equal(song, music.clip);
        Key("period");
        Assert.NotEqual(song, music.clip);
    }

    [Fact]
    public void Language_IsChosenKeptAndChosenAgainAtTheNextStart()
    {
        EnterWorld();
        var dropdown = GameObject.Find("SharedCanvas/OptionsPanel/LanguageDropdown").GetComponent<TMPro.TMP_Dropdown>();
        // Two locales, in this order; the dropdown value 1 checked after the restart means the
        // second, Polish.
        Assert.Equal(new[] { "English (en)", "Polish (pl)" }, dropdown.options.Select(o => o.text));
        Assert.Equal("English (en)", Text("SharedCanvas/OptionsPanel/LanguageDropdown/Label"));
        Key("o");
        Set("OptionsPanel/LanguageDropdown", "Polish (pl)");
        Assert.Equal("Polish (pl)", Text("SharedCanvas/OptionsPanel/LanguageDropdown/Label"));
        Assert.Equal("Polish (pl)", PlayerPrefs.GetString("SelectedLanguage"));
        // The HUD date switches to the Polish text only after the locale's strings load, hence the
        // wait.
        Assert.True(Player.Until(() => Text("SharedCanvas/HUD/Date").EndsWith("Rok 1")));

        // Putting the first locale back before the restart shows that the next start chooses
        // Polish from the SelectedLanguage preference rather than from the current locale.
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[0];
        Engine.Reset();
        // The program is started again against the same game server and websocket address.
        Program.Start(GameServer.DefaultUrl, "ws://localhost:8080");
        Player.Wait(0.1f);
        Click(Welcome + "WelcomePage/PlayButton");
        Assert.True(Player.Until(() => Loaded("Shared")));
        Player.Wait(0.2f);
        Assert.Equal("Polish (pl)", LocalizationSettings.SelectedLocale.LocaleName);
        Assert.Equal(1, GameObject.Find("SharedCanvas/OptionsPanel/LanguageDropdown").GetComponent<TMPro.TMP_Dropdown>().value);
        // Leaves the first locale selected for the tests that follow.
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[0];
    }

    [Fact]
    public void AdminPanel_ForHeroOne_MovesTheHero()
    {
        var hero = LogInAsAdmin();
        // The admin button below is checked with hero 1 logged in.
        Assert.Equal(1, HeroStats.Instance.GetID());
        Click("SharedCanvas/MenuBar/MenuButton");
        Assert.True(Active("SharedCanvas/MenuPanel/AdminButton"));
        Click("SharedCanvas/MenuPanel/AdminButton");
        Assert.Equal(1f, PanelAlpha("AdminPanel"));
        Assert.Equal("--- choose ---", Text("SharedCanvas/AdminPanel/LocationsDropdown/Label"));
        // Choosing a location moves the hero there at once and stores the tile as pos_x and pos_y.
        Set("AdminPanel/LocationsDropdown", "Bank of Maeteria");
        Assert.Equal(new Vector3(14, 5), hero.transform.position);
        Assert.Equal((14, 5), (PlayerPrefs.GetInt("pos_x"), PlayerPrefs.GetInt("pos_y")));
        Click("SharedCanvas/AdminPanel/Top Bar/CloseButton");
        Assert.Equal(0f, PanelAlpha("AdminPanel"));
    }

    [Fact]
    public void HiddenPanel_TakesNoClicks()
    {
        EnterWorld();
        // The admin panel is at alpha 0, so Player.Click reports it could not click its button.
        // After 0.2 s TutorialActive is still 0 and no tutorial popup exists.
        Assert.False(Player.Click("SharedCanvas/AdminPanel/ResetTutorialButton", UnityEngine.EventSystems.PointerEventData.InputButton.Left));
        Player.Wait(0.2f);
        Assert.Equal(0, PlayerPrefs.GetInt("TutorialActive"));
        Assert.False(Active("SharedCanvas/UI/TutorialPopup(Clone)"));
    }

    [Fact]
    public void DebugLog_ShowsTheLastLinesAndTogglesWithD()
    {
        EnterWorld();
        Assert.False(Active("SharedCanvas/DebugLogs"));
        Key("d");
        Assert.True(Active("SharedCanvas/DebugLogs"));
        for (int i = 0; i < 20; i++) Debug.Log("line " + i);
        var lines = Text("SharedCanvas/DebugLogs/Text").Split('\n');
        Assert.Equal(15, lines.Length);
        Assert.Equal("line 19", lines.Last());
        Assert.Equal("line 5", lines.First());
        Key("d");
        Assert.False(Active("SharedCanvas/DebugLogs"));
    }
}
