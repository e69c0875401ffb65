/*
 * Lets the player select a map obstacle and pay to clear it. Click selects this obstacle,
 * deselects any selected sibling, fills a shared cost panel from the matching MapMessage obstacle
 * entry and points the panel's button at ButtonRemoveClick. While the obstacle is selected, Update
 * makes its sprite pulse. Exit clears the selection and hides the panel, and paying removes the
 * entry, starts the progress bar and destroys the object after the obstacle's time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DestoryObstacle : MonoBehaviour
{
    [HideInInspector]
    public bool isClicked;

    private GameObject ObstacleUI;
    private Button button;
    private Obstacle obstacle;
    private int index;

    public Sprite[] image;

    private GameObject slider;
    public float flicker_time;
    /// <summary>
    /// Half the length of one pulse: 0.5 s of dimming, then 0.5 s of brightening.
    /// </summary>
    private float flicker_cd = 0.5f;
    public float color = 255;

    private SpriteRenderer sprite;

    private Transform parent;

    private void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
        ObstacleUI = GameObject.FindGameObjectWithTag("BaseCanvas").transform.Find("Obstacle").gameObject;
        button = ObstacleUI.transform.Find("Image").GetComponent<Button>();
        // The progress bar sits three levels below this object, each time under the first child.
        slider = this.transform.GetChild(0).GetChild(0).GetChild(0).gameObject;
        parent = this.transform.parent;

    }

    
    private void Update()
    {
        if (!isClicked)
            return;
        if (flicker_time < flicker_cd)
        {
            
            flicker_time += Time.deltaTime;
            // Dims at 300 per second, so half a second takes 255 down to about 105.
            color -= 300 * Time.deltaTime;
            sprite.color = new Color32((byte)(color), (byte)(color), (byte)(color), 255);
        }
        else if (flicker_time < 2 * flicker_cd)
        {
            flicker_time += Time.deltaTime;
            color = System.Math.Min(color + 300 * Time.deltaTime, 255);
            sprite.color = new Color32((byte)(color), (byte)(color), (byte)(color), 255);
        }
        else
            flicker_time = 0;
        // Brightening stops color at 255, because the byte cast would otherwise wrap to a dark
        // value; from there it restarts at 240.
        if (color >= 255)
            color = 240;
    }

    public void Click()
    {
        if (MapMessage._instance.locked)
            return;
        if (isClicked)
        {
            isClicked = false;
            Exit();
            return;
        }
        // Only one obstacle pulses at a time, so every selected sibling is reset to full white;
        // each child of the parent needs this component.
        int n = parent.childCount;
        for(int i = 0; i < n; i++)
        {
            DestoryObstacle do_ = parent.GetChild(i).GetComponent<DestoryObstacle>();
            if (do_.isClicked)
            {
                do_.isClicked = false;
                do_.flicker_time = 0;
                do_.color = 255;
                parent.GetChild(i).GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
            }
        }
        isClicked = true;
        ObstacleUI.SetActive(true);
        for (int i = 0; i < MapMessage._instance.obstacles.Count; ++i)
        {
            // The entry is matched by GameObject name, and index is kept for the later pay click.
            if (MapMessage._instance.obstacles[i].name == gameObject.name)
            {
                index = i;
                obstacle = MapMessage._instance.obstacles[i];

                if (obstacle.Material[0] == "goldcoin")
                {
                    ObstacleUI.transform.Find("Coin").GetComponent<Image>().sprite = image[0];
                }
                else
                {
                    ObstacleUI.transform.Find("Coin").GetComponent<Image>().sprite = image[1];
                }
                ObstacleUI.transform.Find("Num").GetComponent<Text>().text = "" + obstacle.MaterialNum[0];

                // Removing earlier listeners stops the shared button from also clearing an
                // obstacle selected before.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(ButtonRemoveClick);
                break;
            }
        }
    }

    private void ButtonRemoveClick()
    {
        obstacle = MapMessage._instance.obstacles[index];
        string m = obstacle.Material[0];
        int num = obstacle.MaterialNum[0];
        // When the materials are short nothing happens, and the panel stays open.
        if (MapMessage._instance.HaveMaterials(m, num))
        {
            MapMessage._instance.DeleteMaterials(m, num);
            // obstacle still holds the removed entry, so its time and grid position stay usable
            // below.
            MapMessage._instance.obstacles.RemoveAt(index);
            Exit();

            slider.SetActive(true);
            slider.GetComponent<ObstacleProgress>().StartDestory(obstacle.time);
            // Frees the obstacle's map cell by setting its category to 0.
            MapMessage._instance.MapCategory[obstacle.x,obstacle.y] = 0;
            
            Destroy(gameObject, obstacle.time);
        }
    }

    public void Exit()
    {
        isClicked = false;
        flicker_time = 0;
        sprite.color = new Color32(255, 255, 255, 255);
        color = 255;
        ObstacleUI.SetActive(false);
    }
}
