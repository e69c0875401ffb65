/*
 * Serializable record of one map obstacle: uid, name, grid x and y, a time value, and the lists
 * Material and MaterialNum. The full constructor keeps the caller's lists, and the empty one
 * creates empty lists.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Obstacle
{
    public int uid;
    public string name;
    public int x;
    public int y;
    public int time;
    public List<string> Material;
    public List<int> MaterialNum;
    public Obstacle(int uid, string name, int x, int y, int time, List<string> Material, List<int> MaterialNum)
    {
        this.uid = uid;
        this.name = name;
        this.x = x;
        this.y = y;
        this.time = time;
        this.Material = Material;
        this.MaterialNum = MaterialNum;
    }
    public Obstacle()
    {
        uid = 0;
        name = "";
        x = 0;
        y = 0;
        time = 0;
        Material = new List<string>();
        MaterialNum = new List<int>();
    }
}
