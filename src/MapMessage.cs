using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game state that the other scripts read and change: stock, currencies, level, the map's
/// cells, buildings and obstacles. Later copies destroy their whole GameObject.
/// </summary>
public class MapMessage : MonoBehaviour
{
    public static MapMessage _instance;

    public float wood = 3000;
    public float goldcoin = 100;
    public float coin = 100;
    public int Level = 1;
    public int Exp = 0;

    public int map_length = 30;
    public int map_hight = 30;
    /// <summary>
    /// Read as [x, y]. 0 is a free cell, a factory id a building, uid+100 an obstacle.
    /// </summary>
    public int[,] MapCategory;
    /// <summary>
    /// The flat stored form of MapCategory, x * map_hight + y, as MapData saves it.
    /// </summary>
    public int[] MapCategory_1;

    public List<Build> builds = new List<Build>();
    public List<Obstacle> obstacles = new List<Obstacle>();
    public List<MaterialNum> Materials = new List<MaterialNum>();
    public List<Production> Productions = new List<Production>();

    /// <summary>
    /// True while a building is being placed; clicks on the map's objects are ignored then.
    /// </summary>
    public bool locked;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        MapCategory = new int[map_length, map_hight];
        MapCategory_1 = new int[map_length * map_hight];
    }

    public void MapCategoryChange()//存储格式转为地图
    {
        for (int x = 0; x < map_length; x++)
        {
            for (int y = 0; y < map_hight; y++)
            {
                MapCategory[x, y] = MapCategory_1[x * map_hight + y];
            }
        }
    }

    public void MapCategoryChangeToCate_1()//地图转为存储格式
    {
        MapCategory_1 = new int[map_length * map_hight];
        for (int x = 0; x < map_length; x++)
        {
            for (int y = 0; y < map_hight; y++)
            {
                MapCategory_1[x * map_hight + y] = MapCategory[x, y];
            }
        }
    }

    /// <summary>
    /// "wood", "goldcoin" and "coin" are the fields of those names; any other name is the Materials
    /// entry of that name, and a missing entry has none.
    /// </summary>
    public bool HaveMaterials(string name, int num)
    {
        if (name == "wood")
            return wood >= num;
        if (name == "goldcoin")
            return goldcoin >= num;
        if (name == "coin")
            return coin >= num;
        MaterialNum m = Materials.Find(x => x.name.Equals(name));
        return m != null && m.num >= num;
    }

    public void DeleteMaterials(string name, int num)
    {
        AddMaterials(name, -num);
    }

    /// <summary>
    /// A missing entry is added. The gold and coin counters are refreshed after those change.
    /// </summary>
    public void AddMaterials(string name, int num)
    {
        if (name == "wood")
        {
            wood += num;
        }
        else if (name == "goldcoin")
        {
            goldcoin += num;
            GoldNum._instance.UpdateNum();
        }
        else if (name == "coin")
        {
            coin += num;
            CoinNum._instance.UpdateNum();
        }
        else
        {
            MaterialNum m = Materials.Find(x => x.name.Equals(name));
            if (m == null)
            {
                Materials.Add(new MaterialNum(name, num));
            }
            else
            {
                m.num += num;
            }
        }
    }

    /// <summary>
    /// The receiver of ControlConsole's three-part command: { name, num }.
    /// </summary>
    void AddMaterials(object[] value)
    {
        AddMaterials((string)value[0], (int)value[1]);
    }

    /// <summary>
    /// Each level needs Level * 100 exp; what is over carries on to the next, and every new level
    /// shows the level-up panel, whose last rewards Clear empties before UpdateLevel grants the new.
    /// </summary>
    public void HarvestExp(int exp)
    {
        Exp += exp;
        while (Exp >= Level * 100)
        {
            Exp -= Level * 100;
            Level++;
            LevelUp.instance.gameObject.SetActive(true);
            LevelUp.instance.Clear();
            LevelUp.instance.UpdateLevel();
        }
        LevelUI._instance.UpdateLevel();
    }

    void OnApplicationQuit()//退出时存档
    {
        SaveGame.SaveThisGame();
    }
}
