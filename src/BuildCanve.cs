/*
 * Fills a build menu from a SQLite file on Awake and then once a second. Each pass opens a
 * connection, reads every row of the factory table sorted by level, and closes the connection.
 * Each row fills the next slot of a grid of three-slot rows with a sprite, a description text and
 * a BulidButton prefab, and entries above the current map level are blacked out. Open, Select and
 * Close must run in that order, because Select uses the static connection that Open creates.
 */
using UnityEngine;
using Mono.Data.Sqlite;
using UnityEngine.UI;

public class BuildCanve : MonoBehaviour
{
    /// <summary>
    /// Seconds between refreshes; Update rebuilds the menu each time time_CD reaches this value.
    /// </summary>
    private float time = 1;

    private Transform content;
    private Image image;
    private Text text;
    private BulidButton bulidButton;

    private float time_CD;

    /// <summary>
    /// Static, so every instance shares them; Open sets the connection and Select uses it.
    /// </summary>
    static SqliteConnection connection;
    static SqliteCommand command;

    private void Awake()
    {
        content = transform.Find("Content");
        Open();
        Select();
        Close();
    }

    private void Update()
    {
        time_CD += Time.deltaTime;
        if(time_CD >= time)
        {
            time_CD = 0;
            Open();
            Select();
            Close();
        }
    }

    private void Select()
    {
        // i picks the ContentHor row object and j the slot inside it, and j wraps after 3, so the
        // fifth row read lands in ContentHor_2/Image_2.
        int i = 1;
        int j = 1;
        command = new SqliteCommand("select * from factory order by level", connection);
        SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            string FB_name = reader.GetString(1);
            int level = reader.GetInt32(5);
            string describle = reader.GetString(6);

            Transform son = content.Find("ContentHor_" + i).Find("Image_" + j);
            image = son.GetComponent<Image>();
            text = son.Find("Text").GetComponent<Text>();

            bulidButton = son.GetComponent<BulidButton>();

            Sprite s = Resources.Load<Sprite>("Sprites/Architecture/" + FB_name);
            image.sprite = s;
            text.text = describle;


            // A locked entry is drawn black with empty text, and BulidButton compares the color
            // with black to refuse a build.
            if(level <= MapMessage._instance.Level)
            {
                image.color = Color.white;
            }
            else
            {
                image.color = Color.black;
                text.text = "";
            }

            string path = "Prefabs/Architecture/" + FB_name;
            
            bulidButton.fac = Resources.Load<GameObject>(path);
            ++j;
            if (j > 3)
            {
                j = 1;
                ++i;
            }
        }
        reader.Close();
        command.Dispose();
    }

    private void Open()
    {
        string path = Application.dataPath + @"/SaveFiles/sqlitedata.db";
        connection = new SqliteConnection("Data Source=" + path);
        connection.Open();
    }
    private void Close()
    {
        connection.Close();
    }

}
