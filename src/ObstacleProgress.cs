/*
 * Slider that fills over time once StartDestory is called; halfway through a 3-second clear, at
 * 1.5 s, it shows 0.5.
 */
using UnityEngine;
using UnityEngine.UI;
public class ObstacleProgress : MonoBehaviour
{
    Slider slider;
    bool start = false;
    int des_time;
    float time;
    void Start()
    {
        slider = GetComponent<Slider>();
    }

    // Update is called once per frame
    void Update()
    {
        if (start)
        {
            time += Time.deltaTime;
            slider.value = time / des_time;
        }
    }
    public void StartDestory(int des_time)
    {
        this.des_time = des_time;
        start = true;
    }
}
