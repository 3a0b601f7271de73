/*
 * Shared controller for the common UI: popup panels, save and "new" flows, render-result windows
 * and a picture-import file browser. It keeps itself and two scene objects alive across level
 * loads, then loads the design level in Start. Most actions go through SetState, which shows one
 * popup panel behind a background and points the two UI cameras' event masks at the popup layer;
 * the Normal state hides everything again. Save, save-as, new and render first run
 * GetSceneSnapshot, which captures a screenshot with the UI hidden and then invokes a callback by
 * name. SetState does nothing until Update has found the popup-layer UI camera.
 */
using UnityEngine;
using System.Collections;

using System.Xml;

using HomeTypeCore;
using System.Collections.Generic;

using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// 设计阶段、浏览阶段通用UI控制器
/// </summary>
public class NGUICommUIController : MonoBehaviour
{
    /// <summary>
    /// Passed to DontDestroyOnLoad in Awake, so it survives the level loads done by Start and
    /// OnNewCancelSave.
    /// </summary>
    public GameObject viewRenderPivot;
    public Camera panoCamera;
    /// <summary>
    /// Also kept alive across level loads by Awake.
    /// </summary>
    public GameObject panoContainer;

    public GameObject groupButton;

    public GameObject loginButton;
    public GameObject exitLoginButton;

    public GUISkin skin;

    public GameObject listContainer_1;
    public GameObject openBackground;

    public GameObject popWindows;
    public FileListController filelistController;

    public GameObject popSaveAsWindow;
    public GameObject popLoginWindow;
    public GameObject popFeedbackWindow;
    /// <summary>
    /// 信息提示框
    /// </summary>
    public GameObject popNewHintWindow;

    public GameObject message_Feedback;
    public GameObject message_SaveAsing;
    public GameObject message_SaveAsSuccess;
    public GameObject message_SaveAsFail;
    public GameObject message_DeleteFile;
    public GameObject message_ExitLogin;

    public GameObject popRenderWindow;

    public GameObject popRenderQueryWindow;
    public GameObject popRenderViewStaticWindow;
    public GameObject popRenderViewPanoWindow;
    public GameObject popRenderViewOggWindow;

    public GameObject top;

    private int loadedLevel;

    private Rect usernameRect;
    private Rect roomnameRect;
    private Rect modelnameRect;
    private Rect suitRect;
    private Rect debugRect;

    public FileListController fileListController;
    private JSonManager jsonManager;
    private CameraDesignController cameraDesignController;
    private CameraViewController cameraViewController;

    private GameObject droplist_class;

    /// <summary>
    /// Set when a direct-save request is sent and cleared in UpdateRoomCallback; saveTime records
    /// Time.time at send.
    /// </summary>
    private bool startSaveTimer = false;

    private float saveTime = 0;

    private float saveDelay = 15;

    public static string info = string.Empty;

    private enum GroupDefinition
    {
        FileBrowser = 5
    }

    public delegate void ReturnEventHandler(object sender);

    /// <summary>
    /// Raised through OnPanoReturnEvent, which does nothing when there are no subscribers.
    /// </summary>
    public event ReturnEventHandler PanoReturnEvent;

    public void OnPanoReturnEvent()
    {
        if (PanoReturnEvent != null)
        {
            PanoReturnEvent(this);
        }
    }

    public UICamera uiCamera;

    /// <summary>
    /// The camera that serves the UI_Popup layer. SetState returns immediately while this is null,
    /// and Update keeps looking for it until it is found.
    /// </summary>
    private UICamera otherUICamera;

    private string currentScene;

    /// <summary>
    /// Records the scene name and looks up the popup-layer camera again, because the camera found
    /// in the previous level may no longer exist.
    /// </summary>
    private void OnSceneChange(string scene)
    {
        currentScene = scene;
        otherUICamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer(LayerName.UI_Popup.ToString()));
    }

    public NGUILoadingController loading;

    public enum UIState
    {
        Normal,
        NewHint,
        SaveAs,
        ImportPicture,
        Open,
        RenderBrowse,
        RenderStatic,
        RenderPano,
        RenderOgg,
        RenderSubmit,
        Feedback,
        SystemNotice,
        RenderStaticAndPano,
        NoRoom,
        About,
        VersatileMessage,
        Wait,
        QuitApp,
        SweepInfo,
        Buy,
        Empty
    }

    public GameObject ngui_background;
    public GameObject ngui_newHint;
    public GameObject ngui_saveAs;
    public GameObject ngui_importPicture;
    public GameObject ngui_open;
    public GameObject ngui_renderBrowse;
    public GameObject ngui_renderStaticAndPano;
    public GameObject ngui_renderStatic;
    public GameObject ngui_renderPano;
    public GameObject ngui_renderOgg;
    public GameObject ngui_renderSubmit;
    public GameObject ngui_feedback;
    public GameObject ngui_SystemNotice;
    public GameObject ngui_noRoom;
    public GameObject ngui_about;
    public GameObject ngui_versatileMessage;
    public GameObject ngui_wait;
    public GameObject ngui_quitApp;
    public GameObject ngui_filePanel;
    /// <summary>
    /// Preview image in the import panel; SetTexture assigns it and resizes it.
    /// </summary>
    public UITexture ngui_Preview;
    public GameObject ngui_sweepInfo;
    public GameObject ngui_buy;
    public GameObject ngui_logo;
    public GameObject ngui_aboutLogo;
    public GameObject ngui_quitAppBg;


    /// <summary>
    /// Title text for the current popup. SetState sets it for most states, but not for SaveAs,
    /// which keeps the title set by the caller ("文件保存" or "文件另存"). CreateFileBrowser changes it to
    /// show the current directory.
    /// </summary>
    public string popTitle;
    /// <summary>
    /// The v_ fields are filled by callers such as UpdateRoomCallback and CommQuit just before they
    /// open the VersatileMessage state.
    /// </summary>
    public string v_message;
    public bool v_joy;
    public bool v_angry;
    public bool v_warn;
    public bool v_cancelbutton;
    public UIState v_returnState;

    public string selectFilePath;

    /// <summary>
    /// File browser used by the picture-import panel, created in Start with a jpg/png filter and
    /// fileSelectedCallback.
    /// </summary>
    private FileBrowserBase filebase;

    /// <summary>
    /// Puts the text on the sweep-info label before opening that panel, because the SweepInfo
    /// branch of SetState starts the panel's run right away.
    /// </summary>
    public void SetSweepInfo(string info)
    {
        NGUISweepInfoController ctrl = ngui_sweepInfo.GetComponent<NGUISweepInfoController>();

        ctrl.label.text = info;

        SetState(UIState.SweepInfo);
    }

    private UIState state;
    /// <summary>
    /// Central UI state switch. Normal hides every panel and returns input to the screen layer. A
    /// mapped popup state shows the background and its panel and moves both to the UI_Window layer.
    /// States with no mapping (Wait, Empty, RenderStaticAndPano) change nothing beyond the fileName
    /// refresh.
    /// </summary>
    public void SetState(UIState s)
    {
        // Calls made before Update has found the popup camera are dropped without any effect.
        if (otherUICamera == null) return;

        // Every call refreshes fileName from the current room name, so a rename made elsewhere
        // shows up the next time a state is set.
        if (Database.userInfo != null)
        {
            fileName = Database.userInfo.roomName;
        }

        int popLayer;

        // Normal state: the main UI camera receives events only from the UI_Screen layer, and the
        // popup camera only from UI_Popup.
        if (s == UIState.Normal)
        {
            popLayer = LayerMask.NameToLayer(LayerName.UI_Screen.ToString());

            uiCamera.eventReceiverMask = (1 << popLayer);
            otherUICamera.eventReceiverMask = (1 << LayerMask.NameToLayer(LayerName.UI_Popup.ToString()));

            NGUITools.SetActive(ngui_background, false);

            NGUITools.SetActive(ngui_newHint, false);
            NGUITools.SetActive(ngui_saveAs, false);
            NGUITools.SetActive(ngui_importPicture, false);
            NGUITools.SetActive(ngui_open, false);

            NGUITools.SetActive(ngui_renderBrowse, false);
            NGUITools.SetActive(ngui_renderStaticAndPano, false);
            NGUITools.SetActive(ngui_renderStatic, false);
            NGUITools.SetActive(ngui_renderPano, false);
            NGUITools.SetActive(ngui_renderOgg, false);
            NGUITools.SetActive(ngui_renderSubmit, false);

            NGUITools.SetActive(ngui_feedback, false);
            NGUITools.SetActive(ngui_SystemNotice, false);

            NGUITools.SetActive(ngui_noRoom, false);

            NGUITools.SetActive(ngui_about, false);

            NGUITools.SetActive(ngui_versatileMessage, false);

            NGUITools.SetActive(ngui_quitApp, false);

            NGUITools.SetActive(ngui_sweepInfo, false);

            NGUITools.SetActive(ngui_buy, false);
            NGUITools.SetActive(message_ExitLogin, false);

            // Empties the import browser's grid so the panel opens empty next time.
            ClearFileBrowser();
            Database.isScreenWindowPop = false;

            // Stops every coroutine on this component, including pending SetLayer, snapshot and
            // save coroutines. Callers that want to save after closing must call this first and
            // start the save afterwards, as OnNewHopeSave does.
            StopAllCoroutines();

            // Releases the flag that lets NGUI events block other input.
            Database.nguiEventIntercept = false;

            return;
        }

        GameObject target = null;

        switch (s)
        {
            case UIState.NewHint: popTitle = "系统提示";
                target = ngui_newHint;
                break;
            // No popTitle is set here, so the title assigned by OnSaveHandle or OnSaveAs_ is kept.
            case UIState.SaveAs:
                target = ngui_saveAs;
                break;
            case UIState.ImportPicture: popTitle = "导入户型图片";
                target = ngui_importPicture;
                break;
            case UIState.Open: popTitle = "打开文件";
                target = ngui_open;
                break;
            case UIState.RenderBrowse: popTitle = "查看渲染结果";
                target = ngui_renderBrowse;
                break;
            // RenderStatic and RenderPano open the same panel and differ only in popTitle.
            case UIState.RenderStatic: popTitle = "静帧渲染列表";
                target = ngui_renderStaticAndPano;
                break;
            case UIState.RenderPano: popTitle = "全景渲染列表";
                target = ngui_renderStaticAndPano;
                break;
            case UIState.RenderOgg: popTitle = "欣赏渲染视频";
                target = ngui_renderOgg;
                break;
            case UIState.NoRoom: popTitle = "系统提示";
                target = ngui_noRoom;
                break;
            case UIState.About: popTitle = "关于DIY系统";
                target = ngui_about;
                break;
            case UIState.Feedback: popTitle = "用户反馈";
                target = ngui_feedback;
                break;
            case UIState.RenderSubmit: popTitle = "提交渲染申请";
                target = ngui_renderSubmit;
                break;
            case UIState.SystemNotice: popTitle = "系统公告";
                target = ngui_SystemNotice;
                break;
            case UIState.VersatileMessage: popTitle = "系统提示";
                target = ngui_versatileMessage;
                break;
            case UIState.Buy: popTitle = "场景物品清单";
                target = ngui_buy;
                break;
            case UIState.QuitApp: popTitle = "正在退出系统";
                target = ngui_quitApp;
                break;
            // SweepInfo leaves target null, so the panel is shown and started without the
            // background, the layer change or the event-mask change.
            case UIState.SweepInfo:
                NGUITools.SetActive(ngui_sweepInfo, true);

                NGUISweepInfoController ctrl = ngui_sweepInfo.GetComponent<NGUISweepInfoController>();
                ctrl.OnRun();
                break;
        }

        // Popup path: the main camera now reacts only to UI_Window, and the popup camera's mask of
        // 0 makes it ignore all events, so only the open panel accepts input.
        if (target != null)
        {
            popLayer = LayerMask.NameToLayer(LayerName.UI_Window.ToString());
            uiCamera.eventReceiverMask = (1 << popLayer);
            otherUICamera.eventReceiverMask = 0;

            NGUITools.SetActive(ngui_background, true);
            // The layer change is deferred to the end of the frame by SetLayer; the panel itself
            // is activated right away.
            StartCoroutine(SetLayer(ngui_background, popLayer));
            Database.isScreenWindowPop = true;

            NGUITools.SetActive(target, true);
            StartCoroutine(SetLayer(target, popLayer));
        }

    }

    /// <summary>
    /// Waits until the current frame has finished rendering, then moves the object and its children
    /// to the given layer.
    /// </summary>
    private IEnumerator SetLayer(GameObject obj, int layer)
    {
        yield return new WaitForEndOfFrame();

        NGUITools.SetLayer(obj, layer);

    }


    /// <summary>
    /// Opens a second-level panel above a popup. The main camera then listens only to UI_Level_2,
    /// which blocks input to the window underneath.
    /// </summary>
    public void SetPopLayer(GameObject target)
    {
        int popLayer = LayerMask.NameToLayer(LayerName.UI_Level_2.ToString());
        uiCamera.eventReceiverMask = (1 << popLayer);
        if (target != null)
        {
            NGUITools.SetActive(target, true);
            StartCoroutine(SetLayer(target, popLayer));
        }
    }

    /// <summary>
    /// Reverses SetPopLayer: input goes back to the UI_Window layer and the second-level panel is
    /// deactivated.
    /// </summary>
    public void CancelPopLayer(GameObject target)
    {
        int popLayer = LayerMask.NameToLayer(LayerName.UI_Window.ToString());
        uiCamera.eventReceiverMask = (1 << popLayer);
        if (target != null)
        {
            NGUITools.SetActive(target, false);
        }
    }

    /// <summary>
    /// Finds the scene's camera controllers again. Each is null when the loaded level has none, and
    /// the save and snapshot code checks for that.
    /// </summary>
    void Refresh()
    {
        cameraDesignController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
        cameraViewController = (CameraViewController)FindObjectOfType(typeof(CameraViewController));
    }

    /// <summary>
    /// Keeps this controller alive across levels and starts with input limited to the UI_Screen
    /// layer.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this);

        DontDestroyOnLoad(viewRenderPivot);
        DontDestroyOnLoad(panoContainer);

        uiCamera.eventReceiverMask = (1 << LayerMask.NameToLayer(LayerName.UI_Screen.ToString()));
    }

    // Use this for initialization
    void Start()
    {
        // The browser reports selections through fileSelectedCallback. The pattern limits the
        // listed files to jpg and png.
        filebase = new FileBrowserBase(fileSelectedCallback);
        filebase.Pattern = "*.jpg|*.png";
        // Base path of the temporary copy. GetTargetPath appends the source file's extension, so a
        // chosen "plan.png" is copied to "<dataPath>/tem.png" and overwrites any earlier png copy.
        temPath = Application.dataPath + "/tem";

        // The level name is the value of Database.isTouch followed by "HomeDesign".
        // OnNewCancelSave builds the same name when it resets the scene.
        Application.LoadLevel(Database.isTouch + "HomeDesign");

        usernameRect = new Rect(713, 5, 100, 27);
        roomnameRect = new Rect(203, 5, 200, 27);
        modelnameRect = new Rect(283, 35, 200, 27);
        // These rects are placed from the bottom of the screen: with Screen.height 1080, suitRect
        // starts at y 680 and debugRect at y 580.
        suitRect = new Rect(100, Screen.height - 400, 200, 100);
        debugRect = new Rect(100, Screen.height - 500, 200, 100);

        jsonManager = GetComponent<JSonManager>();

        Database.commLoading = loading;
        // Database.userInfo must already exist here. SetState, by contrast, checks it for null.
        userName = Database.userInfo.userName;
        fileName = Database.userInfo.roomName;

        //换logo
        NGUISeparationCustomer.ChangeLogo(ngui_logo);

        NGUISeparationCustomer.ChangeAboutLogo(ngui_aboutLogo);

        //退出动画图片修改
        NGUISeparationCustomer.ChangeQuitAppBg(ngui_quitAppBg);
    }

    public string userName;
    public string fileName;

    public bool showResult;

    private void OnGUI()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Retries the popup-camera lookup every frame until it succeeds, after which SetState
        // starts working.
        if (otherUICamera == null)
        {
            OnSceneChange(Application.loadedLevelName);
        }
    }

    /// <summary>
    /// Opens the file panel in the mode for existing files, with no login check.
    /// </summary>
    private void OnExist()
    {
        Database.curOpenFileType = OpenFileType.Exist;
        SetState(UIState.Open);
    }

    /// <summary>
    /// Opening the user's own rooms needs a login. Otherwise the request goes to OnLogin, whose
    /// body is empty.
    /// </summary>
    private void OnMyself()
    {
        if (!Database.userInfo.isLogin)
        {
            OnLogin();
        }
        else
        {
            Database.curOpenFileType = OpenFileType.Myself;
            SetState(UIState.Open);
        }
    }

    public void OnCloseWindow()
    {
        SetState(UIState.Normal);
    }

    /// <summary>
    /// OnCloseWindow clears isScreenWindowPop, so the flag has to be set again afterwards. The
    /// message panel then starts its timer.
    /// </summary>
    public void OnCloseWindowButOpen_Feedback()
    {
        OnCloseWindow();
        Database.isScreenWindowPop = true;
        message_Feedback.SetActive(true);
        message_Feedback.GetComponent<MessagePanelController>().StartTime();
    }


    /// <summary>
    /// Unlike the other message helpers, this one does not close the current window first, so the
    /// save-as panel stays behind the "saving" message.
    /// </summary>
    public void OnCloseWindowButOpen_SaveAsing()
    {
        Database.popMessageWindow = true;
        Database.isScreenWindowPop = true;
        message_SaveAsing.SetActive(true);
    }

    public void OnCloseWindowButOpen_SaveAsSuccess()
    {
        OnCloseWindow();
        Database.isScreenWindowPop = true;
        Database.popMessageWindow = true;
        message_SaveAsSuccess.SetActive(true);
        message_SaveAsSuccess.GetComponent<MessagePanelController>().StartTime();
    }

    /// <summary>
    /// Shows the failure message with the caller's text, after the same close-and-flag sequence as
    /// the success message.
    /// </summary>
    public void OnCloseWindowButOpen_SaveAsFail(string msg)
    {
        OnCloseWindow();
        Database.isScreenWindowPop = true;
        Database.popMessageWindow = true;
        message_SaveAsFail.SetActive(true);
        message_SaveAsFail.GetComponent<MessagePanelController>().StartTime();
        message_SaveAsFail.GetComponent<MessagePanelController>().SetHintInfo(msg);
    }

    /// <summary>
    /// Does not close the current window and does not set isScreenWindowPop. The message calls
    /// CloseTime instead of starting a timer.
    /// </summary>
    public void OnCloseWindowButOpen_DeleteFile()
    {
        Database.popMessageWindow = true;
        message_DeleteFile.SetActive(true);
        message_DeleteFile.GetComponent<MessagePanelController>().CloseTime();
    }

    /// <summary>
    /// After a delete, closes everything and reopens the user's own file list so it shows the
    /// current contents.
    /// </summary>
    public void OnCloseDeleteFile_Restore()
    {
        OnCloseWindow();
        message_DeleteFile.SetActive(false);

        OnMyself();
    }

    public void OnDeleteFile_Fail()
    {
        message_DeleteFile.GetComponent<MessagePanelController>().SetHintInfo("删除文件失败，请重新操作！");
    }

    /// <summary>
    /// Opens the confirm dialog for logging out. OnConfirmExitLogin and OnCancelExitLogin handle
    /// its answer.
    /// </summary>
    public void OnCloseWindowButOpen_ExitLogin()
    {
        Database.isScreenWindowPop = true;
        Database.popMessageWindow = true;
        message_ExitLogin.SetActive(true);
        message_ExitLogin.GetComponent<MessagePanelController>().CloseTime();
    }

    //UI

    /// <summary>
    /// "新建"按钮点击处理
    /// </summary>
    public void OnNew()
    {

        Refresh();

        // "New" proceeds only when the design view has at least one polygon or a view-mode
        // controller exists. Otherwise the click does nothing. The snapshot coroutine then calls
        // OnNew_ by name.
        if ((cameraDesignController != null && cameraDesignController.polygons.Count > 0) || cameraViewController != null)
        {
            //截图
            StartCoroutine(GetSceneSnapshot("OnNew_"));
        }
    }

    /// <summary>
    /// Unsaved work opens the save prompt, whose answers go to OnNewHopeSave or OnNewCancelSave.
    /// Saved work is reset right away.
    /// </summary>
    private void OnNew_()
    {
        if (!Database.userInfo.isSaved)
        {
            UnityEngine.Debug.Log("弹出保存提示");
            Database.isScreenWindowPop = true;
            SetState(UIState.NewHint);
        }
        else
        {
            OnNewCancelSave();
        }
    }

    /// <summary>
    /// 执行"新建"操作
    /// </summary>
    public void OnNewCancelSave()
    {
        //不保存，则直接重置场景
        SetState(UIState.Normal);

        //还原数据

        //已经保存的数据

        Database.userInfo.isSaved = true;
        // Clearing the room name, save file name and room id makes the next save take the save-as
        // path in OnSaveHandle instead of a direct update.
        Database.userInfo.roomName = string.Empty;
        Database.userInfo.saveFileName = string.Empty;
        //当前保存的房间id
        Database.userInfo.curSaveRoomId = string.Empty;

        fileName = Database.userInfo.roomName;

        // Starts a fresh product data and default camera pose, user render cameras and stencil, so
        // nothing from the old room carries into the reloaded level.
        Database.pd = new ProductData();

        Database.u_cameraPosition = Vector3.zero;
        Database.u_cameraRotaion = Quaternion.identity;
        Database.u_cameraTargetPosition = Vector3.zero;

        Database.userRenderCameras.Clear();

        //选择保存的摄像机
        Database.curSelectCameraInfos = new List<int>();

        Database.stencilFileName = string.Empty;

        Database.userCubmeap = null;

        // Floor layout resets to a single floor with the default height, one building and floor
        // index 0.
        Database.layerHeights = new List<float>();
        Database.layerHeights.Add(Database.defaultLayerHeight);
        Database.totalBuilder = 1;
        Database.curBuildLayer = 0;

        CameraDesignController.selected = null;

        //重置用于更新家具的家具列表
        Database.MD5List = null;

        // Reloading the design level rebuilds the scene from the reset Database values.
        Application.LoadLevel(Database.isTouch + "HomeDesign");
    }

    /// <summary>
    /// Answer "save, then new" to the save prompt. savedAndNew makes UpdateRoomCallback reset the
    /// scene after a successful direct save.
    /// </summary>
    public void OnNewHopeSave()
    {
        Database.savedAndNew = true;

        // Must come before OnSaveHandle: the Normal state stops all coroutines, and would
        // otherwise stop the save this method starts.
        SetState(UIState.Normal);
        OnSaveHandle();
    }

    private void OnPop()
    {
        openBackground.SetActive(!openBackground.activeSelf);
    }


    /// <summary>
    /// Captures a clean screenshot. It disables the UI cameras, grid, measurements and stencil,
    /// waits for the frame to render without them, then reads the screen into
    /// Database.sceneSnapshot. Each item is put back only if it was showing before, and then the
    /// method named by handle is invoked.
    /// </summary>
    private IEnumerator GetSceneSnapshot(string handle)
    {
        Refresh();

        Camera[] cs = HideUIs();

        bool showGrid = false;
        bool showMeasure = false;
        bool showStencil = false;

        if (cameraDesignController != null)
        {
            showGrid = cameraDesignController.showGrid;
            cameraDesignController.showGrid = false;
            // OnShowMeasure is called once to hide the measurements and once more after the
            // capture, and only when they were showing.
            if (Database.showMeasure)
            {
                showMeasure = Database.showMeasure;
                cameraDesignController.OnShowMeasure();
            }
        }

        StencilManager stencilManager = StencilManager.FindObjectOfType<StencilManager>();
        if (stencilManager != null)
        {
            showStencil = stencilManager.IsStencilShow();
            if (showStencil)
            {
                stencilManager.OnShowHide();
            }
        }

        // Waiting for the end of the frame means the screen read below sees a frame rendered with
        // the UI hidden.
        yield return new WaitForEndOfFrame();
        Database.sceneSnapshot = HomeTypeCore.Utility.ReadScreen(Database.snapshotWidth);
        ShowUIs(cs);

        if (cameraDesignController != null)
        {
            cameraDesignController.showGrid = showGrid;
            if (showMeasure)
            {
                cameraDesignController.OnShowMeasure();
            }
        }
        if (stencilManager != null && showStencil)
        {
            stencilManager.OnShowHide();
        }
        // In the Windows editor the snapshot bytes are also written to a fixed file on the D
        // drive.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            string thisname = "aaaa.png";
            FileStream cache = new FileStream("d:/" + thisname, FileMode.Create);
            cache.Write(Database.sceneSnapshot, 0, (Database.sceneSnapshot.Length));
            cache.Close();
        }

        // Invoke looks up the method on this component by name with zero delay, so handle must
        // exactly match a method name such as "OnSaveHandle".
        Invoke(handle, 0);
    }

    /// <summary>
    /// Disables the cameras under the three known UI roots that exist. It returns only the cameras
    /// it disabled, so ShowUIs re-enables exactly those.
    /// </summary>
    private Camera[] HideUIs()
    {
        GameObject commUI = GameObject.Find("UI_Comm_Root");
        GameObject designUI = GameObject.Find("UI_Design_Root");
        GameObject viewUI = GameObject.Find("UI_View_Root");

        List<Camera> cs = new List<Camera>();

        Camera c = SetCameraHide(commUI);
        if (c != null)
        {
            cs.Add(c);
        }

        Camera d = SetCameraHide(designUI);
        if (d != null)
        {
            cs.Add(d);
        }

        Camera v = SetCameraHide(viewUI);
        if (v != null)
        {
            cs.Add(v);
        }

        return cs.ToArray();
    }

    /// <summary>
    /// Uses the child named "Camera" of the given root. It returns null when the root or that child
    /// is missing, and otherwise returns the camera it disabled.
    /// </summary>
    private Camera SetCameraHide(GameObject obj)
    {
        Camera cam = null;
        if (obj != null && obj.transform.FindChild("Camera") != null)
        {
            cam = obj.transform.FindChild("Camera").camera;
            if (cam != null)
            {
                cam.enabled = false;
            }
        }

        return cam;
    }

    private void ShowUIs(Camera[] cs)
    {
        if (cs == null) return;

        foreach (Camera camera in cs)
        {
            camera.enabled = true;
        }
    }

    /// <summary>
    /// "Save" button. An empty scene opens the NoRoom notice instead. savedAndNew is cleared so a
    /// successful save shows a message and does not reset the scene.
    /// </summary>
    public void OnSave_()
    {
        if (!Utility.HasContent())
        {
            SetState(UIState.NoRoom);
            return;
        }
        Database.savedAndNew = false;
        OnSave();
    }


    private void OnSave()
    {
        StartCoroutine(GetSceneSnapshot("OnSaveHandle"));
    }

    /// <summary>
    /// Chooses how to save. A known room id sends an update straight away. Without one, a logged-in
    /// user gets the save-as dialog and anyone else goes to OnLogin.
    /// </summary>
    private void OnSaveHandle()
    {
        Database.debugInfo = "Database.userInfo.curSaveRoomId = " + Database.userInfo.curSaveRoomId;

        if (Database.userInfo.curSaveRoomId != string.Empty)
        {
            //使用curRoomId保存居室内容

            StartCoroutine(StartDirectSave());
        }
        else
        {
            // OnSaveAs takes a second snapshot before it opens the dialog.
            if (Database.userInfo.isLogin)
            {
                popTitle = "文件保存";

                OnSaveAs();
            }
            else
            {
                OnLogin();
            }
        }
    }

    /// <summary>
    /// Builds and posts the update-room form. The JSON reply is handled by UpdateRoomCallback,
    /// which SendRequest calls by name.
    /// </summary>
    private IEnumerator StartDirectSave()
    {
        yield return new WaitForEndOfFrame();

        // Without a JSonManager nothing is sent and no message appears.
        if (jsonManager != null)
        {
            try
            {
                WWWForm form = new WWWForm();
                form.AddField("tradeId", Database.tradeId_updateRoom);
                form.AddField("roomId", Database.userInfo.curSaveRoomId);
                form.AddField("furniture", Utility.IsFurniture());
                // The area is sent with two decimals, so 85.456 becomes "85.46".
                form.AddField("roomArea", Database.homeArea.ToString("f2"));
                //附加XML信息
                if (cameraDesignController != null)
                {
                    // The scene XML comes from the design controller when one exists. Otherwise it
                    // is built from Database.pd in 3D scene mode. Either way it is sent as Base64
                    // text.
                    XmlDocument doc = cameraDesignController.GetXmlDocument();
                    form.AddField("xmlFile", Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(doc)));
                }
                else
                {
                    XmlDocument doc = Database.xmlManager.SaveContent(Database.pd.polygons, Database.pd, XMLManager.SceneType.D3, false);
                    form.AddField("xmlFile", Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(doc)));
                }

                form.AddField("smallPicture", Convert.ToBase64String(Database.sceneSnapshot));

                startSaveTimer = true;
                saveTime = Time.time;

                StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "UpdateRoomCallback"));
            }
            catch (Exception e)
            {
                // An exception while building the form is only stored in debugInfo. No request is
                // sent and no message is shown to the user.
                Database.debugInfo = e.ToString();
            }
        }
    }

    /// <summary>
    /// 修改居室信息
    /// </summary>
    private void UpdateRoomCallback()
    {
        startSaveTimer = false;

        // Success means the reply's retCode field equals Database.respond_success. Anything else,
        // including no reply at all, takes the failure branch.
        if (jsonManager != null && jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            UnityEngine.Debug.Log("成功");

            // When this save was started by "save, then new", success resets the scene instead of
            // showing a message.
            if (Database.savedAndNew)
            {
                OnNewCancelSave();
            }
            else
            {
                v_joy = true;
                v_angry = false;
                v_warn = false;
                v_message = "保存成功！";
                v_returnState = UIState.Normal;
                v_cancelbutton = false;
                SetState(UIState.VersatileMessage);
            }
        }
        else
        {
            UnityEngine.Debug.Log("失败");
            // Uses the server's retMsg when a reply exists, and the network-failure text when
            // jsonData is null.
            string msg = jsonManager.jsonData != null ? jsonManager.jsonData[Database.retMsg].ToString() : "网络故障。";
            v_joy = false;
            v_angry = true;
            v_warn = false;
            v_message = "保存失败！" + msg;
            v_returnState = UIState.Normal;
            v_cancelbutton = false;
            SetState(UIState.VersatileMessage);
        }
    }



    /// <summary>
    /// 另存
    /// </summary>
    public void OnSaveAs_()
    {

        // "Save as" button. It checks for content like OnSave_ and sets the dialog title, then
        // takes a snapshot before the dialog opens.
        if (!Utility.HasContent())
        {
            SetState(UIState.NoRoom);
            return;
        }

        UnityEngine.Debug.Log("@@@");

        Database.savedAndNew = false;
        popTitle = "文件另存";
        OnSaveAs();
    }

    private void OnSaveAs()
    {
        StartCoroutine(GetSceneSnapshot("OnSaveAsHandle"));
    }

    private void OnSaveAsHandle()
    {
        // Copies the global useDefault setting to the save-as panel's region selector before the
        // panel is shown.
        ngui_saveAs.GetComponent<NGUIProvinceCityAreaController>().useDefault = Database.useDefault;

        if (Database.userInfo.isLogin)
        {
            SetState(UIState.SaveAs);
        }
        else
        {
            OnLogin();
        }
    }

    public void OnLogin()
    {
    }

    private void OnExitLogin()
    {
        OnCloseWindowButOpen_ExitLogin();
    }

    /// <summary>
    /// Closes the background menu and sends the logout request. OnExitLoginCallback runs when it
    /// returns.
    /// </summary>
    private void OnConfirmExitLogin()
    {
        openBackground.SetActive(false);

        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_userLogout);

        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnExitLoginCallback"));
    }

    /// <summary>
    /// Clears the stored credentials whatever the server replied, closes windows and shows the
    /// login button again.
    /// </summary>
    private void OnExitLoginCallback()
    {
        Database.userInfo.userName = string.Empty;
        Database.userInfo.passworld = string.Empty;
        Database.userInfo.jsessionid = string.Empty;
        Database.userInfo.isLogin = false;

        OnCloseWindow();

        loginButton.SetActive(true);
        exitLoginButton.SetActive(false);
    }

    private void OnCancelExitLogin()
    {
        OnCloseWindow();
    }

    public void OnUser()
    {
        SetState(UIState.Feedback);
    }

    private void OnGroup()
    {
        Database.xmlManager.SaveGroup();
    }

    /// <summary>
    /// Takes a snapshot before opening the render-submit panel, through OnRender__.
    /// </summary>
    public void OnRender()
    {
        StartCoroutine(GetSceneSnapshot("OnRender__"));
    }

    public void OnRender__()
    {
        SetState(UIState.RenderSubmit);
    }

    public void OnExitApplication()
    {
        CommQuit();
    }

    void OnApplicationQuit()
    {
        UnityEngine.Debug.Log("#########################");
    }

    /// <summary>
    /// OnCloseWindow runs first because it clears isScreenWindowPop, which is then set again. The
    /// query window is toggled, not just opened.
    /// </summary>
    public void OnRenderQuery()
    {
        OnCloseWindow();

        openBackground.SetActive(false);
        popRenderQueryWindow.SetActive(!popRenderQueryWindow.activeSelf);
        Database.isScreenWindowPop = true;

        if (droplist_class != null)
        {
            droplist_class.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles the viewer window for the given result type and initialises it with info. Static and
    /// Pano use the same list controller type in different windows.
    /// </summary>
    public void OnRenderViewStatic(ViewType type, RenderListInfo info)
    {
        OnCloseWindow();

        openBackground.SetActive(false);
        if (type == ViewType.Static)
        {
            popRenderViewStaticWindow.SetActive(!popRenderViewStaticWindow.activeSelf);

            popRenderViewStaticWindow.GetComponentInChildren<RenderViewStaticListController>().Init(info, type);
        }
        else if (type == ViewType.Pano)
        {
            popRenderViewPanoWindow.SetActive(!popRenderViewPanoWindow.activeSelf);

            popRenderViewPanoWindow.GetComponentInChildren<RenderViewStaticListController>().Init(info, type);
        }
        else if (type == ViewType.Ogg)
        {
            popRenderViewOggWindow.SetActive(!popRenderViewOggWindow.activeSelf);
            popRenderViewOggWindow.GetComponentInChildren<RenderViewOggController>().Init(info, type);
        }
        // Set after OnCloseWindow for the same reason as in OnRenderQuery.
        Database.isScreenWindowPop = true;

        if (droplist_class != null)
        {
            droplist_class.SetActive(false);
        }

    }

    /// <summary>
    /// 导入对照图标
    /// </summary>
    public void ImportPicture()
    {
        SetState(UIState.ImportPicture);
    }

    #region 文件打开面板相关操作

    /// <summary>
    /// 文件选择回调处理
    /// </summary>
    /// <param name="path"></param>
    public void fileSelectedCallback(string path)
    {

    }

    /// <summary>
    /// Removes every item from the file grid and asks the grid to lay itself out again.
    /// </summary>
    private void ClearFileBrowser()
    {
        UIGrid grid = ngui_filePanel.GetComponent<UIGrid>();
        if (grid != null)
        {
            // The count is read once and child 0 is removed each time. DestroyImmediate detaches
            // it at once, so the next GetChild(0) returns a different item.
            for (int i = 0, length = ngui_filePanel.transform.childCount; i < length; i++)
            {
                DestroyImmediate(ngui_filePanel.transform.GetChild(0).gameObject);
            }
        }

        grid.repositionNow = true;
    }

    private string iconPath = "Icon_Directory";
    /// <summary>
    /// Sprite names selected by the icon index: 0 for drives, 1 for directories, 2 for files.
    /// Browser items use the same numbers to tell what was clicked.
    /// </summary>
    private string[] iconFiles = new string[] { "文件浏览_硬盘", "文件浏览_目录", "文件浏览_文件" };

    /// <summary>
    /// Rebuilds the grid for the browser's current location. When either array is null, the drive
    /// list is shown. Any previous preview is cleared first.
    /// </summary>
    private void CreateFileBrowser(string[] directories, string[] files)
    {
        currentPreivew = string.Empty;

        SetTexture(null);

        UIGrid grid = ngui_filePanel.GetComponent<UIGrid>();

        if (grid != null)
        {
            if (directories != null && files != null)
            {
                // Directories come first, then files, with indices continuing: 3 directories and 2
                // files get item indices 0–2 and 3–4.
                int count = CreateFileBorwserIcon(directories, 1, 0);
                CreateFileBorwserIcon(files, 2, count);
                //设置标题
                popTitle = "导入户型图片 " + filebase.CurrentDirectory;
            }
            else
            {
                CreateFileBorwserIcon(filebase.Drives, 0, 0);
                popTitle = "导入户型图片 我的电脑";
            }
        }

        grid.repositionNow = true;

        UnityEngine.Debug.Log(Resources.Load(iconPath));
    }

    /// <summary>
    /// Adds one prefab item for each entry, with its label, icon sprite, click and double-click
    /// handlers and path/icon/index info. It returns how many were added, so the next call can
    /// continue the index.
    /// </summary>
    private int CreateFileBorwserIcon(string[] contents, int icon, int indexOffset)
    {
        int count = 0;

        foreach (string dir in contents)
        {
            // The item prefab is loaded from Resources again for every entry.
            GameObject obj = NGUITools.AddChild(ngui_filePanel, Resources.Load(iconPath) as GameObject);
            UILabel label = obj.GetComponentInChildren<UILabel>();
            label.text = dir;
            UISprite spr = obj.GetComponentInChildren<UISprite>();
            spr.spriteName = iconFiles[icon];
            UIEventListener listener = obj.GetComponent<UIEventListener>();
            listener.onDoubleClick += OnBorwserItemDoubleClick;
            listener.onClick += OnBorwserItemClick;
            NGUIListItemInfo info = obj.GetComponentInChildren<NGUIListItemInfo>();
            info.path = dir;
            info.icon = icon;
            info.itemIndex = count + indexOffset;
            count++;
        }

        return count;
    }

    //返回上一级目录
    public void ReturnDirectories()
    {
        // Clears the selection and rebuilds the list only when the browser reports that it moved
        // up a level.
        selectFilePath = string.Empty;
        if (filebase.ReturnDirectory())
        {
            ClearFileBrowser();
            CreateFileBrowser(filebase.Directories, filebase.Files);
        }
    }

    //进入下级目录或者选中该图片
    private void OnBorwserItemDoubleClick(GameObject obj)
    {
        // Double-click on a file (icon 2) copies it to the temp path and applies it at once.
        // Double-click on a drive or directory opens it.
        NGUIListItemInfo info = obj.GetComponentInChildren<NGUIListItemInfo>();

        if (info.icon == 2)
        {
            currentPreivew = GetTargetPath(filebase.CurrentDirectory + @"\" + info.path);

            OnSelectPicture();
        }
        else
        {
            // Builds the parent prefix. At the drive list the prefix is empty, so the drive entry
            // is used as is. When the directory's last backslash is at index 0 it is kept as is.
            // Otherwise a backslash is appended.
            string lineMark = filebase.CurrentDirectory == string.Empty ? string.Empty : filebase.CurrentDirectory.LastIndexOf(@"\") == 0 ? filebase.CurrentDirectory : filebase.CurrentDirectory + @"\";

            string targetPath = lineMark + info.path;

            // Collapses doubled separators. With current directory "C:\" and entry "Users", the
            // prefix gives "C:\\Users", which becomes "C:\Users".
            targetPath = targetPath.Replace(@"\\", @"\");

            UnityEngine.Debug.Log(targetPath);

            filebase.IntoDirectory(targetPath);
            ClearFileBrowser();
            CreateFileBrowser(filebase.Directories, filebase.Files);
        }
    }

    /// <summary>
    /// URL of the picture that OnSelectPicture will apply. Empty means nothing is selected.
    /// </summary>
    private string currentPreivew;

    private string temPath;

    /// <summary>
    /// A single click clears the preview and the selection. For a file, it then loads a preview
    /// asynchronously; the preview becomes selectable only once it has loaded.
    /// </summary>
    private void OnBorwserItemClick(GameObject obj)
    {
        SetTexture(null);
        //图片将要重新赋值
        currentPreivew = string.Empty;
        selectFilePath = string.Empty;

        NGUIListItemInfo info = obj.GetComponentInChildren<NGUIListItemInfo>();
        if (info.icon == 2)
        {
            string path = filebase.CurrentDirectory + @"\" + info.path;
            StartCoroutine(LoadPreviewPicture(path));
        }
    }

    /// <summary>
    /// 通过目标路径复制到系统目录，并且获取新路径
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private string GetTargetPath(string path)
    {
        try
        {
            FileInfo finfo = new FileInfo(path);

            string targetFinfo = temPath + finfo.Extension;
            File.Copy(path, targetFinfo, true);
            // selectFilePath keeps the original location, while the returned URL points at the
            // copy.
            selectFilePath = path;
            return @"file://" + targetFinfo.Replace(@"\", @"/");
        }
        catch
        {
            return string.Empty;
        }
    }

    private IEnumerator LoadPreviewPicture(string path)
    {
        string url = GetTargetPath(path);

        WWW www = new WWW(url);
        yield return www;
        Texture2D tex = www.error == null ? www.texture : null;
        if (tex != null)
        {
            SetTexture(tex);
            currentPreivew = url;
        }
        else
        {
            UnityEngine.Debug.Log(www.error);
        }
    }

    /// <summary>
    /// Shows the texture, or clears the preview when it is null. Resources.UnloadUnusedAssets then
    /// frees textures that are no longer referenced.
    /// </summary>
    private void SetTexture(Texture2D tex)
    {
        ngui_Preview.mainTexture = tex;

        if (tex != null)
        {
            // The scale comes from the picture's width and height, so the preview keeps the
            // image's proportions.
            ngui_Preview.transform.localScale = Utility.ScalePicture(tex.width, tex.height, 1.8f, 2f);
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Applies the selected picture through StencilManager, closes the window and hides the design
    /// grid. It does nothing without a stencil manager or a selected picture.
    /// </summary>
    public void OnSelectPicture()
    {
        StencilManager stencilManager = StencilManager.FindObjectOfType<StencilManager>();

        if (stencilManager != null && currentPreivew != string.Empty)
        {
            stencilManager.OnSelectPicture(currentPreivew);

            OnCloseWindow();

            CameraDesignController camCtrl = CameraDesignController.FindObjectOfType<CameraDesignController>();
            if (camCtrl != null)
            {
                camCtrl.showGrid = false;
            }
        }
    }
    #endregion

    //打开界面

    public void OnOpenChange(GameObject obj)
    {
        // Copies useDefault to the open panel's region selector. The popup's "我的房间" choice lists
        // the user's own rooms (login required), and any other value lists existing files.
        ngui_open.GetComponent<NGUIProvinceCityAreaController>().useDefault = Database.useDefault;
        string value = obj.GetComponent<UIPopupList>().value;
        if (value == "我的房间")
        {
            OnMyself();
        }
        else
        {
            OnExist();
        }
        UnityEngine.Debug.Log(value);
    }

    /// <summary>
    /// Clears the new-result flags before the browse panel opens.
    /// </summary>
    public void OnRenderBrowse()
    {
        //清除标志
        Database.isNewRenderResult = false;
        showResult = false;

        SetState(UIState.RenderBrowse);

    }

    public void OnAbout()
    {
        SetState(UIState.About);
    }

    public void OnSystemNotice()
    {
        SetState(UIState.SystemNotice);
    }

    public void OnBuy()
    {
        SetState(UIState.Buy);
    }

    /// <summary>
    /// Asks for confirmation with a warning and a cancel button. QuitApp is stored as the return
    /// state of the message.
    /// </summary>
    public void CommQuit()
    {
        v_joy = false;
        v_angry = false;
        v_warn = true;
        v_message = "退出系统后，所有场景设计内容都将丢失！是否确认退出？";
        v_returnState = UIState.QuitApp;
        v_cancelbutton = true;
        SetState(UIState.VersatileMessage);
    }
}
