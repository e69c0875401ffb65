/*
 * Runs the game headless from standard input. Main prepares the data folder and the menu scene
 * through Begin, then passes each line to Command until the input ends or the engine reports it
 * has quit. Command acts on objects named by slash paths, which Find resolves from the engine's
 * root objects. Most commands then advance one 0.05 s frame, so that the scripts' Update methods
 * and listeners react to the change. Show prints a subtree to standard output, and every error
 * goes to standard error.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: takes the data folder, makes the database when it is missing, loads the menu scene and
/// runs frames, reading one command a line (the engine's input, event system and screen).
/// </summary>
public static class Program
{
    /// <summary>
    /// Seconds per simulated frame. A "wait 1" therefore runs 1 / 0.05 = 20 frames.
    /// </summary>
    const float Frame = 0.05f;

    public static void Main(string[] args)
    {
        // Without an argument the folder is "Data", relative to the working directory; Begin turns
        // it into a full path.
        Begin(args.Length > 0 ? args[0] : "Data");
        string line;
        // The loop stops at the end of input, or once a frame has run OnApplicationQuit and set
        // HasQuit.
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
            Command(line);
    }

    public static void Begin(string dataPath)
    {
        // Everything from an earlier run is destroyed first, so calling Begin again starts from an
        // empty world.
        Engine.Reset();
        Application.dataPath = Path.GetFullPath(dataPath);
        // CreateDirectory does nothing for an existing folder. It has to run before the check
        // below, so that the database file has a folder to be written to.
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "SaveFiles"));
        // The database is built only when the file is absent; an existing file, with its saved
        // rows, is used as it is.
        if (!File.Exists(Path.Combine(Application.dataPath, "SaveFiles", "sqlitedata.db")))
            MakeDatabase();
        // The scene builders and prefabs must be registered before LoadScene(0) can build the
        // menu.
        Scenes.Register();
        Engine.LoadScene(0);
    }

    /// <summary>
    /// As the table scripts' author did in the editor: Open, CreateTable, Insert and Close on one object.
    /// </summary>
    static void MakeDatabase()
    {
        var go = new GameObject("Database");
        go.AddComponent<SqlitesFactory>();
        go.AddComponent<SqlitesSemiPro>();
        go.AddComponent<SqlitesObstacle>();
        go.AddComponent<SqlitesStash>();
        // SendMessage calls the named method on every component of go, so each table script runs
        // the same step in turn. The connection is opened first, tables exist before rows go in,
        // and Close comes last.
        foreach (var message in new[] { "Open", "CreateTable", "Insert", "Close" })
            go.SendMessage(message);
        UnityEngine.Object.Destroy(go);
    }

    public static void Command(string line)
    {
        // At most three parts are made, so the third keeps its spaces: "send MapMessage HarvestExp
        // 150" gives "send", "MapMessage" and "HarvestExp 150". A blank line is ignored.
        var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return;
        // Parse errors, a missing part (an index out of range) and a path Find cannot resolve all
        // land in the catch below. The error is printed and no frame runs.
        try
        {
            switch (parts[0])
            {
                case "wait":
                    // Seconds are read with the invariant culture and rounded to whole frames. For
                    // example, "wait 0.12" gives 2.4, which rounds to 2 frames, and the loop ends
                    // early if the game quits.
                    int frames = (int)Math.Round(double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) / Frame);
                    for (int i = 0; i < frames && !Engine.HasQuit; i++) Engine.Frame(Frame);
                    return;
                case "key":
                    // The name must match a KeyCode member exactly, such as "Escape" or "Mouse0".
                    // The key then counts as pressed during the single frame that follows.
                    Engine.Press((KeyCode)Enum.Parse(typeof(KeyCode), parts[1]));
                    break;
                case "mouse":
                    // The position is only stored; no frame runs until a later command. These
                    // floats use the current culture, unlike "wait".
                    Engine.MoveMouse(float.Parse(parts[1]), float.Parse(parts[2]));
                    return;
                case "click":
                    var target = Find(parts[1]);
                    // The click is delivered by calling the Button's listeners and the
                    // EventTrigger's PointerClick entries directly, without hit testing; an object
                    // with neither does nothing.
                    target.GetComponent<Button>()?.onClick.Invoke();
                    var trigger = target.GetComponent<EventTrigger>();
                    if (trigger != null)
                        foreach (var entry in trigger.triggers.Where(e => e.eventID == EventTriggerType.PointerClick).ToArray())
                            entry.callback.Invoke(new BaseEventData());
                    break;
                case "send":
                    // The third part splits into a method name and one optional argument. An
                    // integer text becomes an int, any other text stays a string, and a missing
                    // argument sends null.
                    var rest = parts.Length > 2 ? parts[2].Split(new[] { ' ' }, 2) : new string[0];
                    int number;
                    object arg = rest.Length < 2 ? null : int.TryParse(rest[1], out number) ? (object)number : rest[1];
                    Find(parts[1]).SendMessage(rest[0], arg);
                    break;
                case "open":
                case "close":
                    // "open" activates the object and "close" deactivates it.
                    Find(parts[1]).SetActive(parts[0] == "open");
                    break;
                case "type":
                    var input = Find(parts[1]).GetComponent<InputField>();
                    // The text is replaced (it is empty when no text is given), and onEndEdit then
                    // fires as if the user had finished typing.
                    input.text = parts.Length > 2 ? parts[2] : "";
                    input.onEndEdit.Invoke(input.text);
                    break;
                case "show":
                    // Show only reads the scene, so it returns without a frame.
                    Show(Find(parts[1]).transform, "");
                    return;
                default:
                    Console.Error.WriteLine("unknown command: " + line);
                    return;
            }
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(line + ": " + e.Message);
            return;
        }
        // Only key, click, send, open, close and type reach this line. Their effects play out in
        // this one frame.
        Engine.Frame(Frame);
    }

    /// <summary>The object at a slash-separated path of names from a root.</summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/');
        // A name with no matching root makes First throw, and Command reports it. With duplicate
        // root names the first one wins.
        var t = Engine.Roots.First(g => g.name == names[0]).transform;
        foreach (var name in names.Skip(1))
            t = t.Find(name) ?? throw new ArgumentException("no " + name + " in " + path);
        return t.gameObject;
    }

    static void Show(Transform t, string indent)
    {
        // The object's own active flag is tested, so an inactive object hides its whole subtree
        // from the output.
        if (!t.gameObject.activeSelf) return;
        string line = indent + t.gameObject.name;
        var text = t.GetComponent<Text>();
        var slider = t.GetComponent<Slider>();
        var image = t.GetComponent<Image>();
        // Newlines are escaped so that each object prints as one line; children are indented two
        // more spaces per level.
        if (text != null) line += " \"" + text.text.Replace("\n", "\\n") + "\"";
        if (slider != null) line += " slider=" + slider.value;
        if (image != null && image.sprite != null) line += " image=" + image.sprite.name;
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent + "  ");
    }
}
