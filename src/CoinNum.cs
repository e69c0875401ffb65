/*
 * Shows the player's coin count as a whole number and keeps a single instance reachable through
 * _instance; the text changes only when UpdateNum is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinNum : MonoBehaviour
{
    public static CoinNum _instance;

    private Text text;
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            return;
        }
        if(_instance != this)
        {
            Destroy(this.gameObject);
        }
    }
    private void Start()
    {
        text = GetComponent<Text>();
        string str = "";
        // The cast drops the fraction, so 12.9 coins shows as 12.
        str += ((int)MapMessage._instance.coin).ToString();
        text.text = str;
    }

    public void UpdateNum()
    {
        string str = "";
        str += ((int)MapMessage._instance.coin).ToString();
        text.text = str;
    }

}
