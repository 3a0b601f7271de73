// The 3dView scene (see Scenes.cs): the 3D view (when UI_Comm's shared top layer, which its controller looks for, is
// there), its "Manager" with the text-command handlers and the catalogue.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The order of builds matters. View looks up UI_View_Root by name, finds the left panel with
    /// FindObjectOfType and reads the manager's LoadObjectController, so Catalogue and Manager must
    /// already stand; without them, root would be null and GetComponentInChildren on it would
    /// throw.
    /// </summary>
    static void View3d()
    {
        PopupCamera();
        Database.MD5List = new System.Collections.Generic.List<string>(); // as CameraViewController.Awake (no models placed)
        GameObject go = Child(null, "View3dUI", false);
        View3dUIController view = go.AddComponent<View3dUIController>();
        view.lpc = ProgressBar(go);
        // This is an empty send, with no receivers, until View replaces it with one to
        // ObjectTransform's "UserAction". When View is skipped, View3dUI's signals reach nothing.
        view.signalSends = Signal(null, null);
        CommScript comm = Manager();
        Catalogue();
        // FindObjectOfType returns only active objects, so the 3D view is built only when an
        // active NGUICommUIController is already in the loaded scenes. Otherwise only the progress
        // bar, the manager and the catalogue stand.
        if (Object.FindObjectOfType<NGUICommUIController>() != null) View(view, comm.gameObject);
        // View3dUI wakes last, after View has set its rotationScale, viewModelCanvas and
        // signalSends.
        go.SetActive(true);
    }

    // The 3D view's tag manager: the layers its scripts name that the engine's list leaves out.
    static readonly string[] viewLayers = { "Building", "ModifyCore", "NGUIShield", "NGUI", "NGUIEventIntercept", "Model1" };

    // "CameraView" with CameraViewController and the walls' ShowController, its first-person controller, minimap and
    // render camera; the toolbar (NGUIViewEventManager) with the view-mode and storey popups, the rotation dial and the
    // scale sliders; NGUIObjectTransform fed with the input by View3dUI; the right-click menu; the render-camera icons.
    static void View(View3dUIController view, GameObject manager)
    {
        // Each name goes to the layer number at the same index of the inline array: i = 0 names
        // layer 1 "Building", and i = 5 names layer 7 "Model1". Both arrays must keep the same
        // length and order; a seventh name would index past the six numbers and throw.
        for (int i = 0; i < viewLayers.Length; i++) LayerMask.SetLayerName(new[] { 1, 3, 4, 5, 6, 7 }[i], viewLayers[i]);
        LayerMask.SetLayerName(18, "Furniture_Invisible"); // as the command API's start (Program.Setup)
        // This relies on Catalogue having built and switched on the root before this runs.
        GameObject root = GameObject.Find("UI_View_Root");
        // The camera stays inactive until the end of View, so CameraViewController's Awake runs
        // with every field below already set.
        GameObject cam = Child(null, "CameraView", false);
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 8, -8); // the bird view orbits its centre from this side
        CameraViewController cvc = cam.AddComponent<CameraViewController>();
        cvc.showController = cam.AddComponent<ShowController>();
        cvc.sendComm = Signal(manager, "UnityFun");
        cvc.loc = manager.GetComponent<LoadObjectController>();
        cvc.nguiLeftPanelController = Object.FindObjectOfType<NGUI3DLeftPanelController>();
        cvc.floorMat = Plain("Floor");
        cvc.innerWallMat = Plain("InnerWall");
        cvc.outerWallMat = Plain("OuterWall");
        cvc.ceilingMat = Plain("Ceiling");
        GameObject first = cvc.firstPersonController = Child(null, "FirstPersonController", false);
        // The first-person camera sits 1.6 above its parent, which is placed at y = 1, so the eye
        // is at world height 2.6.
        Part<Camera>(first, "FirstCamera").transform.localPosition = new Vector3(0, 1.6f, 0);
        first.transform.position = new Vector3(0, 1, 0); // standing on the ground
        SmallMapController smc = cvc.smc = Part<SmallMapController>(null, "SmallCamera", false);
        cvc.smallCamera = smc.gameObject.AddComponent<Camera>();
        smc.firstCameraController = first.transform;
        // This is the Camera that Catalogue put under UI_View_Root, which also carries a UICamera.
        // The same camera is handed on to the render-camera controller and to the right-click
        // menu.
        smc.uiCamera = root.GetComponentInChildren<Camera>();
        // The toolbar holds most of the view's widgets and is switched on only in the closing
        // block.
        GameObject bar = Child(root, "View", false);
        GameObject map = cvc.nguiSmallMapFrame = Child(bar, "SmallMap");
        smc.smallMap = map.transform;
        NGUISmallMapEventter me = Part<NGUISmallMapEventter>(map, "Map");
        UITexture mapTexture = Part<UITexture>(me.gameObject, "Texture");
        mapTexture.width = mapTexture.height = 200;
        cvc.renderCamera = Part<Camera>(null, "RenderCamera");
        cvc.renderCamera.gameObject.AddComponent<Animation>();
        cvc.renderCameraFrame = Child(bar, "RenderCameraFrame");
        foreach (System.Type t in new[] { typeof(TweenPosition), typeof(TweenScale) }) cvc.renderCameraFrame.AddComponent(t);
        // This template is registered only when this scene builds, unlike the ones in Prefabs, so
        // it exists only once 3dView has been built.
        Prefab("UI_RenderCameraIcon", p =>
        {
            p.AddComponent<UIToggle>();
            p.AddComponent<UIButton>();
            p.AddComponent<NGUICameraIconDragDrop>();
            Part<UILabel>(p, "Number");
        });
        NGUIRenderCameraController rc = cvc.nguiRenderCameraController = bar.AddComponent<NGUIRenderCameraController>();
        rc.iconContainer = Child(bar, "CameraIcons");
        rc.nguiCamera = smc.uiCamera;
        // This is the Camera added to CameraView above, reached through the GameObject's camera
        // shortcut.
        rc.screenCamera = cam.camera;
        rc.renderCamera = cvc.renderCamera;
        rc.renderCameraFrame = cvc.renderCameraFrame;
        rc.eye = Child(bar, "Eye");
        // Only the eye is marked as a Target; the icons made from the prefab keep the component's
        // default type.
        rc.eye.AddComponent<NGUICameraIconDragDrop>().type = NGUICameraIconDragDrop.Type.Target;
        cvc.cameraSpace = Child(bar, "CameraSpace");
        cvc.nguiNavigation = Child(bar, "Navigation");
        cvc.nguiBottomPanel = Child(bar, "BottomPanel");
        // View3dUI and CameraViewController hold the same canvas object.
        cvc.viewModelCanvas = view.viewModelCanvas = Child(bar, "ViewModelCanvas", false);

        NGUIViewEventManager events = bar.AddComponent<NGUIViewEventManager>();
        events.sendComm = Signal(manager, "UnityFun");
        UIPopupList modes = cvc.viewPopList = Part<UIPopupList>(bar, "ViewMode");
        modes.items.AddRange(new[] { "顶视", "鸟瞰", "漫游", "观察" });
        // WithItself passes the popup's own GameObject to OnViewModeSelect. OnStoreyChange below
        // takes no parameter.
        modes.onChange.Add(WithItself(events, "OnViewModeSelect", modes.gameObject));
        cvc.storeyList = cvc.nguiStoreyList = Part<UIPopupList>(bar, "Storeys");
        // The storey popup starts with this single entry.
        cvc.storeyList.items.Add("显示全部");
        cvc.storeyList.onChange.Add(new EventDelegate(cvc, "OnStoreyChange"));
        GameObject nav = cvc.nguiNavigation;
        cvc.button_A = Button(nav, "A", cvc, "OnKeyA"); cvc.button_D = Button(nav, "D", cvc, "OnKeyD"); cvc.button_W = Button(nav, "W", cvc, "OnKeyW");
        cvc.button_S = Button(nav, "S", cvc, "OnKeyS"); cvc.button_Q = Button(nav, "Q", cvc, "OnKeyQ"); cvc.button_E = Button(nav, "E", cvc, "OnKeyE");
        // Each name is turned into its handler's name by prefixing "On", so "Undo" calls
        // events.OnUndo. A button name needs a method of exactly that name on
        // NGUIViewEventManager.
        foreach (string b in new[] { "Rotation", "Scale", "Undo", "Delete", "Copies", "DoorWindowSwitch", "ToCenter", "ShowCamera", "EnterHomeType" })
            Button(cvc.nguiBottomPanel, b, events, "On" + b);
        // One inactive dial object is shared by View3dUI, the event manager and the camera
        // controller.
        GameObject dial = view.rotationScale = events.rotationScale = cvc.nguiRotationScale = Child(bar, "RotationScale", false);
        GameObject sliders = events.scaleScale = cvc.nguiScaleScale = Child(bar, "ScaleScale", false);

        GameObject pick = Child(null, "ObjectTransform", false);
        NGUIObjectTransform ot = pick.AddComponent<NGUIObjectTransform>();
        // This replaces the empty send set in View3d, so View3dUI's user actions now go to
        // NGUIObjectTransform.
        view.signalSends = Signal(pick, "UserAction");
        // The object transform sends "SendData" to the manager, while the toolbar, the menu and
        // the drop handler send "UnityFun".
        ot.sendComm = Signal(manager, "SendData");
        ot.sendAnim = Signal(null, null);
        ot.nguiLeftPanelController = cvc.nguiLeftPanelController;
        ot.sel = Child(bar, "Selected", false);
        ot.highLight = Plain("HighLight");
        ot.nguirsc = Part<NGUIRotationScaleController>(dial, "Dial");
        Part<UILabel>(ot.nguirsc.gameObject, "Label");
        NGUIScaleScaleController[] s = new NGUIScaleScaleController[3];
        for (int i = 0; i < 3; i++)
        {
            s[i] = Part<NGUIScaleScaleController>(sliders, "XYZ"[i].ToString());
            // The slider type comes from the enum offset: i = 2 builds child "Z" with ScaleType.X
            // + 2. This needs Y and Z to follow X directly in ScaleType.
            s[i].type = NGUIScaleScaleController.ScaleType.X + i;
            Part<UILabel>(s[i].gameObject, "Label");
        }
        ot.nguisscX = s[0]; ot.nguisscY = s[1]; ot.nguisscZ = s[2];
        NGUIRightMenuController menu = Part<NGUIRightMenuController>(bar, "RightMenu", false);
        // Both fields point at the same menu object.
        ot.nguiRightMenu = ot.rightMenu = menu.gameObject;
        menu.camera = smc.uiCamera;
        // This reads the UICamera that Catalogue added to its camera.
        menu.uiCamera = smc.uiCamera.GetComponent<UICamera>();
        menu.sendComm = Signal(manager, "UnityFun");
        menu.gameObject.AddComponent<UISprite>();
        menu.panelWallHeight = Child(menu.gameObject, "WallHeight", false);
        // Submit passes the Height input's "value" field to OnSubmitWallHeight as its parameter.
        Button(menu.panelWallHeight, "Submit", menu, "OnSubmitWallHeight", Value(Part<UIInput>(menu.panelWallHeight, "Height")));
        menu.panelCeiling = Child(menu.gameObject, "Ceiling", false);
        // Submit passes the Tiling and Delete toggles' values to OnSubmitCeiling, in that order.
        Button(menu.panelCeiling, "Submit", menu, "OnSubmitCeiling", Value(Part<UIToggle>(menu.panelCeiling, "Tiling")), Value(Part<UIToggle>(menu.panelCeiling, "Delete")));
        Button(menu.gameObject, "Title", menu, "OnClickTitle");

        // The manager was switched on in Manager, so these handlers have already run their Awake;
        // only their later calls can see cvc.
        manager.GetComponent<ModifyHomeManager>().viewController = cvc;
        manager.GetComponent<MaterialManager>().cameraViewController = cvc;
        // AddComponent on an active object runs Awake at once, before the camera and send below
        // are set.
        ViewEventManager drop = manager.AddComponent<ViewEventManager>();
        drop.camera = cam.camera;
        drop.sendComm = Signal(manager, "UnityFun");
        // The objects wake in this order: the camera view first, then the first-person controller,
        // the minimap camera, the toolbar and the object transform.
        cam.SetActive(true);
        first.SetActive(true);
        smc.gameObject.SetActive(true);
        bar.SetActive(true);
        pick.SetActive(true);
    }

    // "Manager": CommScript and the command handlers, built inactive so every script is in place and wired before the
    // Awakes run (SysInit's resets the state).
    public static CommScript Manager()
    {
        GameObject manager = new GameObject("Manager");
        // While the manager is inactive, none of the added components runs Awake. They all wake
        // together when the manager is switched on at the end.
        manager.SetActive(false);
        CommScript comm = manager.AddComponent<CommScript>();
        // This send targets the manager itself with a null action.
        comm.sendManager = Signal(manager, null);
        manager.AddComponent<SysInit>().sendComm = Signal(manager, "SendData");
        manager.AddComponent<LoadXMLController>().sendComm = Signal(manager, "SendData");
        manager.AddComponent<SceneManager>().sendComm = Signal(manager, "SendData");
        manager.AddComponent<ModifyCubemap>().signalSend = Signal(null, null);
        manager.AddComponent<MaterialManager>().sendComm = Signal(manager, "SendData");
        manager.AddComponent<ModifyHomeManager>().sendComm = Signal(manager, "UnityFun");
        LoadHomeTypeController home = manager.AddComponent<LoadHomeTypeController>();
        // The Character object is created at the scene root and active, not under the manager.
        home.character = new GameObject("Character");
        LoadObjectController load = manager.AddComponent<LoadObjectController>();
        load.commClip = new AnimationClip(); // the doors' and windows' "open" clip, which each one's ObjectAnimController fills
        // Both loaders share the LoadController fields, so one loop wires them alike.
        foreach (LoadController c in new LoadController[] { load, home })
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
        // The root stays inactive until the whole catalogue is wired, then switches on, so its
        // scripts wake with their fields set.
        GameObject root = Child(null, "UI_View_Root", false);
        root.AddComponent<JSonManager>();
        NGUIDescribeController dc = root.AddComponent<NGUIDescribeController>();
        dc.camera = Part<Camera>(root, "Camera");
        dc.camera.gameObject.AddComponent<UICamera>();
        dc.panel = Child(root, "Describe", false);
        foreach (string l in new[] { "Title", "Price", "Spec", "Describe" }) Part<UILabel>(dc.panel, l);
        // Button1 gets no click handler here, unlike Button2, which calls OnBuy.
        Part<UIButton>(dc.panel, "Button1");
        Button(dc.panel, "Button2", dc, "OnBuy");
        UIEventTrigger hover = dc.panel.AddComponent<UIEventTrigger>(); // the mouse on the pop-up keeps it open
        hover.onHoverOver.Add(new EventDelegate(dc, "OnHoverOver"));
        hover.onHoverOut.Add(new EventDelegate(dc, "OnHoverOut"));

        GameObject left = Child(root, "LeftPanel");
        NGUI3DLeftPanelController lp = left.AddComponent<NGUI3DLeftPanelController>();
        NGUIClassShowController cs = left.AddComponent<NGUIClassShowController>();
        // Loading switches its own object on, but nothing under the inactive root wakes until the
        // root is activated.
        lp.commLoadingProduct = Loading(left, "Loading");
        cs.popList_1 = Part<UIPopupList>(left, "PopList1");
        Part<UILabel>(cs.popList_1.gameObject, "Label");
        cs.popList_2 = Part<UIPopupList>(left, "PopList2");
        lp.switchTitle = Part<UIToggle>(left, "TitleButton");
        // Index 0 gets no tag. With five big-class IDs, this builds Tag1 to Tag4.
        for (int i = 1; i < Database.bigClassIDs.Length; i++) // one tag per big class: OnTagChange reads TagType i from the name's last digit
        {
            UIToggle tag = Part<UIToggle>(left, "Tag" + i);
            tag.group = 10; // apart from the groups of the scenes beside it (UI_Comm)
            tag.onChange.Add(WithItself(lp, "OnTagChange", tag.gameObject));
        }
        NGUIProductsListController pl = Part<NGUIProductsListController>(left, "Products");
        lp.productPanel = Child(pl.gameObject, "ProductPanel");
        pl.listContainer = Part<UIGrid>(lp.productPanel, "List").gameObject;
        pl.pageContainer = Part<UITable>(lp.productPanel, "Pages").gameObject;
        // The material list starts hidden, while the product list beside it starts active.
        NGUIMaterialsListController ml = Part<NGUIMaterialsListController>(left, "Materials", false);
        lp.materialPanel = ml.gameObject;
        ml.listContainer = Part<UIGrid>(ml.gameObject, "List").gameObject;
        ml.pageContainer = Part<UITable>(ml.gameObject, "Pages").gameObject;
        root.SetActive(true);
    }
}
