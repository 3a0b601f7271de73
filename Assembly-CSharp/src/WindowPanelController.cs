/*
 * Turns a window-button click into the DisplayWindow operation. The button number picks an entry
 * in Database.defaultWindows, whose width, height, rise, model and material data are copied into a
 * new DoorWindowProperty for CameraDesignController, and this panel's GUITexture becomes the
 * mouse-follow icon.
 */
using UnityEngine;
using HomeTypeCore;

public class WindowPanelController : PanelController
{
    public GUITexture window;

    protected override void HandleEvent()
    {
        // Names are one-based: "window3" parses to 3, so id is 2.
        int id = (int)(HomeTypeCore.Utility.ParseInt(curClick.name.Replace("window", string.Empty)) - 1);
        AgreeReset = true;
        CameraDesignController.currentOperate = DesginOps.DisplayWindow;
        DoorWindowProperty property = new DoorWindowProperty();
        property.width = Database.defaultWindows[id].width;
        property.height = Database.defaultWindows[id].height;
        property.rise = Database.defaultWindows[id].rise;
        property.mid = "edf";
        property.modelurl = Database.defaultWindows[id].url;
        property.maturls = Database.defaultWindows[id].maturls;
        property.iconMatResource = Database.defaultWindows[id].iconMatResource;
        property.mnames = Database.defaultWindows[id].mnames;
        property.animType = FurnitureAnimType.WindowPermanent;
        property.setLayer = LayerName.Windows;
        Debug.Log("MMMMMMMMMMMMM" + property.iconMatResource);
        CameraDesignController.curDWProperty = property;
        //标准化显示
        if (CameraDesignController.mouseFollow != null)
        {
            // The previous mouse-follow icon is hidden before this panel's texture replaces it.
            CameraDesignController.mouseFollow.gameObject.SetActive(false);
            CameraDesignController.mouseFollow.pixelInset = new Rect(0, 0, CameraDesignController.mouseFollow.pixelInset.x, CameraDesignController.mouseFollow.pixelInset.y);
        }

        CameraDesignController.mouseFollow = window;
    }

    void Update()
    {
        // Resets the panel once, after the operation leaves DisplayWindow.
        if (AgreeReset && CameraDesignController.currentOperate != DesginOps.DisplayWindow)
        {
            AgreeReset = false;
            Reset();
        }
    }
}
