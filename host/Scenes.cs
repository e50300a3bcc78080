// The start: builds, in code, the objects, serialized fields, named children and tags that the
// scripts of each scene look up (there are no scene files here).
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The race names become child names twice, under RaceDescriptions and under Races, so both
    /// lists share this order.
    /// </summary>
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
        // Every canvas built here brings its own EventSystem. Without one, buttons and input
        // fields receive no pointer or keyboard events.
        Build.Object("EventSystem", null, typeof(EventSystem));
        return Build.Object(name, null, typeof(RectTransform), typeof(Canvas)).transform;
    }

    public static void WelcomeScreen()
    {
        var camera = Build.Object("Main Camera", null, typeof(Camera));
        // The MainCamera tag is what Camera.main looks for.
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
        password.contentType = TMP_InputField.ContentType.Password;
        // This is a second object named LoginButton, under LoginPage rather than WelcomePage. Like
        // Email, Password, RegisterButton and BackButton, the two are told apart only by their
        // parent page.
        var login = Build.Button("LoginButton", loginPage, "Log in");
        var backFromLogin = Build.Button("BackButton", loginPage, "Back");
        // The strings given to Set are the component's field names, so renaming a field means
        // changing the string here too.
        loginPage.gameObject.AddComponent<LoginForm>()
            .Set("email", email).Set("password", password)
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
        passwordField.contentType = confirmField.contentType = TMP_InputField.ContentType.Password;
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
        // Each animation object is named after its type, and there is exactly one of each, which
        // the GetComponentInChildren calls below rely on.
        foreach (var animation in new[] { typeof(SimpleLoading), typeof(rotatetotate), typeof(simplerotate), typeof(loadingbar), typeof(loadingcolorful) })
            Build.Object(animation.Name, loadingScreen.transform, typeof(RectTransform), typeof(Image), animation);
        // This runs while the loading screen is still active. GetComponentInChildren skips
        // inactive objects by default, so after the SetActive(false) below both lookups would
        // return null.
        loadingScreen.GetComponentInChildren<loadingbar>().speed = loadingScreen.GetComponentInChildren<loadingcolorful>().speed = 0.5f;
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

    /// <summary>The interface shared by the worlds: camera, hero, HUD, info bubble and the location panels.</summary>
    public static void Shared()
    {
        Build.Object("MainThreadQueue", null, typeof(MainThreadQueue));
        var hero = Build.Object("Hero", null, typeof(AudioSource), typeof(BoxCollider2D), typeof(WebSocketsMapMovement));
        hero.tag = "Player";
        var camera = Build.Object("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        // At z = -10 the camera sits in front of the z = 0 plane where the world objects are
        // placed.
        camera.transform.position = new Vector3(0, 0, -10);
        Build.Object("CM vcam", null).AddComponent<Cinemachine.CinemachineVirtualCamera>().Follow = hero.transform;
        var canvas = Canvas("SharedCanvas");

        var actionMenu = Build.Object("ActionMenu", canvas, typeof(CanvasGroup));
        UIHelper.Hide(actionMenu.GetComponent<CanvasGroup>());
        var ore = Build.Object("Ore", null, typeof(SpriteRenderer), typeof(BoxCollider2D));
        var mineCtrl = Build.Object("MineCtrl").AddComponent<MineCtrl>().Set("_orePrefab", Engine.Prefab(ore.AddComponent<Ore>()));
        hero.AddComponent<Hero>()
            .Set("_mineCtrl", mineCtrl)
            .Set("_NPCCtrl", Build.Object("NPCCtrl").AddComponent<NPCCtrl>()
                .Set("_npcPrefab", Engine.Prefab(Build.Object("NPC", null, typeof(BoxCollider2D)).AddComponent<NPCdynamic>())))
            .Set("_actionMenu", actionMenu.AddComponent<ActionMenu>()
                .Set("_attackButton", Build.Button("AttackButton", actionMenu.transform, "Attack"))
                .Set("_heroTitle", Build.Text("HeroTitle", actionMenu.transform)));

        var hud = Build.Object("HUD", canvas).transform;
        Image Bar(string name) => Build.Object(name, hud).AddComponent<Image>();
        hud.gameObject.AddComponent<HeroStatsGraphical>()
            .Set("_heroTitle", Build.Text("HeroTitle", hud)).Set("_levelText", Build.Text("LevelText", hud))
            .Set("_exp", Bar("ExpBar")).Set("_expText", Build.Text("ExpText", hud))
            .Set("_health", Bar("HealthBar")).Set("_healthText", Build.Text("HealthText", hud))
            .Set("_stamina", Bar("StaminaBar")).Set("_staminaText", Build.Text("StaminaText", hud));
        // Tooltips start inactive and are named after their bar, so "ExpBar" gives
        // "ExpBarTooltip". The Find calls below depend on the names given to Bar above.
        GameObject Tooltip(string bar, string text) => Build.Text(bar + "Tooltip", hud, text).gameObject.Inactive();
        var expTooltip = Tooltip("ExpBar", "Experience").AddComponent<ExpTooltip>();
        Hover(hud.Find("ExpBar"), expTooltip.ShowTooltip, expTooltip.HideTooltip);
        var healthTooltip = Tooltip("HealthBar", "Health").AddComponent<HealthTooltip>();
        Hover(hud.Find("HealthBar"), healthTooltip.ShowTooltip, healthTooltip.HideTooltip);
        var staminaTooltip = Tooltip("StaminaBar", "Stamina").AddComponent<StaminaTooltip>();
        Hover(hud.Find("StaminaBar"), staminaTooltip.ShowTooltip, staminaTooltip.HideTooltip);
        hud.gameObject.AddComponent<UIHeroStats>()
            .Set("_text", Build.Text("StatsText", hud))
            .Set("_addAttributePointsButton", Build.Button("AddAttributePointsButton", hud, "+"));

        var popupManager = Popups(canvas);
        // The mine controller is built before the popup manager, so it gets the manager here. The
        // HUD stats get theirs, and the menu, further down for the same reason.
        mineCtrl.Set("_popupManager", popupManager);
        var mineStatus = Hidden(Build.Object("MineStatus", canvas)).transform;
        GameObject Part(string name) => Hidden(Build.Object(name, mineStatus));
        var occupationBar = Part("OccupationProgress");
        var progressBar = Part("Progress");
        var allCollected = Part("AllCollected");
        var regenerate = Build.Button("RegenerateButton", allCollected.transform, "Regenerate");
        var learnMining = Build.Button("LearnButton", mineStatus, "Learn");
        mineStatus.gameObject.AddComponent<UIMineStatus>().Set("_mineStatusWrapper", mineStatus.gameObject)
            .Set("_mineTitle", Build.Text("Title", mineStatus)).Set("_toolImage", Build.Object("ToolImage", mineStatus).AddComponent<Image>())
            .Set("_toolQuantity", Build.Text("ToolQuantity", mineStatus)).Set("_occupationProgressBarWrapper", occupationBar)
            .Set("_occupationExp", Build.Object("Bar", occupationBar.transform).AddComponent<Image>()).Set("_occupationExpText", Build.Text("Text", occupationBar.transform))
            .Set("_progressBarWrapper", progressBar).Set("_collected", Build.Object("Bar", progressBar.transform).AddComponent<Image>())
            .Set("_collectedText", Build.Text("Text", progressBar.transform)).Set("_allCollectedWrapper", allCollected)
            .Set("_newAvailableInText", Build.Text("Text", allCollected.transform)).Set("_regenerateOresButton", Hidden(regenerate.gameObject).transform)
            .Set("_learnButton", Hidden(learnMining.gameObject).transform).Set("_learnButtonText", learnMining.GetComponentInChildren<TextMeshProUGUI>())
            .Set("_mineCtrl", mineCtrl).Set("_popupManager", popupManager);
        // This must come before the UIManager below, which calls canvas.Find("Minimap") and would
        // get null if the minimap were built later.
        Minimap(canvas, hero.transform);
        DayAndNight(hud);
        hud.GetComponent<UIHeroStats>().Set("_popupManager", popupManager);
        var music = Build.Object("WorldMusic", null, typeof(AudioSource));
        music.tag = "WorldMusic";
        music.AddComponent<WorldMusic>().Set("songs", new[] { Sound("Songs/Morning"), Sound("Songs/Road"), Sound("Songs/Tavern") })
            .Set("ambientSounds", new AudioClip[0]).Set("graveyardSounds", new[] { Sound("Graveyard/Wind") });
        var sounds = Build.Object("AdHocSoundPlayer", null, typeof(AudioSource), typeof(AudioSource));
        sounds.AddComponent<AdHocSoundPlayer>().Set("levelUpSound", Sound("Level Up"))
            .Set("eatingSound", Sound("Eating")).Set("drinkingSound", Sound("Drinking"));
        DemoEnd(canvas);
        Build.Object("GridMovementTest").AddComponent<GridMovementTest>().Set("player", hero).Set("_camera", camera.GetComponent<Camera>());
        // Menu builds MenuPanel, OptionsPanel, ShortcutsPanel and AdminPanel under the canvas.
        // MenuPanels finds them by those names, so it has to run second.
        var uiMenu = Menu(canvas, actionMenu.GetComponent<ActionMenu>());
        hud.GetComponent<UIHeroStats>().Set("_UIMenu", uiMenu);
        MenuPanels(canvas, uiMenu, hero.GetComponent<Hero>());

        var belt = Build.Object("QuickUseBelt", canvas).transform;
        // This builds eleven children, Slot0 to Slot10.
        for (int i = 0; i < 11; i++) Build.Object("Slot" + i, belt);
        var beltSlot = Build.Object("QuickUseSlot", null, typeof(Image));
        belt.gameObject.AddComponent<QuickUseBeltCtrl>().Set("quickUseSlotPrefab", Engine.Prefab(beltSlot.AddComponent<QuickUseSlot>()
            .Set("image", beltSlot.GetComponent<Image>()).Set("slotQuantity", Build.Text("Quantity", beltSlot.transform))));

        var bubble = Build.Object("InfoBubble", canvas, typeof(CanvasGroup), typeof(Image));
        Build.Text("Text", bubble.transform);
        Build.Object("UIManager", canvas).AddComponent<UIManager>().Set("_infoBubble", bubble.AddComponent<InfoBubble>())
            .Set("_minimap", canvas.Find("Minimap").gameObject);

        var shop = Panel("ShopPanel", canvas);
        Build.Object("ItemsWrapper", Build.Object("OpsWrapper", shop).transform);
        var shopSlot = Build.Object("ShopItemSlot", null, typeof(Image));
        var shopItemSlot = Engine.Prefab(shopSlot.AddComponent<ShopItemSlot>());
        shopItemSlot.image = shopSlot.GetComponent<Image>();
        shopItemSlot.text = Build.Text("Price", shopSlot.transform);
        shopItemSlot.itemButton = shopSlot.AddComponent<Button>();
        shop.gameObject.AddComponent<ShopCtrl>().Set("_goldText", Build.Text("Gold", shop)).Set("shopItemSlotPrefab", shopItemSlot);

        var bank = Panel("BankPanel", canvas);
        Loading(bank);
        var ops = Build.Object("OpsWrapper", bank).transform;
        Build.Text("Pocket Amount", ops);
        Build.Text("Bank Amount", ops);
        // This builds six buttons, named by kind then percent: "Deposit10 Button", "Deposit50
        // Button", "Deposit100 Button", then the same three for Withdraw.
        foreach (var kind in new[] { "Deposit", "Withdraw" })
            foreach (var percent in new[] { 10, 50, 100 })
                Build.Button($"{kind}{percent} Button", ops);
        bank.gameObject.AddComponent<BankCtrl>();

        var passage = Panel("PassagePanel", canvas);
        passage.gameObject.AddComponent<CanvasGroup>();
        var passageOps = Build.Object("OpsWrapper", passage).transform;
        Build.Text("Text", Build.Object("PassageDetails", passageOps).transform);
        Build.Button("WalkThruButton", passageOps, "Walk through");
        // This gives the passage panel its own loading screen, CombinedLoader and SceneLoader.
        Loader(passage.gameObject);
        passage.gameObject.AddComponent<PassageCtrl>();

        var port = Panel("PortPanel", canvas);
        var connection = Build.Object("PortConnection", null);
        var connectionPrefab = Engine.Prefab(connection.AddComponent<PortConnection>()
            .Set("_destination", Build.Text("Destination", connection.transform).transform).Set("_duration", Build.Text("Duration", connection.transform).transform)
            .Set("_cost", Build.Text("Cost", connection.transform).transform).Set("_startButton", Build.Button("StartButton", connection.transform, "Sail")));
        port.gameObject.AddComponent<PortCtrl>().Set("_portConnectionPrefab", connectionPrefab)
            .Set("_portConnectionsWrapper", Build.Object("Connections", port).transform)
            .Set("_title", port.Find("Top Bar/Title")).Set("_description", Build.Text("Description", port).transform);

        // This panel is not built with Panel, so its CloseButton and Title sit directly under it,
        // with no Top Bar.
        var production = Build.Object("ProductionPanel", canvas).transform;
        Loading(production);
        Build.Button("CloseButton", production, "X");
        Build.Text("Title", production);
        Build.Text("Text", Build.Object("Description", production).transform);
        var tool = Build.Object("Tool", production).transform;
        Build.Object("Image", tool, typeof(Image));
        Build.Text("Text", tool);
        var learn = Build.Button("LearnButton", production, "Learn");
        learn.gameObject.AddComponent<CanvasGroup>();
        var progress = Build.Object("OccupationProgress", production, typeof(CanvasGroup));
        var ingredient = Build.Object("ProdLineIngredient", null);
        var ingredientPrefab = Engine.Prefab(ingredient.AddComponent<ProdLineIngredient>()
            .Set("image", Build.Object("Image", ingredient.transform).AddComponent<Image>()).Set("text", Build.Text("Text", ingredient.transform)));
        var line = Build.Object("ProdLineSlot", null, typeof(Image), typeof(CanvasGroup));
        var linePrefab = Engine.Prefab(line.AddComponent<ProdLineSlot>().Set("prodLineIngredientPrefab", ingredientPrefab)
            .Set("producedImage", Build.Object("Produced", line.transform).AddComponent<Image>())
            .Set("ingredient1Wrapper", Build.Object("Ingredient1", line.transform).transform).Set("ingredient2Wrapper", Build.Object("Ingredient2", line.transform).transform)
            .Set("ingredient3Wrapper", Build.Object("Ingredient3", line.transform).transform).Set("reqLvl", Build.Text("ReqLvl", line.transform))
            .Set("quantityBg", Build.Object("QuantityBg", line.transform).AddComponent<Image>()).Set("quantityText", Build.Text("Quantity", line.transform)));
        var separator = Engine.Prefab(Build.Object("NextLevelSeparator", null).AddComponent<ProdLinesNextLevelSeparator>());
        var queueSlot = Build.Object("ProdQueueSlot", null, typeof(Image), typeof(Button));
        var queueSlotPrefab = Engine.Prefab(queueSlot.AddComponent<ProdQueueSlot>()
            .Set("producedImage", Build.Object("Produced", queueSlot.transform).AddComponent<Image>()).Set("name", Build.Text("Name", queueSlot.transform))
            .Set("status", Build.Text("Status", queueSlot.transform)).Set("quantityBg", Build.Object("QuantityBg", queueSlot.transform).AddComponent<Image>())
            .Set("quantityText", Build.Text("Quantity", queueSlot.transform)));
        var queue = Build.Object("ProdQueue", production);
        queue.tag = "ProdQueue";
        var emptySlot = Build.Object("EmptySlot", null, typeof(Image));
        Engine.Prefab(emptySlot.transform);
        production.gameObject.AddComponent<ProductionCtrl>()
            .Set("prodLineSlotPrefab", linePrefab).Set("prodLinesNextLevelSeparatorPrefab", separator).Set("_popupManager", popupManager)
            .Set("prodQueue", queue.AddComponent<ProdQueue>().Set("_prodQueueSlotPrefab", queueSlotPrefab).Set("_prodQueueEmptySlotPrefab", emptySlot))
            .Set("prodLinesWrapper", Build.Object("ProdLines", production).transform)
            .Set("_levelText", Build.Text("LevelText", production))
            .Set("_learnButton", learn).Set("_learnButtonText", learn.GetComponentInChildren<TextMeshProUGUI>())
            .Set("_cantLearnWrapper", Build.Text("CantLearn", production, "Learning needs 3 wisdom points.").gameObject.AddComponent<CanvasGroup>().transform)
            .Set("_occupationProgressBarWrapper", progress)
            .Set("_occupationExp", Build.Object("ExpBar", progress.transform).AddComponent<Image>())
            .Set("_occupationExpText", Build.Text("ExpText", progress.transform));
    }

    /// <summary>An event trigger that calls one method when the pointer enters the object and another when it leaves.</summary>
    static void Hover(Transform target, Action enter, Action exit)
    {
        var trigger = target.gameObject.AddComponent<EventTrigger>();
        // The pairs decide which event calls which action: PointerEnter runs enter, and
        // PointerExit runs exit.
        foreach (var (id, call) in new[] { (EventTriggerType.PointerEnter, enter), (EventTriggerType.PointerExit, exit) })
        {
            var entry = new EventTrigger.Entry { eventID = id };
            // Each listener captures its own call, and the event data is ignored.
            entry.callback.AddListener(_ => call());
            trigger.triggers.Add(entry);
        }
    }

    /// <summary>The minimap: a camera over the world that the generator captures once, the image the controller crops around the hero, its markers and their tooltips.</summary>
    static void Minimap(Transform canvas, Transform hero)
    {
        var minimap = Build.Object("Minimap", canvas, typeof(RectTransform), typeof(CanvasGroup), typeof(Minimap));
        var image = Build.Object("Image", minimap.transform, typeof(RectTransform)).AddComponent<RawImage>();
        var markers = Build.Object("Markers", minimap.transform, typeof(RectTransform)).transform;
        minimap.AddComponent<MinimapTooltipManager>().Set("minimapRect", minimap.GetComponent<RectTransform>())
            .Set("overlayContainer", Build.Object("MinimapOverlay", canvas, typeof(RectTransform)).GetComponent<RectTransform>());
        GameObject Prefab(string name, bool withText = false)
        {
            var prefab = Build.Object(name, null, typeof(RectTransform), typeof(Image));
            if (withText) Build.Text("Text", prefab.transform);
            return Engine.Prefab(prefab.transform).gameObject;
        }
        var tooltip = Prefab("Tooltip", withText: true);
        var camera = Build.Object("Minimap Camera", null, typeof(Camera));
        // Over the whole 30 by 20 world.
        camera.transform.position = new Vector3(15, 10, -10);
        (camera.GetComponent<Camera>().orthographicSize, camera.GetComponent<Camera>().backgroundColor) = (15, new Color(0.45f, 0.6f, 0.3f));
        camera.AddComponent<MinimapGenerator>().Set("paperTexture", Resources.Load<Texture2D>("Art/Minimap Paper"));
        camera.AddComponent<MinimapController>().Set("minimapImage", image).Set("player", hero).Set("minimap", minimap.transform)
            .Set("heroMarkerPrefab", Prefab("Hero Marker")).Set("markerPrefab", Prefab("Marker")).Set("tooltipPrefab", tooltip)
            .Set("locationMarkers", markers).minimapSize = 20;
    }

    /// <summary>The clock and the light: the global light, the volume with its vignette (after the minimap, whose capture starts the clock) and the date and time in the HUD.</summary>
    static void DayAndNight(Transform hud)
    {
        var light = Build.Object("Global Light 2D").AddComponent<Light2D>();
        light.lightType = Light2D.LightType.Global;
        var volume = Build.Object("Global Volume").AddComponent<Volume>();
        volume.profile.components.Add(ScriptableObject.CreateInstance<Vignette>());
        volume.gameObject.AddComponent<GlobalVolumeInit>();
        Build.Object("DayNight", null, typeof(SceneLoader)).AddComponent<DayNight>()
            .Set("dateDisplay", Build.Text("Date", hud)).Set("timeDisplay", Build.Text("Time", hud))
            .Set("_ppv", volume).Set("_globalLight", light).Set("yearTranslation", new LocalizedString());
    }

    /// <summary>The demo's end: the church, and the blackness with the text that it fades in. Here rather than in a world,
    /// since the church looks up the blackness, and the blackness the world music, when they start.</summary>
    static void DemoEnd(Transform canvas)
    {
        var blackness = Build.Object("Blackness", canvas, typeof(Image), typeof(AudioSource));
        blackness.tag = "Blackness";
        var text = Build.Text("DemoText", canvas, "The end of the demo. Thank you for playing!");
        text.tag = "DemoText";
        blackness.AddComponent<Blackness>().demoText = text.gameObject.AddComponent<TextFlicker>();
        var church = Build.Object("Church", null, typeof(BoxCollider2D));
        church.transform.position = new Vector3(26, 15);
        // Smaller than its tile, so that only a hero on the tile is inside (not one that passes its corner).
        (church.GetComponent<BoxCollider2D>().size, church.GetComponent<BoxCollider2D>().isTrigger) = (new Vector2(0.5f, 0.5f), true);
        church.AddComponent<ChurchTrigger>();
    }

    static AudioClip Sound(string name) => Resources.Load<AudioClip>("Audio/" + name);

    static GameObject Hidden(GameObject panel)
    {
        // An existing CanvasGroup is reused rather than a second one added. The panel is hidden
        // through it and returned for chaining.
        UIHelper.Hide(panel.GetComponent<CanvasGroup>() ?? panel.AddComponent<CanvasGroup>());
        return panel;
    }

    /// <summary>The popup manager (tagged UI) and its popup and modal prefabs.</summary>
    static PopupManager Popups(Transform canvas)
    {
        var ui = Build.Object("UI", canvas);
        ui.tag = "UI";
        T Popup<T>(string name, params string[] texts) where T : Component
        {
            var go = Build.Object(name, null);
            var popup = go.AddComponent<T>().Set("_animationCurveOpen", new AnimationCurve()).Set("_animationCurveClose", new AnimationCurve());
            // Each child is named after its field without the underscore: "_title" gives a child
            // "title", and "_extraInfo" gives "extraInfo".
            foreach (var text in texts) popup.Set(text, Build.Text(text.TrimStart('_'), go.transform));
            return Engine.Prefab(popup);
        }
        Button Button(Component popup, string name) => Build.Button(name, popup.transform);
        var generic = Popup<GenericPopup>("GenericPopup", "_title", "_description");
        generic.Set("_CloseButton", Button(generic, "CloseButton"));
        var tutorial = Popup<TutorialPopup>("TutorialPopup", "_title", "_description");
        tutorial.Set("_CloseButton", Button(tutorial, "CloseButton")).Set("_skipTutorialButton", Button(tutorial, "SkipTutorialButton"));
        var levelUp = Popup<LevelUpPopup>("LevelUpPopup", "_description", "_level");
        levelUp.Set("_CloseButton", Button(levelUp, "CloseButton"));
        var yesNo = Popup<YesNoModal>("YesNoModal", "_title", "_description", "_extraInfo");
        yesNo.Set("_YesButton", Button(yesNo, "YesButton")).Set("_NoButton", Button(yesNo, "NoButton"));
        var quantity = Popup<QuantityModal>("QuantityModal", "_title", "_description");
        quantity.Set("closeButton", Button(quantity, "CloseButton")).Set("singleButton", Button(quantity, "SingleButton"))
            .Set("halfButton", Button(quantity, "HalfButton")).Set("allButton", Button(quantity, "AllButton"));
        var popupManager = ui.AddComponent<PopupManager>().Set("_genericPopupPrefab", generic).Set("_tutorialPopupPrefab", tutorial)
            .Set("_levelUpPopupPrefab", levelUp).Set("_yesNoModalPrefab", yesNo).Set("_quantityModalPrefab", quantity);
        ui.AddComponent<TutorialManager>();
        return popupManager;
    }

    /// <summary>The menu bar and its panels: menu, options, shortcuts, hero, baggage with the equipment, admin.</summary>
    static UIMenu Menu(Transform canvas, ActionMenu actionMenu)
    {
        var bar = Build.Object("MenuBar", canvas, typeof(AudioSource)).transform;
        var menuButton = Build.Button("MenuButton", bar, "Menu");
        var heroButton = Build.Button("HeroButton", bar, "Hero");
        var inventoryButton = Build.Button("InventoryButton", bar, "Baggage");
        foreach (var button in new[] { menuButton, heroButton, inventoryButton }) button.gameObject.AddComponent<ButtonTextColorChangerTMP>();

        var inventory = Panel("InventoryPanel", canvas);
        var filters = Build.Object("Filters", inventory).transform;
        foreach (var filter in new[] { "All", "Weapon", "Armour", "Consumable", "Tools", "Ores", "Precious", "Produce" })
            Build.Button(filter, filters);
        var itemsWrapper = Build.Object("ItemsWrapper", Build.Object("Viewport", Build.Object("ScrollView", Build.Object("Body", inventory).transform).transform).transform);
        itemsWrapper.tag = "InventoryItemsWrapper";
        var slot = Build.Object("ItemSlot", null, typeof(Image), typeof(CanvasGroup));
        var itemSlot = Engine.Prefab(slot.AddComponent<ItemSlot>());
        itemSlot.image = slot.GetComponent<Image>();
        itemSlot.slotQuantity = Build.Text("Quantity", slot.transform);
        var popup = Build.Object("EqPopup", null);
        var eqPopup = Engine.Prefab(popup.AddComponent<EqPopup>().Set("_itemName", Build.Text("ItemName", popup.transform))
            .Set("_closeButton", Build.Button("CloseButton", popup.transform, "Close")).Set("_useButton", Build.Button("UseButton", popup.transform, "Use"))
            .Set("_equipButton", Build.Button("EquipButton", popup.transform, "Equip")).Set("_dropButton", Build.Button("DropButton", popup.transform, "Drop"))
            .Set("_sellButton", Build.Button("SellButton", popup.transform, "Sell")));

        var equipment = Build.Object("Equipment", inventory).transform;
        GameObject Slot(string placement)
        {
            var go = Build.Object(placement, equipment, typeof(Image), typeof(CanvasGroup), typeof(EquipmentItem));
            go.tag = "EquipmentSlot";
            return go;
        }
        // Amulet, SecondRing and SecondGlove carry the EquipmentSlot tag and EquipmentItem like
        // the other slots, but they are not handed to EquipmentCtrl here.
        foreach (var placement in new[] { "Amulet", "SecondRing", "SecondGlove" }) Slot(placement);
        // Object names follow the placements, and some differ from the field: eqSlotHead holds
        // "Helm", and eqSlotPalms holds "FirstGlove".
        var equipmentCtrl = equipment.gameObject.AddComponent<EquipmentCtrl>()
            .Set("eqSlotRightHand", Slot("RightHand")).Set("eqSlotLeftHand", Slot("LeftHand")).Set("eqSlotChest", Slot("Chest"))
            .Set("eqSlotHead", Slot("Helm")).Set("eqSlotShoulders", Slot("Shoulders")).Set("eqSlotShins", Slot("Shins"))
            .Set("eqSlotFeet", Slot("Feet")).Set("eqSlotPalms", Slot("FirstGlove"));
        Build.Button("UnequipAllButton", equipment, "Unequip all").onClick.AddListener(equipmentCtrl.UndressAll);

        var hero = Hidden(Panel("HeroPanel", canvas).gameObject);
        var sheet = hero.AddComponent<UIHeroFullStats>();
        foreach (var tab in new[] { "Hero", "Occupations", "Skills", "Elixirs" })
            sheet.Set("_tabButton" + tab, Build.Button(tab + "TabButton", hero.transform, tab)).Set("_tab" + tab, Build.Object(tab + "Tab", hero.transform).transform);
        // This depends on the "HeroTab" name built just above.
        var heroTab = hero.transform.Find("HeroTab");
        foreach (var text in new[] { "heroName", "gold", "race", "health", "stamina", "mana", "exp" })
            sheet.Set("_" + text + "Text", Build.Text(char.ToUpper(text[0]) + text.Substring(1), heroTab));
        sheet.Set("_skillPoints", Build.Text("SkillPoints", heroTab)).Set("_wisdomPoints", Build.Text("WisdomPoints", heroTab));
        foreach (var attribute in new[] { "Strength", "Dexterity", "Intelligence", "Vitality", "Quickness", "Endurance" })
        {
            var row = Build.Object(attribute, heroTab).transform;
            // Every row has children named "Value" and "AddButton", told apart only by the row's
            // name. "Strength" sets _strengthValue and _addStrength.
            sheet.Set("_" + attribute.ToLower() + "Value", Build.Text("Value", row)).Set("_add" + attribute, Build.Button("AddButton", row, "+"));
        }
        var uiMenu = bar.gameObject.AddComponent<UIMenu>()
            .Set("_menuButton", menuButton).Set("_heroButton", heroButton).Set("_inventoryButton", inventoryButton)
            .Set("_MenuUIPanel", Hidden(Panel("MenuPanel", canvas).gameObject)).Set("_OptionsUIPanel", Hidden(Panel("OptionsPanel", canvas).gameObject))
            .Set("_ShortcutsUIPanel", Hidden(Panel("ShortcutsPanel", canvas).gameObject)).Set("_HeroUIPanel", hero)
            .Set("_InventoryUIPanel", inventory.gameObject).Set("_adminUIPanel", Hidden(Panel("AdminPanel", canvas).gameObject))
            .Set("_actionMenu", actionMenu);
        // The sheet and the menu refer to each other, so the sheet's link is set once the menu
        // exists.
        sheet.Set("_UIMenu", uiMenu);
        inventory.gameObject.AddComponent<CanvasGroup>();
        inventory.gameObject.AddComponent<Inventory.InventoryCtrl>()
            .Set("itemSlotPrefab", itemSlot).Set("_eqPopupPrefab", eqPopup).Set("itemsWrapper", itemsWrapper)
            .Set("_equipmentCtrl", equipmentCtrl).Set("_UIMenu", uiMenu).Set("_inventoryCount", Build.Text("Count", inventory))
            .Set("canvas", canvas.GetComponent<Canvas>()).Set("filtersWrapper", filters);
        return uiMenu;
    }

    /// <summary>The game menu, the options with the language, the shortcuts, the admin panel and the debug log.</summary>
    static void MenuPanels(Transform canvas, UIMenu uiMenu, Hero hero)
    {
        var menu = canvas.Find("MenuPanel");
        // The menu panel has its own SceneLoader, which is passed to MenuController.
        var sceneLoader = menu.gameObject.AddComponent<SceneLoader>();
        menu.gameObject.AddComponent<MenuController>().Set("_UIMenu", uiMenu).Set("_sceneLoader", sceneLoader)
            .Set("_optionsButton", Build.Button("OptionsButton", menu, "Options")).Set("_creditsButton", Build.Button("CreditsButton", menu, "Credits"))
            .Set("_keyboardShortcutsButton", Build.Button("ShortcutsButton", menu, "Keyboard shortcuts"))
            .Set("_quitToMenuButton", Build.Button("QuitToMenuButton", menu, "Quit to menu")).Set("_exitGameButton", Build.Button("ExitButton", menu, "Exit"))
            .Set("_adminPanelButton", Build.Button("AdminButton", menu, "Admin"));

        var options = canvas.Find("OptionsPanel");
        Slider Slider(string name, float min, float max)
        {
            var slider = Build.Object(name, options).AddComponent<Slider>();
            (slider.minValue, slider.maxValue, slider.wholeNumbers) = (min, max, name != "ZoomSlider");
            return slider;
        }
        options.gameObject.AddComponent<OptionsController>().Set("_UIMenu", uiMenu)
            .Set("soundVolumeSlider", Slider("SoundSlider", 0, 10)).Set("musicVolumeSlider", Slider("MusicSlider", 0, 10))
            .Set("resetTutorialButton", Build.Button("ResetTutorialButton", options, "Reset tutorial"))
            .Set("muteAllSoundCheckbox", Build.Object("MuteToggle", options).AddComponent<Toggle>())
            .Set("cameraZoomSlider", Slider("ZoomSlider", 4, 10)).Set("cinemachineCamera", UnityEngine.Object.FindObjectOfType<Cinemachine.CinemachineVirtualCamera>())
            .Set("prevSongButton", Build.Button("PrevSongButton", options, "<")).Set("nextSongButton", Build.Button("NextSongButton", options, ">"));
        options.gameObject.AddComponent<LocalizationManager>().Set("languageDropdown", Build.Dropdown("LanguageDropdown", options));

        // These names must match the panels built in Menu, since canvas.Find returns null for a
        // missing one.
        foreach (var panel in new[] { "MenuPanel", "OptionsPanel", "ShortcutsPanel", "AdminPanel" })
            canvas.Find(panel).gameObject.AddComponent<UIPanelWrapper>();
        Build.Text("Keys", canvas.Find("ShortcutsPanel"), "H hero, I baggage, M menu, O options, F1 shortcuts, Esc close all, U mute, , and . songs, D debug log");

        var admin = canvas.Find("AdminPanel");
        admin.gameObject.AddComponent<AdminPanelController>().Set("hero", hero)
            .Set("locationsDropdown", Build.Dropdown("LocationsDropdown", admin))
            .Set("resetTutorialButton", Build.Button("ResetTutorialButton", admin, "Reset tutorial"));

        var debugLogs = Build.Object("DebugLogs", canvas);
        var console = debugLogs.AddComponent<DebugConsole>();
        console.consoleText = Build.Text("Text", debugLogs.transform);
        console.scrollRect = debugLogs.AddComponent<ScrollRect>();
        // The debug log starts inactive, and the toggle is handed the object directly.
        debugLogs.SetActive(false);
        Build.Object("DebugLogsToggle", canvas).AddComponent<ToggleDebugLogs>().debugLogs = debugLogs;
    }

    /// <summary>A panel with a title and a close button in its top bar.</summary>
    static Transform Panel(string name, Transform parent)
    {
        var panel = Build.Object(name, parent).transform;
        var top = Build.Object("Top Bar", panel).transform;
        Build.Text("Title", top);
        Build.Button("CloseButton", top, "X");
        return panel;
    }

    /// <summary>A loading screen and the loader that uses it, as the welcome screen has.</summary>
    static void Loader(GameObject owner)
    {
        var screen = Build.Object("LoadingScreen", owner.transform);
        var loader = owner.AddComponent<CombinedLoader>()
            .Set("loadingScreen", screen).Set("progressBar", Build.Object("ProgressBar", screen.transform).AddComponent<Slider>())
            .Set("loadingText", Build.Text("LoadingText", screen.transform)).Set("timerText", Build.Text("TimerText", screen.transform));
        owner.AddComponent<SceneLoader>();
        // The screen is hidden only after the loader holds its references.
        screen.SetActive(false);
    }

    /// <summary>
    /// One blank tile is created on the first World call and reused by every layer of every world
    /// built after it.
    /// </summary>
    static Tile tile;

    /// <summary>A world scene: the World with its grid of tilemaps (ground, walls, the hidden
    /// collision and the objects layer) and, in the first world, its locations.</summary>
    public static void World(string name)
    {
        tile ??= ScriptableObject.CreateInstance<Tile>();
        var world = Build.Object(name, null, typeof(World));
        world.tag = "World";
        // The name must be a WorldName member, or Enum.Parse throws. A world missing from
        // MiningLocations counts as not mining, the same as one mapped to false.
        if (WorldMiningLocations.MiningLocations.TryGetValue(Enum.Parse<WorldName>(name), out bool mining) && mining)
        {
            // KERBAS loads Kerbas Mine, and every other mining world gets Dark Mine.
            world.GetComponent<World>().Set("_mine", Resources.Load<MineSO>("ScriptableObjects/Locations/Mines/" + (name == "KERBAS" ? "Kerbas Mine" : "Dark Mine")));
            world.AddComponent<AreaMine>();
        }
        var grid = Build.Object("Grid", world.transform, typeof(UnityEngine.Grid)).transform;
        Tilemap Layer(string layer) => Build.Object(layer, grid, typeof(TilemapRenderer)).AddComponent<Tilemap>();
        var ground = Layer("Ground");
        // The ground is 30 by 20 tiles, x 0 to 29 and y 0 to 19: 600 tiles. The minimap camera
        // centres on (15, 10), and the church and graveyard sit inside this area.
        for (int x = 0; x < 30; x++)
            for (int y = 0; y < 20; y++)
                ground.SetTile(new Vector3Int(x, y), tile);
        var walls = Layer("Collision");
        // This is a wall column at x = 8, from y = 2 to y = 8: seven tiles.
        for (int y = 2; y <= 8; y++) walls.SetTile(new Vector3Int(8, y), tile);
        // This is the same point as the spawn area's centre in Look, whose generator is handed
        // this layer.
        Layer("HiddenCollision").SetTile(new Vector3Int(15, 15), tile);
        var objects = Layer("Hero Layer Y-sort");
        objects.SetTile(new Vector3Int(3, 12), tile);
        // Only the objects layer gets a TilemapCollider2D here.
        objects.gameObject.AddComponent<TilemapCollider2D>();
        // "MAETERIA" gives "maeteria.json". ToLowerInvariant keeps the file name independent of
        // the machine's culture.
        world.AddComponent<WorldMapHandler>().Set("filename", name.ToLowerInvariant() + ".json");
        var otherHero = Build.Object("Other Hero", null, typeof(BoxCollider2D));
        world.GetComponent<World>().Set("_heroDynamicPrefab", Engine.Prefab(otherHero.AddComponent<HeroDynamic>()
            .Set("heroName", Build.Text("Name", otherHero.transform))));

        var graph = Build.Object("MovementGraph", world.transform);
        graph.tag = "MovementGraph";
        // Six nodes lie along y 11 to 13. The three flagged true also get an NPCTarget.
        foreach (var (x, y, target) in new[] { (2, 12, true), (6, 13, false), (10, 13, false), (14, 12, true), (18, 12, false), (22, 11, true) })
        {
            var node = Build.Object($"Node {x},{y}", graph.transform);
            node.transform.position = new Vector3(x, y);
            if (target) node.AddComponent<NPCTarget>();
        }
        var locations = Build.Object("Locations", world.transform, typeof(LocationsExport));
        locations.tag = "LocationsWrapper";
        // The graph and the locations both carry the two light components. AddComponent returns
        // the component, hence the hop back to its gameObject.
        foreach (var container in new[] { graph, locations })
            container.AddComponent<DisableGraphLights>().gameObject.AddComponent<AnimateGraphLights>();
        // This runs after all nodes exist, and each node gets its own Light child.
        foreach (Transform node in graph.transform) Build.Object("Light", node, typeof(Light2D));
        T Location<T>(string asset, int x, int y = 5) where T : Location
        {
            // The object takes the part after the last slash, so "Ports/Agresion Port" becomes
            // "Agresion Port". With no slash, LastIndexOf gives -1 and "Smithy" stays whole.
            var location = Build.Object(asset.Substring(asset.LastIndexOf('/') + 1), locations.transform).AddComponent<T>();
            location.transform.position = new Vector3(x, y);
            Build.Object("Light", location.transform, typeof(Light2D));
            // The marker sits one unit above the location.
            Build.Object("Marker", location.transform, typeof(SpriteRenderer), typeof(LocationMarker)).transform.localPosition = new Vector3(0, 1);
            return location;
        }
        // Look is called before the early return below, so every world gets its lights, fog and
        // spawn area, not just MAETERIA. It needs Grid/HiddenCollision, which is built above.
        Look(world.transform, objects);
        if (name == nameof(WorldName.AGRESION))
            Location<Port>("Ports/Agresion Port", 18).locationSO = Resources.Load<PortSO>("ScriptableObjects/Locations/Ports/Agresion Port");
        // Only AGRESION gets the port above, and everything after this line belongs to MAETERIA
        // alone.
        if (name != nameof(WorldName.MAETERIA)) return;
        // Mine Shaft sits at (16, 9), above North Gate at (16, 5).
        Location<Passage>("Passages/Mine Shaft", 16, 9).locationSO = Resources.Load<PassageSO>("ScriptableObjects/Locations/Passages/Mine Shaft");
        Location<Shop>("Shops/General Store", 12).locationSO = Resources.Load<ShopSO>("ScriptableObjects/Locations/Shops/General Store");
        Location<Bank>("Banks/Bank of Maeteria", 14).locationSO = Resources.Load<LocationSO>("ScriptableObjects/Locations/Banks/Bank of Maeteria");
        Location<Passage>("Passages/North Gate", 16).locationSO = Resources.Load<PassageSO>("ScriptableObjects/Locations/Passages/North Gate");
        Location<Port>("Ports/Maeteria Port", 18).locationSO = Resources.Load<PortSO>("ScriptableObjects/Locations/Ports/Maeteria Port");
        Location<ProductionLocation>("Smithy", 20).Set("locationSO", Resources.Load<ProductionLocationSO>("ScriptableObjects/Locations/Production Locations/Smithy"));
        Location<SpotMine>("Copper Mine", 22).locationSO = Resources.Load<MineSO>("ScriptableObjects/Locations/Mines/Copper Mine");
    }

    /// <summary>A world's lights, fog and helpers: the fire and location lights that the clock switches, a fog patch,
    /// the spawnable points of an area, the tile markers of the objects layer and, in the first world, the graveyard.</summary>
    static void Look(Transform world, Tilemap objects)
    {
        foreach (var wrapper in new[] { "FireLightsWrapper", "LocationLightsWrapper" })
        {
            // Each wrapper is named without "Wrapper" but tagged with the full string: the object
            // "FireLights" has the tag "FireLightsWrapper".
            var lights = Build.Object(wrapper.Replace("Wrapper", ""), world);
            lights.tag = wrapper;
            // Both wrappers get lights at (11, 6) and (19, 6).
            foreach (var x in new[] { 11, 19 }) Build.Object("Light", lights.transform, typeof(Light2D)).transform.position = new Vector3(x, 6);
        }
        var fog = Build.Object("Fog", world, typeof(SpriteRenderer), typeof(FogAnimate));
        fog.tag = "Fog";
        fog.transform.position = new Vector3(5, 16);
        fog.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.6f);

        var area = Build.Object("Spawn Area", world, typeof(PolygonCollider2D));
        area.transform.position = new Vector3(15, 15);
        // The points are local to the object at (15, 15), so the triangle spans world (12.5,
        // 12.5), (17.5, 12.5) and (15, 17.5), which contains the point (15, 15).
        area.GetComponent<PolygonCollider2D>().points = new[] { new Vector2(-2.5f, -2.5f), new Vector2(2.5f, -2.5f), new Vector2(0, 2.5f) };
        // The path depends on the names "Grid" and "HiddenCollision" used in World.
        area.AddComponent<GenerateSpawnablePositions>().hiddenCollisionTilemap = world.Find("Grid/HiddenCollision").GetComponent<Tilemap>();
        area.GetComponent<GenerateSpawnablePositions>().pointPrefab = Engine.Prefab(Build.Object("Spawn Point").transform).gameObject;
        var visualizer = Build.Object("TilemapVisualizer", world).AddComponent<TilemapVisualizer>();
        (visualizer.tilemap, visualizer.pivotMarkerPrefab) = (objects, Engine.Prefab(Build.Object("Pivot Marker").transform).gameObject);
        // world.name is the scene name passed to World, so only MAETERIA gets the graveyard.
        if (world.name != nameof(WorldName.MAETERIA)) return;
        var graveyard = Build.Object("Graveyard", world, typeof(BoxCollider2D), typeof(PreGraveyardTrigger));
        // Across the whole world, in front of the church.
        graveyard.transform.position = new Vector3(24, 10);
        (graveyard.GetComponent<BoxCollider2D>().size, graveyard.GetComponent<BoxCollider2D>().isTrigger) = (new Vector2(0.5f, 20), true);
    }

    /// <summary>The sea journey between two ports: its countdown, then the loader to the destination.</summary>
    public static void Journey()
    {
        // The info text object carries the loading screen, both loaders and JourneyInfo.
        var info = Build.Text("JourneyInfo", Canvas("JourneyCanvas")).gameObject;
        Loader(info);
        info.AddComponent<JourneyInfo>();
    }
}
