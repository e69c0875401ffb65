/*
 * Runs one pottery workshop. On Awake it loads the Pottery recipes from the SQLite stash table in
 * level order, then fills a three-column recipe grid with the recipes unlocked at the current
 * level. Addproduct shows a recipe's details and, after DeleteMaterials takes its materials,
 * either adds to the last queue entry when it is the same recipe or appends a new entry, up to
 * five entries. Each frame Update counts down only the head entry; when it reaches zero one item
 * finishes, its volume goes to MapMessage.Productions, and the timer restarts. DeleteList refunds
 * one queued item, and UpdateProduceList redraws the five queue slots after every change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;

public class Pottery : MonoBehaviour
{
    SqliteConnection connection;
    SqliteCommand command;
    /// <summary>
    /// Recipes in level order, with ids starting at 1 in list order, so the recipe with id n sits
    /// at index n - 1 wherever productions[id-1] is used.
    /// </summary>
    internal List<FurnitureProduction> productions= new List<FurnitureProduction>();//做成改为非静态
    /// <summary>
    /// Production queue: each entry is one recipe with a count still to make, and Update times only
    /// entry 0.
    /// </summary>
    internal List<Product> product = new List<Product>();//做成改为非静态
    /// <summary>
    /// Count of unlocked recipes. Because the list is sorted by level, these are the first
    /// product_num entries, so ids 1..product_num are the ones that can be queued.
    /// </summary>
    public int product_num;
    /// <summary>
    /// Queue capacity, and also the number of slots UpdateProduceList redraws; it matches the
    /// five-element product_image array.
    /// </summary>
    private int list_num = 5;
    /// <summary>
    /// Level the recipe grid was last built for; Update rebuilds the grid when MapMessage's level
    /// rises above it.
    /// </summary>
    private int now_level;
    private Image image;
    private Image big_image;
    private Text introduction;
    private GameObject[] UI;
    private Transform canvas;
    private Image[] product_image = new Image[5];
    GameObject canvas_obj;

    void Awake()
    {
        // The connection is only needed while Select reads the recipes, so it is closed before any
        // UI setup.
        Open();
        Select();
        Close();
        canvas_obj = GameObject.FindGameObjectWithTag("Fac");//寻找对应建筑
        canvas_obj = canvas_obj.transform.Find("PotteryFactory").gameObject;
        canvas = canvas_obj.transform;
        now_level = MapMessage._instance.Level;

        Transform content = canvas.transform.Find("Produce").Find("Content").transform;
        
        for (int i = 0; i < content.childCount; i++)
        {
            // Queue slot i is the i-th child of Produce/Content; its child 0 shows the time and
            // child 1 the count, as Update and UpdateProduceList expect.
            product_image[i] = content.GetChild(i).GetComponent<Image>();
        }
        
        UpdateProList();

        // Children 1 and 2 of Introduce are the large picture and the text that Addproduct fills.
        big_image = canvas.Find("Introduce").GetChild(1).GetComponent<Image>();
        introduction = canvas.Find("Introduce").GetChild(2).GetComponent<Text>();
    }
    private void UpdateProList()//更新可用的可制造家具列表
    {
        Transform content = canvas.Find("Productions").Find("Content").transform;
        Transform child;
        int i = 0,j = 0;
        product_num = 0;
        for(int k=0; k<productions.Count; k++)
        {
            if(productions[k].level <= MapMessage._instance.Level)
            {
                product_num++;
                // Cells go three to a row: k = 0, 1, 2 land in row 0, columns 0 to 2, and k = 3
                // starts row 1 at column 0. The row comes from k while j counts only unlocked
                // cells; the two agree because unlocked recipes form a prefix of the list.
                if(k%3 == 0 && k != 0)
                {
                    i++;
                }
                if(j == 3)
                {
                    j = 0;
                }
                child = content.GetChild(i);
                child = child.GetChild(j);
                image = child.Find("Image").GetComponent<Image>();

                Sprite sprite = Resources.Load<Sprite>("Sprites/Pottery/" + productions[k].name);
                image.sprite = sprite;
                child.GetChild(0).GetComponent<Text>().text = productions[k].name;
                j++;
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (MapMessage._instance.Level > now_level)
        {
            now_level = MapMessage._instance.Level;
            UpdateProList();
        }
        // With an empty queue there is nothing to time.
        if (product.Count == 0)
        {
            return;
        }
        product[0].remaining_time = product[0].remaining_time - Time.deltaTime;//每帧减少相应时间
        // Example: 3725.4 seconds left gives h = 1, m = 2 and s = 5, shown as "1h2m5s".
        int h = (int) product[0].remaining_time/3600;
        int m = (int) (product[0].remaining_time%3600)/60;
        int s = (int) (product[0].remaining_time%60);
        string time = h.ToString() + "h" + m.ToString() + "m" + s.ToString() + "s";
        product_image[0].transform.GetChild(0).GetComponent<Text>().text = time;//更新UI
        // At most one item finishes per frame, and any time left below zero is dropped when the
        // timer resets to the full time.
        if (product[0].remaining_time <= 0)//大于等于一件制作时间到了，个数减少，MapMessage的增加
        {
            product[0].num--;
            product[0].remaining_time = product[0].time;
            // Stock is found at uid - 1, so MapMessage.Productions must hold the row with uid n at
            // index n - 1.
            MapMessage._instance.Productions[product[0].uid-1].num += product[0].volume;
            if (product[0].num == 0)
            {
                // The next entry becomes the timed one, starting from whatever remaining_time it
                // holds.
                product.RemoveAt(0);
            }
            UpdateProduceList();
        }
    }
    public void Addproduct(int id)//往最后一个添加/队列添加
    {
        // id is the 1-based recipe id; ids above product_num belong to recipes still locked at
        // this level.
        if (id > product_num)//人太多了
        {
            return;
        }
        // The details are shown before any queue or material check, so the Introduce panel updates
        // even when nothing gets queued.
        Sprite sprite = Resources.Load<Sprite>("Sprites/Pottery/" + productions[id-1].name);
        big_image.sprite = sprite;
        string str = "";
        for(int i=0; i<productions[id-1].materials.Count; i++)
        {
            str += productions[id-1].materials[i];
            str = str + ":" + productions[id-1].materialsnum[i].ToString();
            str += '\n';
        }
        int h = (int) productions[id-1].time/3600;
        int m = (int) (productions[id-1].time%3600)/60;
        int s = (int) (productions[id-1].time%60);
        string time = h.ToString() + ":" + m.ToString() + ":" + s.ToString();
        str = str + "制作时间:" + time + " / " + productions[id-1].volume.ToString() + "个";
        str += '\n';
        introduction.text = str;
        
        // Repeating the last queued recipe only raises its count, so it needs no new slot and is
        // accepted even when five entries are queued.
        if(product.Count>0 && id == product[product.Count-1].id)//list非空且和最后一个需要制作的物品相同
        {
            if(!DeleteMaterials(id))
            {
                return;
            }
            product[product.Count-1].num++;
            UpdateProduceList();
            return;
        }
        if(product.Count>=list_num ||( product.Count>0 &&id>productions[productions.Count-1].id))//不能制作或者队列已满
        {
            return;
        }
        // Materials are taken only after the capacity checks pass, so a rejected request costs
        // nothing.
        if(!DeleteMaterials(id))
        {
            return;
        }
        Product p = new Product(id,productions[id-1].uid, productions[id-1].name, 1, productions[id-1].time, productions[id-1].volume); 
        
        product.Add(p);//上面事物都没发生，创建Product存到list中
        UpdateProduceList();
        
    }

    public void DeleteList(int id)
    {
        // id is the 1-based queue slot. One item's materials are refunded, then the slot's count
        // drops by one or the entry is removed.
        if(id>product.Count)
        {
            return;
        }
        for(int i=0; i<productions[product[id-1].id-1].materials.Count; i++)
        {
            MapMessage._instance.AddMaterials(productions[product[id-1].id-1].materials[i],productions[product[id-1].id-1].materialsnum[i]);
        }
        if(product[id-1].num == 1)
        {
            product.RemoveAt(id-1);
            // After a removal, entries that are now next to each other are merged if they are the
            // same recipe: [A×2, B×1, A×3] with slot 2 deleted becomes [A×5].
            if(id>1 && product.Count>=id && product[id-1].id == product[id-2].id)
            {
                product[id-2].num += product[id-1].num;
                product.RemoveAt(id-1);
            }
        }
        else
        {
            product[id-1].num --;
        }
        UpdateProduceList();
    }

    public bool DeleteMaterials(int id)
    {
        bool enough = true;
        // A first pass only checks every material; a tip is shown for each material that falls
        // short.
        for(int i=0; i<productions[id-1].materials.Count; i++)//检查材料
        {
            string str = productions[id-1].materials[i];
            if(!MapMessage._instance.HaveMaterials(str,productions[id - 1].materialsnum[i]))
            {
                enough = false;
                Tips._instance.gameObject.SetActive(true);
                Tips._instance.UpdateText("材料不足",3.0f);
                Debug.Log("材料不足");
            }
        }
        if(enough)
        {
            // Materials are deducted only when all of them are sufficient, so a recipe is never
            // partly paid for. A recipe with no materials returns true.
            for(int i=0; i<productions[id-1].materials.Count; i++)
            {
                string str = productions[id-1].materials[i];
                MapMessage._instance.DeleteMaterials(str, productions[id - 1].materialsnum[i]);//减少材料
            }
        }
        return enough;
    }
    public void DebugList()
    {
        for(int i=0; i<product.Count; i++)
        {
            Debug.Log("id:"+ product[i].id.ToString() + " num:" + product[i].num.ToString());
        }
        Debug.Log("------------------------------------------");
    }

    public void UpdateProduceList()//ui
    {
        for(int i=0; i<list_num; i++)
        {
            Sprite sp = Resources.Load<Sprite>("Sprites/None");
            // Slots past the end of the queue get the Sprites/None picture and blank time and
            // count texts.
            if (i>=product.Count)
            {
                product_image[i].transform.Find("Photo").GetComponent<Image>().sprite = sp;
                product_image[i].transform.GetChild(0).GetComponent<Text>().text = " ";
                product_image[i].transform.GetChild(1).GetComponent<Text>().text = " ";
                continue;
            }
            Sprite sprite = Resources.Load<Sprite>("Sprites/Pottery/" + product[i].name);
            product_image[i].transform.Find("Photo").GetComponent<Image>().sprite = sprite;
            string str = product[i].num.ToString();
            product_image[i].transform.GetChild(1).GetComponent<Text>().text = str;
            // Only entry 0 counts down in Update, which also rewrites slot 0's time every frame in
            // its own h/m/s form.
            int h = (int) product[i].remaining_time/3600;
            int m = (int) (product[i].remaining_time%3600)/60;
            int s = (int) (product[i].remaining_time%60);
            string time = h.ToString() + ":" + m.ToString() + ":" + s.ToString();
            product_image[i].transform.GetChild(0).GetComponent<Text>().text = time;
        }
    }

    private void Open()
    {
        // The same database file that SaveGame reads and updates.
        string root = Application.dataPath + "/SaveFiles/sqlitedata.db";
        connection = new SqliteConnection("Data Source=" + root);
        connection.Open();
    }
    private void Close()
    {
        connection.Close();
    }

    /// <summary>
    /// Columns used: 0 uid, 1 name, 4 volume, 5 time in seconds, 6 names and 7 counts split on
    /// spaces, and 14 level. Columns 2 and 3 are read and discarded. The names and counts are
    /// paired by index, and int.Parse throws on a non-numeric count.
    /// </summary>
    private void Select()
    {
        // i becomes the recipe id, counting from 1 in query order.
        int i=1;
        // Ordering by level is what makes the unlocked recipes a prefix of productions.
        command = new SqliteCommand("select * from stash where factory='Pottery' order by level", connection);
        SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            int uid = reader.GetInt32(0);
            string name = reader.GetString(1);
            reader.GetInt32(2);
            reader.GetBoolean(3);
            int volume = reader.GetInt32(4);
            double time = reader.GetDouble(5);
            string materials = reader.GetString(6);
            string materialsnum = reader.GetString(7);
            int level = reader.GetInt32(14);
            List<string> ma = new List<string>(materials.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            List<string> man = new List<string>(materialsnum.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            List<int> manum = man.Select(int.Parse).ToList();
            FurnitureProduction f = new FurnitureProduction(i, uid, name, ma, manum, volume, time, level);
            productions.Add(f);
            i++;
        }
        reader.Close();
        command.Dispose();
    }
}
