/*
 * Singleton tip label. UpdateText shows a message fully opaque for the given number of seconds,
 * then Update fades it out and deactivates the object. A call that arrives during the hold appends
 * a new line and restarts the hold with the new duration. Clear hides the tip at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tips : MonoBehaviour
{
    public static Tips _instance;
    Text text;
    float timepiece;
    float time;
    bool isUsed = false;
    float color = 255;
    void Awake()
    {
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
        text.color = new Color32(255, 255, 255, 0);
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (isUsed)
        {
            timepiece += Time.deltaTime;
            if (timepiece >= time)
            {
                isUsed = false;
            }
        }
        // The fade removes 400 alpha units per second, so a fully opaque tip disappears in about
        // 0.64 s.
        if (!isUsed && text.color.a > 0)
        {
            // color stops at 0, so a long frame cannot wrap the byte cast back to opaque.
            color = System.Math.Max(color - 400f * Time.deltaTime, 0);
            text.color = new Color32(255, 255, 255, (byte)(color));
            // text.color.a runs from 0 to 1, so below 0.1 means under about 25 of 255; the
            // remainder is snapped to 0 and the object is turned off.
            if (text.color.a < 0.1f)
            {
                color = 0;
                text.color = new Color32(255, 255, 255, 0);
                gameObject.SetActive(false);
            }
        }
    }
    public void Clear()
    {
        text.text = "";
        color = 0;
        text.color = new Color32(255, 255, 255, 0);
        gameObject.SetActive(false);
    }
    public void UpdateText(string str, float time)
    {
        gameObject.SetActive(true);
        text.color = new Color32(255, 255, 255, 255);
        color = 255;
        this.timepiece = 0;
        this.time = time;
        if (isUsed)
        {
            text.text = text.text + "\n" + str;
        }
        else
        {
            text.text = str;
        }
        isUsed = true;
    }
}
