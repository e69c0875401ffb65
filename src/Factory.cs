/*
 * Plain data holder for a factory type; the full constructor stores the caller's price and num
 * lists themselves, not copies.
 */
using System.Collections.Generic;
using UnityEngine;

public class Factory
{
    public int id;
    public string name;
    public int size;
    public List<string> price;
    public List<int> num;
    public Factory(int id,string name, int size, List<string> price, List<int> num){
        this.id = id;
        this.name = name;
        this.size = size;
        this.price = price;
        this.num = num;
    }
    public Factory(){
        
    }
}
