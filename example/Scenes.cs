/*
 * Registers the two scene builders and every prefab with the engine, then builds each scene's
 * hierarchy by hand. Obj, Label and Picture create named children, and each script's inspector
 * fields (sprites, panels, arrays, button calls) are filled in directly. The engine wakes
 * components in the order they were added, so the order of the AddComponent calls decides the
 * order of Awake. Grid and Bind number the cells and wire click handlers, passing each cell's id
 * into the scripts' methods.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The two scenes and the prefabs, built in code with the objects, names and inspector fields that
/// the scripts look up. Objects are made in the order of Unity's script execution order.
/// </summary>
public static class Scenes
{
    /// <summary>Indexed by the factory table's ID, in SqlitesFactory.Insert's order.</summary>
    static readonly string[] Factories = { null, "FurnitureFactory", "LoggingCamp", "MineCamp", "HardwareFactory", "MetallurgicalFactory", "PotteryFactory", "TextileFactory", "DesignArchitecture" };
    /// <summary>Indexed by the obstacle table's uid, in SqlitesObstacle.Insert's order.</summary>
    static readonly string[] Obstacles = { null, "圆", "大草", "尖", "方", "枯树", "树桩", "石头1", "石头2", "路牌" };

    public static void Register()
    {
        // Build index 0 is the menu that Program.Begin loads; index 1 is the game.
        Engine.RegisterScene(0, Menu);
        Engine.RegisterScene(1, Game);
        // A prefab's object takes the last segment of its path as its name, so this preview is
        // called "BulidObj". Its scripts stay asleep until it is instantiated.
        Engine.RegisterPrefab("Prefabs/Other/BulidObj", go => { go.AddComponent<SpriteRenderer>(); go.AddComponent<BulidObj>(); });
        // Skip(1) passes over the null slot at index 0. Each prefab object is named after its
        // factory row, which BulidObj.SetObj uses to look up the size and price by fac.name.
        foreach (var name in Factories.Skip(1))
            Engine.RegisterPrefab("Prefabs/Architecture/" + name, go => Building(go, name));
        foreach (var name in Obstacles.Skip(1))
            Engine.RegisterPrefab("Prefabs/Obstacle/" + name, go => Obstacle(go, name));
    }

    static void Menu()
    {
        Obj("StartGame").AddComponent<StartGame>();
        var canvas = Obj("Canvas");
        // The loading panel's parts are created under Background and handed to LoadGame as fields,
        // not looked up by name.
        var load = canvas.AddComponent<LoadGame>();
        load.Base = Obj("Base", canvas);
        // Background and StartGameAnimation start inactive, so components on them and their
        // children do not wake with the scene.
        load.Background = Obj("Background", canvas, false);
        load.text = Label("Text", load.Background);
        load.slider = Obj("Slider", load.Background).AddComponent<Slider>();
        load.image = Picture("Image", load.Background);
        // Range(1, 4) yields 1 to 4, so Loadimg[0] holds "Sprites/Loadimg/1" and Loadimg[3] holds
        // "Sprites/Loadimg/4".
        load.Loadimg = Enumerable.Range(1, 4).Select(i => Art("Sprites/Loadimg/" + i)).ToArray();
        load.StartGameAnimation = Obj("StartGameAnimation", canvas, false);
        var animator = load.StartGameAnimation.AddComponent<Animator>();
        foreach (var clip in new[] { "G1", "toG2", "toG22", "toG3", "toG31" })
            animator.AddClip(clip, 0.5f, "SetIsPlayingFalse");
        animator.AddClip("toG32", 0.5f, "StartAnimationEnd");
        load.StartGameAnimation.AddComponent<StartGameAnimationCanavas>();
    }

    static void Game()
    {
        // MapMessage is added first and TransformCoordinate second, so both set _instance before
        // any later component in this scene wakes.
        Obj("MapMessage").AddComponent<MapMessage>();
        Obj("TransformCoordinate").AddComponent<TransformCoordinate>();
        var map = Obj("Map");
        // BulidObj finds Map by this tag and places new buildings under its Build child.
        map.tag = "Map";
        var obstacles = Obj("Obstacle", map);
        var build = Obj("Build", map);

        var canvas = Obj("Canvas");
        // Tips sits on the same object as its Text.
        Label("Tips", canvas).gameObject.AddComponent<Tips>();
        var level = Obj("LevelUI", canvas);
        Obj("Slider", level).AddComponent<Slider>();
        Label("Level", level);
        Label("Exp", level);
        // LevelUI is added only after its Slider, Level and Exp children exist.
        level.AddComponent<LevelUI>();
        // The three counters are placed in the Canvas now, but their scripts are attached only
        // after SaveGame is added.
        var counters = new[] { Label("WoodNum", canvas), Label("GoldNum", canvas), Label("CoinNum", canvas) };

        var save = Obj("SaveGame").AddComponent<SaveGame>();
        // AllBuild is indexed by factory id, with Factories' null at slot 0. For example,
        // AllBuild[1] is the FurnitureFactory prefab and AllBuild[8] is DesignArchitecture.
        save.AllBuild = Factories.Select(n => n == null ? null : Resources.Load<GameObject>("Prefabs/Architecture/" + n)).ToArray();
        // AllObstacle is indexed by obstacle uid; the map cells store that uid plus 100.
        save.AllObstacle = Obstacles.Select(n => n == null ? null : Resources.Load<GameObject>("Prefabs/Obstacle/" + n)).ToArray();
        counters[0].gameObject.AddComponent<WoodNum>();
        counters[1].gameObject.AddComponent<GoldNum>();
        counters[2].gameObject.AddComponent<CoinNum>();
        // This object holds three of the table scripts. SqlitesFactory is not among them, because
        // BulidObj queries the factory table through its own connection.
        var tables = Obj("Database");
        tables.AddComponent<PrintPosition>();
        tables.AddComponent<SqlitesSemiPro>();
        tables.AddComponent<SqlitesObstacle>();
        tables.AddComponent<SqlitesStash>();

        var fac = Obj("FacCanvas");
        // Each factory panel added below is a child of this tagged object, named after the
        // building's prefab.
        fac.tag = "Fac";
        var logging = fac.AddComponent<Logging>();
        var furniture = fac.AddComponent<Furniture>();
        var hardware = fac.AddComponent<Hardware>();
        var metallurgical = fac.AddComponent<Metallurgical>();
        var pottery = fac.AddComponent<Pottery>();
        // Only these five factories get a panel. Their add and delete methods receive a recipe id
        // from 1 to 6 and a queue slot from 1 to 5.
        FactoryPanel(fac, "LoggingCamp", logging.Addproduct, logging.DeleteList);
        FactoryPanel(fac, "FurnitureFactory", furniture.Addproduct, furniture.DeleteList);
        FactoryPanel(fac, "HardwareFactory", hardware.Addproduct, hardware.DeleteList);
        FactoryPanel(fac, "MetallurgicalFactory", metallurgical.Addproduct, metallurgical.DeleteList);
        FactoryPanel(fac, "PotteryFactory", pottery.Addproduct, pottery.DeleteList);

        // White, Design and the obstacle panel start inactive under this tagged canvas.
        var baseCanvas = Obj("BaseCanvas");
        baseCanvas.tag = "BaseCanvas";
        Obj("White", baseCanvas, false);
        Obj("Design", baseCanvas, false);
        var obstacleUI = Obj("Obstacle", baseCanvas, false);
        // The Image's Button gets no listener here.
        Picture("Image", obstacleUI).gameObject.AddComponent<Button>();
        Picture("Coin", obstacleUI);
        Label("Num", obstacleUI);

        // The build menu starts inactive. Each of its nine cells gets its Image, Button,
        // BulidButton and Text before BuildCanve is added to the menu.
        var buildCanve = Obj("BuildCanve", canvas, false);
        // The grid's cell id is not used in this menu.
        Grid(Obj("Content", buildCanve), 3, 3, (cell, id) =>
        {
            cell.AddComponent<Image>();
            cell.AddComponent<Button>();
            cell.AddComponent<BulidButton>();
            Label("Text", cell);
        });
        buildCanve.AddComponent<BuildCanve>();

        var storehouse = Obj("Storehouse", canvas, false);
        var display = storehouse.AddComponent<Display>();
        display.bright = Art("Sprites/UI/bright");
        display.dark = Art("Sprites/UI/dark");
        var stashObj = Obj("Stash", storehouse);
        var stash = stashObj.AddComponent<Stash>();
        // Each tab gets a [_0, _1] pair of sprites.
        stash.button_all = Pair("Sprites/UI/All");
        stash.button_pro = Pair("Sprites/UI/Produce");
        stash.button_mat = Pair("Sprites/UI/Materials");
        Bind(Picture("All", stashObj).gameObject, stash.UpdateStash);
        Bind(Picture("Produce", stashObj).gameObject, stash.UpdatePro);
        Bind(Picture("Materials", stashObj).gameObject, stash.UpdateMat);
        var displayPanel = Obj("Display", storehouse, false);
        // Cells are numbered 1 to 25, row by row, so the cell in row 2, column 3 calls
        // DisplayProduction(8). displayPanel already exists, so each closure can open it.
        Grid(Obj("Content", Obj("Productions", stashObj)), 5, 5, (cell, id) =>
        {
            Picture("Image", cell);
            Label("Text", cell);
            Label("Num", cell);
            // The detail panel is activated before DisplayProduction fills it in.
            Bind(cell, () => { displayPanel.SetActive(true); display.DisplayProduction(id); });
        });
        Label("Introduce", displayPanel);
        Picture("button_introduce", displayPanel).gameObject.AddComponent<Button>();
        Picture("button_technology", displayPanel).gameObject.AddComponent<Button>();
        Picture("DisplayImage", displayPanel);
        Label("Name", displayPanel);

        var order = Obj("OrderForm", canvas);
        var panel = Obj("Panel", order);
        var content = Obj("Content", Obj("Productions", Obj("List", panel)));
        // Five slots, Order_1 to Order_5, each with Item/Display/Image and Item/Text.
        for (int j = 1; j <= 5; j++)
        {
            var item = Obj("Item", Obj("Order_" + j, content));
            Picture("Image", Obj("Display", item));
            Label("Text", item);
        }
        var form = Obj("Form", panel, false);
        // The form's Goldcoin, Coin and Exp children each hold a Num label; a separate Photo and
        // Num sit on the form itself.
        foreach (var reward in new[] { "Goldcoin", "Coin", "Exp" })
            Label("Num", Obj(reward, form));
        Picture("Photo", form);
        Label("Num", form);
        Obj("New", order, false);
        order.AddComponent<AudioSource>();
        // OrderForm is added after its AudioSource, and None receives the empty-slot sprite.
        order.AddComponent<OrderForm>().None = Art("Sprites/None");

        var levelUp = Obj("LevelUp", canvas);
        Obj("Black", levelUp, false);
        // Black and Up1 start inactive, while Up2 and Up3 start active.
        var up1 = Obj("Up1", levelUp, false);
        Label("Text", up1);
        var up2 = Obj("Up2", levelUp);
        var reward1 = Picture("Image_1", Obj("Content", up2)).gameObject;
        Picture("Image", reward1);
        Label("Text", reward1);
        var up3 = Obj("Up3", levelUp);
        Picture("Image_1", Obj("Content", up3));
        levelUp.AddComponent<AudioSource>();
        // MapMessage.HarvestExp reaches this script through LevelUp.instance.
        var up = levelUp.AddComponent<LevelUp>();
        up.Up1 = up1;
        up.Up2 = up2;
        up.Up3 = up3;
        up.none = Art("Sprites/None");

        var console = Obj("ControlConsole", canvas);
        // The InputField is added before ControlConsole on the same object.
        console.AddComponent<InputField>();
        console.AddComponent<ControlConsole>();

        var guide1 = Obj("GuideRemoveObstacle");
        // The second guide is an inactive root, so its script stays asleep until the object is
        // activated. The first guide reaches it through Next.
        var guide2 = Obj("GuideBuildLogging", null, false);
        var remove = guide1.AddComponent<GuideRemoveObstacle>();
        remove.Obstacle = obstacles.transform;
        // Each guide's two procedure steps start inactive.
        remove.procedure = new[] { Obj("Procedure_1", guide1, false), Obj("Procedure_2", guide1, false) };
        remove.Next = guide2;
        var logging_guide = guide2.AddComponent<GuideBuildLogging>();
        logging_guide.procedure = new[] { Obj("Procedure_1", guide2, false), Obj("Procedure_2", guide2, false) };
        logging_guide.buildecanvas = buildCanve;
        logging_guide.Build = build.transform;
    }

    /// <summary>A factory's panel: the queue's five slots (a click cancels one unit), the recipe grid
    /// of rows of three (a click queues that recipe) and the recipe's introduction.</summary>
    static void FactoryPanel(GameObject fac, string name, Action<int> add, Action<int> delete)
    {
        // The panel starts inactive and is named after the building it belongs to.
        var panel = Obj(name, fac, false);
        var produce = Obj("Content", Obj("Produce", panel));
        for (int i = 1; i <= 5; i++)
        {
            // Each closure needs its own copy of the slot number; capturing the shared i would
            // hand 6 to every slot once the loop ends.
            int slot = i;
            var image = Picture("Image_" + i, produce).gameObject;
            Label("Time", image);
            Label("Num", image);
            Picture("Photo", image);
            Bind(image, () => delete(slot));
        }
        // Two rows of three give recipe ids 1 to 6, and a cell's click passes its id to add.
        Grid(Obj("Content", Obj("Productions", panel)), 2, 3, (cell, id) =>
        {
            Label("Text", cell);
            Picture("Image", cell);
            Bind(cell, () => add(id));
        });
        var introduce = Obj("Introduce", panel);
        Label("Title", introduce);
        Picture("Image", introduce);
        Label("Text", introduce);
    }

    static void Building(GameObject go, string name)
    {
        go.AddComponent<SpriteRenderer>().sprite = Art("Sprites/Architecture/" + name);
        // The two camps get a UI with Harvest (Text and Image) and HarvestObject, plus an
        // EventTrigger with no entries here and their own script.
        if (name == "LoggingCamp" || name == "MineCamp")
        {
            var ui = Obj("UI", go);
            var harvest = Obj("Harvest", ui);
            Label("Text", harvest);
            Picture("Image", harvest);
            Picture("HarvestObject", ui);
            go.AddComponent<EventTrigger>();
            if (name == "LoggingCamp") go.AddComponent<LoggingCamp>();
            else go.AddComponent<MineCamp>();
            return;
        }
        // TextileFactory gets only its sprite: no EventTrigger and no script.
        if (name == "TextileFactory") return;
        go.AddComponent<EventTrigger>();
        // Each of these four factories gets its two sprites, Sprites/Architecture/NAME_0 and
        // NAME_1.
        if (name == "FurnitureFactory") go.AddComponent<FurnitureFactory>().sprites = Pair("Sprites/Architecture/" + name);
        if (name == "HardwareFactory") go.AddComponent<HardwareFactory>().sprites = Pair("Sprites/Architecture/" + name);
        if (name == "MetallurgicalFactory") go.AddComponent<MetallurgicalFactory>().sprites = Pair("Sprites/Architecture/" + name);
        if (name == "PotteryFactory") go.AddComponent<PotteryFactory>().sprites = Pair("Sprites/Architecture/" + name);
        if (name == "DesignArchitecture") go.AddComponent<DesiginArchitecture>();
    }

    static void Obstacle(GameObject go, string name)
    {
        go.AddComponent<SpriteRenderer>().sprite = Art("Sprites/Obstacle/" + name);
        var destory = go.AddComponent<DestoryObstacle>();
        // image[0] is the gold coin sprite and image[1] is the coin sprite.
        destory.image = new[] { Art("Sprites/Material/goldcoin"), Art("Sprites/Material/coin") };
        var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
        // The entry calls Click on this prefab's own DestoryObstacle. Program's click command
        // reaches it by invoking the PointerClick entries.
        entry.callback.AddListener(data => destory.Click());
        go.AddComponent<EventTrigger>().triggers.Add(entry);
        // The inner call runs first, building Canvas, then Progress, then Slider. Only the Slider
        // starts inactive.
        var slider = Obj("Slider", Obj("Progress", Obj("Canvas", go)), false);
        slider.AddComponent<Slider>();
        slider.AddComponent<ObstacleProgress>();
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // The object is parented before its active flag is set. Unless told otherwise, every
        // object starts active.
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent) { return Obj(name, parent).AddComponent<Text>(); }

    static Image Picture(string name, GameObject parent) { return Obj(name, parent).AddComponent<Image>(); }

    /// <summary>
    /// Sprites are loaded by resource path.
    /// </summary>
    static Sprite Art(string path) { return Resources.Load<Sprite>(path); }

    /// <summary>Two sprites, path_0 and path_1: the idle and busy looks, or a tab's two looks.</summary>
    static Sprite[] Pair(string path) { return new[] { Art(path + "_0"), Art(path + "_1") }; }

    /// <summary>A button's call, as bound in the inspector.</summary>
    static void Bind(GameObject go, UnityAction call)
    {
        (go.GetComponent<Button>() ?? go.AddComponent<Button>()).onClick.AddListener(call);
    }

    /// <summary>Rows ContentHor_1.. of cells Image_1.., numbered 1.. row by row.</summary>
    static void Grid(GameObject content, int rows, int columns, Action<GameObject, int> cell)
    {
        for (int i = 1; i <= rows; i++)
        {
            var row = Obj("ContentHor_" + i, content);
            // Ids run row by row: with three columns, row 2, column 1 gives (2 - 1) * 3 + 1 = 4.
            for (int j = 1; j <= columns; j++)
                cell(Obj("Image_" + j, row), (i - 1) * columns + j);
        }
    }
}
