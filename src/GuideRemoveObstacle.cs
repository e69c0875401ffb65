/*
 * Tutorial step for clearing an obstacle. It destroys itself straight away when no StartGame
 * object exists or its param is 1. Otherwise it shows the first hint and adds a click handler to
 * the named obstacle child, which switches to the second hint. Update treats coin dropping below
 * 100 as the sign that clearing was paid for. At that point it activates Next, grants 50
 * experience once, and destroys itself after three seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class GuideRemoveObstacle : MonoBehaviour
{
    public Transform Obstacle;
    public GameObject[] procedure;
    public GameObject Next;
    int param = 1;
    GameObject tree;
    EventTrigger eventTrigger;
    bool pd = false;
    void Start()
    {
        GameObject obj = GameObject.Find("StartGame");
        if(obj == null)
        {
            param = 1;
        }
        else{
            param = obj.GetComponent<StartGame>().param;
        }
        if(param == 1)
        {
            Destroy(gameObject);
            return;
        }
        procedure[0].SetActive(true);
        Tips._instance.UpdateText("点击障碍物，为您的建筑腾出一块地来吧！", 3f);
        tree = Obstacle.Find("圆_Obs").gameObject;
        eventTrigger = tree.GetComponent<EventTrigger>();
        AddPointerClickEvent();
    }
    void Update()
    {
        if (MapMessage._instance.coin < 100)
        {
            Tips._instance.UpdateText("等待一定时间后清除完成", 3f);
            procedure[1].SetActive(false);
            Next.SetActive(true);
            // Update keeps running every frame until the delayed Destroy takes effect, so pd makes
            // sure the experience is granted only once.
            if (!pd)
            {
                pd = true;
                MapMessage._instance.HarvestExp(50);
            }
            Destroy(gameObject, 3f);
        }
    }
    void AddPointerClickEvent()
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback = new EventTrigger.TriggerEvent();
        UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(PointerClick);
        entry.callback.AddListener(callback);
        eventTrigger.triggers.Add(entry);
    }
    void PointerClick(BaseEventData baseEventData)
    {
        Tips._instance.UpdateText("消耗银币，清除障碍物", 2f);
        procedure[0].SetActive(false);
        procedure[1].SetActive(true);
    }
}
