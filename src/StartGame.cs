/*
 * Keeps one StartGame object alive across scene loads to carry param from the menu; any later
 * duplicate destroys itself in Awake.
 */
using UnityEngine;

public class StartGame : MonoBehaviour
{
    public static StartGame Instance { get; private set; }

    public int param { get; set; }//参数为1表示继续游戏，其他表示开始新游戏

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            GameObject.DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
