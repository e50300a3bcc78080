/*
 * Drives the running game through visits to the shop and bank tiles and checks each panel's text,
 * the client's gold and the server's gold after every purchase, deposit and withdrawal. StepOnto
 * brings the hero to a location on row 5, Goods finds a shop slot by item name, and Held counts
 * how many of an item the hero carries. Both tests rely on a hero that enters with 100 gold in the
 * pocket and 0 in the bank. The bank test also points Globals.apiBasePath at NoServer and then
 * restores it, so later requests reach the server again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopAndBankTests : GameTest
{
    /// <summary>
    /// Path prefixes passed to GameObject.Find and the Text helper; the trailing slash lets child
    /// names be appended directly.
    /// </summary>
    const string Shop = "SharedCanvas/ShopPanel/";
    const string Bank = "SharedCanvas/BankPanel/";
    const string Bubble = "SharedCanvas/InfoBubble/Text";

    /// <summary>Walks past the wall (the view bounds each walk) and onto the location at (x, 5).</summary>
    static void StepOnto(GameObject hero, int x)
    {
        // Two taps in order: first (9, 9), then the target tile. Each tap waits up to 15 for the
        // exact position, so a hero that stops short fails the assertion instead of tapping on.
        foreach (var (tx, ty) in new[] { (9, 9), (x, 5) })
        {
            Player.Tap(tx, ty, true);
            Assert.True(Player.Until(() => hero.transform.position == new Vector3(tx, ty), 15));
        }
        // Gives the location's panel time to open after the hero arrives, before callers read it.
        Player.Wait(0.2f);
    }

    /// <summary>
    /// Unity's bool conversion on s skips destroyed slots; First throws if no slot holds the item,
    /// which fails the test.
    /// </summary>
    static ShopItemSlot Goods(string item) =>
        GameObject.Find(Shop + "OpsWrapper/ItemsWrapper").GetComponentsInChildren<ShopItemSlot>().First(s => s && s.shopItem.item.name == item);

    /// <summary>
    /// Adds up every inventory entry with that name, so a stack split over several entries counts
    /// once in total; an item the hero lacks gives 0.
    /// </summary>
    static int Held(string item) => HeroInventory.Instance.getHeroItems().Values.Where(i => i.name == item).Sum(i => i.quantity);

    [Fact]
    public void Shop_ListsItsGoodsAndSellsThem()
    {
        StepOnto(EnterWorld(), 12);
        Assert.Equal("General Store", Text(Shop + "Top Bar/Title"));
        Assert.Equal("100", Text(Shop + "Gold"));
        var goods = GameObject.Find(Shop + "OpsWrapper/ItemsWrapper").GetComponentsInChildren<ShopItemSlot>();
        Assert.Equal(8, goods.Length);
        // The slot's text is the price: buying one Bread below takes the gold from 100 to 95.
        Assert.Equal("5", Goods("Bread").text.text);

        ClickOn(Goods("Bread"));
        Assert.True(Player.Until(() => Text(Bubble) == "Purchased Bread..."));
        Assert.True(Player.Until(() => Held("Bread") == 6));
        Assert.Equal("95", Text(Shop + "Gold"));
        // HeroOnServer reads the hero back from the server, so this checks that the purchase was
        // stored and not only shown.
        Assert.Equal(95, HeroOnServer().gold);

        ClickOn(Goods("Short Sword"));
        // 95 minus 45 means a Short Sword costs 50, so the second one below cannot be paid from
        // the 45 that are left.
        Assert.True(Player.Until(() => Text(Shop + "Gold") == "45"));
        ClickOn(Goods("Short Sword"));
        Assert.True(Player.Until(() => Text(Bubble).StartsWith("Couldn't")));
        Assert.Equal("Couldn't purchase Short Sword...\nError: Not enough gold.", Text(Bubble));
        // A refused purchase leaves the server's gold where it was.
        Assert.Equal(45, HeroOnServer().gold);

        Click(Shop + "Top Bar/CloseButton");
        Assert.False(Active("SharedCanvas/ShopPanel"));
    }

    [Fact]
    public void Bank_DepositsAndWithdrawsGold()
    {
        StepOnto(EnterWorld(), 14);
        Assert.Equal("Bank of Maeteria", Text(Bank + "Top Bar/Title"));
        // The loading wrapper hides once the bank's figures have arrived; the amounts are read
        // only after that.
        Assert.True(Player.Until(() => !Active(Bank + "LoadingWrapper")));
        Assert.Equal(("100", "0"), (Text(Bank + "OpsWrapper/Pocket Amount"), Text(Bank + "OpsWrapper/Bank Amount")));
        // The deposit buttons show 10, 50 and 100 percent of the 100 in the pocket.
        Assert.Equal(("10", "50", "100"), (Text(Bank + "OpsWrapper/Deposit10 Button/Text"), Text(Bank + "OpsWrapper/Deposit50 Button/Text"), Text(Bank + "OpsWrapper/Deposit100 Button/Text")));

        Click(Bank + "OpsWrapper/Deposit50 Button");
        Assert.True(Player.Until(() => Text(Bank + "OpsWrapper/Bank Amount") == "50"));
        Assert.Equal("50", Text(Bank + "OpsWrapper/Pocket Amount"));
        // Withdraw buttons are percentages of the bank balance: 10 percent of 50 is 5, and
        // clicking it below moves the bank from 50 to 45 and the pocket from 50 to 55.
        Assert.Equal("5", Text(Bank + "OpsWrapper/Withdraw10 Button/Text"));
        Assert.Equal(50, HeroStats.Instance.GetData().gold);
        Click(Bank + "OpsWrapper/Withdraw10 Button");
        Assert.True(Player.Until(() => Text(Bank + "OpsWrapper/Bank Amount") == "45"));
        Assert.Equal(55, HeroStats.Instance.GetData().gold);
        var onServer = HeroOnServer();
        Assert.Equal((55, 45), (onServer.gold, onServer.bank));

        // The pocket shrinks elsewhere (another purchase); the panel still offers the old amount.
        BuyOnServer("Short Sword");
        // BuyOnServer has cut the server's pocket from 55 to 5, but this button still offers the
        // 55 the panel last saw.
        Click(Bank + "OpsWrapper/Deposit100 Button");
        Assert.True(Player.Until(() => Text(Bubble).StartsWith("This didn't work.")));
        Assert.Equal("This didn't work.\nError: Not enough gold in your pocket.", Text(Bubble));
        // The refused deposit changes neither amount on the server.
        Assert.Equal((5, 45), (HeroOnServer().gold, HeroOnServer().bank));

        // Without an answer the panel is not left loading.
        Globals.apiBasePath = NoServer;
        Click(Bank + "OpsWrapper/Deposit10 Button");
        Assert.True(Player.Until(() => !Active(Bank + "LoadingWrapper")));
        // Restores the real server so the walk and shop panel below can reach it.
        Globals.apiBasePath = GameServer.DefaultUrl;

        // The shop, opened after the gold changed, shows the gold the game now knows.
        StepOnto(GameObject.Find("Hero"), 12);
        // 55 is the client's own gold; the server holds 5 after BuyOnServer, so the shop reads its
        // figure from the client.
        Assert.Equal("55", Text(Shop + "Gold"));
    }
}
