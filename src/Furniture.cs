/*
 * Runs a furniture factory screen. On wake it reads the Furniture rows of the stash table from a
 * local SQLite file into productions, then fills the catalogue grid with the entries whose level
 * is unlocked. Clicking a catalogue entry shows its materials and time, pays for it through
 * MapMessage and queues it in product, up to five entries. Clicking a queue slot refunds one unit.
 * Each frame only the head of the queue counts down, and every finished unit adds its volume to
 * MapMessage's production stock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using System.Linq;
using System.Data;

public class Furniture : MonoBehaviour
{
    private SqliteConnection connection;
    private SqliteCommand command;
    /// <summary>
    /// Select fills this once, in level order. An entry's id is its 1-based position, so every
    /// method looks one up as productions[id - 1].
    /// </summary>
    internal List<FurnitureProduction> productions = new List<FurnitureProduction>();//上期游戏数据库中保存的物体
    /// <summary>
    /// Only index 0 counts down. Repeated clicks on the item held by the last entry raise that
    /// entry's num instead of adding a new entry.
    /// </summary>
    internal List<Product> product= new List<Product>();//当前正在生产的物体
    /// <summary>
    /// Caps the queue length, and UpdateProduceList redraws exactly this many slots.
    /// </summary>
    int list_num = 5;//生产列表中的数量
    /// <summary>
    /// UpdateProList recomputes this as the count of unlocked entries, and Addproduct uses it as
    /// the highest accepted id.
    /// </summary>
    public int product_num;

     /// <summary>
     /// The level the catalogue grid was last built for; Update rebuilds the grid when MapMessage's
     /// level rises above it.
     /// </summary>
     int now_level;
    Image[] product_image = new Image[5];//生产列表中的图片（出现也就只会有五个位置）
    Image image;
    Image big_image;
    Text introduction;
    GameObject[] UI;
    Transform canvas;
    GameObject canvas_obj;

    void Awake()
    {
        // 链接数据库
        Open();//打开链接数据库
        // Must run before UpdateProList, which reads productions.
        Select();//从数据库中查询
        Close();//把数据从数据库中取出后就要关闭链接
        canvas_obj = GameObject.FindGameObjectWithTag("Fac");
        canvas_obj = canvas_obj.transform.Find("FurnitureFactory").gameObject;
        canvas = canvas_obj.transform;
        now_level = MapMessage._instance.Level;
        Transform Cons=canvas.transform.Find("Produce").Find("Content").transform;
        // Each child of Produce/Content becomes a queue slot in child order; slot 0 is where
        // Update shows the running timer.
        for (int i=0;i<Cons.childCount;++i) {
            product_image[i] = Cons.GetChild(i).GetComponent<Image>();
        }

        UpdateProList();

        big_image = canvas.Find("Introduce").GetChild(1).GetComponent<Image>();
        introduction = canvas.Find("Introduce").GetChild(2).GetComponent<Text>();
    }

    void UpdateProList() {
        Transform products = canvas.Find("Productions").Find("Content").transform;
        Transform obj;
        int x = 0;//行数
        int y = 0;//列数
        product_num = 0;
        // Select sorted by level, so the unlocked entries form a prefix and entry i lands in row i
        // / 3, column i % 3. For example, the fifth entry (i = 4) goes to row 1, column 1.
        for (int i = 0; i < productions.Count; i++)
        {
            if (productions[i].level <= MapMessage._instance.Level)
            {
                product_num++;
                if (i % 3 == 0 && i != 0)
                {
                    x++;
                }
                if (y == 3)
                {
                    y = 0;
                }
                obj = products.GetChild(x);
                obj = obj.GetChild(y);
                image = obj.Find("Image").GetComponent<Image>();
                Sprite sprite1 = Resources.Load<Sprite>("Sprites/Furniture/" + productions[i].name);
                
                image.sprite = sprite1;
                obj.GetChild(0).GetComponent<Text>().text = productions[i].name;

                y++;
            }
        }
    }
    void Update() {


        // Rebuilds the catalogue once when the level rises, so newly unlocked entries appear.
        if (MapMessage._instance.Level > now_level) {
            
            now_level = MapMessage._instance.Level;
            UpdateProList();
        }
        if (product.Count == 0)
        {
            return;
        }
        // remaining_time is in seconds, since it is reduced by Time.deltaTime.
        product[0].remaining_time -= Time.deltaTime;
        // Formats as unpadded h:m:s. For example, 3725 s gives 1 hour, 125 / 60 = 2 minutes and 5
        // seconds, so "1:2:5".
        int hours = (int)(product[0].remaining_time / (60 * 60));
        int minutes = (int)((product[0].remaining_time % (60 * 60)) / (60));
        int seconds = (int)(product[0].remaining_time % 60);
        string text = hours + ":" + minutes + ":" + seconds;
        product_image[0].transform.GetChild(0).GetComponent<Text>().text = text;
        // One unit is done. The countdown restarts from time for the next unit, and volume is
        // added to the stock entry at uid - 1, which makes uid a 1-based index into MapMessage's
        // Productions.
        if (product[0].remaining_time<=0) {
            product[0].num--;
            product[0].remaining_time=product[0].time;
            MapMessage._instance.Productions[product[0].uid-1].num+=product[0].volume;
            // The entry leaves the queue only after its last unit, and the redraw shifts later
            // entries up one slot.
            if (product[0].num == 0)
            {
                product.RemoveAt(0);
            }
            UpdateProduceList();
        }
    }
    //生产物体被点击
    public void Addproduct(int id) {
        // id is the 1-based catalogue position. Ids above product_num belong to entries that are
        // still locked, because unlocked ones come first.
        if (id>product_num) {
            return;
        }
        //生产物体的详细信息
        Sprite big_sprite = Resources.Load<Sprite>("Sprites/Furniture/" + productions[id-1].name);
        big_image.sprite = big_sprite;
        string text = "";
        // Writes one "material:count" line per material, pairing materials and materialsnum by
        // index, then a time line. For example, 90 s shows as 0h1m30s.
        for (int i = 0; i < productions[id - 1].materials.Count; i++) {
            if (productions[id - 1].materials[i]=="wood")
            {
                text += "木材";
            }
            else {
                text += productions[id - 1].materials[i];
            }
            text += ":" + productions[id - 1].materialsnum[i];
            text += "\n";
        }
        int hours = (int)(productions[id-1].time / (60 * 60));
        int minutes = (int)((productions[id - 1].time % (60 * 60)) / (60));
        int seconds = (int)(productions[id - 1].time % 60);
        string _time = hours + "h" + minutes + "m" + seconds+"s";
        
        text +="制作时间:"+_time+ " / " + productions[id - 1].volume + "个";
        text += "\n";
        introduction.text = text;

        //点击的是生产列表中已有的物体
        if (product.Count>0&&id == product[product.Count - 1].id)
        {
            // Only the last queue entry is matched. Adding to it needs no free slot, only the
            // materials for one more unit.
            if (!DeleteMaterials(id))
            {
                return;
            }
            product[product.Count - 1].num++;
        }
        else {
            // A new entry needs a slot below list_num. Materials are checked only after this test,
            // so a rejected click costs nothing.
            if (product.Count>=list_num|| (product.Count > 0 && id > productions[productions.Count - 1].id))
            {
                return;
            }
            if (!DeleteMaterials(id))
            {
                return;
            }
            // The entry starts with one unit and a full countdown, taking time and volume from the
            // catalogue row.
            Product new_product = new Product(id, productions[id - 1].uid, productions[id - 1].name, 1, productions[id - 1].time, productions[id-1].volume);
            product.Add(new_product);
        }
        UpdateProduceList();
        
        
    }

    public void DeleteList(int id) {
        // id is the 1-based queue slot. Whichever branch follows, the materials for one unit are
        // refunded first.
        if (id>product.Count)
        {
            return;
        }
        //加回被删除的材料
        for (int i = 0; i < productions[product[id - 1].id - 1].materials.Count; i++)
        {
            MapMessage._instance.AddMaterials(productions[product[id - 1].id - 1].materials[i], productions[product[id - 1].id - 1].materialsnum[i]);
        }
        // Removing an entry's last unit drops the entry. Its former neighbours then meet and, if
        // they hold the same item, are merged into the earlier one. For example, [A×2, B×1, A×3]
        // with slot 2 deleted becomes [A×2, A×3] and then [A×5].
        if (product[id-1].num==1)
        {
            product.RemoveAt(id - 1);
           
            // product.Count >= id checks that an entry now sits at index id - 1 before it is
            // compared with the one before it.
            if (id>1&&product.Count>=id&&product[id - 1].id == product[id - 2].id)
            {
                product[id - 2].num+=product[id - 1].num;
                product.RemoveAt(id - 1);
            }

        }
        else {
            // Only one unit is dropped, and the entry's running countdown is left as it is.
            product[id - 1].num--;
        }
        
        UpdateProduceList();
    }

    //减去材料
    public bool DeleteMaterials(int id)
    {
        // Checks every material before deducting any, so a shortage deducts nothing. The tip is
        // raised once for each short material.
        bool enough=true;
        //先判断
        for (int i = 0; i < productions[id - 1].materials.Count; i++)
        {
            string mat = productions[id - 1].materials[i];
            if (!MapMessage._instance.HaveMaterials(mat, productions[id - 1].materialsnum[i]))
            {
                enough=false;
                Tips._instance.gameObject.SetActive(true);
                Tips._instance.UpdateText("材料不足", 3);
                Debug.Log("材料不足");
            }
        }
        if (enough)
        {
            // Reached only when every check passed; MapMessage subtracts each material's count.
            for (int i = 0; i < productions[id - 1].materials.Count; i++)
            {
                string mat = productions[id - 1].materials[i];
                MapMessage._instance.DeleteMaterials(mat, productions[id-1].materialsnum[i]);
            }
        }
        
        return enough;
    }

    //输出生产列表信息查看bug
    public void DebugList()
    {
        // Logs each queue entry's id and unit count, for inspecting the queue.
        for (int i = 0; i < product.Count; i++)
        {
            Debug.Log("id:" + product[i].id + " num:" + product[i].num);
        }
        Debug.Log("------------------------------------------");

    }
    //更新生产列表的显示
    public void UpdateProduceList() {

        // Slots below product.Count get the item sprite, the unit count in child 1 and the
        // remaining time in child 0. The slots after them get the Sprites/None image and blank
        // texts.
        for (int i = 0; i < list_num; i++)
        {
            Sprite noneSprite = Resources.Load<Sprite>("Sprites/None");
            if (i >= product.Count)
            {
                product_image[i].transform.Find("Photo").GetComponent<Image>().sprite = noneSprite;
                product_image[i].transform.GetChild(0).GetComponent<Text>().text = " ";
                product_image[i].transform.GetChild(1).GetComponent<Text>().text = " ";
            }
            else {
                Sprite sprite1 = Resources.Load<Sprite>("Sprites/Furniture/" + product[i].name);
                product_image[i].transform.Find("Photo").GetComponent<Image>().sprite = sprite1;
                string num = product[i].num.ToString();
                product_image[i].transform.GetChild(1).GetComponent<Text>().text = num;
                int hours = (int)(product[i].remaining_time / (60 * 60));
                int minutes = (int)((product[i].remaining_time % (60 * 60)) / (60));
                int seconds = (int)(product[i].remaining_time % 60);
                string text = hours + ":" + minutes + ":" + seconds;
                product_image[i].transform.GetChild(0).GetComponent<Text>().text = text;
            }
        }
    }

    void Open() {
        // The database file sits under SaveFiles inside Application.dataPath.
        string database = Application.dataPath + "/SaveFiles/sqlitedata.db";//连接数据库
        connection = new SqliteConnection("Data Source=" + database);
        connection.Open();
    }

    void Close() {
        connection.Close();
    }


    void Select() {
        // Numbers the rows from 1 in level order, giving each entry its catalogue position.
        int id = 1;
        command = new SqliteCommand("select * from stash where factory='Furniture' order by level", connection);
        SqliteDataReader datares = command.ExecuteReader();
        while (datares.Read()) {
            int uid = datares.GetInt32(0);
            string name = datares.GetString(1);
            int num = datares.GetInt32(2);
            bool islock = datares.GetBoolean(3);
            int volume = datares.GetInt32(4);
            double time = datares.GetDouble(5);
            string materials = datares.GetString(6);
            string materialsnum = datares.GetString(7);
            // Columns are read by position, 0 to 7 and 14, so the column order of stash matters.
            int level = datares.GetInt32(14);
            // materials and materialsnum are space-separated lists paired by index; "a b" with "3
            // 2" gives a:3 and b:2. int.Parse throws on a count that is not a number.
            List<string> mates = new List<string>(materials.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries));
            List<int> mnum = materialsnum.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
            FurnitureProduction newproduction = new FurnitureProduction(id, uid, name, mates, mnum, volume, time, level);
            productions.Add(newproduction);
            id++;
            
        }
        // Closes the reader and disposes the command before Awake closes the connection.
        datares.Close();
        command.Dispose();
    }
}
