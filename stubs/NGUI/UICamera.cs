// Stand-in for NGUI's UICamera and UIRoot (NGUI 3.x API surface used by this project); the host sets the event statics and sends the events through Notify.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static UICamera current;
    public static Camera currentCamera;
    public static Vector2 lastTouchPosition;
    public static RaycastHit lastHit;
    public static GameObject hoveredObject;

    public LayerMask eventReceiverMask = -1;

    // The first UICamera whose camera draws the layer.
    public static UICamera FindCameraForLayer(int layer)
    {
        int bit = 1 << layer;
        foreach (Object o in FindObjectsOfType(typeof(UICamera)))
        {
            UICamera uc = (UICamera)o;
            Camera cam = uc.GetComponent<Camera>();
            if (cam != null && (cam.cullingMask & bit) != 0) return uc;
        }
        return null;
    }

    // Sends an event message (OnClick, OnPress, OnDrag, ...) to go, as the camera that draws its layer.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null) return;
        current = FindCameraForLayer(go.layer);
        currentCamera = current != null ? current.GetComponent<Camera>() : null;
        hoveredObject = go;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        PixelPerfect,
        FixedSize,
        FixedSizeOnMobiles,
    }

    public static List<UIRoot> list = new List<UIRoot>();

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    // The player is a desktop one, so FixedSizeOnMobiles acts as PixelPerfect.
    public int activeHeight
    {
        get
        {
            if (scalingStyle == Scaling.FixedSize) return manualHeight;
            return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
        }
    }

    public float pixelSizeAdjustment
    {
        get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; }
    }

    protected void OnEnable()
    {
        list.Add(this);
    }

    protected void OnDisable()
    {
        list.Remove(this);
    }

    // One UI unit is one pixel of activeHeight: the root is scaled so the screen is 2 units high.
    protected void Update()
    {
        float size = 2f / activeHeight;
        transform.localScale = new Vector3(size, size, size);
    }
}
