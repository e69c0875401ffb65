/*
 * Makes this building open its panel on click and swaps its sprite by whether the shared Hardware
 * component reports products. Start reads Hardware from the Fac-tagged object before narrowing
 * canvas_obj to its HardwareFactory child, so that order must stay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class HardwareFactory : MonoBehaviour
{
    private EventTrigger eventTrigger;
    private GameObject canvas_obj;

    private Hardware hardware;

    private SpriteRenderer SR;
    public Sprite[] sprites;
    private int now_sprites;
    
    private void Start()
    {
        eventTrigger = GetComponent<EventTrigger>();
        SR = GetComponent<SpriteRenderer>();
        AddPointerClickEvent();
        canvas_obj = GameObject.FindGameObjectWithTag("Fac");
        hardware = canvas_obj.GetComponent<Hardware>();
        canvas_obj = canvas_obj.transform.Find("HardwareFactory").gameObject;

    }


    private void Update()
    {
        // now_sprites remembers which sprite is shown, so the sprite is assigned only when it
        // changes: zero products gives sprites[1] and any products gives sprites[0]. It starts at
        // 0, so with products at start the renderer keeps its first sprite.
        if (hardware.product_num == 0 && now_sprites == 0)
        {
            SR.sprite = sprites[1];
            now_sprites = 1;
        }
        else if (hardware.product_num > 0 && now_sprites == 1)
        {
            SR.sprite = sprites[0];
            now_sprites = 0;
        }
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
        // Ignored while MapMessage is locked.
        if (MapMessage._instance.locked)
            return;
        canvas_obj.SetActive(true);
    }
}
