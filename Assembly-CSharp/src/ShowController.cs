/*
 * Outside trip view, re-evaluates every frame which exterior walls of each non-post Model3D in the
 * CameraViewController to show. A wall stays visible while its stored outward normal points along
 * the viewing ray through the screen centre, and is hidden when it points back toward the camera.
 * Update never re-shows walls whose names contain "hide". RecoverShow sets all walls without
 * "hide" in their names on, or off.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

public class ShowController : MonoBehaviour
{
    CameraViewController cvc;
    Camera camera;

    void Start()
    {
        cvc = FindObjectOfType(typeof(CameraViewController)) as CameraViewController;
        camera = cvc.gameObject.camera;
    }

    void Update()
    {
        if (Database.state.curViewMode == ViewModeName.TripView) return;
        foreach (Model3D model in cvc.model3ds)
        {
            if(model.isPost)  continue;
            foreach (KeyValuePair<GameObject, Vector3> nomal in model.outWallNormals)
            {
                // Dot product of the wall normal and the centre-screen ray direction. A negative
                // value means the normal faces the camera.
                float angle = Vector3.Dot(nomal.Value, camera.ViewportPointToRay(Vector3.one * 0.5f).direction.normalized);
                if (angle < 0)
                {
                    nomal.Key.SetActive(false);
                }
                else
                {
                    if (nomal.Key.name.IndexOf("hide") == -1)//是否透明化了
                    {
                        nomal.Key.SetActive(true);
                    }

                }
            }
        }
        
    }

    //恢复
    public void RecoverShow()
    {
        RecoverShow(true);
    }

    public void RecoverShow(bool isShow)
    {
        foreach (Model3D model in cvc.model3ds)
        {
            foreach (KeyValuePair<GameObject, Vector3> nomal in model.outWallNormals)
            {
                Debug.Log("恢复所有的墙面的显示:" + nomal);
                if (nomal.Key.name.IndexOf("hide") == -1)
                {
                    nomal.Key.SetActive(isShow);
                }
            }
        }
    }
}
