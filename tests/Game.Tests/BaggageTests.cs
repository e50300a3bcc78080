/*
 * Plays the baggage panel through its UI as a player would, and checks opening and filtering it,
 * eating and drinking, an item use the server refuses, dropping and selling part of a stack,
 * equipping and taking off, and the quick-use belt. Each test enters the world through GameTest.
 * Before opening the panel, WaitForOwnBaggage checks that both the slot ids and the client
 * inventory match the server's baggage. Counts are read from the slot labels, from HeroInventory
 * and from the server. Some tests change server state directly through AsHero, as another client
 * of the hero would, and then check how the game reacts.
 */
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class BaggageTests : GameTest
{
    const string Baggage = "SharedCanvas/InventoryPanel/";
    const string Items = Baggage + "Body/ScrollView/Viewport/ItemsWrapper";

    /// <summary>
    /// The Where(s =&gt; s) filter goes through the object's bool conversion, which in Unity is
    /// false for destroyed objects. A slot torn down by a filter or a reload is therefore not
    /// counted.
    /// </summary>
    static ItemSlot[] Slots() => GameObject.Find(Items).GetComponentsInChildren<ItemSlot>().Where(s => s).ToArray();
    /// <summary>
    /// First throws when no slot shows the item. Callers that expect the slot to disappear test
    /// Slots() instead.
    /// </summary>
    static ItemSlot Slot(string item) => Slots().First(s => s.item.name == item);
    /// <summary>
    /// The quantities of every baggage entry with that name are added up, so split stacks count
    /// together; the result is 0 when the item is gone.
    /// </summary>
    static int Held(string item) => HeroInventory.Instance.getHeroItems().Values.Where(i => i.name == item).Sum(i => i.quantity);

    /// <summary>Waits until the baggage shows this hero's items (a later test's baggage is reloaded).</summary>
    static void WaitForOwnBaggage()
    {
        // The ids are sorted on both sides because neither the slots nor the server list are
        // guaranteed to come in the same order.
        var held = BaggageOnServer().Select(i => i.hero_item_id).OrderBy(i => i).ToList();
        Assert.True(Player.Until(() => Slots().Select(s => s.baggageItemId).OrderBy(i => i).SequenceEqual(held)
            && HeroInventory.Instance.getHeroItems().Keys.OrderBy(i => i).SequenceEqual(held)));
    }

    static void OpenBaggage()
    {
        WaitForOwnBaggage();
        Player.Execute("key i");
        Player.Wait(0.2f);
        // An alpha of 1 on the panel's CanvasGroup is how the tests tell that the panel is open; a
        // closed panel has alpha 0.
        Assert.Equal(1f, GameObject.Find("SharedCanvas/InventoryPanel").GetComponent<CanvasGroup>().alpha);
    }

    static void ClickSlot(ItemSlot slot, PointerEventData.InputButton button, float wait = 0.1f)
    {
        // ClickOn renames the slot for the moment of the click, so that its path is unique among
        // the many slots of the same name.
        ClickOn(slot, button);
        Player.Wait(wait);
    }

    [Fact]
    public void OpenTheBaggage_ShowsEachItemAndFilters()
    {
        EnterWorld();
        Assert.Equal(0f, GameObject.Find("SharedCanvas/InventoryPanel").GetComponent<CanvasGroup>().alpha);
        OpenBaggage();
        // The guest hero starts with 11 baggage entries; the filter checks below and the final All
        // check compare against this count.
        Assert.Equal(11, Slots().Length);
        Assert.Equal("5", Slot("Bread").slotQuantity.text);
        Assert.Equal("4", Slot("Copper Ore").slotQuantity.text);

        Click(Baggage + "Filters/Consumable");
        Assert.Equal(new[] { "Bread", "Health Potion", "Water" }, Slots().Select(s => s.item.name).OrderBy(n => n));
        Click(Baggage + "Filters/Armour");
        Assert.Equal(new[] { "Iron Helmet", "Leather Breastplate" }, Slots().Select(s => s.item.name).OrderBy(n => n));
        Click(Baggage + "Filters/Precious");
        Assert.Equal("Gold Nugget", Assert.Single(Slots()).item.name);
        Click(Baggage + "Filters/All");
        Assert.Equal(11, Slots().Length);

        // The menu bar button closes the panel when it is already open.
        Click("SharedCanvas/MenuBar/InventoryButton");
        Assert.Equal(0f, GameObject.Find("SharedCanvas/InventoryPanel").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void EatAndDrink_RecoverStatsAndUseUpTheItem()
    {
        var hero = EnterWorld();
        Player.Tap(5, 9, true);
        Assert.True(Player.Until(() => hero.transform.position == new Vector3(5, 9)));
        // The walk to (5, 9) brings the server's stamina down to 96, so food can raise it.
        Assert.True(Player.Until(() => HeroOnServer().stamina == 96));
        OpenBaggage();

        // A wait of 0 lets the "Eating" text be read before the server answers and replaces it.
        ClickSlot(Slot("Bread"), PointerEventData.InputButton.Left, 0);
        Assert.Equal("Eating Bread...", Text("SharedCanvas/InfoBubble/Text"));
        Assert.True(Player.Until(() => Text("SharedCanvas/InfoBubble/Text").StartsWith("Recovered")));
        Assert.Equal("Recovered 10 health and 5 stamina", Text("SharedCanvas/InfoBubble/Text"));
        Assert.Equal(4, Held("Bread"));
        // Bread gives 5 stamina, so 96 + 5 would be 101; the assertion of 100 shows that the
        // stamina is capped at 100.
        Assert.Equal(100, HeroStats.Instance.GetData().stamina);
        Assert.True(Player.Until(() => Slot("Bread").slotQuantity.text == "4"));

        // A right click opens the item popup instead of using the item. Away from a shop it offers
        // Use but not Sell.
        ClickSlot(Slot("Water"), PointerEventData.InputButton.Right);
        Assert.True(Active(Baggage + "EqPopup(Clone)/UseButton"));
        Assert.False(Active(Baggage + "EqPopup(Clone)/SellButton"));
        Assert.True(Player.Click(Baggage + "EqPopup(Clone)/UseButton", PointerEventData.InputButton.Left));
        Assert.Equal("Drinking Water...", Text("SharedCanvas/InfoBubble/Text"));
        // Water starts at 3, so Held reaches 2 once the drink is spent; its 15 stamina is again
        // capped at 100.
        Assert.True(Player.Until(() => Held("Water") == 2));
        Assert.True(Player.Until(() => Text("SharedCanvas/InfoBubble/Text") == "Recovered 15 stamina"));
        Assert.Equal(100, HeroStats.Instance.GetData().stamina);
        Assert.Equal(100, HeroOnServer().stamina);
    }

    [Fact]
    public void UsingAnItemTheServerRefuses_ShowsItsError()
    {
        EnterWorld();
        OpenBaggage();
        // The bread is dropped elsewhere (another client of the same hero); the baggage still shows it.
        var bread = HeroInventory.Instance.getHeroItems().Values.First(i => i.name == "Bread");
        // Dropping the whole stack on the server leaves the client showing bread that the hero no
        // longer has.
        AsHero(HttpMethod.Post, $"/baggage/drop?baggage_item_id={bread.hero_item_id}&quantity={bread.quantity}");
        ClickSlot(Slot("Bread"), PointerEventData.InputButton.Left);
        Assert.True(Player.Until(() => Text("SharedCanvas/InfoBubble/Text").Contains("Error")));
        // The exact error text, including "eat.Bread" with no space, is pinned here, so any change
        // to the message format breaks this line.
        Assert.Equal("Couldn't eat.Bread...\nError: You don't have this item.", Text("SharedCanvas/InfoBubble/Text"));
    }

    [Fact]
    public void DropAndSell_PartOfAStackThroughTheQuantityModal()
    {
        var hero = EnterWorld();
        OpenBaggage();
        ClickSlot(Slot("Copper Ore"), PointerEventData.InputButton.Right);
        Click(Baggage + "EqPopup(Clone)/DropButton");
        // The modal's buttons are labelled from the stack of 4: Half shows 4 / 2 = 2 and All shows
        // 4.
        Assert.Equal("2", Text("SharedCanvas/UI/QuantityModal(Clone)/HalfButton/Text"));
        Assert.Equal("4", Text("SharedCanvas/UI/QuantityModal(Clone)/AllButton/Text"));
        Click("SharedCanvas/UI/QuantityModal(Clone)/HalfButton");
        Assert.True(Player.Until(() => Held("Copper Ore") == 2));
        Assert.True(Player.Until(() => !Active("SharedCanvas/UI/QuantityModal(Clone)")));
        Assert.Equal(2, Slot("Copper Ore").GetQuantity());

        // Selling needs a shop: the hero steps into the General Store.
        Player.Tap(12, 5, true);
        Assert.True(Player.Until(() => hero.transform.position == new Vector3(12, 5), 15));
        // The server hears of the walk over the socket; it sells only once it has the hero in the shop.
        Assert.True(Player.Until(() => (HeroOnServer().x, HeroOnServer().y) == (12, 5)));
        Player.Wait(0.5f);
        int gold = HeroStats.Instance.GetData().gold;
        ClickSlot(Slot("Copper Ore"), PointerEventData.InputButton.Right);
        Assert.True(Active(Baggage + "EqPopup(Clone)/SellButton"));
        Click(Baggage + "EqPopup(Clone)/SellButton");
        // Single sells one ore, taking the stack from 2 to 1.
        Click("SharedCanvas/UI/QuantityModal(Clone)/SingleButton");
        Assert.True(Player.Until(() => Held("Copper Ore") == 1));
        Assert.True(HeroStats.Instance.GetData().gold > gold);
        // The client's gold must match the server's, so the client takes its gold from the
        // server's answer.
        Assert.Equal(HeroStats.Instance.GetData().gold, HeroOnServer().gold);
    }

    [Fact]
    public void EquipAndTakeOff_WeaponsAndArmour()
    {
        EnterWorld();
        OpenBaggage();
        const string doll = Baggage + "Equipment/";
        // A left click on a weapon equips it into the right hand without a popup.
        ClickSlot(Slot("Short Sword"), PointerEventData.InputButton.Left);
        Assert.True(Player.Until(() => GameObject.Find(doll + "RightHand").GetComponent<EquipmentItem>().baggageItemId != null));
        Assert.True(Player.Until(() => Slots().All(s => s.item.name != "Short Sword")));

        var helmet = Slot("Iron Helmet");
        // The slot is renamed so that the drag can name it by a unique path.
        helmet.name = "Helmet";
        Assert.True(Player.Drag(Items + "/Helmet", doll + "Helm"));
        Assert.True(Player.Until(() => GameObject.Find(doll + "Helm").GetComponent<EquipmentItem>().baggageItemId != null));

        ClickSlot(Slot("Leather Breastplate"), PointerEventData.InputButton.Right);
        Click(Baggage + "EqPopup(Clone)/EquipButton");
        Assert.True(Player.Until(() => GameObject.Find(doll + "Chest").GetComponent<EquipmentItem>().baggageItemId != null));
        // Three items are now worn: the sword, the helmet and the breastplate.
        Assert.Equal(3, HeroOnServerEquipment());

        // Dragging from a doll slot back onto the items list takes that item off, which brings the
        // count down to 2.
        Assert.True(Player.Drag(doll + "Helm", Items));
        Assert.True(Player.Until(() => GameObject.Find(doll + "Helm").GetComponent<EquipmentItem>().baggageItemId == null));
        Assert.True(Player.Until(() => Slots().Any(s => s.item.name == "Iron Helmet")));
        Assert.Equal(2, HeroOnServerEquipment());

        Click(doll + "UnequipAllButton");
        // Back to 11 slots means every worn item has returned to the baggage.
        Assert.True(Player.Until(() => Slots().Length == 11));
        Assert.All(GameObject.Find(doll.TrimEnd('/')).GetComponentsInChildren<EquipmentItem>(), slot => Assert.Null(slot.baggageItemId));
        Assert.Equal(0, HeroOnServerEquipment());

        // Another client of the hero takes the sword off and drops it: the take-off is refused, and the slot can be dragged again.
        ClickSlot(Slot("Short Sword"), PointerEventData.InputButton.Left);
        Assert.True(Player.Until(() => GameObject.Find(doll + "RightHand").GetComponent<EquipmentItem>().baggageItemId != null));
        int sword = GameObject.Find(doll + "RightHand").GetComponent<EquipmentItem>().baggageItemId.Value;
        // The server takes the sword off and drops it, so the client's doll still shows a sword
        // that no longer exists.
        AsHero(HttpMethod.Post, $"/baggage/equipHero?baggage_item_id={sword}&state=0");
        AsHero(HttpMethod.Post, $"/baggage/drop?baggage_item_id={sword}&quantity=1");
        Assert.True(Player.Drag(doll + "RightHand", Items));
        Player.Wait(0.3f);
        // After the refused take-off the doll still holds the same id.
        Assert.Equal(sword, GameObject.Find(doll + "RightHand").GetComponent<EquipmentItem>().baggageItemId);
        // This second drag must succeed, which shows that the failed take-off did not leave the
        // slot locked.
        Assert.True(Player.Drag(doll + "RightHand", Items));
    }

    [Fact]
    public void QuickUseBelt_ShowsTheConsumablesAndUsesOne()
    {
        EnterWorld();
        WaitForOwnBaggage();
        // The belt is searched afresh on every call, because its slots are rebuilt when the
        // baggage changes.
        QuickUseSlot[] Belt() => GameObject.Find("SharedCanvas/QuickUseBelt").GetComponentsInChildren<QuickUseSlot>().Where(s => s).ToArray();
        // The wait also requires the potion's label to read 1, so the click below does not act on
        // a belt that is still being built.
        Assert.True(Player.Until(() => Belt().Select(s => s.item.name).OrderBy(n => n).SequenceEqual(new[] { "Bread", "Health Potion", "Water" })
            && Belt().First(s => s.item.name == "Health Potion").slotQuantity.text == "1"));
        var belt = Belt();
        var potion = belt.First(s => s.item.name == "Health Potion");
        Assert.Equal("1", potion.slotQuantity.text);
        ClickOn(potion);
        Assert.True(Player.Until(() => Held("Health Potion") == 0));
        // The single potion restores 30 health and, being the last one, is used up.
        Assert.Equal("Recovered 30 health", Text("SharedCanvas/InfoBubble/Text"));
        Assert.True(Player.Until(() => GameObject.Find("SharedCanvas/QuickUseBelt").GetComponentsInChildren<QuickUseSlot>().Where(s => s).All(s => s.item.name != "Health Potion")));
    }
}
