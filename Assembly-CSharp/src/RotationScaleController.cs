/*
 * Drives a slider knob whose local x in [-limit, limit] maps linearly to an angle in [-180, 180].
 * While dragging, the mouse is projected through the CameraUI camera and the grab offset is kept.
 * The x is clamped, snapped to multiples of 45° unless LeftShift is held, shown as text and sent
 * through signalSends. ReSet and ReSet__ move the knob from an angle or a rotation without sending
 * a signal. Press and release bracket Database.rotating, and release pushes the current selection
 * onto the undo stack.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HomeTypeCore;

/// <summary>
/// 工具栏按钮
/// </summary>
public class RotationScaleController : MonoBehaviour
{
    /// <summary>
    /// 信号
    /// </summary>
    public SignalSends signalSends;
    public tk2dTextMesh textMesh;
    

    private Vector3 offset;
    private Camera camera;
    private Transform parent;
    private Vector3 parentPosition;

    private Vector3 initPosition;
    /// <summary>
    /// Half the track length: x = limit * angle / 180, so 90° sits at x 94.
    /// </summary>
    private float limit=188;

    void Awake()
    {
        // Needs a GameObject named CameraUI with a camera when Awake runs.
        camera = GameObject.Find("CameraUI").camera;
        parentPosition = this.transform.parent.position;
        // The starting y and z stay fixed; only x moves.
        initPosition = this.transform.localPosition;
    }

    public void ReSet(float angle)
    {
        
        Vector3 position = initPosition;
        position.x = limit * angle / 180;
        this.transform.localPosition = position;
        
        SetText(angle);
    }

    public void ReSet__(Quaternion q)
    {
        // eulerAngles.y is in 0..360 and is folded to -180..180, e.g. 270 becomes -90, which gives
        // x -94.
        float angle = q.eulerAngles.y;
        if (angle > 180)
        {
            angle -= 360;
        }
        
        Vector3 position = initPosition;
        position.x = limit * angle / 180;
        this.transform.localPosition = position;
        SetText(angle);
        Debug.Log(q.eulerAngles.y + "," + position.x);
    }
	
    void Update()
    {
       
    }   

    void OnMouseDown()
    {
        Vector3 destVector3 = camera.ScreenToWorldPoint(Input.mousePosition);
        // Keeps the grab point, so the knob does not jump to the cursor.
        offset = this.transform.localPosition - destVector3;
    }

    void OnMouseDrag()
    {
        Database.rotating = true;

        Vector3 destVector3 = camera.ScreenToWorldPoint(Input.mousePosition)+offset;
        destVector3.y = initPosition.y;
        destVector3.z = initPosition.z;

        // Clamps first, then snaps, so snapped values stay within the track.
        destVector3.x = Mathf.Min(limit, Mathf.Max(-limit, destVector3.x));        
        if (!Input.GetKey(KeyCode.LeftShift))
        {
            destVector3.x = SnapX(destVector3.x);
        }
        this.transform.localPosition = destVector3;
        float angle = GetAngle(destVector3.x);
        SetText(angle);
        if (signalSends != null)
        {
            signalSends.SendSigna(this, angle);
        }
    }

    void OnMouseUp()
    {
       
        //记录 undo
        if (Database.selectedObjects.Count > 0)
        {
            Debug.Log("Write Undo");
            // Records the selection once per drag, on release.
            Database.undo.Push(Database.selectedObjects);
        }

        Database.rotating = false;
    }

    private float SnapX(float x)
    {
        // Snap targets 45° apart; each catch zone is ±10°, so the zones never overlap.
        List<float> list = new List<float>();
        list.Add(0);
        list.Add(45);
        list.Add(-45);
        list.Add(90);
        list.Add(-90);
        list.Add(135);
        list.Add(-135);
        list.Add(180);
        list.Add(-180);

        foreach (float i in list)
        {
            // E.g. x 100 gives 95.74°, which lies within 10° of 90, so the knob snaps to x 94.
            if (Mathf.Abs(180 * x/limit - i) <10)
            {
                Debug.Log("捕捉");
                return limit*i / 180;
            }
        }
        return x;
    }

    private float GetAngle(float x)
    {        
        return 180*x/limit;
    }

    private void SetText(float angle)
    {
        Debug.Log("?????" + angle);
        // Two decimals, e.g. 45 shows as "45.00"; ForceBuild rebuilds the text mesh at once.
        textMesh.text = angle.ToString("f2");
        textMesh.ForceBuild();
    }
}
