/*
 * Keeps one Gridmaneger reachable through instance, destroys duplicates, and removes grids from
 * allgrids as they are placed, logging once none remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gridmaneger : MonoBehaviour
{
    public static Gridmaneger instance;

    public List<gr> allgrids;
    

    void Awake()
    {

        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void OnPutRight(gr g) {
        allgrids.Remove(g);
        if (allgrids.Count==0)
        {
            Debug.Log("ok");
        }
    }
}
