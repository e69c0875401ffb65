using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mono.Data.Sqlite;

/// <summary>
/// The half-transparent preview of a building being placed: it follows the pointer on the map's
/// cells, places the building on a left click, and is cancelled by Escape or a right click.
/// </summary>
public class BulidObj : MonoBehaviour
{
    private SqliteConnection connection;
    private SqliteCommand command;

    private GameObject fac;
    private Factory factory;
    private int[] cor = new int[2];

    /// <summary>
    /// fac is the prefab "Prefabs/Architecture/" + NAME; its factory row gives the id, size and price.
    /// </summary>
    public void SetObj(GameObject fac)
    {
        this.fac = fac;
        Open();
        Select(fac.name);
        Close();
        MapMessage._instance.locked = true;
    }

    private void Update()
    {
        // 跟随鼠标，吸附到地图格子
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        cor = TransformCoordinate._instance.TransformToCoordinate(mousePosition);
        transform.position = TransformCoordinate._instance.CoordinateToTransform(cor[0], cor[1]);

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Mouse1))//取消建造
        {
            MapMessage._instance.locked = false;
            Destroy(gameObject);
            return;
        }
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            Place();
        }
    }

    /// <summary>
    /// The size by size block centred on the cell must lie inside the map on free cells, and every
    /// price must be held; otherwise a tip says why and the preview waits for another click.
    /// </summary>
    private void Place()
    {
        MapMessage map = MapMessage._instance;
        int x0 = cor[0] - factory.size / 2;
        int y0 = cor[1] - factory.size / 2;
        for (int x = x0; x < x0 + factory.size; x++)
        {
            for (int y = y0; y < y0 + factory.size; y++)
            {
                if (x < 0 || y < 0 || x >= map.map_length || y >= map.map_hight || map.MapCategory[x, y] != 0)
                {
                    Tips._instance.UpdateText("此处无法建造", 3);
                    return;
                }
            }
        }
        for (int i = 0; i < factory.price.Count; i++)
        {
            if (!map.HaveMaterials(factory.price[i], factory.num[i]))
            {
                Tips._instance.UpdateText("材料不足", 3);
                return;
            }
        }
        for (int i = 0; i < factory.price.Count; i++)
        {
            map.DeleteMaterials(factory.price[i], factory.num[i]);
        }

        Transform build = GameObject.FindGameObjectWithTag("Map").transform.Find("Build");
        GameObject ins = Instantiate(fac, transform.position, transform.rotation, build);
        ins.GetComponent<SpriteRenderer>().sortingOrder = 2;
        for (int x = x0; x < x0 + factory.size; x++)
        {
            for (int y = y0; y < y0 + factory.size; y++)
            {
                map.MapCategory[x, y] = factory.id;
            }
        }
        map.builds.Add(new Build(factory.id, transform.position, factory.size, map.builds.Count + 1));
        map.locked = false;
        Destroy(gameObject);
    }

    private void Select(string name)
    {
        command = new SqliteCommand("select * from factory where name=@name", connection);
        command.Parameters.AddWithValue("@name", name);
        SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            int id = reader.GetInt32(0);
            int size = reader.GetInt32(2);
            // price and num are parallel space-separated lists.
            List<string> price = new List<string>(reader.GetString(3).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            List<int> num = reader.GetString(4).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
            factory = new Factory(id, name, size, price, num);
        }
        reader.Close();
        command.Dispose();
    }

    private void Open()
    {
        string path = Application.dataPath + "/SaveFiles/sqlitedata.db";
        connection = new SqliteConnection("Data Source=" + path);
        connection.Open();
    }

    private void Close()
    {
        connection.Close();
    }
}
