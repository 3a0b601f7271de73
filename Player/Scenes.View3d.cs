// The 3dView scene (see Scenes.cs): the 3D view, its "Manager" with the text-command handlers and the catalogue.
using UnityEngine;

public static partial class Scenes
{
    static void View3d()
    {
        PopupCamera();
        Database.MD5List = new System.Collections.Generic.List<string>(); // as CameraViewController.Awake (no models placed)
        GameObject go = Child(null, "View3dUI", false);
        View3dUIController view = go.AddComponent<View3dUIController>();
        GameObject bar = Child(go, "Progress", false);
        bar.AddComponent<tk2dSprite>();
        Part<tk2dSlicedSprite>(bar, "LoadProgress");
        view.lpc = bar.AddComponent<LoadProgressController>();
        view.signalSends = Signal(null, null);
        go.SetActive(true);
        Manager();
        Catalogue();
    }

    // "Manager": CommScript and the command handlers, built inactive so every script is in place and wired before the
    // Awakes run (SysInit's resets the state).
    public static CommScript Manager()
    {
        GameObject manager = new GameObject("Manager");
        manager.SetActive(false);
        CommScript comm = manager.AddComponent<CommScript>();
        comm.sendManager = Signal(manager, null);
        manager.AddComponent<SysInit>().sendComm = Signal(manager, "SendData");
        manager.AddComponent<LoadXMLController>().sendComm = Signal(manager, "SendData");
        manager.AddComponent<SceneManager>().sendComm = Signal(manager, "SendData");
        manager.AddComponent<ModifyCubemap>().signalSend = Signal(null, null);
        LoadHomeTypeController home = manager.AddComponent<LoadHomeTypeController>();
        home.character = new GameObject("Character");
        foreach (LoadController c in new LoadController[] { manager.AddComponent<LoadObjectController>(), home })
        {
            c.sendComm = Signal(manager, "SendData");
            c.signalSend = Signal(null, null);
        }
        manager.SetActive(true);
        return comm;
    }

    // "UI_View_Root", with its JSonManager: the left panel with the class popups, the product list and the material
    // list, and the product description pop-up.
    static void Catalogue()
    {
        GameObject root = Child(null, "UI_View_Root", false);
        root.AddComponent<JSonManager>();
        NGUIDescribeController dc = root.AddComponent<NGUIDescribeController>();
        dc.camera = Part<Camera>(root, "Camera");
        dc.camera.gameObject.AddComponent<UICamera>();
        dc.panel = Child(root, "Describe", false);
        foreach (string l in new[] { "Title", "Price", "Spec", "Describe" }) Part<UILabel>(dc.panel, l);
        Part<UIButton>(dc.panel, "Button1");
        Button(dc.panel, "Button2", dc, "OnBuy");

        GameObject left = Child(root, "LeftPanel");
        NGUI3DLeftPanelController lp = left.AddComponent<NGUI3DLeftPanelController>();
        NGUIClassShowController cs = left.AddComponent<NGUIClassShowController>();
        lp.commLoadingProduct = Loading(left, "Loading");
        cs.popList_1 = Part<UIPopupList>(left, "PopList1");
        Part<UILabel>(cs.popList_1.gameObject, "Label");
        cs.popList_2 = Part<UIPopupList>(left, "PopList2");
        lp.switchTitle = Part<UIToggle>(left, "TitleButton");
        NGUIProductsListController pl = Part<NGUIProductsListController>(left, "Products");
        lp.productPanel = Child(pl.gameObject, "ProductPanel");
        pl.listContainer = Part<UIGrid>(lp.productPanel, "List").gameObject;
        pl.pageContainer = Part<UITable>(lp.productPanel, "Pages").gameObject;
        NGUIMaterialsListController ml = Part<NGUIMaterialsListController>(left, "Materials", false);
        lp.materialPanel = ml.gameObject;
        ml.listContainer = Part<UIGrid>(ml.gameObject, "List").gameObject;
        ml.pageContainer = Part<UITable>(ml.gameObject, "Pages").gameObject;
        root.SetActive(true);
    }
}
