/*
 * Fills a grid of stash slots with the player's products and materials from MapMessage, in three
 * tab views: all, products only, or materials only. Slots are addressed as row ContentHor_x and
 * column Image_y with five columns per row, and each view first blanks the grid with Clear and
 * then fills from the top-left. Update re-runs the current tab's view about once per second so
 * shown counts follow stock changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stash : MonoBehaviour
{
    Transform content;
    Image image,All,Pro,Mat;
    Text text;
    Text num;
    Sprite None;

    /// <summary>
    /// Each button array holds the unselected sprite at index 0 and the selected one at index 1.
    /// </summary>
    public Sprite[] button_all;
    public Sprite[] button_pro;
    public Sprite[] button_mat;

    private float refresh_cd=1f;
    private float refresh_time=0f;
    private int change = 0;//0 all 1 pro 2 mat

    void Start()
    {
        All=transform.Find("All").GetComponent<Image>();
        Pro = transform.Find("Produce").GetComponent<Image>();
        Mat = transform.Find("Materials").GetComponent<Image>();
        content =transform.Find("Productions").Find("Content").transform;
        None = Resources.Load<Sprite>("Sprites/None");
        UpdateStash();
    }

    // Update is called once per frame
    void Update()
    {
        // Time accumulates until it passes one second, then the current tab redraws and the timer
        // restarts from zero.
        if (refresh_time<refresh_cd) {
            refresh_time += Time.deltaTime;
            return;
        }
        refresh_time = 0;
        if (change == 0)
        {
                UpdateStash();
                return;
        }
        if (change == 1)
        {
                UpdatePro();
            return;
        }
        UpdateMat();
    }

    public void UpdateStash()
    {
        All.sprite = button_all[1];
        Pro.sprite = button_pro[0];
        Mat.sprite = button_mat[0];
        Clear();
        change = 0;
        int x = 1, y = 1;
        // Materials continue from the next free slot after the products, so both share one grid.
        int[] se=UpdateStashPro(x, y);
        x = se[0];y = se[1];
        UpdateStashMat(x, y);
    }

    public void UpdatePro()
    {
        All.sprite = button_all[0];
        Pro.sprite = button_pro[1];
        Mat.sprite = button_mat[0];
        Clear();
        change = 1;
        int x = 1, y = 1;
        UpdateStashPro(x, y);
    }

    public void UpdateMat()
    {
        All.sprite = button_all[0];
        Pro.sprite = button_pro[0];
        Mat.sprite = button_mat[1];
        Clear();
        change = 2;
        int x = 1, y = 1;
        UpdateStashMat(x, y);
    }

    /// <summary>
    /// Places each product with stock, skipping zero counts, and returns the next free slot as
    /// {row, column}; starting at (1,1), seven products end at (2,3).
    /// </summary>
    private int[] UpdateStashPro(int x,int y)
    {
        for (int i = 0; i < MapMessage._instance.Productions.Count; i++)
        {
            string factory = MapMessage._instance.Productions[i].factory;
            if (MapMessage._instance.Productions[i].num == 0)
            {
                continue;
            }
            Transform pos = content.Find("ContentHor_" + x).Find("Image_" + y);
            image = pos.Find("Image").GetComponent<Image>();
            text = pos.Find("Text").GetComponent<Text>();
            num = pos.Find("Num").GetComponent<Text>();
            Sprite obj = Resources.Load<Sprite>("Sprites/" + factory + "/" + MapMessage._instance.Productions[i].name);
            image.sprite = obj;
            text.text = MapMessage._instance.Productions[i].name;
            num.text = MapMessage._instance.Productions[i].num.ToString();
            y++;
            if (y > 5)
            {
                y = 1; x++;
            }
        }
        return new int[2] { x, y };
    }

    private int[] UpdateStashMat(int x,int y)
    {
        // Wood is kept apart from the Materials list and takes the first material slot when any is
        // held, with a fixed label.
        if (MapMessage._instance.wood > 0)
        {
            Transform pos = content.Find("ContentHor_" + x).Find("Image_" + y);
            image = pos.Find("Image").GetComponent<Image>();
            text = pos.Find("Text").GetComponent<Text>();
            num = pos.Find("Num").GetComponent<Text>();
            Sprite obj = Resources.Load<Sprite>("Sprites/Material/wood");
            image.sprite = obj;
            text.text = "木材";
            num.text = ((int)MapMessage._instance.wood).ToString();
            y++;
            if (y > 5)
            {
                y = 1; x++;
            }
        }
        for (int i = 0; i < MapMessage._instance.Materials.Count; i++)
        {
            // Counts under 1 are skipped, matching the whole-number cast used for display.
            if (MapMessage._instance.Materials[i].num < 1)
            {
                continue;
            }
            Transform pos = content.Find("ContentHor_" + x).Find("Image_" + y);
            image = pos.Find("Image").GetComponent<Image>();
            text = pos.Find("Text").GetComponent<Text>();
            num = pos.Find("Num").GetComponent<Text>();
            Sprite obj = Resources.Load<Sprite>("Sprites/Material/" + MapMessage._instance.Materials[i].name);
            image.sprite = obj;
            text.text = MapMessage._instance.Materials[i].name;
            num.text = ((int)MapMessage._instance.Materials[i].num).ToString();
            y++;
            if (y > 5)
            {
                y = 1; x++;
            }
        }
        return new int[2] { x, y };
    }

    /// <summary>
    /// Blanks as many slots as all products, all materials and the wood slot could fill, so a
    /// smaller redraw leaves no stale entries.
    /// </summary>
    private void Clear()
    {
        int x = 1, y = 1;
        int sum = MapMessage._instance.Materials.Count + MapMessage._instance.Productions.Count + 1;
        for (int i = 0; i < sum; i++)
        {
            Transform pos = content.Find("ContentHor_" + x).Find("Image_" + y);
            image = pos.Find("Image").GetComponent<Image>();
            text = pos.Find("Text").GetComponent<Text>();
            num = pos.Find("Num").GetComponent<Text>();
            image.sprite =None;
            text.text = "";
            num.text = "";
            y++;
            if (y > 5)
            {
                y = 1; x++;
            }
        }
    }
}
