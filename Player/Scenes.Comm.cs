// The UI_Comm scene (see Scenes.cs): the shared top layer that outlives the level loads.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Panels go through Part with false as the third argument, while other parts use the
    /// two-argument form.
    /// </summary>
    static T Panel<T>(GameObject root, string name) where T : Component
    {
        return Part<T>(root, name, false);
    }

    /// <summary>
    /// Lists expects a child named "List" carrying UIGrid and a child named "Pages" carrying
    /// UITable.
    /// </summary>
    static void Lists(NGUIListMaker list)
    {
        list.listContainer = Part<UIGrid>(list.gameObject, "List").gameObject;
        list.pageContainer = Part<UITable>(list.gameObject, "Pages").gameObject;
    }

    /// <summary>
    /// EventDelegate binds by method name, so renaming OnSelectProvince, OnSelectCity or
    /// OnSelectArea breaks these bindings without a compile error. Each call adds a new controller
    /// to the window it is given.
    /// </summary>
    static NGUIProvinceCityAreaController Places(GameObject window)
    {
        NGUIProvinceCityAreaController pca = window.AddComponent<NGUIProvinceCityAreaController>();
        pca.pList = Part<UIPopupList>(window, "Province");
        pca.cList = Part<UIPopupList>(window, "City");
        pca.aList = Part<UIPopupList>(window, "Area");
        pca.pList.onChange.Add(new EventDelegate(pca, "OnSelectProvince"));
        pca.cList.onChange.Add(new EventDelegate(pca, "OnSelectCity"));
        pca.aList.onChange.Add(new EventDelegate(pca, "OnSelectArea"));
        return pca;
    }

    static UILabel Caption(GameObject parent, string name, string text)
    {
        UILabel l = Part<UILabel>(parent, name);
        l.text = text;
        return l;
    }

    // "UI_Comm_Root": NGUICommUIController with its JSonManager, UI camera, loading bar, file panel and top menu, one
    // inactive panel per state of its UIState machine, NGUIDetectRenderResult with its JSonManager and NGUILogManager.
    // Its Start loads HomeDesign.
    static void Comm()
    {
        // These names are set before anything below looks layers up by name.
        LayerMask.SetLayerName(2, "UI_Window"); // the tag manager's layers of the pop-ups (SetState, SetPopLayer)
        LayerMask.SetLayerName(19, "UI_Level_2");
        GameObject root = Child(null, "UI_Comm_Root", false);
        root.AddComponent<JSonManager>();
        NGUICommUIController c = root.AddComponent<NGUICommUIController>();
        root.AddComponent<NGUIDetectRenderResult>();
        root.AddComponent<NGUILogManager>();
        Part<JSonManager>(root, "DetectRender");
        Camera cam = Part<Camera>(root, "Camera");
        // NameToLayer returns -1 for an unknown name, and in C# 1 << -1 equals 1 << 31, so the
        // camera would then cull to layer 31 alone. With UI_Screen at layer 5 the mask is 32.
        cam.cullingMask = 1 << LayerMask.NameToLayer("UI_Screen");
        c.uiCamera = cam.gameObject.AddComponent<UICamera>();
        c.viewRenderPivot = Child(null, "ViewRenderPivot", false);
        c.viewRenderPivot.AddComponent<SysMouseLook>();
        c.panoCamera = Part<Camera>(c.viewRenderPivot, "Camera");
        c.panoCamera.gameObject.AddComponent<SysMouseLook>();
        c.panoContainer = Child(null, "PanoContainer");
        // Six parts named "0" to "5" each get the "Pano" material.
        for (int i = 0; i < 6; i++) Part<MeshRenderer>(c.panoContainer, i.ToString()).sharedMaterial = Plain("Pano");
        c.loading = Loading(root, "Loading");
        c.ngui_filePanel = Part<UIGrid>(root, "FilePanel").gameObject;
        c.ngui_background = Child(root, "Background", false);
        c.openBackground = Child(root, "OpenBackground", false);

        // Button targets are method names on c, resolved as strings, so OnSave_, OnSaveAs_ and the
        // rest must keep these exact spellings.
        GameObject top = c.top = Child(root, "Topmenu");
        c.loginButton = Button(top, "Login", c, "OnLogin").gameObject;
        c.exitLoginButton = Button(top, "ExitLogin", c, "OnExitLogin").gameObject;
        Button(top, "About", c, "OnAbout");
        Button(top, "Quit", c, "OnExitApplication");
        Button(top, "Save", c, "OnSave_");
        Button(top, "SaveAs", c, "OnSaveAs_");
        Button(top, "Render", c, "OnRender");
        Button(top, "RenderList", c, "OnRenderBrowse");
        Button(top, "Buy", c, "OnBuy");
        Button(top, "Feedback", c, "OnUser");
        Button(top, "Notices", c, "OnSystemNotice");
        UIPopupList openMenu = Part<UIPopupList>(top, "OpenMenu");
        // The items are appended after any the popup already holds, and the onChange handler
        // receives the popup's own object.
        openMenu.items.AddRange(new[] { "我的房间", "全部房间" });
        openMenu.onChange.Add(WithItself(c, "OnOpenChange", openMenu.gameObject));
        c.message_ExitLogin = Panel<MessagePanelController>(root, "ExitLoginMessage").gameObject;
        Button(c.message_ExitLogin, "Confirm", c, "OnConfirmExitLogin");
        Button(c.message_ExitLogin, "Cancel", c, "OnCancelExitLogin");

        NGUIAboutController about = Panel<NGUIAboutController>(root, "About");
        about.version_main = Caption(about.gameObject, "VersionMain", "版本号：");
        about.version_help = Caption(about.gameObject, "VersionHelp", "参数版本号：");
        about.mCode = Caption(about.gameObject, "MachineCode", "机器码：");
        about.sCode = Caption(about.gameObject, "LicenceCode", "注册码：");
        about.validTime = Caption(about.gameObject, "ValidTime", "有效期：");
        about.server = Caption(about.gameObject, "Server", "设计服务器：");
        Button(about.gameObject, "Close", c, "OnCloseWindow");
        c.ngui_about = about.gameObject;
        NGUIVMController vm = Panel<NGUIVMController>(root, "VersatileMessage");
        Button(vm.gameObject, "Return", vm, "OnReturn");
        Button(vm.gameObject, "Cancel", vm, "OnCancel");
        c.ngui_versatileMessage = vm.gameObject;
        c.ngui_quitApp = Panel<NGUIQuitApp>(root, "QuitApp").gameObject;
        NGUISweepInfoController sweep = Panel<NGUISweepInfoController>(root, "SweepInfo");
        sweep.label = Part<UILabel>(sweep.gameObject, "Label");
        sweep.scale = sweep.gameObject.AddComponent<TweenScale>();
        sweep.scale.onFinished.Add(new EventDelegate(sweep, "OnFinished"));
        c.ngui_sweepInfo = sweep.gameObject;
        c.ngui_noRoom = Child(root, "NoRoom", false);
        Button(c.ngui_noRoom, "Close", c, "OnCloseWindow");
        c.ngui_newHint = Child(root, "NewHint", false);
        Button(top, "New", c, "OnNew");
        Button(c.ngui_newHint, "Save", c, "OnNewHopeSave");
        Button(c.ngui_newHint, "NoSave", c, "OnNewCancelSave");
        NGUIFeedbackController feedback = Panel<NGUIFeedbackController>(root, "Feedback");
        Button(feedback.gameObject, "Submit", feedback, "OnSubmitFeedback", Value(Part<UIInput>(feedback.gameObject, "Content")),
            Value(Part<UIInput>(feedback.gameObject, "Name")), Value(Part<UIInput>(feedback.gameObject, "Contact")));
        Button(feedback.gameObject, "Close", c, "OnCloseWindow");
        c.ngui_feedback = feedback.gameObject;
        NGUISystemNoticeController notices = Panel<NGUISystemNoticeController>(root, "SystemNotice");
        Lists(notices);
        Button(notices.gameObject, "Close", c, "OnCloseWindow");
        c.ngui_SystemNotice = notices.gameObject;

        GameObject w = c.ngui_saveAs = Child(root, "SaveAs", false);
        NGUISaveAsWindow saveAs = w.AddComponent<NGUISaveAsWindow>();
        NGUIProvinceCityAreaController places = Places(w);
        GameObject normal = Child(w, "PanelNormal", false);
        Button(normal, "Save", saveAs, "OnSaveAs", Value(Part<UIInput>(normal, "RoomName")), Value(Part<UIInput>(normal, "Address")),
            Value(places, "curProvinceKey"), Value(places, "curCityKey"), Value(places, "curAreaKey"), Value(Part<UIInput>(normal, "Describe")));
        Button(normal, "Cancel", saveAs, "OnCancel");
        Child(w, "PanelWait", false);
        Button(Child(w, "PanelSucceed", false), "IKnow", saveAs, "OnIKnowSucceed");
        Button(Child(w, "PanelFail", false), "IKnow", saveAs, "OnIKnow");
        saveAs.roomType = Part<UIPanel>(w, "PanelRoomType");
        saveAs.roomStyle = Part<UIPanel>(w, "PanelRoomStyle");
        saveAs.roomSpace = Part<UIPanel>(w, "PanelRoomSpace");
        saveAs.authority = Part<UIPanel>(w, "PanelRoomAuthority");
        // GetComponentsInChildren with true reaches inactive panels too, and it includes w itself
        // if w has a UIPanel. Every panel in the window therefore gets a UITable.
        foreach (UIPanel p in w.GetComponentsInChildren<UIPanel>(true)) p.gameObject.AddComponent<UITable>();
        // Resources.Load returns null when no RadioButton asset exists. The cast throws
        // InvalidCastException if the asset found is not a GameObject.
        saveAs.radioButton = (GameObject)Resources.Load("RadioButton");

        w = c.ngui_open = Child(root, "Open", false);
        NGUISelectHomeTypeWindow open = w.AddComponent<NGUISelectHomeTypeWindow>();
        // The controller is wired to its own popup events only; nothing here keeps a reference to
        // it.
        Places(w);
        open.typeList = Part<UIPopupList>(w, "Type");
        open.styleList = Part<UIPopupList>(w, "Style");
        open.spaceList = Part<UIPopupList>(w, "Space");
        // The fields are assigned inside the array initializer, so open.my and open.all are both
        // set before the loop runs.
        foreach (UIToggle t in new[] { open.my = Part<UIToggle>(w, "ToggleMyself"), open.all = Part<UIToggle>(w, "ToggleAll") })
        {
            // NGUI treats toggles that share a non-zero group as radio buttons, so ToggleMyself
            // and ToggleAll exclude each other.
            t.group = 2;
            t.onChange.Add(WithItself(open, "OnTypeChange", t.gameObject));
        }
        open.deleteFileButton = Button(w, "Delete", open, "OnExpectDelete").gameObject;
        open.listContainer = Part<UIGrid>(w, "List").gameObject;
        open.pageContainer = Part<UITable>(w, "Pages").gameObject;
        open.addressInput = Part<UIInput>(w, "Address");
        open.keyInput = Part<UIInput>(w, "Keyword");
        Button(w, "Search", open, "OnSearch", Value(open.addressInput), Value(open.keyInput));
        Button(w, "OK", open, "OnSelectHome");
        Button(w, "Close", c, "OnCloseWindow");
        open.panelNormal = Child(w, "PanelNormal");
        open.panelDelete = Child(w, "PanelDelete", false);
        Button(open.panelDelete, "OK", open, "OnDelete");
        Button(open.panelDelete, "Cancel", open, "OnCancelDelete");

        NGUISubmitRenderController submit = Panel<NGUISubmitRenderController>(root, "RenderSubmit");
        submit.radioButton = (GameObject)Resources.Load("RadioButton");
        submit.static_quality = Part<UIPanel>(submit.gameObject, "static_quality");
        submit.pano_quality = Part<UIPanel>(submit.gameObject, "pano_quality");
        submit.vidio_quality = Part<UIPanel>(submit.gameObject, "vidio_quality");
        foreach (UIPanel p in submit.gameObject.GetComponentsInChildren<UIPanel>(true)) p.gameObject.AddComponent<UITable>();
        // The handler is named OnSumbit and must be matched in that spelling.
        Button(submit.gameObject, "Submit", submit, "OnSumbit", Value(Part<UIInput>(submit.gameObject, "Name")), Value(Part<UIToggle>(submit.gameObject, "Static")),
            Value(Part<UIToggle>(submit.gameObject, "Pano")), Value(Part<UIToggle>(submit.gameObject, "Video")), Value(Part<UIToggle>(submit.gameObject, "Stereo")));
        Button(submit.gameObject, "Close", c, "OnCloseWindow");
        c.ngui_renderSubmit = submit.gameObject;
        NGUIRenderListController browse = Panel<NGUIRenderListController>(root, "RenderBrowse");
        browse.listContainer = Part<UIGrid>(browse.gameObject, "List").gameObject;
        browse.pageContainer = Part<UITable>(browse.gameObject, "Pages").gameObject;
        Button(browse.gameObject, "Close", c, "OnCloseWindow");
        c.ngui_renderBrowse = browse.gameObject;
        NGUIRenderViewList view = Panel<NGUIRenderViewList>(root, "RenderStaticAndPano");
        Lists(view);
        view.sample = Child(view.gameObject, "Sample", false);
        // What a still's zoom reads: the big image, its move and scale tweens, and the click that shrinks it back.
        view.sample.AddComponent<UITexture>();
        view.sample.AddComponent<TweenPosition>();
        view.sample.AddComponent<TweenScale>();
        view.sample.AddComponent<UIButton>();
        Button(view.gameObject, "PanoReturn", c, "OnPanoReturnEvent");
        Button(view.gameObject, "Return", view, "ReturnToList");
        c.ngui_renderStaticAndPano = view.gameObject;
        NGUIOggController ogg = Panel<NGUIOggController>(root, "RenderOgg");
        ogg.gameObject.AddComponent<AudioSource>();
        Part<UITexture>(ogg.gameObject, "Screen");
        ogg.progressUI = Child(ogg.gameObject, "Progress");
        foreach (string s in new[] { "LoadPointer", "PlayPointer" }) Part<UISprite>(ogg.progressUI, s);
        UIToggle pause = Part<UIToggle>(ogg.gameObject, "Switch");
        pause.onChange.Add(WithItself(ogg, "OnSwitch", pause.gameObject));
        Button(ogg.gameObject, "Return", ogg, "ReturnToList");
        c.ngui_renderOgg = ogg.gameObject;

        NGUIBuyManager buy = Panel<NGUIBuyManager>(root, "Buy");
        buy.listContainer = Part<UIGrid>(buy.gameObject, "List").gameObject;
        buy.scrollView = Part<UIScrollView>(buy.gameObject, "View");
        buy.bar = Part<UIScrollBar>(buy.gameObject, "Bar");
        buy.totalNumber = Part<UILabel>(buy.gameObject, "TotalNumber");
        buy.totalPrice = Part<UILabel>(buy.gameObject, "TotalPrice");
        buy.totalArea = Part<UILabel>(buy.gameObject, "TotalArea");
        Button(buy.gameObject, "AddToCart", buy, "OnAddToShopCart");
        Button(buy.gameObject, "Close", c, "OnCloseWindow");
        c.ngui_buy = buy.gameObject;
        NGUIImportPictureController import = Panel<NGUIImportPictureController>(root, "ImportPicture");
        import.previewTexture = c.ngui_Preview = Part<UITexture>(import.gameObject, "Preview");
        import.listContainer = Part<UIGrid>(import.gameObject, "List").gameObject;
        import.scrollView = Part<UIScrollView>(import.gameObject, "View");
        import.bar = Part<UIScrollBar>(import.gameObject, "Bar");
        Button(import.gameObject, "Return", import, "OnReturnDirectories");
        Button(import.gameObject, "OK", import, "OnSelectPicture");
        Button(import.gameObject, "Close", c, "OnCloseWindow");
        c.ngui_importPicture = import.gameObject;
        // Activation comes last because Unity defers Awake and OnEnable of components on an
        // inactive object until it becomes active. Those calls then see every field set above.
        root.SetActive(true);
    }
}
