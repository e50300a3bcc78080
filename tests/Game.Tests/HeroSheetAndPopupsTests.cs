/*
 * Plays the hero sheet, the popup queue, the tutorial and the info bubble through the shared
 * canvas after entering the world. The attribute test records log messages through
 * Application.logMessageReceived and unhooks its handler in finally, so a failing assertion does
 * not leave it attached for later tests. The popup test queues four popups straight on
 * PopupManager and clicks through them one at a time, collecting the modals' answers in one list.
 * The tutorial test sets the flag that the GameTest constructor clears, before entering the world.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroSheetAndPopupsTests : GameTest
{
    const string Sheet = "SharedCanvas/HeroPanel/";
    const string Ui = "SharedCanvas/UI/";


    [Fact]
    public void HeroSheet_SpendsAttributePointsUntilNoneRemain()
    {
        EnterWorld();
        var log = new List<string>();
        Application.LogCallback record = (message, stack, type) => log.Add(message);
        Application.logMessageReceived += record;
        try
        {
            Assert.True(Active("SharedCanvas/HUD/AddAttributePointsButton"));
            Click("SharedCanvas/HUD/AddAttributePointsButton");
            Assert.Equal(1f, Alpha("SharedCanvas/HeroPanel"));
            Assert.Equal("Human", Text(Sheet + "HeroTab/Race"));
            // A new Human has 3 points to spend and a strength of 5.
            Assert.Equal("Skill points available: 3", Text(Sheet + "HeroTab/SkillPoints"));
            Assert.Equal("5", Text(Sheet + "HeroTab/Strength/Value"));

            // Each point raises an attribute by 1 and lowers the points left by 1: strength goes 5
            // → 6 → 7 and vitality 5 → 6, which spends all 3.
            Click(Sheet + "HeroTab/Strength/AddButton");
            Assert.True(Player.Until(() => Text(Sheet + "HeroTab/Strength/Value") == "6"));
            Assert.Equal("Skill points available: 2", Text(Sheet + "HeroTab/SkillPoints"));
            Click(Sheet + "HeroTab/Vitality/AddButton");
            Assert.True(Player.Until(() => Text(Sheet + "HeroTab/Vitality/Value") == "6"));
            Click(Sheet + "HeroTab/Strength/AddButton");
            Assert.True(Player.Until(() => Text(Sheet + "HeroTab/Strength/Value") == "7"));
            // With no points left, both the add buttons and the HUD shortcut are hidden.
            Assert.False(Active(Sheet + "HeroTab/Strength/AddButton"));
            Assert.False(Active("SharedCanvas/HUD/AddAttributePointsButton"));
            var onServer = HeroOnServer();
            Assert.Equal((7, 6, 0), (onServer.strength, onServer.vitality, onServer.skill_points));

            // The sheet believes a point is left; the server knows better.
            HeroStats.Instance.updateNumericStat("skill_points", 1);
            Click(Sheet + "HeroTab/Dexterity/AddButton");
            // The refusal shows only in the log, and the value stays at 5.
            Assert.True(Player.Until(() => log.Contains("Could not add attribute point. Error: No attribute points left.")));
            Assert.Equal("5", Text(Sheet + "HeroTab/Dexterity/Value"));

            Click(Sheet + "OccupationsTabButton");
            Assert.True(Active(Sheet + "OccupationsTab"));
            Assert.False(Active(Sheet + "HeroTab"));
            Click(Sheet + "Top Bar/CloseButton");
            Assert.Equal(0f, Alpha("SharedCanvas/HeroPanel"));
        }
        finally { Application.logMessageReceived -= record; }
    }

    [Fact]
    public void Popups_ShowOneAtATimeAndPassTheAnswers()
    {
        EnterWorld();
        var popups = GameObject.Find("SharedCanvas/UI").GetComponent<PopupManager>();
        var answers = new List<object>();
        popups.AddGenericPopup("Hello", "A message");
        popups.AddLevelUpPopup("Gained new Hero level: ", "2");
        popups.AddYesNoModal(answers.Add, "Sure?", "Do it?", "It costs nothing");
        popups.AddQuantityModal(answers.Add, "How many?", "Pick", 7);
        Player.Wait(0.1f);
        Assert.Equal("Hello", Text(Ui + "GenericPopup(Clone)/title"));
        // Popups are queued, so only the first one is on screen until it is closed.
        Assert.False(Active(Ui + "LevelUpPopup(Clone)"));

        Click(Ui + "GenericPopup(Clone)/CloseButton");
        Assert.True(Player.Until(() => Active(Ui + "LevelUpPopup(Clone)")));
        Assert.False(Active(Ui + "GenericPopup(Clone)"));
        Assert.Equal("2", Text(Ui + "LevelUpPopup(Clone)/level"));
        Click(Ui + "LevelUpPopup(Clone)/CloseButton");

        Assert.True(Player.Until(() => Active(Ui + "YesNoModal(Clone)")));
        Assert.Equal("It costs nothing", Text(Ui + "YesNoModal(Clone)/extraInfo"));
        Click(Ui + "YesNoModal(Clone)/YesButton");
        // A Yes answer passes null to the callback.
        Assert.Equal(new object[] { null }, answers);

        Assert.True(Player.Until(() => Active(Ui + "QuantityModal(Clone)")));
        // Half of the maximum of 7 is shown as 3, so the halving rounds down.
        Assert.Equal("3", Text(Ui + "QuantityModal(Clone)/HalfButton/Text"));
        Click(Ui + "QuantityModal(Clone)/HalfButton");
        Assert.Equal(new object[] { null, 3 }, answers);
        Assert.True(Player.Until(() => !Active(Ui + "QuantityModal(Clone)")));

        popups.AddYesNoModal(answers.Add, "Again?", "No this time", "");
        Player.Wait(0.1f);
        Click(Ui + "YesNoModal(Clone)/NoButton");
        Assert.True(Player.Until(() => !Active(Ui + "YesNoModal(Clone)")));
        // No adds nothing to the answers, which stay at the two collected above.
        Assert.Equal(2, answers.Count);
    }

    [Fact]
    public void Tutorial_ShowsWelcomeOnceUntilSkippedOrReset()
    {
        // The GameTest constructor turned the tutorial off, so it is switched back on before
        // entering.
        PlayerPrefs.SetInt("TutorialActive", 1);
        EnterWorld();
        Assert.True(Player.Until(() => Active(Ui + "TutorialPopup(Clone)")));
        Assert.Equal("Welcome", Text(Ui + "TutorialPopup(Clone)/title"));
        // Once the Welcome step has been shown, its preference is set to 0, so the step is not
        // shown again.
        Assert.Equal(0, PlayerPrefs.GetInt("Welcome", 1));

        Click(Ui + "TutorialPopup(Clone)/SkipTutorialButton");
        Assert.True(Player.Until(() => Active(Ui + "YesNoModal(Clone)")));
        Assert.Equal("Skip Tutorial?", Text(Ui + "YesNoModal(Clone)/title"));
        Click(Ui + "YesNoModal(Clone)/YesButton");
        Assert.Equal(0, PlayerPrefs.GetInt("TutorialActive"));
        Assert.True(Player.Until(() => !Active(Ui + "YesNoModal(Clone)")));

        // The o key opens the options panel.
        Player.Execute("key o");
        Click("SharedCanvas/OptionsPanel/ResetTutorialButton");
        Assert.True(Player.Until(() => Active(Ui + "TutorialPopup(Clone)")));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialActive"));
    }

    [Fact]
    public void InfoBubble_FadesInAndOut()
    {
        EnterWorld();
        UIManager.Instance.ShowInfoBubble("Hello there");
        Assert.Equal("Hello there", Text("SharedCanvas/InfoBubble/Text"));
        Player.Wait(0.25f);
        float rising = Alpha("SharedCanvas/InfoBubble");
        // A quarter second into the fade-in, the alpha lies strictly between hidden and fully
        // shown.
        Assert.InRange(rising, 0.2f, 0.8f);
        Assert.True(Player.Until(() => Alpha("SharedCanvas/InfoBubble") == 1f));
        Assert.True(Player.Until(() => Alpha("SharedCanvas/InfoBubble") == 0f, 4f));
        // A bubble that has faded out must not catch clicks meant for what lies beneath it.
        Assert.False(GameObject.Find("SharedCanvas/InfoBubble").GetComponent<CanvasGroup>().blocksRaycasts);
    }
}
