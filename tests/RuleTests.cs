/*
 * Tests the game's rules for materials, experience, the stored map, building placement and the
 * production queue. Each test starts a game with Continue, then calls the MapMessage singleton
 * directly or drives the interface with Run commands, and checks both the values and the labels
 * that show them.
 */
using System.Linq;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests : Play
{
    [Fact]
    public void MaterialsAreWoodTheCurrenciesOrNamedEntries()
    {
        Continue();
        // A continued game without a save starts with 3000 wood, so 3000 passes and 3001 fails.
        Assert.True(Map.HaveMaterials("wood", 3000));
        Assert.False(Map.HaveMaterials("wood", 3001));
        // Gold starts at 100, so deleting 40 leaves 60, and the GoldNum label shows the new value.
        Map.DeleteMaterials("goldcoin", 40);
        Assert.Equal(60, Map.goldcoin);
        Assert.Equal("60", Text("Canvas/GoldNum"));
        Map.AddMaterials("coin", 5);
        Assert.Equal("105", Text("Canvas/CoinNum"));
        // A name other than wood and the currencies counts as missing until added. Adding 3 and
        // deleting 1 leaves exactly 2.
        Assert.False(Map.HaveMaterials("陶瓷", 1));
        Map.AddMaterials("陶瓷", 3);
        Map.DeleteMaterials("陶瓷", 1);
        Assert.True(Map.HaveMaterials("陶瓷", 2));
        Assert.False(Map.HaveMaterials("陶瓷", 3));
    }

    [Fact]
    public void ExperienceCarriesOverTwoLevels()
    {
        Continue();
        // Starting at level 1, 350 experience yields level 3 with 50 left, so the two steps use
        // 300 between them. Gold rising from 100 to 300 means the level-ups grant 200 in all.
        Map.HarvestExp(350);
        Assert.Equal(new[] { 3, 50 }, new[] { Map.Level, Map.Exp });
        Assert.Equal("3", Text("Canvas/LevelUp/Up1/Text"));
        Assert.Equal("50/300", Text("Canvas/LevelUI/Exp"));
        Assert.Equal(300, Map.goldcoin);
    }

    [Fact]
    public void TheMapSurvivesItsStoredForm()
    {
        Continue();
        Map.MapCategory[0, 14] = 7;
        Map.MapCategory[14, 0] = 101;
        // The two set cells are written to the stored form and the grid is cleared. Converting
        // back must restore both values and leave an unset neighbour at 0.
        Map.MapCategoryChangeToCate_1();
        Map.MapCategory = new int[Map.map_length, Map.map_hight];
        Map.MapCategoryChange();
        Assert.Equal(new[] { 7, 101, 0 }, new[] { Map.MapCategory[0, 14], Map.MapCategory[14, 0], Map.MapCategory[1, 13] });
    }

    [Fact]
    public void ABuildingMayNotStickOutOfTheMap()
    {
        Continue();
        // Cell (0,7) is on the left edge, so the building would stick out. No building is placed,
        // no wood is spent, and the tip appears.
        Build(1, 2, new[] { 0, 7 });
        Assert.Empty(Map.builds);
        Assert.Equal(3000, Map.wood);
        Assert.Equal("此处无法建造", Text("Canvas/Tips"));
    }

    [Fact]
    public void TheQueueHoldsFiveEntriesAndStacksARepeatOfTheLast()
    {
        Continue();
        const string recipes = "click FacCanvas/LoggingCamp/Productions/Content/ContentHor_1/Image_";
        // Six clicks alternate two recipes, but wood drops by only 5. The queue takes five entries
        // at one wood each and refuses the sixth.
        Run(recipes + 1, recipes + 2, recipes + 1, recipes + 2, recipes + 1, recipes + 2);
        Assert.Equal(2995, Map.wood);
        // The fifth entry is recipe 1, so clicking it again costs one wood and stacks there as a
        // count of 2.
        Run(recipes + 1);
        Assert.Equal(2994, Map.wood);
        Assert.Equal(new[] { "1", "1", "1", "1", "2" }, Enumerable.Range(1, 5).Select(i => Text("FacCanvas/LoggingCamp/Produce/Content/Image_" + i + "/Num")));
    }
}
