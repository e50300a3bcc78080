/*
 * Tests monsters and other NPCs as this client shows them. A fight is won against a wolf beside
 * the hero and lost against a bandit, after which a potion gets the hero up. A kill by another
 * player, and the respawn, appear here too. Villagers and animals move and act by themselves. Npcs
 * and Monster look NPCs up under NPCCtrl, and Monster gives null while none has that name.
 */
using System;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class MonstersTests : GameTest
{
    /// <summary>
    /// Where(n =&gt; n) leaves out NPCs already destroyed, so a killed monster stops being found.
    /// </summary>
    static NPCdynamic[] Npcs() => GameObject.Find("NPCCtrl").GetComponentsInChildren<NPCdynamic>().Where(n => n).ToArray();
    static NPCdynamic Monster(string name) => Npcs().FirstOrDefault(n => n.name == name);

    static void WalkTo(GameObject hero, int x, int y)
    {
        Player.Tap(x, y, true);
        Assert.True(Player.Until(() => hero.transform.position == new Vector3(x, y), 15));
        Player.Wait(0.2f);
    }

    [Fact]
    public void Fight_AMonsterBesideTheHero_WinsOrFalls()
    {
        var hero = EnterWorld();
        Assert.True(Player.Until(() => Monster("Wolf") != null));
        var animator = hero.GetComponentInChildren<Animator>();

        // Not beside the hero: the click walks.
        WalkTo(hero, 5, 8);
        // From (5, 8) the wolf at (3, 8) is not beside the hero, so the tap only walks, stopping
        // at (4, 8) or (3, 8). After a 1 s wait the hero is brought back to (4, 8) if needed.
        Player.Tap(3, 8.3f, true);
        Assert.True(Player.Until(() => hero.transform.position == new Vector3(4, 8) || hero.transform.position == new Vector3(3, 8)));
        Player.Wait(1f);
        if (hero.transform.position != new Vector3(4, 8)) WalkTo(hero, 4, 8);

        int gold = HeroStats.Instance.GetData().gold;
        Player.Tap(3, 8.3f, true);
        // Beside the wolf the tap starts the attack at once. The win is then checked by the wolf's
        // removal, more gold, 30 / 100 experience, and health and gold that match the server.
        Assert.Equal("Attacking", animator.state);
        Assert.True(Player.Until(() => Monster("Wolf") == null));
        Assert.True(HeroStats.Instance.GetData().gold > gold);
        Assert.Equal("30 / 100", Text("SharedCanvas/HUD/ExpText"));
        Assert.Equal("Idle", animator.state);
        var onServer = HeroOnServer();
        Assert.Equal((onServer.health, onServer.gold), (HeroStats.Instance.GetData().health, HeroStats.Instance.GetData().gold));
        Assert.True(onServer.health < 100);

        WalkTo(hero, 4, 5);
        WalkTo(hero, 3, 2);
        // The bandit wins: health falls to 0, and a later tap to walk is refused with "Too wounded
        // to move.".
        Player.Tap(2, 2.3f, true);
        Assert.True(Player.Until(() => animator.state == "Dying"));
        Assert.NotNull(Monster("Bandit"));
        Assert.Equal(0, HeroStats.Instance.GetData().health);
        Assert.Equal("Bandit defeated you.", Text("SharedCanvas/InfoBubble/Text"));
        Player.Tap(5, 5, true);
        Player.Wait(0.5f);
        Assert.Equal("Too wounded to move.", Text("SharedCanvas/InfoBubble/Text"));

        // Health back (a potion): the hero gets up.
        var potion = HeroInventory.Instance.getHeroItems().Values.First(i => i.name == "Health Potion");
        // Using the potion restores health, and the hero goes back to Idle from Dying.
        HeroInventory.Instance.UseItem(WorldProps.Instance.getItemById(potion.item_id), potion.hero_item_id);
        Assert.True(Player.Until(() => animator.state == "Idle"));
    }

    [Fact]
    public void AnotherPlayersKill_AndTheRespawn_AreFollowed()
    {
        // Respawn is cut to 2 s so the new wolf shows within the 6 s wait; finally puts back 30 s.
        GameServer.Respawn = TimeSpan.FromSeconds(2);
        try
        {
            var hero = EnterWorld();
            Player.Tap(6, 5, true);
            Player.Wait(1f);
            Assert.True(Player.Until(() => Monster("Wolf") != null));
            string wolf = Monster("Wolf").GetId();
            using var other = new SecondPlayer();
            other.StepTo(4, 8);
            // The other player kills the wolf over HTTP with its own token, so this client only
            // follows it. The respawned wolf has a new id and stands at (3, 8).
            var request = new HttpRequestMessage(HttpMethod.Post, GameServer.DefaultUrl + "/npc/fight/" + wolf);
            request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + other.Token);
            http.Send(request);
            Assert.True(Player.Until(() => Monster("Wolf") == null));
            Assert.True(Player.Until(() => Monster("Wolf") != null, 6));
            Assert.NotEqual(wolf, Monster("Wolf").GetId());
            Assert.Equal(new Vector3(3, 8), Monster("Wolf").transform.position);
        }
        finally { GameServer.Respawn = TimeSpan.FromSeconds(30); }
    }

    [Fact]
    public void CasualPeopleAndAnimals_StrollAndAct()
    {
        EnterWorld();
        var villager = Npcs().First(n => n.name == "Villager");
        var dog = Npcs().First(n => n.name == "Dog");
        Assert.NotNull(dog.GetComponent<AnimalBehaviour>());
        var start = villager.transform.position;
        bool dogActed = false;
        // The dog acts on its first frame and then every 5 to 9 seconds (a walk ends in Idle), so its act is watched throughout.
        Assert.True(Player.Until(() =>
            (dogActed |= new[] { "Walking", "Sleeping", "Eating" }.Contains(dog.GetComponentInChildren<Animator>().state))
            && villager.transform.position != start, 10));
    }
}
