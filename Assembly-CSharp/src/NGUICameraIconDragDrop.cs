/*
 * Lets a render camera icon or its target icon be dragged on the NGUI layer and turns the drop
 * point into a world position. The icon is set to depth on z, projected through nguiCamera to the
 * screen and back out through screenCamera. A camera icon moves the render camera whose index is
 * its object name; a target icon moves the target of camera Database.curSelectCameraIndex and
 * re-aims its rotation at it. The result goes to controller when one is set.
 */
using UnityEngine;

public class NGUICameraIconDragDrop : UIDragDropItem
{
    public Camera nguiCamera;
    public Camera screenCamera;
    public float depth;
    public Type type;
    public NGUIRenderCameraController controller;

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
        // Database.incnDraging stays true from the start of a drag until its release.
        Database.incnDraging = true;
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        Vector3 tmp = transform.position; tmp.z = depth; transform.position = tmp;

        Vector3 pIcon = nguiCamera.WorldToScreenPoint(transform.position);
        Vector3 wIcon = screenCamera.ScreenToWorldPoint(pIcon);

        HomeTypeCore.CameraInfo renderCameras;

        if (type == Type.Camera)
        {
            // Camera icons must be named by their index in Database.userRenderCameras, e.g. 2.
            int index = int.Parse(transform.name);
            renderCameras = Database.userRenderCameras[index];
            renderCameras.position = wIcon;
        }
        else
        {
            renderCameras = Database.userRenderCameras[Database.curSelectCameraIndex];
            renderCameras.targetPosition = wIcon;

            // A temporary object at the camera's position and rotation is turned with LookAt to
            // find the rotation toward the new target, then destroyed.
            GameObject tr = new GameObject();
            tr.transform.position = renderCameras.position;
            tr.transform.rotation = renderCameras.rotation;
            tr.transform.LookAt(renderCameras.targetPosition, Vector3.up);

            renderCameras.rotation = tr.transform.rotation;
            DestroyImmediate(tr);
        }

        Database.incnDraging = false;
        Database.iconHasChange = true;

        if (controller != null)
        {
            controller.SetRenderCamera(renderCameras);
        }

        base.OnDragDropRelease(surface);
    }

    public enum Type
    {
        Camera = 0,
        Target,
    }
}
