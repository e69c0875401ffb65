/*
 * Serializable save snapshot of the map: cell categories, level and experience, buildings,
 * resources, obstacles and materials. The empty constructor builds the new-game defaults and sizes
 * MapCategory as map_length * map_hight, so MapMessage._instance must already exist. It starts
 * with 3000 wood, 100 goldcoin and 100 coin at level 1.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapData : MonoBehaviour
{
    public int[] MapCategory;
    public int Level;
    public int Exp;
    public List<Build> BuildData;
    public double wood;
    public double goldcoin;
    public double coin;
    public List<Obstacle> Obstacles;
    public List<MaterialNum> materials;
    public MapData(int[] MapCategory, List<Build> BuildData, double wood, double goldcoin, double coin, List<Obstacle> Obstacles,int Level, int Exp, List<MaterialNum> materials){
        this.MapCategory = MapCategory;
        this.BuildData = BuildData;
        this.wood = wood;
        this.goldcoin = goldcoin;
        this.coin = coin;
        this.Obstacles = Obstacles;
        this.Level = Level;
        this.Exp = Exp;
        this.materials = materials;
    }
    public MapData(){
        MapCategory = new int[MapMessage._instance.map_length * MapMessage._instance.map_hight];
        BuildData = new List<Build>();
        wood = 3000;
        goldcoin = 100;
        coin = 100;
        Level = 1;
        Exp = 0;
        materials = new List<MaterialNum>();
    }
}
