/*
 * Turns a click on a minimap texture into a position from 0 to 1 inside the map and passes it to
 * SmallMapController.Move. Start measures the texture bounds relative to the root; OnClick moves
 * the touch point so the screen centre is the origin, checks it against those bounds and then
 * normalises it.
 */
using UnityEngine;

public class NGUISmallMapEventter : MonoBehaviour
{

    public Camera camera;
    private SmallMapController smController;
    private Bounds mapBounds;

    public NGUISmallMapEventter()
    {
    }

    // Use this for initialization
    void Start()
    {
        smController = (SmallMapController)FindObjectOfType(typeof(SmallMapController));
        UITexture sprite = transform.GetComponentInChildren<UITexture>();
        // Bounds are measured once here, so the map's size and place must not change after Start.
        mapBounds = sprite.CalculateBounds(transform.root);

        Debug.Log(smController);
    }

    public void OnClick()
    {
        //世界坐标
        Vector2 vector = UICamera.lastTouchPosition;
        // The touch point starts at the bottom-left of the screen; subtracting half the screen
        // size puts the origin at the screen centre, e.g. on 1024×768, (512,384) becomes (0,0).
        vector.x -= Screen.width / 2f;
        vector.y -= Screen.height / 2f;
        if (IsContainsInMap(mapBounds, vector))
        {
            Vector3 normalPos = NormalPos(mapBounds, vector);
            smController.Move(normalPos);
        }
    }

    /// <summary>
    /// 点击坐标是否位于地图范围内
    /// </summary>
    /// <param name="bounds"></param>
    /// <param name="p"></param>
    /// <returns></returns>
    bool IsContainsInMap(Bounds bounds, Vector3 p)
    {
        // Checks the `mapBounds` field rather than the `bounds` parameter. A point must lie inside
        // the box and within extents.x of its centre, so box corners outside that circle are
        // rejected.
        if (mapBounds.Contains(p))
        {
            float distance = Vector3.Distance(p, bounds.center);
            if (distance  > bounds.extents.x)
            {
                //超出小地图的范围
                return false;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 将世界坐标转换为标准化的0-1坐标系中，方便其在其他程序中的坐标转换。
    /// </summary>
    /// <param name="bounds"></param>
    /// <param name="p"></param>
    /// <returns></returns>
    Vector3 NormalPos(Bounds bounds, Vector3 p)
    {
        // Divides the offset from the minimum corner by the full width and height. With min
        // (-100,-100) and size 200, the point (0,0) becomes (0.5,0.5). z is not scaled.
        Vector3 normal = p-bounds.min;
        normal.x /= (bounds.extents.x*2);
        normal.y /= (bounds.extents.y*2);
        return normal;
    }
}
