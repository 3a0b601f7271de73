/*
 * Holds the current view mode, camera names and a busy flag, and looks up cameras. With no
 * argument, GetCurrentCamera returns the camera on the object named CameraView. Given a name, it
 * searches cs for an object whose name matches the enum value's text. Both return null when
 * nothing matches.
 */
using UnityEngine;
using HomeTypeCore;

public class State
{
    //当前视角模式
    public ViewModeName curViewMode;
    //当前使用的摄像机
    public CameraName cameraName;
    //上一次共享摄像机的名称
    public CameraName lastCameraName;

    public bool busy= false;

    //所有的摄像机
    public Camera[] cs;

    public Camera GetCurrentCamera()
    {
        if (GameObject.Find("CameraView") != null)
        {
            return GameObject.Find("CameraView").camera;
        }

        return null;
    }


    public Camera GetCurrentCamera(CameraName name)
    {
        if(cs!=null)
        {
            foreach(Camera c in cs)
            {
                if(c.name==name.ToString())
                {
                    return c;
                }
            }
        }

        return null;

    }
}
