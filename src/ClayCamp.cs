/*
 * Adds to a shared material entry at a steady rate: Start finds or creates the entry by name in
 * MapMessage's Materials list and keeps its index, and Update grows that entry every frame.
 */
using UnityEngine;

public class ClayCamp : MonoBehaviour
{
    private float magnification = 1;
    private const int capacity = 2;

    private int index;

    private void Start()
    {
        string name = "陶土";
        index = MapMessage._instance.Materials.FindIndex(x => x.name.Equals(name));
        if (index == -1)
        {
            MaterialNum m = new MaterialNum(name, 0);
            MapMessage._instance.Materials.Add(m);
            index = MapMessage._instance.Materials.FindIndex(x => x.name.Equals(name));
        }
    }


    private void Update()
    {
        // capacity times magnification gives 2 units per second, scaled by the frame time.
        MapMessage._instance.Materials[index].num += capacity * magnification * Time.deltaTime;
    }
}
