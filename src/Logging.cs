/*
 * Runs a timed production queue for the Logging factory and mirrors it in that factory's UI. Awake
 * opens the SQLite save file and loads every semi row whose factory is Logging into productions.
 * It also registers each product name as a zero-count material in MapMessage, closes the
 * connection and binds the canvas slots. Addproduct takes a 1-based index into productions, pays
 * its materials through DeleteMaterials, and then either stacks onto the last queue entry or
 * appends a new one; DeleteList refunds one unit. Update counts down only the head entry, credits
 * finished volume to MapMessage and redraws the five slots through UpdateProduceList.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Linq;
using Mono.Data.Sqlite;
using System.Data;
public class Logging : MonoBehaviour
{
    /// <summary>
    /// Opened by Open, read by Select and closed by Close, all inside Awake; no other method uses
    /// it.
    /// </summary>
    SqliteConnection connection;
    SqliteCommand command;

    /// <summary>
    /// Level last seen here; Update compares it with the MapMessage level so the product grid is
    /// rebuilt only when the level rises.
    /// </summary>
    int now_level;

    /// <summary>
    /// 图片临时存储
    /// </summary>
    Image image;
    Image big_image;
    //7UI of introduce
    Text introduction;

    GameObject[] UI;

    Transform canvas;
    GameObject canvas_obj;

    //商品栏
    internal List<FurnitureProduction> productions = new List<FurnitureProduction>();


    //制作列表
    internal List<Product> product = new List<Product>();

    //List列表数量
    int list_num = 5;
    /// <summary>
    /// Queue-slot images filled in Awake from the children of Produce/Content; UpdateProduceList
    /// writes to all list_num slots, so each must be set here.
    /// </summary>
    Image[] product_image = new Image[5];

    private void Awake()
    {
        // Select needs the open connection and must fill productions before UpdateProList below
        // reads it; Close follows at once, so the database is held only while loading.
        Open();
        Select();
        Close();

        //拿到ui和背景信息
        canvas_obj = GameObject.FindGameObjectWithTag("Fac");
        // The panel is the child named LoggingCamp under the object tagged Fac.
        canvas_obj = canvas_obj.transform.Find("LoggingCamp").gameObject;

        canvas = canvas_obj.transform;




        //初始化等级
        now_level = MapMessage._instance.Level;

        Transform content = canvas.transform.Find("Produce").Find("Content").transform;


        for (int i = 0; i < content.childCount; i++)
        {
            // Slot i is child i in hierarchy order; slot 0 is the queue head, whose timer text
            // Update rewrites every frame.
            product_image[i] = content.GetChild(i).GetComponent<Image>();
        }


        UpdateProList();


        // Children of Introduce are found by position: child 1 is the large picture and child 2
        // the description text that Addproduct fills, so reordering them breaks these lookups.
        big_image = canvas.Find("Introduce").GetChild(1).GetComponent<Image>();
        introduction = canvas.Find("Introduce").GetChild(2).GetComponent<Text>();
    }

    //根据玩家等级生成OnImage
    void UpdateProList()
    {
        //生成砍伐厂可制作的列表
        Transform content = canvas.Find("Productions").Find("Content").transform;


        Transform child;

        // father_num picks a row under Content and child_num a cell in that row, three cells per
        // row.
        int father_num = 0;
        int child_num = 0;

        for (int i = 0; i < productions.Count; i++)
        {
            if (productions[i].level <= MapMessage._instance.Level)
            {

                // Rows advance on the index into productions, so with every product unlocked,
                // index 4 gives row 1 and cell 1, because child_num wrapped to 0 at index 3.
                if (i % 3 == 0 && i != 0)
                {
                    father_num++;
                }
                if (child_num == 3)
                {
                    child_num = 0;
                }

                child = content.GetChild(father_num);
                child = child.GetChild(child_num);

                image = child.Find("Image").GetComponent<Image>();

                // Sprites are looked up by the product name from the database row under
                // Resources/Sprites/Logging; if no file matches, Resources.Load gives null.
                Sprite sprite = Resources.Load<Sprite>("Sprites/Logging/" + productions[i].name);

                image.sprite = sprite;

                // The cell's first child is its label text.
                child.GetChild(0).GetComponent<Text>().text = productions[i].name;

                child_num++;
            }
        }
    }


    // Update is called once per frame
    void Update()
    {

        //刷新列表
        if (MapMessage._instance.Level > now_level)
        {
            now_level = MapMessage._instance.Level;

            UpdateProList();
        }

        //项目时间逻辑判断
        if (product.Count == 0)
        {
            return;
        }
        else
        {
            // Only the head entry counts down; later entries wait until they reach index 0.
            product[0].remaining_time -= Time.deltaTime;

            // Worked example: remaining_time 3725.6 is cut to 3725, giving 1 hour, 2 minutes and 5
            // seconds, shown as "1:2:5" without zero padding.
            int hour = (int)product[0].remaining_time / 3600;

            int minute = (int)(product[0].remaining_time % 3600) / 60;

            int second = (int)product[0].remaining_time % 60;

            string str = hour.ToString() + ":" + minute.ToString() + ":" + second.ToString();

            product_image[0].transform.GetChild(0).GetComponent<Text>().text = str;

            // When a unit finishes, the timer resets to the full recipe time for the next unit;
            // any overshoot below zero in this frame is dropped.
            if (product[0].remaining_time <= 0)
            {
                product[0].num--;
                product[0].remaining_time = product[0].time;

                // Select adds every product name to Materials, and this lookup relies on that.
                int i = MapMessage._instance.Materials.FindIndex(x => x.name.Equals(product[0].name));

                // Each finished unit adds volume items; for example, volume 3 adds 3 to stock.
                MapMessage._instance.Materials[i].num += product[0].volume;

                if (product[0].num == 0)
                {
                    // Removing the emptied head moves the next entry to index 0, so its countdown
                    // starts on the next frame.
                    product.RemoveAt(0);
                }

                // All slots are redrawn only when a unit finishes; between completions only slot
                // 0's timer text changes.
                UpdateProduceList();
            }
        }
    }



    /// <summary>
    /// 制作项目添加
    /// </summary>
    public void Addproduct(int id)
    {
        // id is the 1-based read-order index from Select, so id equal to productions.Count selects
        // the last product.
        if (id > productions.Count)
        {
            return;
        }

        // The description panel is filled before any queue check, so a rejected add still shows
        // the recipe.
        Sprite sprite = Resources.Load<Sprite>("Sprites/Logging/" + productions[id - 1].name);
        big_image.sprite = sprite;

        string str = "";
        //添加所需材料
        for (int i = 0; i < productions[id - 1].materials.Count; i++)
        {
            // Each line pairs materials[i] with materialsnum[i] as "name:count".
            str += productions[id - 1].materials[i];
            str += ":";
            str += productions[id - 1].materialsnum[i];
            str += "\n";
        }

        //添加完成时间
        int hour = (int)productions[id - 1].time / 3600;
        int minute = (int)(productions[id - 1].time % 3600) / 60;
        int second = (int)productions[id - 1].time % 60;

        string time_str = hour.ToString() + "h" + minute.ToString() + "m" + second.ToString() + "s";

        //添加材料和倍率
        str += "制作时间:" + time_str + " / " + productions[id - 1].volume + "个";
        str += "\n";


        introduction.text = str;

        //加入制作列表
        if (product.Count > 0 && id == product[product.Count - 1].id)
        {
            // Same product as the tail entry: pays for one more unit and raises that entry's num
            // instead of taking a new slot, so three clicks in a row give one slot with num 3.
            if (!DeleteMaterials(id))
            {
                return;
            }


            product[product.Count - 1].num++;

            //更新UI
            UpdateProduceList();

            return;
        }
        // The stacking branch above runs first, so a matching tail can still grow while all
        // list_num slots are in use.
        if (product.Count >= list_num || (product.Count > 0 && id > productions[productions.Count - 1].id))
        {
            return;
        }


        //拆解需要材料

        if (!DeleteMaterials(id))
        {
            return;
        }

        Product product_struct = new Product(id, productions[id - 1].uid, productions[id - 1].name, 1, productions[id - 1].time, productions[id - 1].volume);

        // Materials were already deducted, so every queued unit has been paid for.
        product.Add(product_struct);


        //更新UI
        UpdateProduceList();
    }




    /// <summary>
    /// 删除制作项目
    /// </summary>
    public void DeleteList(int id)
    {
        // id here is a 1-based queue position, not a product id.
        if (id > product.Count)
        {
            return;
        }

        //归还材料
        for (int i = 0; i < productions[product[id - 1].id - 1].materials.Count; i++)
        {
            // Refunds one unit's materials, using the recipe reached through the entry's product
            // id.
            MapMessage._instance.AddMaterials(productions[product[id - 1].id - 1].materials[i], productions[product[id - 1].id - 1].materialsnum[i]);
        }

        if (product[id - 1].num == 1)
        {
            product.RemoveAt(id - 1);

            // If the entries on either side of the gap are now the same product, they merge into
            // the earlier one; for example, A(2), B(1), A(3) with slot 2 removed becomes A(5).
            if (id > 1 && product.Count >= id && product[id - 1].id == product[id - 2].id)
            {
                product[id - 2].num += product[id - 1].num;
                product.RemoveAt(id - 1);
            }
        }
        else
        {
            // Taking one unit leaves remaining_time alone, so removing from the head does not
            // restart its countdown.
            product[id - 1].num--;
        }


        //更新UI
        UpdateProduceList();
    }


    /// <summary>
    /// 删除材料
    /// </summary>
    public bool DeleteMaterials(int id)
    {
        // Two passes: every material is checked first, and deduction happens only if all pass, so
        // any shortfall leaves the inventory unchanged.
        bool enough = true;
        //拆解需要材料

        for (int i = 0; i < productions[id - 1].materials.Count; i++)
        {
            string mat = productions[id - 1].materials[i];

            if (!MapMessage._instance.HaveMaterials(mat, productions[id - 1].materialsnum[i]))
            {
                enough = false;

                // The tip is raised once for each missing material.
                Tips._instance.gameObject.SetActive(true);
                Tips._instance.UpdateText("材料不足", 3);

                Debug.Log("材料不足");

            }
        }

        if (enough)
        {
            //脱去材料
            for (int i = 0; i < productions[id - 1].materials.Count; i++)
            {
                string mat = productions[id - 1].materials[i];

                MapMessage._instance.DeleteMaterials(mat, productions[id - 1].materialsnum[i]);
            }
        }
        return enough;
    }

    /// <summary>
    /// 调试
    /// </summary>
    public void DebugList()
    {
        for (int i = 0; i < product.Count; i++)
        {
            Debug.Log("id:" + product[i].id + " num:" + product[i].num);
        }
        Debug.Log("------------------------------------------");
    }

    /// <summary>
    /// 更新UI里制作列表
    /// </summary>
    public void UpdateProduceList()
    {
        // Slots past product.Count get the Sprites/None image and blank texts; the others show the
        // icon, count and remaining time.
        for (int i = 0; i < list_num; i++)
        {
            Sprite sprite = Resources.Load<Sprite>("Sprites/None");
            //不需要剩余全部设为空
            if (i >= product.Count)
            {
                product_image[i].transform.Find("Photo").GetComponent<Image>().sprite = sprite;
                product_image[i].transform.GetChild(0).GetComponent<Text>().text = " ";
                // Child 0 is the timer text and child 1 the count, matching what Update writes to
                // slot 0.
                product_image[i].transform.GetChild(1).GetComponent<Text>().text = " ";
            }
            else
            {
                //更新制作列表
                Sprite sprite2 = Resources.Load<Sprite>("Sprites/Logging/" + product[i].name);
                product_image[i].transform.Find("Photo").GetComponent<Image>().sprite = sprite2;

                string num = product[i].num.ToString();
                product_image[i].transform.GetChild(1).GetComponent<Text>().text = num;

                //制作剩余时间
                int hour = (int)product[i].remaining_time / 3600;

                int minute = (int)(product[i].remaining_time % 3600) / 60;

                int second = (int)product[i].remaining_time % 60;

                string str = hour.ToString() + ":" + minute.ToString() + ":" + second.ToString();

                product_image[i].transform.GetChild(0).GetComponent<Text>().text = str;

            }

        }
    }

    void Open()
    {
        // The database is read from SaveFiles under Application.dataPath.
        string path = Application.dataPath + "/SaveFiles/sqlitedata.db";
        connection = new SqliteConnection("Data Source=" + path);
        connection.Open();
    }

    void Close()
    {
        connection.Close();
    }

    //读取表格中的数据
    void Select()
    {
        // id is the 1-based read order and differs from the database uid column when rows are out
        // of order.
        int id = 1;
        command = new SqliteCommand("select * from semi where factory='Logging'", connection);
        SqliteDataReader reader = command.ExecuteReader();

        while (reader.Read())
        {
            // Columns are read by position (uid, name, volume, time, materials, counts, factory),
            // so the semi table's column order must match.
            int uid = reader.GetInt32(0);
            string name = reader.GetString(1);
            int volume = reader.GetInt32(2);
            double time = reader.GetDouble(3);
            string mate = reader.GetString(4);
            string num = reader.GetString(5);
            string factory = reader.GetString(6);

            // Material names and counts are paired by position; empty tokens are dropped from both.
            List<string> mate_list = new List<string>(mate.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));

            List<int> mate_num = num.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();

            FurnitureProduction productStruct = new FurnitureProduction(id, uid, name, mate_list, mate_num, volume, time,0);

            productions.Add(productStruct);

            id++;

            //每次读取时添加进材料list里

            if (MapMessage._instance.Materials.FindIndex(x => x.name.Equals(name)) == -1)
            {
                // Creates a zero-count material only when no material of that name exists, so an
                // existing stock is not reset.
                MaterialNum materialstr = new MaterialNum(name, 0);
                MapMessage._instance.Materials.Add(materialstr);
            }



        }
        // Reader and command are released before Close shuts the connection in Awake.
        reader.Close();
        command.Dispose();
    }
}
