/*
 * Runs a wood-gathering building. Update accrues wood over time and shows a harvest marker from 10
 * on. Harvest moves the stock into MapMessage's wood and starts a floating "+n" label, and a click
 * on the building opens its panel found under the Fac-tagged object. num holds the ready amount,
 * GetNum whether the label is animating, and pos the label's start position for resetting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class LoggingCamp : MonoBehaviour
{
    private float magnification = 1;
    private const int capacity = 2;
    private float color = 255;

    private float num;

    private EventTrigger eventTrigger;
    private GameObject canvas_obj;
    private GameObject HarvestObj;
    private GameObject NumObj;
    private Text text;
    private Image image;

    private Vector3 pos;

    private bool GetNum;
    private void Start()
    {
        eventTrigger = GetComponent<EventTrigger>();
        AddPointerClickEvent();
        canvas_obj = GameObject.FindGameObjectWithTag("Fac");
        canvas_obj = canvas_obj.transform.Find("LoggingCamp").gameObject;

        NumObj = transform.GetChild(0).Find("Harvest").gameObject;
        text = NumObj.transform.Find("Text").GetComponent<Text>();
        image = NumObj.transform.Find("Image").GetComponent<Image>();
        NumObj.SetActive(false);

        HarvestObj = transform.GetChild(0).Find("HarvestObject").gameObject;
        HarvestObj.SetActive(false);

        pos = NumObj.transform.position;

    }

    private void Update()
    {
        // Accrues 2 per second, so the marker appears after 5 seconds, and num keeps growing past
        // 10 until harvested.
        num += capacity * magnification * Time.deltaTime;
        if (num >= 10)
        {
            HarvestObj.SetActive(true);
            // Holds the fade value full while the marker shows; right after a harvest num is 0, so
            // a running fade is left alone.
            color = 255;
        }

        if (GetNum)
        {
            // The label rises one unit per second while it fades.
            NumObj.transform.position = new Vector3(NumObj.transform.position.x, NumObj.transform.position.y + Time.deltaTime, NumObj.transform.position.z);
            NumObj.SetActive(true);
            color = System.Math.Max(color - 400 * Time.deltaTime, 0);
            text.color = new Color32(255, 255, 255, (byte)color);
            image.color = new Color32(255, 255, 255, (byte)color);

            // color stops at 0, so the byte cast never wraps to opaque.
            if (text.color.a < 0.1f)
            {
                // Alpha drops under 0.1 once color is below about 25, some 0.6 s after a harvest
                // at 400 per second; the label is then hidden and moved back to pos.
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
        MapMessage._instance.wood += num;
        // The label shows only the whole part, so 12.7 shows +12, while the full 12.7 goes to
        // wood.
        text.text = "+" + ((int)num).ToString();
        num = 0;
        color = 255;
        HarvestObj.SetActive(false);

        NumObj.SetActive(true);
        GetNum = true;
    }

    private void AddPointerClickEvent()
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback = new EventTrigger.TriggerEvent();
        UnityAction<BaseEventData> clickCall = new UnityAction<BaseEventData>(PointerClick);
        entry.callback.AddListener(clickCall);
        eventTrigger.triggers.Add(entry);
    }

    private void PointerClick(BaseEventData baseEventData)
    {
        if (MapMessage._instance.locked)
            return;
        canvas_obj.SetActive(true);
    }
}
