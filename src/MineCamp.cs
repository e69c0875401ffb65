/*
 * Runs a mining building that fills one stock over time and, on harvest, adds that same amount to
 * four material entries in MapMessage's Materials list. Start hides the marker and the label,
 * records the label's start position, and finds or creates each entry by name, keeping the four
 * indexes. Update accrues the stock, shows the harvest marker from 10 on, and animates the
 * floating "+n" label after a harvest.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class MineCamp : MonoBehaviour
{
    private float magnification = 1;
    private const int capacity = 2;
    private float color = 255;

    /// <summary>
    /// The positions in Materials of the four entries Harvest feeds; they are set once in Start.
    /// </summary>
    private int index;
    private int index_1;
    private int index_2;
    private int index_3;

    private float num;

    
    private GameObject HarvestObj;
    private GameObject NumObj;
    private Text text;
    private Image image;

    private Vector3 pos;

    private bool GetNum;

    private void Start()
    {

        NumObj = transform.GetChild(0).Find("Harvest").gameObject;
        text = NumObj.transform.Find("Text").GetComponent<Text>();
        image = NumObj.transform.Find("Image").GetComponent<Image>();
        NumObj.SetActive(false);

        HarvestObj = transform.GetChild(0).Find("HarvestObject").gameObject;
        HarvestObj.SetActive(false);

        pos = NumObj.transform.position;


        string name = "石头";
         // FindIndex returns -1 when no entry has the name, so a zero entry is appended and looked
         // up again.
         index = MapMessage._instance.Materials.FindIndex(x => x.name.Equals(name));
        if(index == -1)
        {
            MaterialNum m = new MaterialNum(name, 0);
            MapMessage._instance.Materials.Add(m);
            index = MapMessage._instance.Materials.FindIndex(x => x.name.Equals(name));
        }

        name = "陶土";
        index_1 = MapMessage._instance.Materials.FindIndex(x => x.name.Equals(name));
        if (index_1 == -1)
        {
            MaterialNum m = new MaterialNum(name, 0);
            MapMessage._instance.Materials.Add(m);
            index_1 = MapMessage._instance.Materials.FindIndex(x => x.name.Equals(name));
        }

        name = "铁";
        index_2 = MapMessage._instance.Materials.FindIndex(x => x.name.Equals(name));
        if (index_2 == -1)
        {
            MaterialNum m = new MaterialNum(name, 0);
            MapMessage._instance.Materials.Add(m);
            index_2 = MapMessage._instance.Materials.FindIndex(x => x.name.Equals(name));
        }

        name = "白铁";
        index_3 = MapMessage._instance.Materials.FindIndex(x => x.name.Equals(name));
        if (index_3 == -1)
        {
            MaterialNum m = new MaterialNum(name, 0);
            MapMessage._instance.Materials.Add(m);
            index_3 = MapMessage._instance.Materials.FindIndex(x => x.name.Equals(name));
        }
    }

    private void Update()
    {
        // Accrues 2 per second, so the marker appears 5 seconds after the last harvest.
        num += capacity * magnification * Time.deltaTime;
        if (num >= 10)
        {
            HarvestObj.SetActive(true);
            // Keeps the fade value full while stock is ready; right after a harvest num is 0, so
            // this does not cut the label's fade short.
            color = 255;
        }

        if (GetNum)
        {
            NumObj.transform.position = new Vector3(NumObj.transform.position.x, NumObj.transform.position.y + Time.deltaTime, NumObj.transform.position.z);
            NumObj.SetActive(true);
            // 400 per second fades the label in about 0.6 s. color stops at 0, so the byte cast
            // never wraps.
            color = System.Math.Max(color - 400 * Time.deltaTime, 0);
            text.color = new Color32(255, 255, 255, (byte)color);
            image.color = new Color32(255, 255, 255, (byte)color);

            // Alpha below 0.1 means color under about 25, so the label is cleared, hidden and put
            // back at pos for the next harvest.
            if(text.color.a < 0.1f)
            {
                color = 0;
                text.color = new Color32(255, 255, 255, 0);
                image.color = new Color32(255, 255, 255, 0);
                
                GetNum = false;
                NumObj.transform.position = pos;
                NumObj.SetActive(false);
            }
        }
    }

    public void Harvest()
    {
        if (MapMessage._instance.locked)
            return;
        // Every one of the four entries receives the full amount, so 10.4 ready adds 10.4 to each
        // and shows +10.
        MapMessage._instance.Materials[index].num += num;
        MapMessage._instance.Materials[index_1].num += num;
        MapMessage._instance.Materials[index_2].num += num;
        MapMessage._instance.Materials[index_3].num += num;
        text.text = "+" + ((int)num).ToString();
        num = 0;
        color = 255;
        HarvestObj.SetActive(false);

        NumObj.SetActive(true);
        GetNum = true;
    }

}
