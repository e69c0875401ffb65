/*
 * Shows the detail panel for an item picked from the stash grid. DisplayProduction turns an id
 * into a grid cell and hides the panel for materials or empty cells. Otherwise it copies the
 * cell's sprite and name into the panel and reads the introduction and technology texts from the
 * STASH table of the SQLite save database. The two buttons then swap which stored text is shown
 * and which button gets the bright sprite. Start must run before DisplayProduction, because it
 * looks up the child transforms both use.
 */
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
public class Display : MonoBehaviour
{
    static SqliteConnection connection;
    static SqliteCommand command;
    Transform content;
    Transform d_Display;
    Image image;
    Text text;
    Text display_introduce;
    string introduce;
    string technology;

    Button button_introduce;
    Button button_technology;
    Image image_introduce;
    Image image_technology;
    public Sprite bright;
    public Sprite dark;

    private GameObject ThisObj;

    void Start()
    {
        content = transform.Find("Stash").Find("Productions").Find("Content").transform;
        d_Display = transform.Find("Display").transform;
        ThisObj = d_Display.gameObject;
        display_introduce = d_Display.Find("Introduce").GetComponent<Text>();

        button_introduce = d_Display.Find("button_introduce").GetComponent<Button>();
        image_introduce = button_introduce.transform.GetComponent<Image>();
        button_introduce.onClick.AddListener(ButtonIntroClick);

        button_technology = d_Display.Find("button_technology").GetComponent<Button>();
        image_technology = button_technology.transform.GetComponent<Image>();
        button_technology.onClick.AddListener(ButtonTechClick);
    }

    public void DisplayProduction(int id)
    {
        // Cells sit in rows of five: id 7 gives row 2 and column 7 % 5 = 2, while id 10 gives row
        // 2 and remainder 0, which is corrected to column 5.
        int pid = (id - 1) / 5 + 1;
        int I_id = id % 5;
        if (I_id == 0)
            I_id = 5;

        Transform I_item = content.Find("ContentHor_" + pid).Find("Image_" + (I_id)).transform;
        image = I_item.Find("Image").GetComponent<Image>();
        text = I_item.Find("Text").GetComponent<Text>();

        // Names found in MapMessage's Materials list, the one literal name, and blank cells have
        // no detail entry, so the panel is hidden instead.
        if (MapMessage._instance.Materials.Exists(t => t.name == text.text) || text.text == "木材" || text.text == "")
        {
            ThisObj.SetActive(false);
            return;
        }
        // Each newly shown item opens on the introduction tab.
        image_introduce.sprite = bright;
        image_technology.sprite = dark;

        d_Display.Find("DisplayImage").GetComponent<Image>().sprite = image.sprite;
        d_Display.Find("Name").GetComponent<Text>().text = text.text;
        Open();
        command = new SqliteCommand("SELECT * FROM STASH WHERE NAME=@name", connection);
        command.Parameters.AddWithValue("@name", text.text);
        SqliteDataReader reader = command.ExecuteReader();
        // Columns 12 and 13 hold the two texts; if several rows match, the last one wins, and if
        // none match, the fields keep the previous item's texts.
        while (reader.Read())
        {
            introduce = reader.GetString(12);
            technology = reader.GetString(13);
        }
        reader.Close();
        command.Dispose();
        display_introduce.text = introduce;
        Close();
    }

    public void ButtonIntroClick()
    {
        display_introduce.text = introduce;
        image_introduce.sprite = bright;
        image_technology.sprite = dark;
    }

    public void ButtonTechClick()
    {
        display_introduce.text = technology;
        image_introduce.sprite = dark;
        image_technology.sprite = bright;
    }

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
}
