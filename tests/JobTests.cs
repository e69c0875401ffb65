/*
 * Plays the game end to end through the Play base class. Each test sets up its own start: most
 * call NewGame or Continue, the grid test calls Engine.Reset, and the dropdown test builds its
 * objects directly. A test then feeds Run a script of clicks, key presses, console commands typed
 * into Canvas/ControlConsole, messages sent to objects and waits in game seconds. Finally it
 * checks the static Map state and the texts and sprites found by hierarchy path. Private fields
 * that no input reaches are set by reflection.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Each job of the game, run from the start on its own input.</summary>
public class JobTests : Play
{
    /// <summary>
    /// Path prefix of the logging camp's panel. It is joined with child paths in the queue test.
    /// </summary>
    const string Logging = "FacCanvas/LoggingCamp/";

    [Fact]
    public void SaveAndContinueBringBackTheGame()
    {
        // FreeCell gives an [x, y] pair, since cell[0] and cell[1] index MapCategory below.
        // Build(1, 2, …) places the logging camp, whose building id the test later checks to be 2.
        NewGame();
        var cell = FreeCell();
        Build(1, 2, cell);
        // The console adds 7 of 钢. The short wait lets a frame run so the change reaches the game
        // before the snapshot.
        Run("close Canvas/BuildCanve", "type Canvas/ControlConsole AddMaterials,钢,7", "wait 0.1");
        Map.Productions[1].num = 4;
        // Snapshot of the counters that must survive quitting and continuing, compared element by
        // element after Continue.
        var before = new object[] { Map.wood, Map.goldcoin, Map.coin, Map.Level, Map.Exp, Map.obstacles.Count };
        // Two Escape presses end the game, as HasQuit confirms. The checks after Continue require
        // that quitting this way keeps the game's state.
        Run("key Escape", "key Escape");
        Assert.True(Engine.HasQuit);

        Continue();
        Assert.Equal(before, new object[] { Map.wood, Map.goldcoin, Map.coin, Map.Level, Map.Exp, Map.obstacles.Count });
        // The coin counter shows only the integer part of Map.coin.
        Assert.Equal(((int)Map.coin).ToString(), Text("Canvas/CoinNum"));
        Assert.Equal(7, Material("钢"));
        Assert.Equal(4, Map.Productions[1].num);
        Assert.Equal(2, Map.builds.Single().id);
        // The built cell holds the building's id, 2, in MapCategory, so occupied cells are
        // nonzero.
        Assert.Equal(2, Map.MapCategory[cell[0], cell[1]]);
        Assert.NotNull(Program.Find("Map/Build/LoggingCamp(Clone)"));
        // Map/Obstacle must have one child per remaining obstacle after reloading.
        Assert.Equal(Map.obstacles.Count, Program.Find("Map/Obstacle").transform.childCount);
    }

    [Fact]
    public void AnObstacleIsClearedForItsCost()
    {
        NewGame();
        // Picks an obstacle that costs coin, other than 圆_Obs, which the guide test clears.
        var o = Map.obstacles.First(x => x.Material[0] == "coin" && x.name != "圆_Obs");
        Run("click Map/Obstacle/" + o.name);
        Assert.Equal(o.MaterialNum[0].ToString(), Text("BaseCanvas/Obstacle/Num"));
        Run("click BaseCanvas/Obstacle/Image", "wait 0.5");
        // A new game's 100 coin pays at once. For example, a cost of 30 leaves 70.
        Assert.Equal(100 - o.MaterialNum[0], Map.coin);
        // The cell is freed and the obstacle removed from the list immediately. Its object stays,
        // with a progress slider above 0, until o.time more seconds pass.
        Assert.Equal(0, Map.MapCategory[o.x, o.y]);
        Assert.DoesNotContain(o, Map.obstacles);
        Assert.True(Program.Find("Map/Obstacle/" + o.name + "/Canvas/Progress/Slider").GetComponent<Slider>().value > 0);
        Run("wait " + o.time);
        Assert.Null(Program.Find("Map/Obstacle").transform.Find(o.name));

        var poor = Map.obstacles.First(x => x.Material[0] == "goldcoin");
        // With no goldcoin the clearing click must leave the obstacle and its cell untouched.
        Map.goldcoin = 0;
        Run("click Map/Obstacle/" + poor.name, "click BaseCanvas/Obstacle/Image");
        Assert.Contains(poor, Map.obstacles);
        Assert.NotEqual(0, Map.MapCategory[poor.x, poor.y]);
    }

    [Fact]
    public void TheBuildMenuPlacesUnlockedBuildingsOnFreeCellsForTheirPrice()
    {
        Continue();
        // Opening the menu and clicking a locked entry must leave the count of database handles
        // unchanged.
        int handles = DatabaseHandles();
        Run("open Canvas/BuildCanve", "wait 3", "click Canvas/BuildCanve/Content/ContentHor_2/Image_2");
        Assert.Equal(handles, DatabaseHandles());
        // A locked entry is drawn black, shows the 未解锁 tip and spawns no BulidObj(Clone) to drag.
        Assert.Equal(Color.black, Program.Find("Canvas/BuildCanve/Content/ContentHor_2/Image_2").GetComponent<Image>().color);
        Assert.Equal("未解锁", Text("Canvas/Tips"));
        Assert.DoesNotContain(Engine.Roots, g => g.name == "BulidObj(Clone)");

        Build(1, 2, new[] { 7, 7 });
        // The camp at 7,7 costs 100 wood: the continued game's 3000 minus 100 leaves 2900.
        Assert.Equal(2900, Map.wood);
        Assert.Equal(2, Map.builds.Single().id);
        Assert.Equal(2, Program.Find("Map/Build/LoggingCamp(Clone)").GetComponent<SpriteRenderer>().sortingOrder);

        Build(1, 2, new[] { 8, 8 });
        // Tips stacks messages as lines (see TipsStackThenFadeAway), so only the last line is
        // checked.
        Assert.Equal("此处无法建造", Text("Canvas/Tips").Split('\n').Last());
        Map.wood = 50;
        // With only 50 wood, trying cell 2,2 gives 材料不足 instead of a building.
        Run(Mouse(2, 2), "wait 0.1", "key Mouse0");
        Assert.Equal("材料不足", Text("Canvas/Tips").Split('\n').Last());
        // Escape cancels the pending placement. The count of buildings and the wood stay as they
        // were, Map.locked is cleared and the drag object is gone.
        Run("key Escape");
        Assert.Single(Map.builds);
        Assert.Equal(50, Map.wood);
        Assert.False(Map.locked);
        Assert.DoesNotContain(Engine.Roots, g => g.name == "BulidObj(Clone)");
    }

    [Fact]
    public void TheLoggingCampGathersWoodForHarvest()
    {
        Continue();
        Build(1, 2, new[] { 7, 7 });
        // The camp harvests 4 wood after 2 seconds: 2900 + 4 = 2904. The range leaves room for
        // wood that accrues over the frames.
        Run("wait 2", "send Map/Build/LoggingCamp(Clone) Harvest");
        Assert.InRange(Map.wood, 2904, 2904.2);
        Assert.Equal("+4", Text("Map/Build/LoggingCamp(Clone)/UI/Harvest/Text"));
        Run("click Map/Build/LoggingCamp(Clone)");
        Assert.True(Active("FacCanvas/LoggingCamp"));

        // After that build-menu entry has been clicked, a click on the camp must no longer open
        // its panel.
        Run("close FacCanvas/LoggingCamp", "click Canvas/BuildCanve/Content/ContentHor_1/Image_2", "click Map/Build/LoggingCamp(Clone)");
        Assert.False(Active("FacCanvas/LoggingCamp"));
    }

    [Fact]
    public void TheMineCampHarvestsFourMaterials()
    {
        Continue();
        Build(1, 3, new[] { 7, 7 });
        // After 1 second one Harvest gives about 2 of each of the four materials.
        Run("wait 1", "send Map/Build/MineCamp(Clone) Harvest");
        foreach (var m in new[] { "石头", "陶土", "铁", "白铁" })
            Assert.InRange(Material(m), 2, 2.3);
    }

    [Fact]
    public void TheClayCampMakesClay()
    {
        Continue();
        // A ClayCamp on a bare GameObject makes about 2 陶土 per second with no building or menu.
        new GameObject("Clay").AddComponent<ClayCamp>();
        Run("wait 1");
        Assert.InRange(Material("陶土"), 1.8, 2.1);
    }

    [Fact]
    public void TheLoggingQueueTakesMaterialsAndStocksMaterials()
    {
        Continue();
        Run("click " + Logging + "Productions/Content/ContentHor_1/Image_1");
        // The entry costs 1 wood and takes 2 seconds. The wood leaves at the click, 3000 → 2999,
        // not when the unit is done.
        Assert.Equal("wood:1\n制作时间:0h0m2s / 1个\n", Text(Logging + "Introduce/Text"));
        Assert.Equal(2999, Map.wood);
        Run("wait 2");
        Assert.Equal(1, Material("木板"));
        // " " marks an empty queue slot once the only unit is finished.
        Assert.Equal(" ", Text(Logging + "Produce/Content/Image_1/Num"));

        // With no wood the click gives 材料不足 and queues nothing.
        Map.wood = 0;
        Run("click " + Logging + "Productions/Content/ContentHor_1/Image_1");
        Assert.Equal("材料不足", Text("Canvas/Tips"));
        Assert.Equal(" ", Text(Logging + "Produce/Content/Image_1/Num"));
    }

    [Fact]
    public void TheFurnitureQueueStocksProductsAndGivesBackACancelledUnit()
    {
        Continue();
        Map.AddMaterials("螺钉", 20);
        const string chair = "FacCanvas/FurnitureFactory/Productions/Content/ContentHor_1/Image_1";
        // Two clicks queue two chairs in one slot. Clicking the slot then cancels one of them.
        Run("click " + chair, "click " + chair);
        Assert.Equal("2", Text("FacCanvas/FurnitureFactory/Produce/Content/Image_1/Num"));
        Run("click FacCanvas/FurnitureFactory/Produce/Content/Image_1");
        // One chair costs 6 wood and 10 螺钉. Two taken and one given back: 3000 − 12 + 6 = 2994 and
        // 20 − 20 + 10 = 10.
        Assert.Equal(new double[] { 2994, 10 }, new double[] { Map.wood, Material("螺钉") });
        Run("wait 30");
        // The remaining unit lands in Productions[0] within 30 seconds.
        Assert.Equal(1, Map.Productions[0].num);
    }

    [Fact]
    public void CancellingAnEntryMergesItsMatchingNeighbours()
    {
        Continue();
        Map.AddMaterials("铁", 1);
        Map.AddMaterials("钢", 3);
        var metal = Program.Find("FacCanvas").GetComponent<Metallurgical>();
        // Queues product 2, then 3, then 2 again as separate entries.
        metal.Addproduct(2);
        metal.Addproduct(3);
        metal.Addproduct(2);
        metal.DeleteList(2);
        const string queue = "FacCanvas/MetallurgicalFactory/Produce/Content/";
        // After DeleteList(2) only product 2 remains, its two entries merged into the first slot
        // with count 2, and the second slot is empty.
        Assert.Equal(new[] { "2", " " }, new[] { "Image_1", "Image_2" }.Select(i => Text(queue + i + "/Num")));
        Assert.Equal("Sprites/Metallurgical/钢板", Program.Find(queue + "Image_1/Photo").GetComponent<Image>().sprite.name);
        Assert.Equal(1, Material("钢"));
    }

    [Fact]
    public void AFactoryShowsItsBusySpriteAndOpensItsPanel()
    {
        Continue();
        // 100 experience reaches level 2, whose unlocks include the metallurgical factory (see the
        // levelling test).
        Run("type Canvas/ControlConsole HarvestExp,100", "type Canvas/ControlConsole AddMaterials,石头,1");
        Build(2, 3, new[] { 7, 7 });
        const string factory = "Map/Build/MetallurgicalFactory(Clone)";
        Run("wait 0.1");
        // Idle, the factory sprite ends in _1. Once something is queued, it ends in _0.
        Assert.EndsWith("_1", Program.Find(factory).GetComponent<SpriteRenderer>().sprite.name);
        Map.AddMaterials("铁", 1);
        Run("click FacCanvas/MetallurgicalFactory/Productions/Content/ContentHor_1/Image_1", "wait 0.1");
        Assert.EndsWith("_0", Program.Find(factory).GetComponent<SpriteRenderer>().sprite.name);
        Run("click " + factory);
        Assert.True(Active("FacCanvas/MetallurgicalFactory"));
    }

    [Fact]
    public void TheDesignCentreOpensAndEscapeClosesIt()
    {
        Continue();
        Build(2, 1, new[] { 7, 7 });
        Run("click Map/Build/DesignArchitecture(Clone)");
        // The design centre shows both BaseCanvas/White and BaseCanvas/Design. One Escape hides
        // both.
        Assert.True(Active("BaseCanvas/White") && Active("BaseCanvas/Design"));
        Run("key Escape");
        Assert.False(Active("BaseCanvas/White") || Active("BaseCanvas/Design"));
    }

    [Fact]
    public void TheStorehouseListsStockAndDescribesProducts()
    {
        Continue();
        Map.Productions[0].num = 2;
        Map.AddMaterials("钢", 3);
        const string grid = "Canvas/Storehouse/Stash/Productions/Content/ContentHor_1/";
        Run("open Canvas/Storehouse", "wait 0.1");
        // The All view lists products before materials: the chair, wood as 木材, then 钢, then an
        // empty slot.
        Assert.Equal(new[] { "维也纳咖啡椅", "木材", "钢", "" }, Enumerable.Range(1, 4).Select(i => Text(grid + "Image_" + i + "/Text")));
        Run("click Canvas/Storehouse/Stash/Produce");
        Assert.Equal(new[] { "维也纳咖啡椅", "" }, Enumerable.Range(1, 2).Select(i => Text(grid + "Image_" + i + "/Text")));
        Run("click Canvas/Storehouse/Stash/Materials");
        // The Materials filter shows names with amounts, here the 3000 starting wood and the 3 钢
        // added above.
        Assert.Equal(new[] { "木材", "3000", "钢", "3" }, new[] { "Image_1/Text", "Image_1/Num", "Image_2/Text", "Image_2/Num" }.Select(p => Text(grid + p)));

        Run("click Canvas/Storehouse/Stash/All", "click " + grid + "Image_1");
        Assert.Equal("维也纳咖啡椅", Text("Canvas/Storehouse/Display/Name"));
        Assert.StartsWith("设计师：米歇尔•托纳", Text("Canvas/Storehouse/Display/Introduce"));
        Run("click Canvas/Storehouse/Display/button_technology");
        Assert.StartsWith("主要工艺：thonet曲木制作工艺", Text("Canvas/Storehouse/Display/Introduce"));
        // In the All view Image_3 is 钢, a material, and clicking it hides the product display.
        Run("click " + grid + "Image_3");
        Assert.False(Active("Canvas/Storehouse/Display"));
    }

    [Fact]
    public void OrdersArePagedAndDeliveredForTheirRewards()
    {
        Continue();
        Run("wait 1");
        Assert.NotEqual("", Text("Canvas/OrderForm/Panel/List/Productions/Content/Order_1/Item/Text"));
        Run("type Canvas/ControlConsole HarvestExp,100", "wait 0.1");
        var order = Program.Find("Canvas/OrderForm").GetComponent<OrderForm>();
        // The private forms list is read by reflection. A known order is put first: products 0, 1,
        // 2 in counts 1, 2, 1, paying 10 goldcoin, 20 coin and 30 experience.
        var forms = (System.Collections.Generic.List<Form>)typeof(OrderForm).GetField("forms", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(order);
        forms.Insert(0, new Form(new System.Collections.Generic.List<int> { 0, 1, 2 }, new System.Collections.Generic.List<int> { 1, 2, 1 }, 10, 20, 30));
        Run("send Canvas/OrderForm Display 1");
        Assert.Equal(new[] { "10", "20", "30" }, new[] { "Goldcoin", "Coin", "Exp" }.Select(r => Text("Canvas/OrderForm/Panel/Form/" + r + "/Num")));
        string Photo() => Program.Find("Canvas/OrderForm/Panel/Form/Photo").GetComponent<Image>().sprite.name;
        Assert.Equal("Sprites/Furniture/维也纳咖啡椅", Photo());
        // Paging wraps. Before goes from product 0 to the last, product 2. Then two Next steps go
        // 2 → 0 → 1, the product needed twice, shown as 0/2.
        Run("send Canvas/OrderForm Display_Before");
        Assert.Equal("Sprites/Furniture/切普代尔椅", Photo());
        Run("send Canvas/OrderForm Display_Next", "send Canvas/OrderForm Display_Next");
        Assert.Equal("Sprites/Furniture/高背椅", Photo());
        Assert.Equal("0/2", Text("Canvas/OrderForm/Panel/Form/Num"));

        Map.Productions[0].num = 1;
        Map.Productions[1].num = 1;
        Map.Productions[2].num = 1;
        // Product 1 is one short of its 2, so delivery is refused and no stock is taken.
        Run("send Canvas/OrderForm Push");
        Assert.Equal("数量不足，无法交付", Text("Canvas/Tips").Split('\n').Last());
        Assert.Equal(1, Map.Productions[0].num);
        Map.Productions[1].num = 2;
        float gold = Map.goldcoin, coin = Map.coin;
        Run("send Canvas/OrderForm Push");
        // Delivery takes all three products, 1, 2 and 1, leaving 0 each.
        Assert.Equal(new[] { 0, 0, 0 }, Map.Productions.Take(3).Select(p => p.num));
        Assert.Equal(new[] { gold + 10, coin + 20 }, new[] { Map.goldcoin, Map.coin });
        // Experience was reset to 0 by the level-up at 100, so the order's 30 leaves exactly 30.
        Assert.Equal(30, Map.Exp);
        Assert.DoesNotContain(forms, f => f.goldcoin == 10 && f.coin == 20);
    }

    [Fact]
    public void LevellingUpShowsTheLevelRewardsAndUnlocks()
    {
        Continue();
        // 100 experience lifts a continued game from level 1 to level 2. The reward is 100
        // goldcoin and 100 coin, turning 100 into 200 each.
        Run("type Canvas/ControlConsole HarvestExp,100");
        Assert.Equal(2, Map.Level);
        Assert.True(Active("Canvas/LevelUp"));
        Assert.Equal("2", Text("Canvas/LevelUp/Up1/Text"));
        Assert.Equal(new[] { "X 100", "X 100" }, new[] { "Image_1", "Image_2" }.Select(i => Text("Canvas/LevelUp/Up2/Content/" + i + "/Text")));
        Assert.Equal(new[] { 200f, 200f }, new[] { Map.goldcoin, Map.coin });
        var unlocks = Program.Find("Canvas/LevelUp/Up3/Content").transform;
        Assert.Equal(new[] { "Sprites/Architecture/HardwareFactory", "Sprites/Architecture/MetallurgicalFactory", "Sprites/Furniture/切普代尔椅" },
            Enumerable.Range(0, 3).Select(i => unlocks.GetChild(i).GetComponent<Image>().sprite.name));
        // Seven unlock icons are shown. Only the first three sprites are checked.
        Assert.Equal(7, unlocks.childCount);
        // After levelling, experience restarts at 0 against a threshold of 200.
        Assert.Equal(new[] { "2", "0/200" }, new[] { Text("Canvas/LevelUI/Level"), Text("Canvas/LevelUI/Exp") });
    }

    [Fact]
    public void TheCountersShowTheAmounts()
    {
        Continue();
        Map.wood = 1234.5f;
        Run("type Canvas/ControlConsole AddMaterials,goldcoin,5", "type Canvas/ControlConsole AddMaterials,coin,7");
        // Console additions on the starting 100: 100 + 5 = 105 goldcoin and 100 + 7 = 107 coin.
        Assert.Equal(new[] { "105", "107" }, new[] { Text("Canvas/GoldNum"), Text("Canvas/CoinNum") });
        Run("wait 1");
        // After a frame the wood counter shows 1234.5 without its fraction.
        Assert.Equal("1234", Text("Canvas/WoodNum"));
    }

    [Fact]
    public void TipsStackThenFadeAway()
    {
        Continue();
        // Two one-second messages stack as lines. The panel is still shown at 1 second and hidden
        // by 2.
        Tips._instance.UpdateText("a", 1);
        Tips._instance.UpdateText("b", 1);
        Assert.Equal("a\nb", Text("Canvas/Tips"));
        Run("wait 1");
        Assert.True(Active("Canvas/Tips"));
        Run("wait 1");
        Assert.False(Active("Canvas/Tips"));
    }

    [Fact]
    public void TheGuidesLeadThroughTheFirstClearingAndBuilding()
    {
        NewGame();
        // Clearing 圆_Obs gives 50 experience and brings up the build guide. The removal guide is
        // gone within 3 seconds.
        Run("click Map/Obstacle/圆_Obs", "click BaseCanvas/Obstacle/Image", "wait 0.1");
        Assert.Equal(50, Map.Exp);
        Assert.True(Active("GuideBuildLogging"));
        Run("wait 3");
        Assert.DoesNotContain(Engine.Roots, g => g.name == "GuideRemoveObstacle");
        Build(1, 2, FreeCell());
        Run("close Canvas/BuildCanve", "wait 0.1");
        // Building the camp and closing the menu completes level 1: level 2 with experience back
        // at 0, and the build guide removed.
        Assert.Equal(new[] { 2, 0 }, new[] { Map.Level, Map.Exp });
        Assert.DoesNotContain(Engine.Roots, g => g.name == "GuideBuildLogging");
    }

    [Fact]
    public void TheConsoleRunsCommands()
    {
        Continue();
        // HarvestExp,30 sets 30 experience, and 100 goldcoin on the starting 100 makes 200.
        Run("type Canvas/ControlConsole HarvestExp,30", "type Canvas/ControlConsole AddMaterials,goldcoin,100");
        Assert.Equal(new object[] { 30, 200f }, new object[] { Map.Exp, Map.goldcoin });
        // Run returns the logged output, so a non-numeric argument shows up as the error line.
        Assert.Contains("Input command 'HarvestExp,x' error", Run("type Canvas/ControlConsole HarvestExp,x"));
    }

    [Fact]
    public void ALeftClickLogsTheMapCell()
    {
        Continue();
        // Mouse(6, 7) points at that cell. A left click then logs its coordinates.
        Assert.Contains("(6,7)", Run(Mouse(6, 7), "key Mouse0"));
    }

    [Fact]
    public void TheGridReportsWhenEveryCellIsFilled()
    {
        Engine.Reset();
        var manager = new GameObject("Gridmaneger").AddComponent<Gridmaneger>();
        var cells = new[] { new GameObject("a").AddComponent<gr>(), new GameObject("b").AddComponent<gr>() };
        manager.allgrids = cells.ToList();
        // Log captures console output. Placing the first cell logs nothing and takes it out of
        // allgrids.
        Assert.Equal("", Log(cells[0].OnPutRight));
        Assert.Equal(new[] { cells[1] }, manager.allgrids);
        // Once the last cell is placed, the manager reports ok.
        Assert.Equal("ok", Log(cells[1].OnPutRight).Trim());
    }

    [Fact]
    public void TheDropdownSampleShowsTheChoiceOrAnError()
    {
        var go = new GameObject("Dropdown");
        var sample = go.AddComponent<DropdownSample>();
        var text = go.AddComponent<TextMeshProUGUI>();
        var without = new GameObject("a").AddComponent<TMP_Dropdown>();
        var with = new GameObject("b").AddComponent<TMP_Dropdown>();
        // The sample's private fields are filled by reflection, since no prefab supplies them.
        foreach (var (field, value) in new (string, object)[] { ("text", text), ("dropdownWithoutPlaceholder", without), ("dropdownWithPlaceholder", with) })
            typeof(DropdownSample).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sample, value);
        without.value = 2;
        with.value = 1;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 1", text.text);
        // With -1 on the dropdown that has a placeholder, the click reports an error instead of
        // the values.
        with.value = -1;
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);
    }
}
