/*
 * Turns the object with mouse movement in one of three modes. In MouseXAndY, Update applies the
 * change at once: yaw adds the horizontal mouse delta to the current y angle, and pitch
 * accumulates the vertical delta, clamped to minimumY..maximumY (default -60..60). In the
 * single-axis modes, Update only sets a target, and LateUpdate eases the current rotation toward
 * it with Lerp by Time.deltaTime.
 */
using UnityEngine;

public class SysMouseLook : MonoBehaviour
{
    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }
    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float sensitivityX = 15F;
    public float sensitivityY = 15F;

    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;

    float rotationY = 0F;
    float targetYAngle;
    Vector3 targetYRotation;
    Vector3 curYRotation;
    Vector3 targetXRotation;
    Vector3 curXRotation;

    void Update()
    {

        //自由旋转
        if (axes == RotationAxes.MouseXAndY)
        {
            float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;

            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            // Pitch is negated so moving the mouse up tilts the view up. z stays 0, so the view
            // never rolls.
            transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
        }
        else if (axes == RotationAxes.MouseX)
        {
            targetYAngle = Input.GetAxis("Mouse X") * sensitivityX;
            targetYRotation = new Vector3(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
        }
        else

        {
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
            targetXRotation = new Vector3(-Input.GetAxis("Mouse Y") * sensitivityY, 0, 0);
            targetXRotation = new Vector3(-rotationY, 0, 0);
        }
    }

    void Start()
    {
        // Make the rigid body not change rotation
        if (rigidbody)
            rigidbody.freezeRotation = true;
    }

    void LateUpdate()
    {
        if (axes == RotationAxes.MouseX)
        {
            curYRotation = Vector3.Lerp(curYRotation, targetYRotation, Time.deltaTime);
            // curYRotation acts as a per-frame turn. Rotate adds it every frame, so turning eases
            // to a stop as mouse input drops to zero.
            transform.Rotate(curYRotation);
        }
        else if (axes == RotationAxes.MouseY)
        {
            curXRotation = Vector3.Lerp(curXRotation, targetXRotation, Time.deltaTime);
            // Here the eased value is an absolute angle: pitch follows the clamped rotationY, with
            // y and z held at 0.
            transform.localEulerAngles = curXRotation;
        }
    }
}
