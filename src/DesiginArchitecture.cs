/*
 * Opens the design screen when this object is clicked and closes it on Escape. Start finds the
 * White and Design objects under the BaseCanvas-tagged object and registers a pointer-click entry
 * on this object's EventTrigger. isactivate records that the screen was opened here, so Escape
 * hides it only after such a click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class DesiginArchitecture : MonoBehaviour
{
    private EventTrigger eventTrigger;

    private GameObject White_Obj;
    private GameObject Design_Obj;

    private bool isactivate;

    private void Start()
    {
        Transform parent = GameObject.FindGameObjectWithTag("BaseCanvas").transform;
        White_Obj = parent.Find("White").gameObject;
        Design_Obj = parent.Find("Design").gameObject;

        eventTrigger = GetComponent<EventTrigger>();
        AddPointerClickEvent();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && isactivate)
        {
            isactivate = false;
            White_Obj.SetActive(false);
            Design_Obj.SetActive(false);
        }
    }

    private void AddPointerClickEvent()
    {
        // The trigger entry is built in code, so no click handler needs wiring in the editor, but
        // the EventTrigger component must already be on this object.
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback = new EventTrigger.TriggerEvent();
        UnityAction<BaseEventData> clickCall = new UnityAction<BaseEventData>(PointerClick);
        entry.callback.AddListener(clickCall);
        eventTrigger.triggers.Add(entry);
    }

    private void PointerClick(BaseEventData baseEventData)
    {
        // Clicks are ignored while MapMessage is locked.
        if (MapMessage._instance.locked)
            return;
        isactivate = true;
        White_Obj.SetActive(true);
        Design_Obj.SetActive(true);
    }


}
