/*
 * Runs an orthographic top-down minimap camera that follows a first-person rig and lets a click on
 * the map move that rig. Adjust puts the camera at height 100 above the centre of the bounds given
 * to Reset, looking straight down. Update then copies the rig's x and z to the camera each frame.
 * Move turns a map point into world space, casts down onto the floor layer and places the rig
 * there at its starting eye height. SmallMapEventter calls Move with texture coordinates from a
 * click.
 */
using UnityEngine;
using System.Linq;
using HomeTypeCore;

public class SmallMapController : MonoBehaviour
{
    /// <summary>
    /// 第一视角CameraController
    /// </summary>
    public Transform firstCameraController;

    /// <summary>
    /// 小地图
    /// </summary>
    public Transform smallMap;

    private float initHeight;         //初始视角的高度

    /// <summary>
    /// 相机渲染范围
    /// </summary>
    public Camera uiCamera;

    /// <summary>
    /// 所有模型的包围盒
    /// </summary>
    private Bounds allRenderBounds;

    //视角缩放的比率
    private float scaleRate = 0.3f;
    /// <summary>
    /// Upper and lower bounds for orthographicSize. Each zoom step changes the size by scaleRate
    /// (0.3).
    /// </summary>
    private float mixSize=20;
    private float minSize = 0.2f;

    void Awake()
    {
        CameraViewController viewController = GameObject.Find("CameraView").GetComponent<CameraViewController>();
        initHeight = firstCameraController.transform.position.y;
    }

    void Start()
    {
        this.camera.orthographic = true;
        this.camera.orthographicSize = 5;
        Debug.Log(">>>>>>>>>" + uiCamera.WorldToViewportPoint(smallMap.position));
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset(Bounds allRenderBounds)
    {
        this.allRenderBounds = allRenderBounds;
        Adjust();
    }

    /// <summary>
    /// 校准
    /// </summary>
    public void Adjust()
    {
        Debug.Log("AdjustAdjustAdjustAdjustAdjustAdjustAdjustAdjustAdjustAdjust");
        camera.transform.position = new Vector3(allRenderBounds.center.x, 100, allRenderBounds.center.z);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
    }

    private void ScaleSubtract()
    {
        float sizeValue = camera.orthographicSize + scaleRate;
        // Clamped to [minSize, mixSize]. From 19.9, one step gives 20.2, which is clamped to 20.
        camera.orthographicSize = Mathf.Max(minSize,Mathf.Min(mixSize,sizeValue));
    }

    private void ScaleAdd()
    {
        float sizeValue = camera.orthographicSize - scaleRate;
        camera.orthographicSize = Mathf.Max(minSize, Mathf.Min(mixSize, sizeValue));
    }

    /// <summary>
    /// 摄像机移动
    /// </summary>
    public void Move(Vector2 clickPoint)
    {
        // clickPoint is read as a viewport point with depth 0, giving a point level with the
        // camera.
        Vector3 worldPos = camera.ViewportToWorldPoint(clickPoint);
        
        camera.transform.position = worldPos;

        Vector3 firstPos = GetCurHeight(worldPos);

        // A zero result means the downward ray hit no floor, and the rig is left in place. A floor
        // hit exactly at the world origin is treated the same way.
        if (firstPos != Vector3.zero)
        {
            firstPos.y += initHeight;
            firstCameraController.position = firstPos;
        }
    }

    private Vector3 GetCurHeight(Vector3 clickPoint)
    {
        Vector3 result = Vector3.zero;
        // The ray starts 1000 units up above the clicked x and z and points straight down, so the
        // first floor below that spot is found.
        clickPoint.y = 1000f;
        Ray ray = new Ray(clickPoint, -Vector3.up);
        RaycastHit hit;
        int floorMask = 1 << LayerMask.NameToLayer(LayerName.Facet.ToString()); // the layer Model3D puts floors on

        //把所有的floor点击到最近的距离

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, floorMask))
        {
            result = hit.point;
        }

        return result;
    }


    /// <summary>
    /// 根据第一次视角的边界值获取有效的地址和视角
    /// </summary>
    public Vector3 GetValidFirstPos(Bounds bounds)
    {
        Vector3 result = Vector3.zero;
        return result;
    }

    void Update()
    {
        // Only x and z follow the rig, and y keeps the height set by Adjust. Because this runs
        // every frame, the map stays centred on the rig.
        Vector3 tmp = firstCameraController.position;
        tmp.y = camera.transform.position.y;
        camera.transform.position = tmp;
    }

}
