/*
 * Checks the welcome screen: switching between its pages, the guest flag, quitting, a stored token
 * at start-up, logging out, logging in, registration with field checks, and playing as a guest.
 * Each test begins on the welcome page and drives it with clicks and typing against the test
 * server. Accounts are registered directly on the server under names built from a fresh GUID, so
 * repeated runs do not collide. Several steps set Globals.apiBasePath to NoServer to check that a
 * loading indicator is taken down when no answer comes, then restore it before continuing.
 */
using System;
using UnityEngine;
using Xunit;

public class WelcomeScreenTests : GameTest
{
    [Fact]
    public void WelcomeScreen_SwitchesPagesAndLogsOut()
    {
        // Without a stored token, only the welcome page is shown and both Play buttons are hidden.
        Assert.True(Active(Welcome + "WelcomePage"));
        Assert.False(Active(Welcome + "LoginPage"));
        Assert.False(Active(Welcome + "RaceChoicePage"));
        Assert.False(Active(Welcome + "RegistrationPage"));
        Assert.False(Active(Welcome + "WelcomePage/PlayButton"));
        Assert.False(Active(Welcome + "WelcomePage/PlayBorsukButton"));

        Click(Welcome + "WelcomePage/LoginButton");
        Assert.True(Active(Welcome + "LoginPage"));
        Assert.False(Active(Welcome + "WelcomePage"));
        // The login form's loading wrapper stays hidden until a login is sent.
        Assert.False(Active(Welcome + "LoginPage/LoadingWrapper"));
        Click(Welcome + "LoginPage/BackButton");
        Assert.True(Active(Welcome + "WelcomePage"));

        Click(Welcome + "WelcomePage/RegisterButton");
        Assert.True(Active(Welcome + "RaceChoicePage"));
        // Register and Play as Guest both open the race choice page and differ only in AsGuest: 0
        // here, 1 below. The -1 default would show if the key had not been written.
        Assert.Equal(0, PlayerPrefs.GetInt("AsGuest", -1));
        Click(Welcome + "RaceChoicePage/BackButton");
        Click(Welcome + "WelcomePage/PlayAsGuestButton");
        Assert.True(Active(Welcome + "RaceChoicePage"));
        Assert.Equal(1, PlayerPrefs.GetInt("AsGuest"));
        Click(Welcome + "RaceChoicePage/BackButton");

        Click(Welcome + "WelcomePage/ExitButton");
        // quit is set when the game asks to quit instead of closing the test process.
        Assert.True(quit);

        // A stored token counts as logged in at the next start.
        PlayerPrefs.SetString("bearer_token", "Bearer abc");
        PlayerPrefs.SetString("loggedInAs", "Aragorn");
        // Resetting the engine and starting the program again makes the welcome screen read the
        // stored token as it does at start-up.
        Engine.Reset();
        Program.Start(GameServer.DefaultUrl, "ws://localhost:8080");
        Player.Wait(0.1f);
        Assert.Equal("Logged in as Aragorn", Text(Welcome + "WelcomePage/LoggedInAsText"));
        Assert.True(Active(Welcome + "WelcomePage/PlayButton"));
        Assert.False(Active(Welcome + "WelcomePage/PlayAsGuestButton"));
        // The server knows no such token: the loading screen goes away again.
        Click(Welcome + "WelcomePage/PlayButton");
        Assert.True(Player.Until(() => !Active(Welcome + "LoadingScreen")));
        // The unknown token never leads into the world scene.
        Assert.False(Loaded("MAETERIA"));

        Click(Welcome + "WelcomePage/LogoutButton");
        // Logging out deletes the stored token, and the page goes back to the logged-out buttons.
        Assert.False(PlayerPrefs.HasKey("bearer_token"));
        Assert.False(Active(Welcome + "WelcomePage/LoggedInAsText"));
        Assert.False(Active(Welcome + "WelcomePage/PlayButton"));
        Assert.True(Active(Welcome + "WelcomePage/LoginButton"));
        Assert.True(Active(Welcome + "WelcomePage/PlayAsGuestButton"));
    }

    [Fact]
    public void LogIn_WrongPasswordStaysOnFormRightPasswordPlays()
    {
        // The first 8 hex characters of a new GUID make the name and email unique for this run.
        string id = Guid.NewGuid().ToString("N")[..8];
        // Registers on the server without the UI, so the login form has a real account to accept.
        RegisterOnServer("Lea" + id, id + "@mail.test", "secret1");

        Click(Welcome + "WelcomePage/LoginButton");
        Type(Welcome + "LoginPage/Email", id + "@mail.test");
        Type(Welcome + "LoginPage/Password", "secret1");
        // No answer from the server: the form is not left loading.
        Globals.apiBasePath = NoServer;
        Click(Welcome + "LoginPage/LoginButton");
        Assert.True(Player.Until(() => !Active(Welcome + "LoginPage/LoadingWrapper")));
        Globals.apiBasePath = GameServer.DefaultUrl;

        Type(Welcome + "LoginPage/Password", "wrong!");
        Click(Welcome + "LoginPage/LoginButton");
        Assert.True(Player.Until(() => !Active(Welcome + "LoginPage/LoadingWrapper")));
        Player.Wait(0.2f);
        // A wrong password leaves the form open and stores no token.
        Assert.True(Active(Welcome + "LoginPage"));
        Assert.False(PlayerPrefs.HasKey("bearer_token"));

        Type(Welcome + "LoginPage/Password", "secret1");
        Click(Welcome + "LoginPage/LoginButton");
        Assert.True(Player.Until(() => Active(Welcome + "LoadingScreen")));
        Assert.True(Player.Until(() => Text(Welcome + "LoadingScreen/LoadingText").Contains("Loading \"MAETERIA\" scene")));
        // The bar is already at a quarter or more while the world scene loads.
        Assert.True(GameObject.Find(Welcome + "LoadingScreen/ProgressBar").GetComponent<UnityEngine.UI.Slider>().value >= 0.25f);
        Assert.True(Player.Until(() => Loaded("MAETERIA") && Loaded("Shared")));
        Assert.Equal("Lea" + id, PlayerPrefs.GetString("loggedInAs"));
        Assert.StartsWith("Bearer ", PlayerPrefs.GetString("bearer_token"));
        Assert.Equal("Lea" + id, HeroStats.Instance.GetData().name);
        Assert.Equal(1, HeroStats.Instance.GetCurrentWorldId());
        // Entering the world also fetches the server's start time, which the game clock counts
        // from.
        Assert.False(string.IsNullOrEmpty(WorldProps.Instance.GetServerStartTimestamp()));
        Assert.NotNull(GameObject.Find("MAETERIA"));
        // Once the world is loaded, the welcome scene is unloaded.
        Assert.False(Loaded("WelcomeScreen"));
    }

    [Fact]
    public void Register_ChecksFieldsThenRegistersAndPlays()
    {
        string id = Guid.NewGuid().ToString("N")[..8];
        // An existing account whose name and email the form will report as taken.
        RegisterOnServer("Taken" + id, "taken" + id + "@mail.test", "secret1");
        const string form = Welcome + "RegistrationPage/";

        Click(Welcome + "WelcomePage/RegisterButton");
        Click(Welcome + "RaceChoicePage/Races/Dwarf");
        Assert.True(Active(Welcome + "RaceChoicePage/RaceDescriptions/Dwarf"));
        Assert.False(Active(Welcome + "RaceChoicePage/RaceDescriptions/Elf"));
        Click(Welcome + "RaceChoicePage/SubmitButton");
        Assert.True(Active(Welcome + "RegistrationPage"));
        // Submitting the Dwarf race stores race id 4, which the server later gives the hero.
        Assert.Equal(4, PlayerPrefs.GetInt("race_id"));

        Type(form + "Name", "X");
        Type(form + "Email", "not-an-email");
        Type(form + "Password", "12345");
        Type(form + "PasswordConfirmation", "54321");
        // Lets the fields' checks run after typing before the messages are read.
        Player.Wait(0.05f);
        Assert.True(Active(form + "NameInvalid"));
        Assert.True(Active(form + "EmailInvalid"));
        // Five characters are too short; the "123456" typed later has six and is accepted.
        Assert.True(Active(form + "PasswordTooShort"));
        Assert.True(Active(form + "PasswordsDoNotMatch"));
        Click(form + "RegisterButton");
        // With invalid fields the button sends nothing, so the loading wrapper never shows.
        Assert.False(Active(form + "LoadingWrapper"));

        Type(form + "Name", "Taken" + id);
        Type(form + "Email", "taken" + id + "@mail.test");
        Type(form + "Password", "123456");
        Type(form + "PasswordConfirmation", "123456");
        Assert.False(Active(form + "NameInvalid"));
        Assert.False(Active(form + "PasswordsDoNotMatch"));
        Click(form + "RegisterButton");
        // Both "taken" messages come from the server's answer, so the test waits for them.
        Assert.True(Player.Until(() => Active(form + "NameTaken") && Active(form + "EmailTaken")));
        Assert.Equal("This name is already taken.", Text(form + "NameTaken"));

        Type(form + "Name", "Gimli" + id);
        Type(form + "Email", "gimli" + id + "@mail.test");
        // The passwords typed before are kept; only the name and email change.
        Click(form + "RegisterButton");
        Assert.True(Player.Until(() => Loaded("MAETERIA")));
        var hero = HeroOnServer();
        Assert.Equal("Gimli" + id, hero.name);
        // The race picked before the form is carried into the new hero.
        Assert.Equal(4, hero.race_id);
        Assert.Equal("Gimli" + id, PlayerPrefs.GetString("loggedInAs"));
    }

    [Fact]
    public void PlayAsGuest_CreatesAHeroOfTheRaceAndPlays()
    {
        Click(Welcome + "WelcomePage/PlayAsGuestButton");
        Click(Welcome + "RaceChoicePage/Races/Vampire");
        // No answer from the server: the loading screen goes away again and the race can be sent anew.
        Globals.apiBasePath = NoServer;
        Click(Welcome + "RaceChoicePage/SubmitButton");
        // Submitting with no answer takes the loading screen down and keeps the race page usable,
        // so the second submit below can be sent.
        Assert.True(Player.Until(() => !Active(Welcome + "LoadingScreen")));
        Globals.apiBasePath = GameServer.DefaultUrl;
        Click(Welcome + "RaceChoicePage/SubmitButton");
        Assert.True(Player.Until(() => Loaded("MAETERIA") && Loaded("Shared")));
        var hero = HeroOnServer();
        // The Vampire choice arrives on the server as race id 6.
        Assert.Equal(6, hero.race_id);
        Assert.Equal("Vampire", hero.race_name);
        Assert.StartsWith("Guest", PlayerPrefs.GetString("loggedInAs"));
    }
}
