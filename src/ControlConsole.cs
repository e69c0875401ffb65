/*
 * Turns text typed into an input field into a message sent to MapMessage's object when editing
 * ends, parsing comma-separated commands.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlConsole : MonoBehaviour
{
    private InputField input;

    private void Start()
    {
        input = GetComponent<InputField>();
        input.onEndEdit.AddListener(OnEndEdit);
    }

    public void OnEndEdit (string text)
    {
        string str = input.text;
        string[] arr = str.Split(',');
        // Two parts, such as Name,5, send method Name the integer 5; three parts send the middle
        // text and the integer packed in an object array; any other count is ignored.
        if (arr.Length == 2)
        {
            // A last part that is not a number makes int.Parse throw, which is caught and logged.
            try
            {
                int n = int.Parse(arr[1]);
                MapMessage._instance.transform.SendMessage(arr[0], n);
            }
            catch
            {
                Debug.Log("Input command '" + str + "' error");
            }
        }
        else if (arr.Length == 3)
        {
            try
            {
                int n = int.Parse(arr[2]);
                MapMessage._instance.transform.SendMessage(arr[0], new object[2] { arr[1], n }, SendMessageOptions.DontRequireReceiver);
            }
            catch
            {
                Debug.Log("Input command '" + str + "' error");
            }
        }
        else
            return;

    }
}
