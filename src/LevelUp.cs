/*
 * Level-up popup. UpdateLevel plays a sound, shows the new level, and grants the material rewards
 * while listing them in the Up2 grid. It then lists, in the Up3 grid, the sprites of factories and
 * stash items whose level column equals the new level. Both grids fill their existing first cell
 * and clone a cached template for each further entry. Clear must run before the next UpdateLevel
 * to reset those first cells and remove the clones. Start caches the templates, so it must have
 * run before UpdateLevel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
public class LevelUp : MonoBehaviour
{
    public static LevelUp instance;
    SqliteConnection connection;
    SqliteCommand command;
    AudioSource audioSource;

    Transform content;
    Transform content_up3;

    GameObject Image_Obj;
    GameObject Image_up3;
    public GameObject Up1;
    public GameObject Up2;
    public GameObject Up3;
    public Sprite none;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        content = Up2.transform.Find("Content");
        content_up3 = Up3.transform.Find("Content");

        Image_Obj = content.Find("Image_1").gameObject;
        Image_up3 = content_up3.Find("Image_1").gameObject;

        // UpdateLevel turns on Up1 and Black but not this object, so the caller has to activate it
        // again.
        gameObject.SetActive(false);
    }

    public void UpdateLevel()
    {
        audioSource.Play();

        Up1.SetActive(true);
        transform.Find("Black").gameObject.SetActive(true);

        int level = MapMessage._instance.Level;
        Up1.transform.Find("Text").GetComponent<Text>().text = level + "";
        // Levels beyond the reward table fall back to a fixed 100 goldcoin and 100 coin. Indexing
        // uses rewards[level], so only levels below Count have an entry.
        if (level >= rewards.Count)
        {
            Transform I_item = content.GetChild(0);
            Sprite I_sprite = Resources.Load<Sprite>("Sprites/Material/goldcoin");
            I_item.GetComponent<Image>().sprite = I_sprite;
            I_item.Find("Text").GetComponent<Text>().text = "X " + 100;
            MapMessage._instance.AddMaterials("goldcoin", 100);

            I_sprite = Resources.Load<Sprite>("Sprites/Material/coin");
            // The second reward is a clone of the cached template, named Image_2 to follow the
            // grid's numbering.
            GameObject CopyItem = Instantiate(Image_Obj, content);
            CopyItem.name = "Image_" + 2;
            CopyItem.transform.GetComponent<Image>().sprite = I_sprite;
            CopyItem.transform.Find("Text").GetComponent<Text>().text = "X " + 100;
            MapMessage._instance.AddMaterials("coin", 100);
        }
        else
        {
            Transform I_item = content.GetChild(0);
            Sprite I_sprite = Resources.Load<Sprite>("Sprites/Material/" + rewards[level].MaterialName[0]);
            I_item.GetComponent<Image>().sprite = I_sprite;
            I_item.Find("Text").GetComponent<Text>().text = "X " + rewards[level].MaterialNum[0];
            MapMessage._instance.AddMaterials(rewards[level].MaterialName[0], rewards[level].MaterialNum[0]);
            // Entry 0 fills the existing first cell, and each entry from 1 up gets a clone named
            // Image_2, Image_3 and so on; MaterialNum is read at the same index as MaterialName.
            for (int i = 1; i < rewards[level].MaterialName.Count; i++)
            {
                GameObject CopyItem = Instantiate(Image_Obj, content);
                CopyItem.name = "Image_" + (i + 1);
                I_sprite = Resources.Load<Sprite>("Sprites/Material/" + rewards[level].MaterialName[i]);
                CopyItem.transform.GetComponent<Image>().sprite = I_sprite;
                CopyItem.transform.Find("Text").GetComponent<Text>().text = "X " + rewards[level].MaterialNum[i];
                MapMessage._instance.AddMaterials(rewards[level].MaterialName[i], rewards[level].MaterialNum[i]);
            }
        }

        Open();
        command = new SqliteCommand("select * from factory where level = " + level, connection);
        SqliteDataReader reader = command.ExecuteReader();
        Transform I = content_up3.GetChild(0);
        // I_num counts cells across both queries, so stash items continue after the factories: two
        // factories and one item give the first cell, a clone Image_2, and a clone Image_3.
        int I_num = 1;
        while (reader.Read())
        {
            // Column 1 is the factory name, used as the sprite path under Sprites/Architecture.
            string name = reader.GetString(1);
            Sprite I_sprite = Resources.Load<Sprite>("Sprites/Architecture/" + name);
            if (I_num == 1)
            {
                I.GetComponent<Image>().sprite = I_sprite;
            }
            else
            {
                GameObject CopyItem = Instantiate(Image_up3, content_up3);
                CopyItem.name = "Image_" + I_num;
                CopyItem.GetComponent<Image>().sprite = I_sprite;
            }
            I_num++;
        }
        reader.Close();
        command.Dispose();
        command = new SqliteCommand("select * from stash where level = " + level, connection);
        reader = command.ExecuteReader();
        // The first cell is only used here when no factory row matched; in that case I_num is
        // still 1 and the first stash item takes it.
        I = content_up3.GetChild(0);
        while (reader.Read())
        {
            string name = reader.GetString(1);
            // Column 8 gives the folder, so the sprite loads from Sprites, then that folder, then
            // the item name.
            string factory = reader.GetString(8);
            Sprite I_sprite = Resources.Load<Sprite>("Sprites/" + factory + "/" + name);
            if (I_num == 1)
            {
                I.GetComponent<Image>().sprite = I_sprite;
            }
            else
            {
                GameObject CopyItem = Instantiate(Image_up3, content_up3);
                CopyItem.name = "Image_" + I_num;
                CopyItem.GetComponent<Image>().sprite = I_sprite;
            }
            I_num++;
        }
        reader.Close();
        command.Dispose();
        Close();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount stays the same during each loop
    /// and every child from index 1 up is removed, leaving one cell per grid.
    /// </summary>
    public void Clear()
    {
        content.GetChild(0).Find("Image").GetComponent<Image>().sprite = none;
        content.GetChild(0).Find("Text").GetComponent<Text>().text = "";

        for (int i = 1; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }

        content_up3.GetChild(0).GetComponent<Image>().sprite = none;
        for (int i = 1; i < content_up3.childCount; i++)
        {
            Destroy(content_up3.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Each call opens a new connection to sqlitedata.db in the SaveFiles folder under
    /// Application.dataPath, and Close closes whichever connection was opened last.
    /// </summary>
    private void Open()
    {
        string conn = Application.dataPath + "/SaveFiles/sqlitedata.db"; //Path to database.
        connection = new SqliteConnection("Data Source=" + conn);
        connection.Open();
    }

    private void Close()
    {
        connection.Close();
    }

    /// <summary>
    /// Looked up by the level number as a list index (rewards[level]), not by the level field
    /// stored in each entry.
    /// </summary>
    List<LevelUpReward> rewards = new List<LevelUpReward>();
}
/// <summary>
/// One level's rewards as two lists read at the same index, pairing MaterialName[i] with
/// MaterialNum[i]; the full constructor keeps the caller's lists.
/// </summary>
class LevelUpReward
{
    public int level;
    public List<string> MaterialName = new List<string>();
    public List<int> MaterialNum = new List<int>();
    public LevelUpReward(int level, List<string> MaterialName, List<int> MaterialNum)
    {
        this.level = level;
        this.MaterialName = MaterialName;
        this.MaterialNum = MaterialNum;
    }
    public LevelUpReward()
    {
        level = 0;
    }
}
