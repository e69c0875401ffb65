using UnityEngine;

public class TransformCoordinate : MonoBehaviour
{
    //建议创建一个TransformCoordinate的Object在场景中，将其自身挂载坐标转换脚本

    public static TransformCoordinate _instance;

    void Awake()//保证只有一个安插在场景中的物体的组件生效
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// 坐标转换：在1080p分辨率下，返回世界坐标
    /// </summary>
    /// <param name="x">-8~8</param>
    /// <param name="y">-4~4</param>
    /// <returns></returns>
    public Vector3 CoordinateToTransform(int x, int y)
    {
        float _x = x + y;
        float _y = (float)(-0.5 * x + 0.5 * y);
        return new Vector3(_x, _y, 0);
    }
    /// <summary>
    /// 坐标转换：世界坐标 to 坐标
    /// </summary>
    /// <param name="tran">坐标</param>
    /// <returns></returns>
    public int[] TransformToCoordinate(Vector3 tran)
    {
        // Inverse of CoordinateToTransform, shifted half a tile so a point inside a tile lands on
        // it. For example, (1,-0.5) gives 1.5 and 0.5, which becomes (1,0). Flooring keeps
        // negative cells: -0.5 becomes -1.
        int _x = (int)System.Math.Floor(0.5 * (tran.x + 1) - tran.y);
        int _y = (int)System.Math.Floor(0.5 * (tran.x + 1) + tran.y);
        return new int[] { _x, _y };
    }

}
