/*
 * Tutorial step that waits 1.5 seconds, then guides the player to open the build panel and place a
 * logging building by switching hint objects in procedure and posting tips. Once the Build
 * transform has a child and the panel step is over, it grants 50 experience and destroys itself.
 */
using UnityEngine;

public class GuideBuildLogging : MonoBehaviour
{
    public GameObject[] procedure;
    public GameObject buildecanvas;
    public Transform Build;
    float cd = 1.5f;
    float time;
    bool start = false;
    bool pdNO2 = false;
    // Update is called once per frame
    void Update()
    {
        if (time > cd && !start)
        {
            start = true;
            Tips._instance.Clear();
            Tips._instance.UpdateText("点击建造界面", 3f);
            procedure[0].SetActive(true);
        }
        else
        {
            time += Time.deltaTime;
        }
        if (buildecanvas.activeSelf && start)
        {
            procedure[0].SetActive(false);
            procedure[1].SetActive(true);
            Tips._instance.UpdateText("点击建造伐木场", 3f);
            pdNO2 = true;
        }
        if (!buildecanvas.activeSelf && start && pdNO2)
            {
                pdNO2 = false;
                procedure[1].SetActive(false);
                Tips._instance.UpdateText("伐木场可以生产木头，点击伐木场还可生产半成品", 3f);
            }
        // Checking !pdNO2 holds back the reward while the build panel is still open.
        if (Build.childCount > 0 && !pdNO2)
        {
            MapMessage._instance.HarvestExp(50);
            Destroy(gameObject);
        }
    }
}
