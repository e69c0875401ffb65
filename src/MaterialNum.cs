/*
 * Serializable name and amount pair; the constructor's float amount is stored as a double.
 */
using UnityEngine;

[System.Serializable]
public class MaterialNum
{
    public string name;
    public double num;
    public MaterialNum(string name, float num){
        this.name = name;
        this.num = num;
    }
    public MaterialNum(){
        this.name = "";
        this.num = 0;
    }
}
