using UnityEngine;
using UnityEngine.UI;
public class WoodNum : MonoBehaviour
{
    Text text;
    float refresh_cd = 1f;
    float refresh_time;
    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<Text>();
        string value = "";
        value += (int)MapMessage._instance.wood;
        text.text = value;
    }

    // Update is called once per frame
    void Update()
    {
        // The wood count is polled once a second instead of every frame.
        if (refresh_time < refresh_cd)
        {
            refresh_time += Time.deltaTime;
        }
        else
        {
            refresh_time = 0;
            string value = "";
            value += (int)MapMessage._instance.wood;
            text.text = value;
        }
    }
}
