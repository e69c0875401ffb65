/*
 * Grid piece that, once put right, flags itself and leaves the manager's pending list.
 */
using UnityEngine;

public class gr : MonoBehaviour
{

    public bool hasPut;

    public void OnPutRight() {
        
        hasPut =true;
        Gridmaneger.instance.OnPutRight(this);
    }

    void Start()
    {
        


    }

    void Update()
    {
        
    }
}
