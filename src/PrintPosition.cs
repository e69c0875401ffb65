using UnityEngine;

public class PrintPosition : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Mouse0))//打印点击处的地图坐标
        {
            Vector3 mousePosition = Input.mousePosition;
            // The depth in front of the camera at which the screen point is projected.
            mousePosition.z = 1.0f;

            Vector3 objectPosition = Camera.main.ScreenToWorldPoint(mousePosition);
            int[] cor = TransformCoordinate._instance.TransformToCoordinate(objectPosition);
            Debug.Log("(" + cor[0].ToString() + "," + cor[1].ToString() + ")");
        }

    }
}
