/*
 * Serializable record of one placed building, holding an id, serial, size and 2D position; the
 * Vector3 constructor keeps x and y and drops z.
 */
using UnityEngine;

[System.Serializable]
public class Build
{
    public int id;
    public double x;
    public double y;
    public int serial;
    public int size;
    public Build(int id, Vector3 pos_T, int size, int serial){
        this.id = id;
        x = pos_T.x;
        y = pos_T.y;
        this.size = size;
        this.serial = serial;
    }
    public Build(){
        id = 0;
        x = 0;
        y = 0;
        size = 0;
        serial = 0;
    }
}
