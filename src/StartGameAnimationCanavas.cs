/*
 * Plays the new-game intro while the next scene loads in the background. OnEnter starts the
 * asynchronous load with activation held. Each key press made while no clip is playing fires the
 * next of five animator triggers. SetIsPlayingFalse re-enables key input, and StartAnimationEnd
 * lets the loaded scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartGameAnimationCanavas : MonoBehaviour
{
    Animator animator;
    int startAnimationIndex = 0;
    bool isPlaying = false;
    AsyncOperation operation;
    void Start()
    {
        animator = GetComponent<Animator>();
    }
    public void OnEnter()
    {
        // isPlaying starts true, so key presses are ignored until SetIsPlayingFalse is called.
        isPlaying = true;
        StartCoroutine(LoadStartGameAnimation());
    }
    public void StartAnimationEnd()
    {
        operation.allowSceneActivation = true;
    }

    public void SetIsPlayingFalse()
    {
        isPlaying = false;
    }
    IEnumerator LoadStartGameAnimation()
    {

        operation = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex + 1);
        operation.allowSceneActivation = false;
        while (!operation.isDone)
        {
            if (Input.anyKeyDown && !isPlaying)
            {
                switch (startAnimationIndex)
                {
                    case 0:
                        animator.SetTrigger("toG2");
                        break;
                    case 1:
                        animator.SetTrigger("toG22");
                        break;
                    case 2:
                        animator.SetTrigger("toG3");
                        break;
                    case 3:
                        animator.SetTrigger("toG31");
                        break;
                    case 4:
                        animator.SetTrigger("toG32");
                        break;
                }
                isPlaying = true;
                // After five presses the index passes 4 and no case matches, so further presses
                // only set isPlaying again.
                startAnimationIndex++;
            }
            yield return null;
        }
    }
}
