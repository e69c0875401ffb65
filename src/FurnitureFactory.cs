/*
 * Makes this building open its panel on click and swaps its sprite by whether the shared Furniture
 * component reports products. Start reads Furniture from the Fac-tagged object before narrowing
 * canvas_obj to its FurnitureFactory child, so that order must stay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class FurnitureFactory : MonoBehaviour
{
    private SpriteRenderer SR;
    private Furniture furniture;
    public Sprite[] sprites;
    private int now_sprites;
    private EventTrigger eventTrigger;
    private GameObject canvas_obj;
    private void Start()
    {
        SR = GetComponent<SpriteRenderer>();
        eventTrigger = GetComponent<EventTrigger>();
        AddPointerClickEvent();
        canvas_obj = GameObject.FindGameObjectWithTag("Fac");
        furniture = canvas_obj.GetComponent<Furniture>();
        canvas_obj = canvas_obj.transform.Find("FurnitureFactory").gameObject;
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

    private void Update()
    {
        // now_sprites tracks which sprite is shown, so the sprite is set only on a change: zero
        // products shows sprites[1] and any products shows sprites[0]. It starts at 0, so with
        // products at start the renderer keeps its first sprite.
        if(furniture.product_num == 0 && now_sprites == 0)
        {
            SR.sprite = sprites[1];
            now_sprites = 1;
        }
        else if(furniture.product_num > 0 && now_sprites == 1)
        {
            SR.sprite = sprites[0];
            now_sprites = 0;
        }
    }
}
