/*
 * Sets up a game session on Start and writes saves on request. A StartGame object left by the menu
 * chooses between loading (param 1, also used when no such object exists) and a new game. Loading
 * reads MapData from a JSON file into MapMessage, then instantiates buildings, reloads item counts
 * from the SQLite stash table and instantiates obstacles. A new game instead zeroes the counts,
 * scatters random obstacles and sets the starting wood. SaveThisGame writes item counts back to
 * the stash table and the rest of MapMessage to the JSON file, and the static helpers share one
 * connection field, so each Open must be closed before the next.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using LitJson;

public class SaveGame : MonoBehaviour
{
    /// <summary>
    /// Window in seconds for the second Esc press; Update counts it down while exit is set and
    /// restores 1.0 when it runs out.
    /// </summary>
    private float Exit_time = 1.0f;
    private static SqliteConnection connection;
    private static SqliteCommand command;
    public Transform Map;
    public GameObject[] AllBuild;
    public GameObject[] AllObstacle;
    public GameObject MaxMap;
    private static List<Production> productions = new List<Production>();
    private static List<Obstacle> obstacles = new List<Obstacle>();

    private int param;
    private bool exit;

    void Start()
    {
        Map = GameObject.FindGameObjectWithTag("Map").transform;
        GameObject obj = GameObject.Find("StartGame");
        if (obj == null)//程序内直接开始
        {
            param = 1;
        }
        else//从菜单开始
        {
            // param is read before the delayed destroy, so removing the object does not affect
            // this choice.
            param = obj.GetComponent<StartGame>().param;
            Destroy(obj, 6);//六秒后自动销毁
        }
        if (param == 1)//继续游戏
        {
            LoadThisGame();
        }
        else//开始新游戏
        {
            StartNewGame();
        }
    }

    private void LoadThisGame()
    {
        // Map data loads first because LoadBuild and LoadObstacles read the builds and obstacles
        // that SetMapDate puts into MapMessage.
        LoadMapDate();
        LoadBuild();
        LoadProductions(true);
        LoadObstacles();
    }

    private void StartNewGame()
    {
        // false keeps every stash row but sets its count to 0.
        LoadProductions(false);
        // StartObstacles fills MapMessage.obstacles, which LoadObstacles then instantiates.
        StartObstacles();
        LoadObstacles();
        MapMessage._instance.wood = 3000;
    }

    public static void SaveThisGame()
    {
        SaveMapDate();
        Tips._instance.UpdateText("保存成功", 4);
        print("存储成功");
    }

    void Update()
    {
        if (exit)
        {
            Exit_time -= Time.deltaTime;//反复横跳预防
            if (Exit_time <= 0)
            {
                exit = false;
                Exit_time = 1.0f;
            }
        }
        // The first Esc arms exit and shows a hint; a second Esc while exit is still set and
        // Exit_time is above zero quits. After one second both reset, so the two presses must fall
        // within about a second.
        if (Input.GetKeyDown(KeyCode.Escape))//ESC退出
        {
            Tips._instance.UpdateText("再次按下Esc退出游戏", 1);
            if (Exit_time > 0 && exit)
            {
                Application.Quit();
            }
            exit = true;
        }
    }

    private void LoadProductions(bool read)//读取
    {
        Open();
        SelectStash(read);
        MapMessage._instance.Productions = productions;
        Close();
    }

    /// <summary>
    /// 开始障碍物的生成，直接创建数据库数据，减少load时间
    /// </summary>
    private void StartObstacles()
    {
        Open();
        obstacles.Clear();
        command = new SqliteCommand("SELECT * FROM OBSTACLE", connection);
        SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            int no = 1;
            int uid = reader.GetInt32(0);
            string name = reader.GetString(1);
            string materials = reader.GetString(2);
            string num = reader.GetString(3);
            int time = reader.GetInt32(4);
            // Each OBSTACLE row is one obstacle type; cate = uid + 100 is written into
            // MapCategory, and LoadObstacles maps it back to AllObstacle[uid].
            int cate = uid + 100;
            List<string> ma = new List<string>(materials.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            List<string> man = new List<string>(num.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            List<int> manum = man.Select(int.Parse).ToList();
            // Seeded from the first four bytes of a new GUID, giving each row a fresh seed.
            System.Random ran = new System.Random(System.BitConverter.ToInt32(System.Guid.NewGuid().ToByteArray(), 0));
            // The upper bound of Next is exclusive, so 5 to 9 copies are placed.
            int rannum = ran.Next(5, 10);
            for (int i = 0; i < rannum; i++)
            {
                int x = ran.Next(0, MapMessage._instance.map_length);
                int y = ran.Next(0, MapMessage._instance.map_hight);
                // Draws again with a new Random until a cell with category 0 other than (6,7)
                // turns up; (6,7) is kept for the extra obstacle below.
                while (MapMessage._instance.MapCategory[x, y] != 0 || (x == 6 && y == 7))//防止生成重叠 (6,7)为城镇中心
                {
                    ran = new System.Random(System.BitConverter.ToInt32(System.Guid.NewGuid().ToByteArray(), 0));
                    x = ran.Next(0, MapMessage._instance.map_length);
                    y = ran.Next(0, MapMessage._instance.map_hight);
                }
                MapMessage._instance.MapCategory[x, y] = cate;// cate 100~106 ,超出编辑部分
                Obstacle o = new Obstacle(cate, name + "_" + no.ToString(), x, y, time, ma, manum);
                no++;
                obstacles.Add(o);
            }
            // Only the first type read finds (6,7) still free, so it alone gets the extra name_Obs
            // obstacle there.
            if(MapMessage._instance.MapCategory[6,7] == 0)//中心周围障碍物
            {
                Obstacle o = new Obstacle(cate, name + "_Obs", 6,7, time, ma, manum);
                MapMessage._instance.MapCategory[6, 7] = cate;// cate 100~106 ,超出编辑部分
                obstacles.Add(o);
            }
        }
        reader.Close();
        command.Dispose();
        MapMessage._instance.obstacles = obstacles;
        Close();
    }

    /// <summary>
    /// 从MapMessage中读取障碍物数据并创建
    /// </summary>
    private void LoadObstacles()
    {
        for (int i = 0; i < MapMessage._instance.obstacles.Count; i++)
        {
            Obstacle o = MapMessage._instance.obstacles[i];
            Vector3 position = TransformCoordinate._instance.CoordinateToTransform(o.x, o.y);
            // The category minus 100 picks the prefab, so AllObstacle[n] must hold the prefab for
            // OBSTACLE uid n.
            GameObject ins = Instantiate(AllObstacle[o.uid - 100], position, this.transform.rotation, Map.Find("Obstacle"));
            ins.name = o.name;
        }
    }
    /// <summary>
    /// 从MapMessage中读取记录，根据记录生成建筑
    /// </summary>
    private void LoadBuild()
    {
        for (int i = 0; i < MapMessage._instance.builds.Count; i++)
        {
            // Stored building x and y are used directly as the world position, whereas obstacles
            // are converted from map coordinates.
            Vector3 position = new Vector3((float)MapMessage._instance.builds[i].x, (float)MapMessage._instance.builds[i].y, 0);
            GameObject ins = Instantiate(AllBuild[MapMessage._instance.builds[i].id], position, this.transform.rotation, Map.Find("Build"));
            ins.GetComponent<SpriteRenderer>().sortingOrder = 2;
        }
    }

    private static void SetMapDate(MapData data)//数据赋值
    {
        MapMessage._instance.wood = (float)data.wood;
        MapMessage._instance.MapCategory_1 = data.MapCategory;
        MapMessage._instance.builds = data.BuildData;
        MapMessage._instance.goldcoin = (float)data.goldcoin;
        MapMessage._instance.coin = (float)data.coin;
        MapMessage._instance.obstacles = data.Obstacles;
        MapMessage._instance.MapCategoryChange();
        MapMessage._instance.Exp = data.Exp;
        MapMessage._instance.Level = data.Level;
        MapMessage._instance.Materials = data.materials;
    }

    private static MapData GetMapDate()//返回一个MapData对象集合了主要信息
    {
        // Called before MapCategory_1 is read, so the snapshot includes whatever this call
        // updates.
        MapMessage._instance.MapCategoryChangeToCate_1();
        return new MapData(MapMessage._instance.MapCategory_1, MapMessage._instance.builds, MapMessage._instance.wood, MapMessage._instance.goldcoin, MapMessage._instance.coin, MapMessage._instance.obstacles, MapMessage._instance.Level, MapMessage._instance.Exp, MapMessage._instance.Materials);
    }

    private static void SaveProductions()
    {
        Open();
        for (int i = 0; i < MapMessage._instance.Productions.Count; i++)
        {
            // One parameterised UPDATE per item; only the num column is written, matched by uid.
            command = new SqliteCommand("update stash set num=@num where uid=@uid", connection);
            command.Parameters.AddWithValue("@num", MapMessage._instance.Productions[i].num);
            command.Parameters.AddWithValue("@uid", MapMessage._instance.Productions[i].uid);
            command.ExecuteNonQuery();
            command.Dispose();
        }
        Close();
    }
    private static void SaveMapDate()//存储：载入信息并改变sqlitedata中的相关信息
    {
        MapData md = GetMapDate();
        // Item counts go to the database and everything else goes to the JSON file.
        SaveProductions();//物资存储
        string root = Application.dataPath + "/SaveFiles/MapDatebyJson.json";
        string getmd = JsonUtility.ToJson(md);

        // The writer replaces any previous save file.
        StreamWriter file = new StreamWriter(root);
        file.Write(getmd);
        file.Close();
    }
    private static void LoadMapDate()//读取文件函数
    {
        // Without a save file MapMessage keeps its current values, and the building and obstacle
        // loops use whatever lists it already holds.
        if (System.IO.File.Exists(Application.dataPath + "/SaveFiles/MapDatebyJson.json"))
        {
            MapData mapData = JsonMapper.ToObject<MapData>(File.ReadAllText(Application.dataPath + "/SaveFiles/MapDatebyJson.json"));
            SetMapDate(mapData);
            // Runs after SetMapDate so the level display shows the loaded level.
            LevelUI._instance.UpdateLevel();
        }
        else
        {
            Debug.Log("------未找到文件------");
        }
    }
    /// <summary>
    /// 根据Productions数据库的数据生成对应时效制造的东西
    /// </summary>
    /// <param name="read"></param>
    private static void SelectStash(bool read)
    {
        // Cleared first so that a repeated load does not duplicate rows.
        productions.Clear();
        command = new SqliteCommand("SELECT * FROM STASH", connection);
        SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            int uid = reader.GetInt32(0);
            string name = reader.GetString(1);
            int num = reader.GetInt32(2);
            string factory = reader.GetString(8);
            // read keeps the saved count from column 2; otherwise the item starts at 0.
            if (read)
            {
                Production p = new Production(uid, name, num, factory);
                productions.Add(p);
            }
            else
            {
                Production p = new Production(uid, name, 0, factory);
                productions.Add(p);
            }
        }
        reader.Close();
        command.Dispose();
    }
    /// <summary>
    /// 连接数据库
    /// </summary>
    private static void Open()
    {
        string root = Application.dataPath + "/SaveFiles/sqlitedata.db";
        // Each Open replaces the shared static connection, so it must be paired with Close before
        // the next Open.
        connection = new SqliteConnection("Data Source=" + root);
        connection.Open();
    }
    /// <summary>
    /// 关闭连接数据库
    /// </summary>
    private static void Close()
    {
        connection.Close();
    }
}
