/*
 * Plain record of a produced item: uid, name, count and factory name, with zero and empty strings
 * as defaults.
 */
using UnityEngine;

public class Production
{
    public int uid;
    public string name;
    public int num;
    public string factory;
    public Production(int uid,string name, int num, string factory)
    {
        this.uid = uid;
        this.name = name;
        this.num = num;
        this.factory = factory;
    }

    public Production()
    {
        uid = 0;
        name = "";
        num = 0;
        factory = "";
    }
}
