// The start: builds, in code, the objects, serialized fields, named children and tags that the
// scripts of each scene look up (there are no scene files here).
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static readonly string[] Races = { "Halfling", "Elf", "Human", "Dwarf", "Troll", "Vampire" };

    public static void Register()
    {
        SceneManager.Register("WelcomeScreen", WelcomeScreen);
        SceneManager.Register("Shared", Shared);
        foreach (var world in Enum.GetNames(typeof(WorldName)))
            SceneManager.Register(world, () => World(world));
        SceneManager.Register("_journey", Journey);
    }

    static Transform Canvas(string name = "Canvas")
    {
        Build.Object("EventSystem", null, typeof(EventSystem));
        return Build.Object(name, null, typeof(RectTransform), typeof(Canvas)).transform;
    }

    public static void WelcomeScreen()
    {
        var camera = Build.Object("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        var canvas = Canvas();
        var root = Build.Object("WelcomeScreen", canvas);

        var welcome = Build.Object("WelcomePage", root.transform).transform;
        var openLogin = Build.Button("LoginButton", welcome, "Log in");
        var startRegistration = Build.Button("RegisterButton", welcome, "Register");
        var playAsGuest = Build.Button("PlayAsGuestButton", welcome, "Play as guest");
        var play = Build.Button("PlayButton", welcome, "Play");
        var logout = Build.Button("LogoutButton", welcome, "Log out");
        var borsuk = Build.Button("PlayBorsukButton", welcome, "Play Borsuk");
        var sachem = Build.Button("PlaySachemButton", welcome, "Play Sachem");
        var exit = Build.Button("ExitButton", welcome, "Exit");
        var loggedInAs = Build.Text("LoggedInAsText", welcome);

        var loginPage = Build.Object("LoginPage", root.transform).transform;
        var email = Build.Input("Email", loginPage);
        var password = Build.Input("Password", loginPage);
        var login = Build.Button("LoginButton", loginPage, "Log in");
        var backFromLogin = Build.Button("BackButton", loginPage, "Back");
        loginPage.gameObject.AddComponent<LoginForm>()
            .Set("email", email.textComponent).Set("password", password.textComponent)
            .Set("loginButton", login).Set("loadingWrapper", Loading(loginPage));

        var raceChoicePage = Build.Object("RaceChoicePage", root.transform).transform;
        var descriptions = Build.Object("RaceDescriptions", raceChoicePage).transform;
        var races = Build.Object("Races", raceChoicePage, typeof(AudioSource)).transform;
        foreach (var race in Races)
        {
            Build.Text("Description", Build.Object(race, descriptions).transform, race);
            Build.Object(race, races, typeof(AudioSource), typeof(RaceChoiceRace));
        }
        var submitRace = Build.Button("SubmitButton", raceChoicePage, "Choose");
        var backFromRaceChoice = Build.Button("BackButton", raceChoicePage, "Back");
        raceChoicePage.gameObject.AddComponent<RaceChoice>().Set("submitButton", submitRace);

        var registrationPage = Build.Object("RegistrationPage", root.transform).transform;
        var nameField = Build.Input("Name", registrationPage);
        var emailField = Build.Input("Email", registrationPage);
        var passwordField = Build.Input("Password", registrationPage);
        var confirmField = Build.Input("PasswordConfirmation", registrationPage);
        var register = Build.Button("RegisterButton", registrationPage, "Register");
        var backFromRegistration = Build.Button("BackButton", registrationPage, "Back");
        GameObject Error(string name, string text) => Build.Text(name, registrationPage, text).gameObject;
        registrationPage.gameObject.AddComponent<RegistrationForm>()
            .Set("name", nameField.transform).Set("mail", emailField.transform)
            .Set("pass", passwordField.transform).Set("passConfirm", confirmField.transform)
            .Set("nameTakenErrorMsg", Error("NameTaken", "This name is already taken."))
            .Set("nameInvalidErrorMsg", Error("NameInvalid", "The name needs at least 2 characters."))
            .Set("emailTakenErrorMsg", Error("EmailTaken", "This email is already registered."))
            .Set("emailInvalidErrorMsg", Error("EmailInvalid", "This is not a valid email."))
            .Set("passwordTooShortErrorMsg", Error("PasswordTooShort", "The password needs at least 6 characters."))
            .Set("passwordsDoNotMatchErrorMsg", Error("PasswordsDoNotMatch", "The passwords do not match."))
            .Set("titleComplete", Error("TitleComplete", "Complete your registration"))
            .Set("heroName", nameField.textComponent).Set("nameInputField", nameField)
            .Set("email", emailField.textComponent).Set("emailInputField", emailField)
            .Set("password", passwordField.textComponent).Set("passwordInputField", passwordField)
            .Set("passwordConfirmationInputField", confirmField)
            .Set("registerButton", register)
            .Set("swooshSound", registrationPage.gameObject.AddComponent<AudioSource>())
            .Set("explosionSound", registrationPage.gameObject.AddComponent<AudioSource>())
            .Set("loadingWrapper", Loading(registrationPage));

        var loadingScreen = Build.Object("LoadingScreen", root.transform);
        var progressBar = Build.Object("ProgressBar", loadingScreen.transform).AddComponent<Slider>();
        var loadingText = Build.Text("LoadingText", loadingScreen.transform);
        var timerText = Build.Text("TimerText", loadingScreen.transform);
        loadingScreen.SetActive(false);

        root.AddComponent<SceneLoader>();
        root.AddComponent<CombinedLoader>()
            .Set("loadingScreen", loadingScreen).Set("progressBar", progressBar)
            .Set("loadingText", loadingText).Set("timerText", timerText);
        root.AddComponent<WelcomeScreen>()
            .Set("welcomePage", welcome).Set("raceChoicePage", raceChoicePage)
            .Set("loginPage", loginPage).Set("registrationPage", registrationPage)
            .Set("openLoginFormButton", openLogin).Set("backToHomeFromLoginButton", backFromLogin)
            .Set("startRegistrationButton", startRegistration).Set("backToHomeFromRegisterButton", backFromRegistration)
            .Set("backToHomeFromRaceChoiceButton", backFromRaceChoice).Set("submitFromRaceChoiceButton", submitRace)
            .Set("loginButton", login).Set("registerButton", register)
            .Set("playButton", play).Set("playAsGuestButton", playAsGuest).Set("logoutButton", logout)
            .Set("playBorsukButton", borsuk).Set("playSachemButton", sachem).Set("exitButton", exit)
            .Set("loggedInAsText", loggedInAs);
    }

    static GameObject Loading(Transform page)
    {
        var wrapper = Build.Object("LoadingWrapper", page);
        Build.Text("Text", wrapper.transform, "Loading...");
        return wrapper;
    }

    /// <summary>The interface shared by the worlds; its contents come with the world's jobs.</summary>
    public static void Shared()
    {
        Canvas("SharedCanvas");
    }

    /// <summary>A world scene: the World object with its grid of tilemaps.</summary>
    public static void World(string name)
    {
        var world = Build.Object(name, null, typeof(World));
        Build.Object("Grid", world.transform, typeof(UnityEngine.Grid));
    }

    /// <summary>The sea journey between two ports.</summary>
    public static void Journey()
    {
        Canvas("JourneyCanvas");
    }
}
