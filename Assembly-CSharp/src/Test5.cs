/*
 * Drags the object across the ground plane with the mouse. The press and current cursor positions
 * are projected into the world at the camera's distance from the object's press-time position and
 * flattened to y 0. Their difference is added to where the object was when pressed.
 */
using UnityEngine;

public class Test5 : MonoBehaviour
{
    public Camera camera;
    private Vector3 mouseDownTransformPosition;
    private Vector3 mouseDownPosition;
    void OnMouseDown()
    {
        mouseDownTransformPosition = transform.position;
        mouseDownPosition = Input.mousePosition;
    }

    void OnMouseDrag()
    {
        Vector3 curPoint = Input.mousePosition;

        // Both points use the same depth, so their difference is only the sideways drag.
        curPoint.z = Vector3.Magnitude(camera.transform.position - mouseDownTransformPosition);
        Vector3 mouseToWorldPoint = camera.ScreenToWorldPoint(curPoint);

        mouseToWorldPoint.y = 0;

        Vector3 mouseDownToWorldPoint = mouseDownPosition;

        mouseDownToWorldPoint.z = Vector3.Magnitude(camera.transform.position - mouseDownTransformPosition);
        Vector3 downPoint = camera.ScreenToWorldPoint(mouseDownToWorldPoint);

        downPoint.y = 0;

        Debug.Log(curPoint + "," + mouseToWorldPoint + "," + mouseDownTransformPosition);
        //世界坐标调整的偏移值
        Vector3 worldPoint = mouseDownTransformPosition + (mouseToWorldPoint - downPoint);

        worldPoint = transform.worldToLocalMatrix.MultiplyPoint(worldPoint);
        transform.Translate(worldPoint, Space.Self);

    }
}
