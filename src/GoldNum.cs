/*
 * Singleton label showing MapMessage's goldcoin truncated to an int; it sets the text at Start and
 * again only when UpdateNum is called.
 */
using UnityEngine;
using UnityEngine.UI;
public class GoldNum : MonoBehaviour
{
    public static GoldNum _instance;
    Text text;

    void Awake()
    {
        // A second instance destroys its own GameObject, so _instance stays on the first one.
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<Text>();
        string values = "";
        values += (int)MapMessage._instance.goldcoin;
        text.text = values;
    }
    public void UpdateNum()
    {
        string values = "";
        values += (int)MapMessage._instance.goldcoin;
        text.text = values;
    }
}
