/*
 * Data holders for the factory screens: FurnitureProduction is one catalogue row from the stash
 * table, and Product is one queued entry built from such a row.
 */
using System.Collections.Generic;
using UnityEngine;



public class FurnitureProduction
{
    public int id;//工厂家具列表id
    public int uid;//家具统一id
    public string name;
    public int volume;
    public double time;
    public List<string> materials;
    /// <summary>
    /// Paired by index with materials.
    /// </summary>
    public List<int> materialsnum;
    public bool islock;
    public int level;
    public FurnitureProduction(int id, int uid, string name, List<string> materials, List<int> materialsnum, int volume, double time, int level)
    {
        this.id = id;
        this.uid = uid;
        this.name = name;
        this.materials = materials;
        this.materialsnum = materialsnum;
        this.volume = volume;
        this.time = time;
        this.level = level;
    }
}

//生产列表
public class Product
{
    public int id;//工厂家具列表id
    public int uid;//统一的id
    public int volume;
    public string name;
    public int num;//数量
    /// <summary>
    /// Update resets remaining_time to this after each finished unit, so it is the time for one
    /// unit.
    /// </summary>
    public double time;//统一数量的总时间
    public double remaining_time;//剩余时间，默认和积累时长一样长

    public Product(int id, int uid, string name, int num, double time, int volume)
    {
        this.id = id;
        this.uid = uid;
        this.name = name;
        this.num = num;
        this.time = time;
        // Starts full, so the first unit needs the whole time.
        this.remaining_time = time;
        this.volume = volume;
    }
}
