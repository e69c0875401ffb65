/*
 * Generates random delivery orders from the products unlocked at the current level, shows them in
 * a five-slot list, and lets the player inspect and fulfil one. Awake and each level-up read the
 * stash table through Open then Select, which closes the connection again, so the two calls must
 * stay paired in that order. Update's timer adds an order every 10 to 30 seconds while fewer than
 * five are pending; AddForm builds it and UpdateList redraws every slot. Display picks an order by
 * 1-based slot, Display_Next and Display_Before page through its products via DisplayObj, and Push
 * takes stock from MapMessage and pays out the order's rewards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;

public class OrderForm : MonoBehaviour
{
    SqliteConnection connection;
    SqliteCommand command;
    AudioSource audioSource;

    Transform list_tran,content,form_tran,gold,coin,exp;
    /// <summary>
    /// Slot labels and icon containers for the five list rows, indexed 0 to 4 in the same order as
    /// forms.
    /// </summary>
    Text[] texts = new Text[5];
    Transform[] display = new Transform[5];

    /// <summary>
    /// Products unlocked at the current level, rebuilt by Select; orders store positions in this
    /// list, not uids.
    /// </summary>
    List<FormProduct> products = new List<FormProduct>();
    List<Form> forms = new List<Form>();
    int now_level;
    GameObject displayimage,NewFormTip;
    int max_list = 5;
    /// <summary>
    /// Scratch slots for the product picks of the order being built, sized for the three-product
    /// maximum in AddForm.
    /// </summary>
    int[] index = new int[3];

    /// <summary>
    /// Seconds until the next order; starts at 1 so the first order appears about a second after
    /// Awake.
    /// </summary>
    int randomtime;
    int min_randomtime = 10;
    int max_randomtime = 31;
    float random_cd=0f;
    /// <summary>
    /// listid is the 1-based slot of the order on show, and disid is which of its products is
    /// shown.
    /// </summary>
    int listid,disid;

    public Sprite None;

    private void Awake()
    {
        Open();
        Select();
        audioSource = GetComponent<AudioSource>();
        now_level = MapMessage._instance.Level;
        Transform fathertran = transform.GetChild(0).GetChild(0).Find("Productions");
        NewFormTip = transform.Find("New").gameObject;
        content = fathertran.Find("Content");
        form_tran = transform.GetChild(0).Find("Form");
        list_tran = transform.GetChild(0).GetChild(0);
        gold = form_tran.Find("Goldcoin");
        coin = form_tran.Find("Coin");
        exp = form_tran.Find("Exp");
        for (int j = 0; j < max_list; j++)
        {
            display[j] = content.GetChild(j).GetChild(0).Find("Display");
            texts[j] = content.GetChild(j).GetChild(0).Find("Text").GetComponent<Text>();
        }
        displayimage = display[0].GetChild(0).gameObject;
        randomtime = 1;
    }

    // Update is called once per frame
    void Update()
    {
        // Only a rise in level triggers a reload, since Select filters rows by level and new
        // products unlock then.
        if (now_level < MapMessage._instance.Level)
        {
            now_level = MapMessage._instance.Level;
            Open();
            Select();
        }
        random_cd += Time.deltaTime;
        // The timer resets and a new 10 to 30 second interval is drawn even when the list is full,
        // so a full list only skips this round.
        if (random_cd >= randomtime)
        {
            random_cd = 0f;
            System.Random rng = new System.Random(System.BitConverter.ToInt32(System.Guid.NewGuid().ToByteArray(), 0));
            randomtime = rng.Next(min_randomtime, max_randomtime);
            if (forms.Count >= max_list)
            {
                return;
            }
            AddForm();
        }

    }

    private void AddForm()
    {
        NewFormTip.SetActive(true);
        Form form = new Form();
        // Each line asks for 1 to Level+1 units, up to 20: at level 3 a line asks for 1 to 4, and
        // from level 19 on for 1 to 20.
        int maxnum = MapMessage._instance.Level + 1;
        if (MapMessage._instance.Level >= 20)
        {
            maxnum = 20;
        }
        System.Random rng = new System.Random(System.BitConverter.ToInt32(System.Guid.NewGuid().ToByteArray(), 0));
        int productionnumber; 
        // Level 1 orders hold one or two products, later orders one to three, since the upper
        // bound of Next is exclusive.
        if (MapMessage._instance.Level == 1)
        {
            productionnumber = rng.Next(1, 3);
        }
        else
        {
            productionnumber = rng.Next(1, 4);
        }
        // Products in one order are distinct, so there can be no more of them than are unlocked.
        if (productionnumber > products.Count)
        {
            productionnumber = products.Count;
        }
        for (int i = 0; i < productionnumber; i++)
        {
            index[i] = rng.Next(0, products.Count);
            if (i == 1)
            {
                if (index[i] == index[0])
                {
                    // Stepping i back cancels the loop increment, so the same slot is drawn again
                    // until it differs from the earlier picks.
                    i -= 1;
                    continue;
                }
            }
            if (i == 2)
            {
                if (index[i] == index[0] || index[i] == index[1])
                {
                    i -= 1;
                    continue;
                }
            }
            int num =rng.Next(1, maxnum+1);
            form.productions.Add(index[i]);
            form.productions_num.Add(num);
            // Rewards are per-unit values times quantity: a product paying 5 gold ordered 3 times
            // adds 15 to the order.
            form.goldcoin += (products[index[i]].goldcoin * num);
            form.coin += (products[index[i]].coin * num);
            form.exp += (products[index[i]].exp * num);
        }
        forms.Add(form);
        UpdateList();
    }

    /// <summary>
    /// Fulfils the order on show in slot listid, which Display sets; the stock check runs over
    /// every line before any stock is taken, so a shortfall leaves inventory unchanged.
    /// </summary>
    public void Push()
    {
        int[] pro_id=new int[3];
        int[] pro_num = new int[3];
        for(int i = 0; i < forms[listid - 1].productions.Count; i++)
        {
            string name = products[forms[listid - 1].productions[i]].name;
            // Order lines are matched to the player's stock by product name, not by index.
            pro_id[i] = MapMessage._instance.Productions.FindIndex(
                x => x.name.Equals(name)
            );
            pro_num[i] = MapMessage._instance.Productions[pro_id[i]].num;
            if(pro_num[i]< forms[listid - 1].productions_num[i])
            {
                Tips._instance.UpdateText("数量不足，无法交付", 3f);
                return;
            }        
        }
        // Playback starts half a second into the clip.
        audioSource.time = 0.5f;
        audioSource.Play();
        for (int i = 0; i < forms[listid - 1].productions.Count; i++)
        {
            MapMessage._instance.Productions[pro_id[i]].num -= forms[listid - 1].productions_num[i];
        }
        MapMessage._instance.AddMaterials("goldcoin", forms[listid -1].goldcoin);
        MapMessage._instance.AddMaterials("coin",forms[listid - 1].coin);
        MapMessage._instance.HarvestExp(forms[listid - 1].exp);
        // Removing the order shifts later orders up one slot, and UpdateList redraws to match.
        forms.RemoveAt(listid - 1);
        UpdateList();
        list_tran.gameObject.SetActive(true);
        form_tran.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Shows the order in 1-based slot id; an id past the last order, such as an empty slot,
    /// returns to the list view.
    /// </summary>
    public void Display(int id)
    {
        if (id > forms.Count)
        {
            list_tran.gameObject.SetActive(true);
            form_tran.gameObject.SetActive(false);
            return;
        }
        list_tran.gameObject.SetActive(false);
        form_tran.gameObject.SetActive(true);
        // Each reward row is hidden when the order pays nothing of that kind.
        if (forms[id-1].goldcoin > 0)
        {
            gold.gameObject.SetActive(true);
            gold.Find("Num").GetComponent<Text>().text = forms[id - 1].goldcoin.ToString();
        }
        else
        {
            gold.gameObject.SetActive(false);
        }
        if (forms[id - 1].coin > 0)
        {
            coin.gameObject.SetActive(true);
            coin.Find("Num").GetComponent<Text>().text = forms[id - 1].coin.ToString();
        }
        else
        {
            coin.gameObject.SetActive(false);
        }
        if (forms[id - 1].exp > 0)
        {
            exp.gameObject.SetActive(true);
            exp.Find("Num").GetComponent<Text>().text = forms[id - 1].exp.ToString();
        }
        else
        {
            exp.gameObject.SetActive(false);
        }
        listid = id;
        disid = 0;
        DisplayObj(listid);
    }

    public void Display_Next()
    {
        // disid may run past the product count here; DisplayObj wraps it, so with three products 2
        // goes to 3 and wraps to 0.
        disid++;
        DisplayObj(listid);
    }

    public void Display_Before()
    {
        // Adding the count first keeps disid from going below 0 before DisplayObj wraps it.
        disid += forms[listid - 1].productions.Count;
        disid--;
        DisplayObj(listid);
    }

    /// <summary>
    /// Shows product disid of order id with its icon from Sprites/factory/name and a have/need
    /// label such as 4/6.
    /// </summary>
    private void DisplayObj(int id)
    {
        disid %= forms[id - 1].productions.Count;
        FormProduct p = products[forms[id-1].productions[disid]];
        Sprite image = Resources.Load<Sprite>("Sprites/" + p.factory + "/" + p.name);
        form_tran.Find("Photo").GetComponent<Image>().sprite = image;
        string name = p.name;
        int pro_id = MapMessage._instance.Productions.FindIndex(
                x => x.name.Equals(name)
            );
        int productnum = MapMessage._instance.Productions[pro_id].num;
        form_tran.Find("Num").GetComponent<Text>().text = productnum.ToString()+"/"+forms[id - 1].productions_num[disid].ToString();
    }

    /// <summary>
    /// Resets all five slots, then redraws one per pending order; slots past forms.Count stay
    /// blank.
    /// </summary>
    private void UpdateList()
    {
        for(int i = 0; i < max_list; i++)
        {
            // Extra icons beyond the first child were added for earlier orders, so they are
            // destroyed before redrawing.
            display[i].GetChild(0).GetComponent<Image>().sprite = None;
            for (int j = 1; j < display[i].childCount; j++)
            {
                Destroy(display[i].GetChild(j).gameObject);
            }
            texts[i].text = "";
        }
        for(int i=0; i < forms.Count; i++)
        {
            string text = "";
            for (int j = 0; j < forms[i].productions.Count; j++)
            {
                // Each product becomes a "name X quantity" line, with newlines only between lines.
                text += products[forms[i].productions[j]].name + " X " + forms[i].productions_num[j];
                if (j < forms[i].productions.Count - 1)
                {
                    text += "\n";
                }
                // The first product reuses the slot's built-in image, and each further one gets a
                // copy of displayimage under the slot.
                if (j == 0)
                {
                    Sprite image = Resources.Load<Sprite>("Sprites/" + products[forms[i].productions[j]].factory + "/" + products[forms[i].productions[j]].name);
                    display[i].Find("Image").GetComponent<Image>().sprite = image;
                }
                else if (j > 0)
                {
                    GameObject go = Instantiate(displayimage, display[i]);
                    Sprite image = Resources.Load<Sprite>("Sprites/" + products[forms[i].productions[j]].factory + "/" + products[forms[i].productions[j]].name);
                    go.GetComponent<Image>().sprite = image;
                }
            }
            texts[i].text = text;
        }
    }

    /** 数据库操作 **/
    private void Open()
    {
        // The database lives under Application.dataPath in SaveFiles/sqlitedata.db.
        string path = Application.dataPath + "/SaveFiles/sqlitedata.db";
        connection = new SqliteConnection("Data Source=" + path); //地址
        connection.Open();
    }
    private void Close()
    {
        connection.Close();
    }
    /// <summary>
    /// Rebuilds products from the stash rows unlocked at the current level, ordered by uid, then
    /// closes the connection, so Open must run before each call.
    /// </summary>
    private void Select()
    {
        //数据操作命令
        products.Clear();
        command = new SqliteCommand("select * from stash where level <= @level order by uid", connection);
        command.Parameters.AddWithValue("@level", MapMessage._instance.Level);
        SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            // Columns are read by position: 0 uid, 1 name, 8 factory, 9 gold, 10 coin, 11 exp.
            int uid = reader.GetInt32(0);
            string name = reader.GetString(1);
            string factory = reader.GetString(8);
            int goldcoin = reader.GetInt32(9);
            int coin = reader.GetInt32(10);
            int exp = reader.GetInt32(11);
            FormProduct f = new FormProduct(uid, name, factory, goldcoin, coin, exp);
            products.Add(f);
        }
        reader.Close();
        command.Dispose();
        Close();
    }
}

/// <summary>
/// Holds one unlocked product's name, sprite folder and per-unit rewards for order generation.
/// </summary>
class FormProduct
{
    public int uid;
    public string name;
    public string factory;
    public int goldcoin;
    public int coin;
    public int exp;

    public FormProduct(int uid, string name, string factory, int goldcoin, int coin, int exp)
    {
        this.uid = uid;
        this.name = name;
        this.factory = factory;
        this.goldcoin = goldcoin;
        this.coin = coin;
        this.exp = exp;
    }

    public FormProduct()
    {
        this.uid = 0;
        this.name = "";
        this.factory = "";
        this.goldcoin = 0;
        this.coin = 0;
        this.exp = 0;
    }
}

/// <summary>
/// One order: productions and productions_num are parallel lists, so entry k of each gives the
/// product position and its quantity, and the three totals are summed over all lines.
/// </summary>
public class Form
{
    public List<int> productions;
    public List<int> productions_num;
    public int goldcoin;
    public int coin;
    public int exp;

    public Form(List<int> productions, List<int> productions_num, int goldcoin, int coin, int exp)
    {
        this.productions = productions;
        this.productions_num = productions_num;
        this.goldcoin = goldcoin;
        this.coin = coin;
        this.exp = exp;
    }

    public Form()
    {
        this.productions = new List<int>();
        this.productions_num = new List<int>();
        this.goldcoin = 0;
        this.coin = 0;
        this.exp = 0;
    }
}
