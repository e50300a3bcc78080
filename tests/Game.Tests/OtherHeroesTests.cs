/*
 * Checks how another player's hero appears in this client, with SecondPlayer as the other guest.
 * It covers heroes already in the world on entering, a hero arriving, following a path and
 * leaving, and the action menu on right-click. Shown looks a hero up by id through OtherHeroes and
 * gives null while it is not shown.
 */
using UnityEngine;
using Xunit;

public class OtherHeroesTests : GameTest
{
    static HeroDynamic Shown(int id) => OtherHeroes.Instance.GetHeroById(id);

    [Fact]
    public void HeroesAlreadyInTheWorld_AreShownOnEntering()
    {
        using var other = new SecondPlayer();
        // The position is sent before this client enters, so the hero must come from the data
        // received on entering.
        other.StepTo(9, 10);
        Player.Wait(0.1f);
        EnterWorld();
        Assert.True(Player.Until(() => Shown(other.Hero.id) != null));
        var hero = Shown(other.Hero.id);
        Assert.Equal(new Vector3(9, 10), hero.transform.position);
        Assert.Equal(other.Hero.name, hero.GetComponentInChildren<TMPro.TMP_Text>().text);
        Assert.NotNull(hero.GetComponentInChildren<Animator>());
    }

    [Fact]
    public void AnotherHero_ArrivesWalksAndLeaves()
    {
        EnterWorld();
        int id;
        using (var other = new SecondPlayer())
        {
            id = other.Hero.id;
            // Both stand: each sees the other from the moment the second enters.
            Assert.Contains(other.Enter().activeHeroes, h => h.id == HeroStats.Instance.GetID());
            Assert.True(Player.Until(() => Shown(other.Hero.id) != null));
            Assert.Equal(new Vector3(5, 5), Shown(other.Hero.id).transform.position);

            // A path sent over the other player's socket moves the shown hero to (7, 6), and after
            // 0.2 s it is still there.
            other.Send("registerNewPath", new WebSocketNewPathData { heroID = other.Hero.id, path = "1;201" });
            Assert.True(Player.Until(() => Shown(other.Hero.id).transform.position == new Vector3(7, 6)));
            Player.Wait(0.2f);
            Assert.Equal(new Vector3(7, 6), Shown(other.Hero.id).transform.position);
        }
        // Leaving the using block closes the other player's socket, after which its hero is
        // removed and no HeroDynamic with that id remains.
        Assert.True(Player.Until(() => Shown(id) == null));
        Assert.DoesNotContain(Object.FindObjectsOfType<HeroDynamic>(), h => h.GetId() == id);
    }

    [Fact]
    public void RightClickOnAnotherHero_OpensTheActionMenu()
    {
        // Race id 6 for this hero gives "Vampire, lvl 1" in the action menu title; Tap with false
        // opens that menu.
        using var other = new SecondPlayer(6);
        other.StepTo(7, 7);
        EnterWorld();
        Assert.True(Player.Until(() => Shown(other.Hero.id) != null));
        Player.Tap(7, 7.3f, false);
        Player.Wait(0.1f);
        Assert.Equal(1f, GameObject.Find("SharedCanvas/ActionMenu").GetComponent<CanvasGroup>().alpha);
        Assert.Equal(other.Hero.name + ", Vampire, lvl 1", Text("SharedCanvas/ActionMenu/HeroTitle"));
    }
}
