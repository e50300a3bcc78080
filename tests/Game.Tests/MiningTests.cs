/*
 * Tests a copper mine location. Entering it shows its status panel and hides the minimap. Mining
 * is refused until Mining is learned, and each ore mined then costs stamina and gives experience
 * and baggage. An emptied mine can be regenerated after a shortened wait. The helpers walk the
 * hero there, tap the mine and learn through the yes/no modal, and the status panel's alpha tells
 * whether the hero stands in the mine.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MiningTests : GameTest
{
    const string Status = "SharedCanvas/MineStatus/";
    const string Bubble = "SharedCanvas/InfoBubble/Text";


    /// <summary>Walks in hops (the view bounds each walk) onto the copper mine at (22, 5).</summary>
    static GameObject EnterCopperMine()
    {
        var hero = EnterWorld();
        foreach (var (x, y) in new[] { (9, 9), (16, 6), (22, 5) })
        {
            // Each hop must end on its exact tile within 15 s before the next tap is sent.
            Player.Tap(x, y, true);
            Assert.True(Player.Until(() => hero.transform.position == new Vector3(x, y), 15));
        }
        // The status panel reaching alpha 1 is the sign that the hero stands in the mine.
        Assert.True(Player.Until(() => Alpha(Status) == 1f));
        return hero;
    }

    static void MineHere(GameObject hero)
    {
        // Taps half a unit above the hero's own position, then waits 0.1 s so the result can start
        // arriving.
        Player.Tap(hero.transform.position.x, hero.transform.position.y + 0.5f, true);
        Player.Wait(0.1f);
    }

    static void Learn()
    {
        Click(Status + "LearnButton");
        Assert.True(Player.Until(() => Active("SharedCanvas/UI/YesNoModal(Clone)")));
        Click("SharedCanvas/UI/YesNoModal(Clone)/YesButton");
        // Learning is done once the occupation progress panel is shown.
        Assert.True(Player.Until(() => Alpha(Status + "OccupationProgress") == 1f));
    }

    [Fact]
    public void EnterAMine_ShowsItsStatusAndHidesTheMinimap()
    {
        var hero = EnterCopperMine();
        Assert.Equal("Copper Mine", Text(Status + "Title"));
        Assert.Equal("x1", Text(Status + "ToolQuantity"));
        Assert.Equal("Mined 0 / 5", Text(Status + "Progress/Text"));
        Assert.Equal("Learn: Mining", Text(Status + "LearnButton/Text"));
        Assert.Equal(1f, Alpha(Status + "LearnButton"));
        Assert.Equal(0f, Alpha("SharedCanvas/Minimap"));
        Assert.Single(GameObject.Find("MineCtrl").GetComponentsInChildren<Ore>());

        // Stepping off to (22, 6) leaves the mine: the status hides and the minimap returns, and
        // the ore is gone only after the short wait.
        Player.Tap(22, 6, true);
        Assert.True(Player.Until(() => Alpha(Status) == 0f));
        Assert.Equal(1f, Alpha("SharedCanvas/Minimap"));
        Player.Wait(0.1f);
        Assert.Empty(GameObject.Find("MineCtrl").GetComponentsInChildren<Ore>());
    }

    [Fact]
    public void MineAnOre_IsRefusedWithoutTheOccupationThenGivesOreAndExperience()
    {
        var hero = EnterCopperMine();
        MineHere(hero);
        // Without Mining the server's refusal shows in the info bubble, and the count stays at 0.
        Assert.True(Player.Until(() => Text(Bubble).StartsWith("Couldn't mine.")));
        Assert.Equal("Couldn't mine.\nError: You need to learn Mining first.", Text(Bubble));
        Assert.Equal("Mined 0 / 5", Text(Status + "Progress/Text"));

        Learn();
        Assert.Equal(0f, Alpha(Status + "LearnButton"));
        Assert.Equal(0, HeroOnServer().wisdom_points);
        // Values taken just before mining so the changes can be checked: stamina drops by 2 and
        // the server's baggage_taken grows by 1 for one ore.
        int stamina = HeroStats.Instance.GetData().stamina, taken = HeroOnServer().baggage_taken;
        MineHere(hero);
        Assert.True(Player.Until(() => Text(Status + "Progress/Text") == "Mined 1 / 5"));
        Assert.Equal(stamina - 2, HeroStats.Instance.GetData().stamina);
        Assert.Equal("20 / 100", Text("SharedCanvas/HUD/ExpText"));
        Assert.Equal(taken + 1, HeroOnServer().baggage_taken);
        Assert.StartsWith("Mining (level 1), exp: 11", Text(Status + "OccupationProgress/Text"));
        Assert.Equal("Idle", hero.GetComponentInChildren<Animator>().state);
    }

    [Fact]
    public void MineUntilEmpty_CountsDownThenRegenerates_AndLevelsUp()
    {
        // Regrowth is cut to 5 s so the regenerate button appears within the 10 s wait below;
        // finally puts back 60 s for other tests.
        GameServer.Regrowth = TimeSpan.FromSeconds(5);
        try
        {
            var hero = EnterCopperMine();
            Learn();
            for (int mined = 1; mined <= 5; mined++)
            {
                MineHere(hero);
                // On the fifth pass the panel shows AllCollected instead of a count, so that pass
                // waits for its alpha.
                int expected = mined;
                Assert.True(Player.Until(() => mined == 5 ? Alpha(Status + "AllCollected") == 1f : Text(Status + "Progress/Text") == $"Mined {expected} / 5"));
            }
            Assert.StartsWith("New available in: ", Text(Status + "AllCollected/Text"));
            Assert.Equal(0f, Alpha(Status + "AllCollected/RegenerateButton"));

            // The fifth ore took Mining to level 2 and the hero past 100 experience: a popup for each, with the level reached.
            const string popup = "SharedCanvas/UI/LevelUpPopup(Clone)/";
            Assert.True(Player.Until(() => Active(popup + "level")));
            Assert.Equal(("Gained new Mining level: ", "2"), (Text(popup + "description"), Text(popup + "level")));
            Click(popup + "CloseButton");
            Assert.True(Player.Until(() => Active(popup + "level") && Text(popup + "description") == "Gained new Hero level: "));
            Assert.Equal("2", Text(popup + "level"));
            Assert.True(Player.Until(() => HeroStats.Instance.GetLevel() == 2));
            Assert.Equal("Level 2", Text("SharedCanvas/HUD/LevelText"));
            Assert.Equal((2, 6), (HeroOnServer().level, HeroOnServer().skill_points));
            Assert.True(GameObject.Find("AdHocSoundPlayer").GetComponents<AudioSource>()[0].isPlaying);
            // The emptied ore is gone (a click on the mine's tile does not bring it back).
            Assert.Empty(GameObject.Find("MineCtrl").GetComponentsInChildren<Ore>().Where(o => o));

            Assert.True(Player.Until(() => Alpha(Status + "AllCollected/RegenerateButton") == 1f, 10));
            Assert.Equal("Click here to re-generate resources...", Text(Status + "AllCollected/Text"));
            Assert.Equal((1f, 0f), (Alpha(Status + "OccupationProgress"), Alpha(Status + "LearnButton")));
            // Regenerating resets the count to 0 / 5 and brings back exactly one ore.
            Click(Status + "AllCollected/RegenerateButton");
            Assert.True(Player.Until(() => Text(Status + "Progress/Text") == "Mined 0 / 5"));
            Assert.Equal(1f, Alpha(Status + "Progress"));
            Assert.Single(GameObject.Find("MineCtrl").GetComponentsInChildren<Ore>().Where(o => o));
        }
        finally { GameServer.Regrowth = TimeSpan.FromSeconds(60); }
    }
}
