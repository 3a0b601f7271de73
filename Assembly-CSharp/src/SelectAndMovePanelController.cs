/*
 * Maps a click on the "select" or "move" button to CameraDesignController.currentOperate.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;
public class SelectAndMovePanelController : PanelController
{
    private static Dictionary<string, int> hy;

    protected override void HandleEvent()
    {
        AgreeReset = true;
        switch (curClick.name)
        {
            case "select": CameraDesignController.currentOperate = DesginOps.Select; break;
            case "move": CameraDesignController.currentOperate = DesginOps.Move; break;
        }

    }



    void Update()
    {
        // AgreeReset, set by HandleEvent, limits this to one Reset after the operation switches
        // away from Select and Move.
        if (AgreeReset && CameraDesignController.currentOperate != DesginOps.Select && CameraDesignController.currentOperate != DesginOps.Move)
        {
            AgreeReset = false;
            Reset();
        }
    }
}
