/*
 * Tests the start of the game: cell and world conversion on a bare TransformCoordinate, continuing
 * without a save, a new game with its intro and scattered obstacles, exiting, and the database
 * that Begin creates. Every test except the conversion test calls Program.Begin with the test's
 * own empty data folder.
 */
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

/// <summary>The start: the menu's three choices, the database it makes, and the map's coordinates.</summary>
public class StartTests : Play
{
    [Fact]
    public void CellsAndWorldPositionsConvertBothWays()
    {
        // The conversion needs only the component, not a scene. Even the off-map cell (-1,0) must
        // round-trip.
        var t = new GameObject("TransformCoordinate").AddComponent<TransformCoordinate>();
        foreach (var cell in new[] { new[] { 0, 0 }, new[] { 6, 7 }, new[] { 14, 2 }, new[] { 3, 12 }, new[] { -1, 0 } })
            Assert.Equal(cell, t.TransformToCoordinate(t.CoordinateToTransform(cell[0], cell[1])));
    }

    [Fact]
    public void ContinueWithoutSaveShowsTheLoadingScreenThenStartsFresh()
    {
        // The folder is empty, so there is no save for Continue to load.
        Program.Begin(data);
        Run("send Canvas loadNext", "wait 1");
        Assert.Equal("Press any key", Text("Canvas/Background/Text"));
        var log = Run("key Space", "wait 0.1");
        // param is 1 on the continue path. The new-game test expects 0.
        Assert.Equal(1, StartGame.Instance.param);
        Assert.Contains("------未找到文件------", log);
        // A fresh start has 3000 wood, 100 gold, 100 coin, level 1, 0 experience and no obstacles.
        Assert.Equal(new object[] { 3000f, 100f, 100f, 1, 0 }, new object[] { Map.wood, Map.goldcoin, Map.coin, Map.Level, Map.Exp });
        Assert.Empty(Map.obstacles);
    }

    [Fact]
    public void NewGameRunsTheIntroAndScattersObstaclesOnCellsOfTheirOwn()
    {
        NewGame();
        Assert.Equal(0, StartGame.Instance.param);
        Assert.Equal(3000f, Map.wood);
        Assert.InRange(Map.obstacles.Count, 45, 81);
        // x*100+y gives each cell its own key while y stays below 100. An equal distinct count
        // therefore means no two obstacles share a cell.
        Assert.Equal(Map.obstacles.Count, Map.obstacles.Select(o => o.x * 100 + o.y).Distinct().Count());
        // Each obstacle marks its own cell in MapCategory with its uid.
        Assert.All(Map.obstacles, o => Assert.Equal(o.uid, Map.MapCategory[o.x, o.y]));
        // Exactly one obstacle is named 圆_Obs. It lies at cell (6,7) and has a game object under
        // Map/Obstacle.
        var centre = Map.obstacles.Single(o => o.name == "圆_Obs");
        Assert.Equal(new[] { 6, 7 }, new[] { centre.x, centre.y });
        Assert.NotNull(Program.Find("Map/Obstacle/圆_Obs"));
    }

    [Fact]
    public void ExitQuits()
    {
        Program.Begin(data);
        Run("send Canvas ExitGame");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void TheDatabaseIsMadeWhenMissingAndTheListersShowIt()
    {
        Program.Begin(data);
        // The file that Begin created is opened directly, before any game starts, and each table's
        // row count is checked.
        using (var c = new SqliteConnection("Data Source=" + Path.Combine(data, "SaveFiles", "sqlitedata.db")))
        {
            c.Open();
            foreach (var (table, rows) in new[] { ("factory", 8L), ("semi", 6L), ("obstacle", 9L), ("stash", 7L) })
                Assert.Equal(rows, new SqliteCommand("select count(*) from " + table, c).ExecuteScalar());
        }
        Run("send Canvas loadNext", "wait 1", "key Space", "wait 0.1");
        // Key L logs the listers, and three entries are checked by uid and name.
        var log = Run("key L");
        Assert.Contains("uid:6 name:螺钉", log);
        Assert.Contains("uid:9 name:路牌", log);
        Assert.Contains("uid:7 name:彼得贝伦斯水壶", log);
    }
}
