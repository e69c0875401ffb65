/*
 * Title-screen controller. loadNext shows the loading background and sets StartGame's param to 1.
 * It then loads the next scene in build order asynchronously and waits for a key press after the
 * load reaches 90%. loadNewGame sets param to 0 and hands control to the start animation canvas
 * instead. While loading, Img_change cycles the background through four sprites, fading between
 * them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class LoadGame : MonoBehaviour
{
    public GameObject Base;
    public GameObject StartGameAnimation;
    public GameObject Background;
    public Text text;
    public Slider slider;
    public Sprite[] Loadimg;
    public Image image;
    int img_num = 0;
    float change_cd = 0f;
    float[] color = new float[3] { 255, 255, 255 };
    float tmd = 255;
    float change_time = 2f;
    int change_smooth = 150;
    bool n_change = true;

    public void loadNext()
    {
        StartCoroutine(loadlevel(1));
    }
    public void loadNewGame()
    {
        StartGame.Instance.param = 0;
        StartGameAnimation.SetActive(true);
        Base.SetActive(false);
        StartGameAnimation.GetComponent<StartGameAnimationCanavas>().OnEnter();
    }
    IEnumerator loadlevel(int restart)
    {
        Background.SetActive(true);
        Base.SetActive(false);
        StartGame.Instance.param = restart;
        AsyncOperation operation = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex + 1);
        // With activation held, progress stops at 0.9 and isDone stays false, so the loop keeps
        // running until a key press lets the scene activate.
        operation.allowSceneActivation = false;
        Img_change();
        while (!operation.isDone)
        {
            slider.value = operation.progress;
            text.text = operation.progress * 100 + "%";
            if (operation.progress >= 0.9f)
            {
                slider.value = 1;
                text.text = "Press any key";
                if (Input.anyKeyDown)
                {
                    operation.allowSceneActivation = true;
                }
            }
            Img_change();
            yield return null;
        }
    }

    void Img_change()
    {
        // A cycle lasts 1.5 * change_time, 3 s by default. The image stays opaque until 1.5 s,
        // then alpha falls 150 per second until 2 s (about 75 lost). From 2 s to 3 s it rises 75
        // per second, and the sprite swaps on the first frame of that phase.
        if (change_cd < change_time * 3 / 4)
        {
            change_cd += Time.deltaTime;
        }
        else if (change_cd > change_time * 3 / 4 && change_cd < change_time)
        {
            change_cd += Time.deltaTime;
            tmd -= change_smooth * Time.deltaTime;
            image.color = new Color32((byte)color[0], (byte)color[1], (byte)color[2], (byte)(tmd));
        }
        else if (change_cd > change_time && change_cd < change_time * 6 / 4)
        {
            change_cd += Time.deltaTime;
            tmd += change_smooth / 2 * Time.deltaTime;
            image.color = new Color32((byte)color[0], (byte)color[1], (byte)color[2], (byte)(tmd));
            if (n_change)
            {
                // The index wraps with % 4, so Loadimg needs at least four sprites.
                img_num = (img_num + 1) % 4;
                image.sprite = Loadimg[img_num];
                n_change = false;
            }
        }
        else
        {
            image.color = new Color32((byte)color[0], (byte)color[1], (byte)color[2], 255);
            change_cd = 0f;
            n_change = true;
        }
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
