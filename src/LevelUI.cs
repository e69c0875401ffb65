/*
 * Singleton experience bar that shows the level and the progress to the next one, read from
 * MapMessage at Start and on each UpdateLevel call.
 */
using UnityEngine;
using UnityEngine.UI;
public class LevelUI : MonoBehaviour
{
    public static LevelUI _instance;
    Slider slider;
    Text level;
    Text exp;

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
        slider = transform.Find("Slider").GetComponent<Slider>();
        level = transform.Find("Level").GetComponent<Text>();
        exp = transform.Find("Exp").GetComponent<Text>();
        UpdateLevel();
    }

    public void UpdateLevel()
    {
        MapMessage map = MapMessage._instance;
        // Each level needs Level * 100 experience: level 3 with 150 exp gives a slider value of
        // 150 / 300 = 0.5 and the text 150/300.
        int maxExp = map.Level * 100;
        slider.value = map.Exp * 1f / maxExp;
        level.text = map.Level + "";
        exp.text = map.Exp + "/" + maxExp;
    }
}
