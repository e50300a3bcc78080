/*
 * Tests a smithy production location. Opening it lists its tool and recipes, learning the
 * occupation unlocks a higher recipe, and learning is refused without wisdom points. A recipe
 * dragged into the queue uses up its ingredients and is collected when ready. EnterSmithy walks
 * the hero there and waits for the panel to finish loading. Lines and Queue read the slots now in
 * the panel, and Held sums an item across inventory stacks.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProductionTests : GameTest
{
    const string Panel = "SharedCanvas/ProductionPanel/";

    /// <summary>
    /// Where(l =&gt; l) leaves out slots already destroyed when the panel rebuilds its lines.
    /// </summary>
    static ProdLineSlot[] Lines() => GameObject.Find(Panel + "ProdLines").GetComponentsInChildren<ProdLineSlot>().Where(l => l).ToArray();
    static ProdLineSlot Line(string produced) => Lines().First(l => l.prodLine.produced.name == produced);
    static ProdQueueSlot[] Queue() => GameObject.Find(Panel + "ProdQueue").GetComponentsInChildren<ProdQueueSlot>().Where(s => s).ToArray();
    static int Held(string item) => HeroInventory.Instance.getHeroItems().Values.Where(i => i.name == item).Sum(i => i.quantity);

    static GameObject EnterSmithy()
    {
        var hero = EnterWorld();
        foreach (var (x, y) in new[] { (9, 9), (16, 6), (20, 5) })
        {
            Player.Tap(x, y, true);
            Assert.True(Player.Until(() => hero.transform.position == new Vector3(x, y), 15));
        }
        Assert.True(Player.Until(() => Active(Panel.TrimEnd('/')) && !Active(Panel + "LoadingWrapper")));
        Player.Wait(0.2f);
        return hero;
    }

    static void Learn()
    {
        Click(Panel + "LearnButton");
        Assert.True(Player.Until(() => Active("SharedCanvas/UI/YesNoModal(Clone)")));
        Click("SharedCanvas/UI/YesNoModal(Clone)/YesButton");
        Assert.True(Player.Until(() => Text(Panel + "LevelText") == "Occupation Level: 1"));
        Player.Wait(0.2f);
    }

    static void DragToQueue(ProdLineSlot line)
    {
        // Player.Drag finds objects by path and the line slots share one clone name, so the chosen
        // slot gets a unique name for the drag and its old name back afterwards.
        line.name = "Dragged";
        Assert.True(Player.Drag(Panel + "ProdLines/Dragged", Panel + "ProdQueue"));
        line.name = "ProdLineSlot(Clone)";
    }

    [Fact]
    public void OpenAProductionLocation_ShowsItsToolAndRecipes()
    {
        EnterSmithy();
        Assert.Equal("Smithy", Text(Panel + "Title"));
        Assert.Equal("Tool: Hammer x1", Text(Panel + "Tool/Text"));
        Assert.Equal("Occupation Level: 0", Text(Panel + "LevelText"));
        Assert.Equal(1f, Alpha(Panel + "LearnButton"));
        Assert.Equal(new[] { "Copper Bar", "Iron Bar" }, Lines().Select(l => l.prodLine.produced.name).OrderBy(n => n));
        var copper = Line("Copper Bar").GetComponentInChildren<ProdLineIngredient>().GetComponentInChildren<TMPro.TMP_Text>();
        // "4 / 2" reads held against needed: four copper ore for a recipe needing two. Iron Bar,
        // at "0 / 2", is shown at half alpha.
        Assert.Equal("4 / 2", copper.text);
        Assert.Equal(new Color(0, 0, 255, 255), copper.color);
        Assert.Equal("0 / 2", Line("Iron Bar").GetComponentInChildren<ProdLineIngredient>().GetComponentInChildren<TMPro.TMP_Text>().text);
        Assert.Equal(0.5f, Line("Iron Bar").GetComponent<CanvasGroup>().alpha);
        Assert.Empty(Queue());
        // The queue has six child places but no ProdQueueSlot, so nothing is queued yet.
        Assert.Equal(6, GameObject.Find(Panel + "ProdQueue").transform.childCount);
    }

    [Fact]
    public void LearnTheOccupation_ShowsLevelOneAndTheLockedRecipe()
    {
        EnterSmithy();
        Learn();
        Assert.Equal(0f, Alpha(Panel + "LearnButton"));
        Assert.Equal(1f, Alpha(Panel + "OccupationProgress"));
        Assert.Equal("Blacksmithing (level 1), exp: 1 / 50", Text(Panel + "OccupationProgress/ExpText"));
        // Learning adds a third line, Short Sword, placed after a next-level separator and
        // requiring level 2.
        Assert.True(Player.Until(() => Lines().Length == 3));
        var panel = GameObject.Find(Panel + "ProdLines").transform;
        // Children without a ProdLineSlot are listed by name so the separator's place in the order
        // can be checked.
        var order = Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i)).Where(t => t).Select(t => t.GetComponent<ProdLineSlot>()?.prodLine.produced.name ?? t.name).ToList();
        Assert.Equal(new[] { "Copper Bar", "Iron Bar", "NextLevelSeparator(Clone)", "Short Sword" }, order.Skip(order.Count - 4));
        Assert.Equal("Req Lvl: 2", Line("Short Sword").GetComponentsInChildren<TMPro.TMP_Text>().First(t => t.name == "ReqLvl").text);
        Assert.Equal(0, HeroOnServer().wisdom_points);
    }

    [Fact]
    public void WithoutWisdomPoints_TheOccupationCannotBeLearned()
    {
        var hero = EnterSmithy();
        // Another occupation is learned over HTTP first, and wisdom points are then set to 0 here.
        // Stepping off to (20, 6) and back reopens the panel, which shows why it cannot learn.
        Assert.Contains("\"success\":true", AsHero(System.Net.Http.HttpMethod.Post, "/hero/learnOccupation?occupation_id="
            + Resources.Load<OccupationSO>("ScriptableObjects/Occupations/Mining").guid));
        HeroStats.Instance.updateNumericStat("wisdom_points", 0);
        Player.Tap(20, 6, true);
        Player.Wait(1.5f);
        Player.Tap(20, 5, true);
        Assert.True(Player.Until(() => Alpha(Panel + "CantLearn") == 1f));
        Assert.Equal("Learning needs 3 wisdom points.", Text(Panel + "CantLearn"));
        Assert.Equal(0f, Alpha(Panel + "LearnButton"));
    }

    [Fact]
    public void StartProduction_QueuesTheItemAndTakesTheIngredients_ThenCollect()
    {
        // Production time is cut to 2 s so the item is ready within the 6 s wait; finally puts
        // back 10 s.
        GameServer.ProductionTime = TimeSpan.FromSeconds(2);
        try
        {
            EnterSmithy();
            Learn();
            DragToQueue(Line("Copper Bar"));
            Assert.True(Player.Until(() => Queue().Length == 1));
            // Queuing a copper bar takes two of the four copper ore.
            Assert.Equal(2, Held("Copper Ore"));
            Assert.True(Player.Until(() => Queue()[0].GetComponentsInChildren<TMPro.TMP_Text>().First(t => t.name == "Status").text.EndsWith("s")));
            Assert.Equal("10 / 100", Text("SharedCanvas/HUD/ExpText"));
            Assert.True(Player.Until(() => Text(Panel + "OccupationProgress/ExpText").Contains("exp: 21 /")));

            // Iron Bar, whose ingredient showed 0 / 2, is not queued: after 0.5 s the queue still
            // holds one item.
            DragToQueue(Line("Iron Bar"));
            Player.Wait(0.5f);
            Assert.Single(Queue());

            Assert.True(Player.Until(() => Queue()[0].GetComponentsInChildren<TMPro.TMP_Text>().First(t => t.name == "Status").text == "Ready!", 6));
            int bars = Held("Copper Bar");
            // The panel counts the seconds itself; a click before the server's time is refused, so the player clicks again.
            Assert.True(Player.Until(() =>
            {
                // Clicks the queued item once every 30 frames until it leaves the queue, since a
                // click before the server's time is refused.
                if (Queue().Length > 0 && Time.frameCount % 30 == 0) ClickOn(Queue()[0]);
                return Queue().Length == 0;
            }));
            Assert.Equal(bars + 1, Held("Copper Bar"));
            // The local count of copper bars must match the server's baggage.
            Assert.Equal(Held("Copper Bar"), HeroOnServerItems("Copper Bar"));
        }
        finally { GameServer.ProductionTime = TimeSpan.FromSeconds(10); }
    }

    static int HeroOnServerItems(string name) => BaggageOnServer().Where(i => i.name == name).Sum(i => i.quantity);
}
