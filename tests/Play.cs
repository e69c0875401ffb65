using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game through the start, as a player would, in a data folder of its own.</summary>
public abstract class Play
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));

    protected static MapMessage Map { get { return MapMessage._instance; } }

    /// <summary>Runs the commands and returns what the game logged.</summary>
    protected static string Run(params string[] commands)
    {
        return Log(() => { foreach (var c in commands) Program.Command(c); });
    }

    protected static string Log(Action play)
    {
        var log = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        try { play(); }
        finally { Console.SetOut(stdout); }
        return log.ToString();
    }

    /// <summary>Continue from the menu: the loading screen, a key, the game scene.</summary>
    protected string Continue()
    {
        Program.Begin(data);
        return Run("send Canvas loadNext", "wait 1", "key Space", "wait 0.1");
    }

    /// <summary>New game from the menu: the intro's clips, each ended by a key.</summary>
    protected string NewGame()
    {
        Program.Begin(data);
        return Run(new[] { "send Canvas loadNewGame", "wait 1" }.Concat(Enumerable.Repeat(new[] { "key Space", "wait 1" }, 5).SelectMany(c => c)).ToArray());
    }

    /// <summary>How many files this process holds open on the game's database.</summary>
    protected int DatabaseHandles()
    {
        var db = Path.Combine(data, "SaveFiles", "sqlitedata.db");
        return Directory.GetFiles("/proc/self/fd").Count(fd => Mono.Unix.UnixPath.TryReadLink(fd) == db);
    }

    protected static string Text(string path) { return Program.Find(path).GetComponent<Text>().text; }

    protected static bool Active(string path) { return Program.Find(path).activeSelf; }

    protected static double Material(string name) { return Map.Materials.Find(m => m.name == name).num; }

    /// <summary>The pointer on a map cell, in screen (world) units.</summary>
    protected static string Mouse(int x, int y)
    {
        var p = TransformCoordinate._instance.CoordinateToTransform(x, y);
        return "mouse " + p.x + " " + p.y;
    }

    /// <summary>A cell whose 3 by 3 block is free.</summary>
    protected static int[] FreeCell()
    {
        for (int x = 1; x < Map.map_length - 1; x++)
            for (int y = 1; y < Map.map_hight - 1; y++)
                if (Enumerable.Range(-1, 3).All(i => Enumerable.Range(-1, 3).All(j => Map.MapCategory[x + i, y + j] == 0)))
                    return new[] { x, y };
        throw new InvalidOperationException("no free block");
    }

    /// <summary>The build menu's slot of that row and column, placed on a cell by pointer and click.</summary>
    protected static string Build(int row, int column, int[] cell)
    {
        return Run("open Canvas/BuildCanve", "wait 0.1", "click Canvas/BuildCanve/Content/ContentHor_" + row + "/Image_" + column,
            Mouse(cell[0], cell[1]), "wait 0.1", "key Mouse0", "wait 0.05");
    }
}
