/*
 * Spawns a placement object for a menu entry when its button is clicked, unless the entry was
 * blacked out as locked; Start hooks the click and loads the placement prefab.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class BulidButton : MonoBehaviour
{
    public SpriteRenderer SR;

    private GameObject Building;

    public GameObject fac;

    private Image image;

    private Button button;

    private void Start()
    {
        button = GetComponent<Button>();

        button.onClick.AddListener(ButtonClick);
        image = GetComponent<Image>();
        string path = "Prefabs/Other/BulidObj";
        Building = Resources.Load<GameObject>(path);
    }

    public void ButtonClick()
    {
        if(image.color == Color.black)
        {
            Tips._instance.UpdateText("未解锁",3);
            return;
        }
        GameObject bulid_c = Instantiate(Building);
        bulid_c.GetComponent<BulidObj>().SetObj(fac);
        bulid_c.GetComponent<SpriteRenderer>().sprite = fac.GetComponent<SpriteRenderer>().sprite;
        SR = bulid_c.GetComponent<SpriteRenderer>();
        // Color.a runs from 0 to 1, so an opaque sprite gets alpha 130 of 255 and the preview is
        // drawn about half transparent.
        SR.color = new Color32(255, 255, 255, (byte)(SR.color.a * 130));
    }

}
