using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J21-J25: the bag, the inventory screens, using items, tooltips, save and load; and the item rules they rest on.
public class ItemTests
{
    /// <summary>
    /// Read through PersistentDataManager on every use, so it always refers to the chest of the
    /// game the last Play.Start created.
    /// </summary>
    static InventoryController Chest => PersistentDataManager.InventoryController;

    static void ToChest(string itemID, int count = 1)
    {
        // All copies are added first and the screen is refreshed once, so the slot listing shows
        // the final counts.
        for (int i = 0; i < count; i++) Chest.ForceAddItem(ItemPresetsGallery.GetItem(itemID));
        PersistentDataManager.InventoryGUIController.RefreshGUI();
    }

    static string Slots(Host host) => host.Do("slots");

    [Fact]
    public void J21_BagRules()
    {
        var host = Play.Start();
        host.Visit("meadow");
        var bag = Play.Cat.InventoryController;
        // Three milks are accepted and the fourth is refused, yet a coin is still accepted
        // afterwards.
        Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(0, 4).Select(_ => bag.AddItem(ItemPresetsGallery.GetItem("cowMilk"))));
        Assert.True(bag.AddItem(ItemPresetsGallery.GetItem("coin")));
        Assert.True(bag.DeleteItem(bag.GetItemsWithID("cowMilk")[0]));
        // A new milk instance that was never added cannot be deleted even though milks with that
        // ID remain, so deletion matches the instance, not the ID.
        Assert.False(bag.DeleteItem(ItemPresetsGallery.GetItem("cowMilk")));
        Assert.Equal(2, bag.GetItemsWithID("cowMilk").Count);
        host.Frame();
        Assert.Contains("marker \"Cow milk\"", host.Status());
        // One pickup marker per accepted addition (three milks and the coin); 50 frames later all
        // of them are gone.
        Assert.Equal(4, Object.FindObjectsOfType<ItemPickupMarkerText>().Length);
        host.Frames(50);
        Assert.Empty(Object.FindObjectsOfType<ItemPickupMarkerText>());
    }

    [Fact]
    public void J22_InventoryScreens()
    {
        var host = Play.Start();
        ToChest("coin", 1500);
        ToChest("cowCheese", 2);
        ((CheeseItem)Chest.GetItemsWithID("cowCheese")[0]).OnSectionTraversed();
        Assert.Contains("+Home Chest open", host.Do("inventory"));
        // Counts are abbreviated (1500 as 1.5K) and upgrades show level over maximum; the two
        // cheeses share one stack even though one is mouldy.
        Assert.Equal("1: Coin [1.5K]\n2: Boots [1/3]\n3: Bedroll [1/3]\n4: Sack [1/3]\n5: Amulet [1/2]\n6: Cow cheese [2]", Slots(host));
        // 1500 + 11000 = 12500 coins, shown as 12K.
        ToChest("coin", 11000);
        Assert.StartsWith("1: Coin [12K]", Slots(host));
        // The reply marks opening with + and closing with -, so the same command toggles the
        // screen.
        Assert.Contains("-Home Chest open", host.Do("inventory"));

        host.Visit("meadow");
        Assert.True(Play.Cat.IsMidDadventure);
        Play.Give("cowCheese");
        var mouldy = (CheeseItem)Play.Give("cowCheese");
        mouldy.OnSectionTraversed();
        Play.Give("cowMilk");
        Play.Give("cowCheese");
        Assert.Contains("+Bag open", host.Do("inventory"));
        // In the bag the mouldy cheese gets its own slot, unlike in the chest, and a single item
        // shows empty brackets.
        Assert.Equal("1: Cow cheese [2]\n2: Cow cheese [ ]\n3: Cow milk [ ]", Slots(host));
        Assert.Contains("Moldy", host.Do("hover 2"));
        // Clicking the milk slot removes it from the bag's listing.
        host.Do("click 3");
        Assert.Equal("1: Cow cheese [2]\n2: Cow cheese [ ]", Slots(host));
    }

    [Fact]
    public void J23_UsingItems()
    {
        var host = Play.Start();
        ToChest("cowCheese");
        host.Do("inventory");
        // Slot 5 is the cheese after Boots, Bedroll, Sack and Amulet; it sells for 10 coins.
        host.Do("click 5");
        Assert.Equal(10, Chest.GetItemsWithID("coin").Count);
        Assert.Empty(Chest.GetItemsWithID("cowCheese"));
        // With the coins now listed first, slot 2 is the boots; one upgrade costs 5 of the 10
        // coins.
        host.Do("click 2");
        Assert.Equal((2, 5), (Chest.GetItemsWithID("bootsUpgrade").Count, Chest.GetItemsWithID("coin").Count));
        Assert.Equal(0.6f, ((UpgradeItem)Chest.GetItemsWithID("bootsUpgrade")[0]).GetCurrentValue());
        // A second upgrade is refused with 5 coins left, and nothing changes.
        host.Do("click 2");
        Assert.Equal((2, 5), (Chest.GetItemsWithID("bootsUpgrade").Count, Chest.GetItemsWithID("coin").Count));
        host.Do("inventory");

        host.Visit("meadow");
        Play.Cat.TakeDamage(50, "enemy");
        // 1500 frames bring hunger down to about half, as in J7, so the cheese's 30 hunger is not
        // cut off by the maximum.
        host.Frames(1500);
        Play.Give("cowCheese");
        Play.Give("cowMilk");
        host.Do("inventory");
        float hunger = Play.Cat.CurrentHunger;
        // The cheese is eaten: health 50 + 20 = 70 and hunger rises by 30.
        host.Do("click 1");
        Assert.Equal(70f, Play.Cat.CurrentHealth);
        Assert.Equal(hunger + 30, Play.Cat.CurrentHunger, 0.5f);
        // The milk then adds 5 health, making 75, and the bag is empty.
        host.Do("click 1");
        Assert.Equal(75f, Play.Cat.CurrentHealth);
        Assert.Empty(Play.Cat.InventoryController.InventoryItems);

        host.Visit("camp");
        Assert.True(Play.Cat.IsAtCamp);
        Play.Give("cowCheese");
        // At camp, clicking a bag item moves it to the chest instead of eating it.
        host.Do("click 1");
        Assert.Empty(Play.Cat.InventoryController.InventoryItems);
        Assert.Single(Chest.GetItemsWithID("cowCheese"));
    }

    [Fact]
    public void J24_Tooltips()
    {
        var host = Play.Start();
        ToChest("cowCheese");
        host.Do("inventory");
        var root = Host.OpenSlots()[0].transform.parent;
        // Pushes the slots near a corner so the tooltip would run past it if it followed them.
        root.position = new Vector3(1910, 1100);
        var tooltip = host.Do("hover 5");
        Assert.Contains("Cow cheese", tooltip);
        Assert.Contains("Click to sell for <color=#00FF00>10</color> coins", tooltip);
        var panel = Host.Get<RectTransform>(Object.FindObjectsOfType<TooltipScript>()[0], "backgroundTransform");
        var at = Host.Get<RectTransform>(Object.FindObjectsOfType<TooltipScript>()[0], "parentTransform").localPosition;
        // Local positions are measured from the centre; the test expects x to be held at 960 minus
        // the panel's width and y at 540.
        Assert.Equal((960 - panel.rect.width, 540f), (at.x, at.y));
        Assert.Contains("Click to upgrade for <color=#00FF00>5</color> coins", host.Do("hover 1"));
        // A slot that does not exist may either report no tooltip or name the missing slot; both
        // replies are accepted.
        Assert.Equal("no tooltip", host.Do("hover 9").Replace("no slot 9 in an open inventory", "no tooltip"));
        // With no hover during the next frame, the tooltip panel is hidden.
        host.Frame();
        Assert.False(Host.Get<RectTransform>(Object.FindObjectsOfType<TooltipScript>()[0], "parentTransform").gameObject.activeSelf);

        host.Do("inventory");
        host.Visit("meadow");
        Play.Give("cowCheese");
        host.Do("inventory");
        // In the bag the tooltip lists the stats an item gives when eaten.
        Assert.Contains("Health: <color=#00FF00>20</color>\nHunger: <color=#00FF00>30</color>\nValue: <color=#00FF00>10</color>", host.Do("hover 1"));
    }

    [Fact]
    public void J25_SaveAndLoad()
    {
        // A moulded, unspoiled cheese at half value, saved with all its fields.
        var cheese = new PrimitiveItem("cowCheese", typeof(CheeseItem)) { ["valueMultiplier"] = 0.5f, ["isMoulded"] = true, ["isSpoiled"] = false, ["traversedSections"] = 1 };
        // An optimized record stands for several identical items through its count: three coins
        // here.
        var coins = new PrimitiveItem("coin", typeof(CoinItem)) { IsOptimizedSave = true, ["count"] = 3 };
        var host = Play.Start(save: JsonUtility.ToJson(new SaveData { tutorialDone = true, Items = new[] { cheese, coins } }));
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.activeSceneIndex);
        Assert.Equal(3, Chest.GetItemsWithID("coin").Count);
        // The base value of 10 times the saved multiplier of 0.5 gives 5.
        Assert.Equal(5f, ((CheeseItem)Chest.GetItemsWithID("cowCheese").Single()).CurrentValue);
        // The amulet upgrade is present although the save lists only cheese and coins.
        Assert.Single(Chest.GetItemsWithID("amuletUpgrade"));
        ToChest("amuletUpgrade");
        Assert.Equal("saved, bye", host.Do("quit"));

        var saved = File.ReadAllText(Play.SaveFile);
        var data = JsonUtility.FromJson<SaveData>(saved);
        Assert.True(data.tutorialDone);
        // On quitting, identical items are saved as counted records: 3 coins, 2 amulets after the
        // extra one, and 1 of each other upgrade.
        Assert.Equal(new object[] { 3, 1, 1, 1, 2 }, data.Items.Where(i => i.IsOptimizedSave).Select(i => i["count"]));
        Assert.Equal(0.5f, data.Items.Single(i => i.ItemID == "cowCheese")["valueMultiplier"]);

        var path = Play.DataPath;
        // Clears the engine and builds a new host on the same data folder, so everything below
        // comes from the saved file.
        Engine.Reset();
        System.Environment.SetEnvironmentVariable("CHEESE_CAT_DATA", path);
        new Host();
        Assert.Equal(2, Chest.GetItemsWithID("amuletUpgrade").Count);
        // 3 coins + 1 cheese + 1 boots + 1 bedroll + 1 sack + 2 amulets = 9 items.
        Assert.Equal(9, Chest.InventoryItems.Count);
    }

    [Fact]
    public void MissingOrBrokenSaveStartsTheTutorial()
    {
        // null writes no save file (the tutorial is not done); the other is unreadable JSON. Both
        // must start scene 1 with the four starting items.
        foreach (var save in new[] { null, "{ not json" })
        {
            Play.Start(tutorialDone: false, save: save);
            Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.activeSceneIndex);
            Assert.Equal(4, Chest.InventoryItems.Count);
        }
    }

    [Fact]
    public void CheeseMouldsThenSpoils()
    {
        Play.Start();
        var cheese = (CheeseItem)ItemPresetsGallery.GetItem("cowCheese");
        Chest.ForceAddItem(cheese);
        // With true the key is the bare ID; with false it adds the mould and spoil flags.
        Assert.Equal(("cowCheese", "cowCheese+False+False"), (cheese.GetItemStackingKey(true), cheese.GetItemStackingKey(false)));
        cheese.OnSectionTraversed();
        Assert.Equal(("cowCheese+True+False", 5f), (cheese.GetItemStackingKey(false), cheese.CurrentValue));
        // A mouldy item sorts with a different middle key, and its last key is the current value
        // of 5.
        Assert.Equal(new[] { 0, -1, 5 }, cheese.GetItemOrderingKey(false));
        cheese.OnSectionTraversed();
        // A second traversal spoils the cheese, and its value drops to 0.
        Assert.Equal(("cowCheese+True+True", 0f), (cheese.GetItemStackingKey(false), cheese.CurrentValue));
        Assert.Equal(new[] { 0 }, cheese.GetItemOrderingKey(true));
        // A round trip through a primitive item keeps the flags and the value.
        var copy = (CheeseItem)cheese.GetInstanceUsingPrimitive(cheese.ToPrimitiveItem());
        Assert.Equal(("cowCheese+True+True", 0f), (copy.GetItemStackingKey(false), copy.CurrentValue));
    }

    [Fact]
    public void UpgradeBeyondItsLastPriceIsRefused()
    {
        var host = Play.Start();
        ToChest("coin", 100);
        host.Do("inventory");
        // The first sack upgrade costs 5 coins (100 to 95) and the second costs 15 (95 to 80).
        host.Do("click 4");
        Assert.Equal((2, 95), (Chest.GetItemsWithID("sackUpgrade").Count, Chest.GetItemsWithID("coin").Count));
        host.Do("click 4");
        Assert.Equal((3, 80), (Chest.GetItemsWithID("sackUpgrade").Count, Chest.GetItemsWithID("coin").Count));
        // At the last level no upgrade price is offered, and the click after it changes nothing.
        Assert.DoesNotContain("Click to upgrade", host.Do("hover 4"));
        host.Do("click 4");
        Assert.Equal((3, 80), (Chest.GetItemsWithID("sackUpgrade").Count, Chest.GetItemsWithID("coin").Count));
    }
}
