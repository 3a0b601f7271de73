/*
 * Runs the persistent UI overlay for the home design level. It survives level loads and reloads
 * the design level on start and on "new". Whenever the loaded level changes, it rebinds its tk2d
 * buttons to the level's CameraUI camera. Window handlers toggle popup GameObjects and keep
 * Database.isScreenWindowPop, Database.popMessageWindow and the DropList_Class object in step with
 * what is open. Saving and "new" run as chains: GetSceneSnapshot captures the screen at the end of
 * a frame, then calls a follow-up handler through Invoke by name, and JSonManager.SendRequest is
 * handed callback names as strings, so those method names and strings must change together.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using HomeTypeCore;
using LitJson;
using System.IO;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

public class CommUIController : MonoBehaviour {

    public GameObject groupButton;
	public GameObject loginButton;
	public GameObject exitLoginButton;
	
	public GUISkin skin;
	public GameObject listContainer_1;
	
	// ---------------------背景窗口----------------------------
	
	public GameObject openBackground;
	public GameObject popWindows; 
	public FileListController filelistController;
	
	// 窗口
	public GameObject popSaveAsWindow;
	public GameObject popLoginWindow;
	public GameObject popFeedbackWindow;
	public GameObject popNewHintWindow;
	
	// 消息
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
	
	/// <summary>
	/// Level index the UI camera was last bound for. Setting it to -1 forces Update to rebind on
	/// the next frame, because no loaded level has that index.
	/// </summary>
	private int loadedLevel;
	
	public GameObject top;
	
	private Rect usernameRect;
	private Rect roomnameRect;
	private Rect modelnameRect;
	
	
	private Rect suitRect;
	private Rect debugRect;
	/// <summary>
	/// Text shown in the debug TextArea in OnGUI; the update launcher stores its exception text
	/// here.
	/// </summary>
	public static string info = string.Empty;
	
	private JSonManager jsonManager;
	
	private CameraDesignController cameraDesignController;
	
	private CameraViewController cameraViewController;
	
	private GameObject droplist_class;
	
	public FileListController fileListController;
	
	/// <summary>
	/// Set by StartDirectSave just before the request is sent and cleared by UpdateRoomCallback or
	/// by the timeout in Update, which measures from saveTime.
	/// </summary>
	private bool startSaveTimer;
	private float saveTime;
	private float saveDelay = 15;
	
	void Awake() {
		// Keeps this object alive across Application.LoadLevel, so the same instance handles the
		// load in Start and every reload from OnNewCancelSave.
		GameObject.DontDestroyOnLoad(this);
		
		//初始化 如果是登录状态  切换loginButton; exitLoginButton
		if (Database.userInfo.isLogin) {
			loginButton.SetActive(false);
			exitLoginButton.SetActive(true);
		}
	}

    void Start(){
		// The level name is Database.isTouch followed by HomeDesign; OnNewCancelSave reloads the
		// same name.
		Application.LoadLevel(Database.isTouch + "HomeDesign");
        usernameRect = new Rect(713, 5, 100, 27);
        roomnameRect = new Rect(203, 5, 200, 27);
		modelnameRect = new Rect(283, 35, 200, 27);
		// suitRect and debugRect are measured from the bottom of the screen (400 and 500 px above
		// it), so they are computed from Screen.height once, here.
		suitRect = new Rect(100, Screen.height - 400,200, 100);
		debugRect = new Rect(100, Screen.height - 500,200, 100);
		// Looked up only once. StartDirectSave skips the request when no JSonManager was found.
		jsonManager = (JSonManager)FindObjectOfType(typeof(JSonManager));
		top.SetActive(true);
    }
	void OnGUI() {
        // The user name is hidden while any popup is open or in TripView; the room name and model
        // title below are hidden only by popups.
        if (Database.userInfo != null && Database.userInfo.isLogin && !Database.isScreenWindowPop
            && Database.state.curViewMode != ViewModeName.TripView)
        {
            GUI.Label(usernameRect, Database.userInfo.userName);
        }
        
        if (Database.userInfo != null && !Database.isScreenWindowPop)
        {
            GUI.Label(roomnameRect, Database.userInfo.roomName);
        }

        if (Database.selectedObjects != null && Database.selectedObjects.Count > 0 && !Database.isScreenWindowPop)
        {
			// Only the first selected object's title is shown.
			GUI.Label(modelnameRect, Database.selectedObjects[0].title);
        }
		
		// Debug column 100 px wide at the right screen edge, running from y 50 to y 550.
		GUILayout.BeginArea(new Rect(Screen.width-100,50,100,500));
		if (GUILayout.Button("GetProcessName"))
		{
			Database.aUpdate.GetProcessName();

		}
		
		if (GUILayout.Button("RunUpdate"))
		{
			string nameApp = @"F:\Unity3D_4.3.3_Study\91Simulate1024TK2D__Client\Client\Update\Update";
			
			try {
				// Standard output is redirected and read asynchronously, but Close releases this
				// process handle at once and the application then quits, leaving the launched
				// program running on its own.
				System.Diagnostics.Process proc2 = new System.Diagnostics.Process();
				proc2.EnableRaisingEvents = false;
				proc2.StartInfo.FileName =nameApp;
				proc2.StartInfo.UseShellExecute = false;
				proc2.StartInfo.RedirectStandardOutput = true;
				proc2.StartInfo.RedirectStandardInput = false;
				proc2.StartInfo.RedirectStandardError = false;
				
				proc2.StartInfo.Arguments = "abcd 1234";
											
				proc2.Start();
				proc2.BeginOutputReadLine();
				proc2.Close();
				proc2 = null;
				
				UnityEngine.Application.Quit();
				

			} catch (Exception ex) {
				// If the launch fails, the exception text is shown in the TextArea and the
				// application keeps running.
				info = ex.ToString();
			}
		}
		
		// A second button with the same caption; it calls StopAutodate instead of launching a
		// process.
		if (GUILayout.Button("RunUpdate"))
		{
			Database.aUpdate.StopAutodate();

		}
		
	
		GUILayout.TextArea(info);
		GUILayout.EndArea();
		

	}

    void Update() {
        tk2dButton container = transform.GetChild(0).GetComponent<tk2dButton>();
        // A null viewCamera on the first child's button also triggers rebinding, not only a change
        // of level.
        if (loadedLevel != Application.loadedLevel || (container != null && container.viewCamera == null))
        {
            GameObject uiCameraGo = GameObject.Find("CameraUI");
            if (uiCameraGo != null)
            {
                // loadedLevel is updated only once CameraUI exists, so the search repeats every
                // frame until the new level has created it.
                loadedLevel = Application.loadedLevel;
                Utility.FindChildSetCamera(transform, uiCameraGo.camera);

                // These objects belong to the loaded level, so they are looked up again after each
                // level change. Either controller may be null, and the handlers below check for
                // that.
                cameraDesignController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
                
                cameraViewController = (CameraViewController)FindObjectOfType(typeof(CameraViewController));

                droplist_class = GameObject.Find("DropList_Class");
            }
        }

        // A save that gets no answer within saveDelay (15 s) is failed here.
        if (startSaveTimer && Time.time - saveTime > saveDelay)
        {
            // Cleared before reporting, so the timeout reports only once per save.
            startSaveTimer = false;
            Debug.Log("放弃等待");
            OnCloseWindowButOpen_SaveAsFail("未知异常。");
        }
		
		// Checked every frame, so the group button follows login and logout; only logged-in users
		// listed in Database.systemManager see it.
		if (Database.userInfo.isLogin && Database.systemManager.Contains(Database.userInfo.userName)) {
			groupButton.SetActive(true);
		}else {
			groupButton.SetActive(false);
		}
		
		// A right mouse click closes the background panel that OnPop toggles.
		if (Input.GetMouseButtonDown(1)) {
			openBackground.SetActive(false);
		}
    }

    void OnExist()
    {
        OnPop();
        popWindows.SetActive(true);
        // Asks the popup's OpenPanelController to select the existRoom panel. OnMyself does the
        // same with myRoom, and sends anonymous users to login instead.
        GetComponentInChildren<OpenPanelController>().ClickButtonDelay("existRoom");
        Database.isScreenWindowPop = true;
        if (droplist_class != null)
        {
            droplist_class.SetActive(false);
        }
    }

    void OnMyself()
    {
        if (!Database.userInfo.isLogin)
        {
            OnLogin();
        }
        else
        {
            OnPop();
            popWindows.SetActive(true);
            GetComponentInChildren<OpenPanelController>().ClickButtonDelay("myRoom");
            Database.isScreenWindowPop = true;
            if (droplist_class != null)
            {
                droplist_class.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides every popup and message except message_DeleteFile, clears both popup flags and
    /// restores DropList_Class. The OnCloseWindowButOpen_ helpers call this first and then set the
    /// flags again, so their order matters.
    /// </summary>
    public void OnCloseWindow()
    {
        popWindows.SetActive(false);
        popSaveAsWindow.SetActive(false);
        popLoginWindow.SetActive(false);
        popFeedbackWindow.SetActive(false);
        popNewHintWindow.SetActive(false);
		popRenderWindow.SetActive(false);
		popRenderQueryWindow.SetActive(false);
		popRenderViewStaticWindow.SetActive(false);
		popRenderViewPanoWindow.SetActive(false);
		popRenderViewOggWindow.SetActive(false);
		
        openBackground.SetActive(false);
        message_Feedback.SetActive(false);
        message_SaveAsing.SetActive(false);
        message_SaveAsSuccess.SetActive(false);
        message_SaveAsFail.SetActive(false);
        message_ExitLogin.SetActive(false);

        Database.isScreenWindowPop = false;
        Database.popMessageWindow = false;
        // Forces a camera rebind on the next Update, even when no level was loaded.
        loadedLevel = -1;
		
		Debug.Log("@@@@@@@@" + droplist_class);
        if (droplist_class != null)
        {
            droplist_class.SetActive(true);
        }
    }

	public void OnCloseWindowButOpen_Feedback()
    {
        OnCloseWindow();
        Database.isScreenWindowPop = true;
        message_Feedback.SetActive(true);
        message_Feedback.GetComponent<MessagePanelController>().StartTime();
    }

    /// <summary>
    /// Unlike the other message helpers, this does not close open windows, so the saving message
    /// appears over whatever is shown.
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

    public void OnCloseWindowButOpen_SaveAsFail(string msg)
    {
        OnCloseWindow();
        Database.isScreenWindowPop = true;
        Database.popMessageWindow = true;
        message_SaveAsFail.SetActive(true);
        message_SaveAsFail.GetComponent<MessagePanelController>().StartTime();
        message_SaveAsFail.GetComponent<MessagePanelController>().SetHintInfo(msg);
    }

    public void OnCloseWindowButOpen_DeleteFile()
    {
        // Leaves other windows and isScreenWindowPop unchanged. It calls CloseTime on the panel
        // where the success and failure messages call StartTime.
        Database.popMessageWindow = true;
        message_DeleteFile.SetActive(true);
        message_DeleteFile.GetComponent<MessagePanelController>().CloseTime();
    }

    public void OnCloseDeleteFile_Restore()
    {
        OnCloseWindow();
        // OnCloseWindow does not hide this message, so it is hidden here before OnMyself reopens
        // the room list, or the login window if the session has ended.
        message_DeleteFile.SetActive(false);
        OnMyself();
    }

    public void OnDeleteFile_Fail()
    {
        message_DeleteFile.GetComponent<MessagePanelController>().SetHintInfo("删除文件失败，请重新操作！");
    }

    public void OnCloseWindowButOpen_ExitLogin()
    {
        Database.isScreenWindowPop = true;
        Database.popMessageWindow = true;
        message_ExitLogin.SetActive(true);
        message_ExitLogin.GetComponent<MessagePanelController>().CloseTime();
    }

    /// <summary>
    /// A snapshot is taken only when a design controller with polygons or a view controller exists;
    /// otherwise nothing happens. The snapshot coroutine then invokes OnNew_ by name.
    /// </summary>
    void OnNew() {
		//已初始化过了
        if (cameraDesignController != null && cameraDesignController.polygons.Count > 0)
        {
            StartCoroutine(GetSceneSnapshot("OnNew_"));
        }
        else if (cameraViewController != null) { 
        	StartCoroutine(GetSceneSnapshot("OnNew_"));
        }
    }
	void OnNew_() {
		if (!Database.userInfo.isSaved) {
            Debug.Log("弹出保存提示");
			// The save prompt appears only if the feedback window is not active, but
			// isScreenWindowPop is set either way.
			popNewHintWindow.SetActive(!popFeedbackWindow.activeSelf);
			Database.isScreenWindowPop = true;
			if (droplist_class != null)
			{
				droplist_class.SetActive(false);
			}
		}else {
			OnNewCancelSave();
		}
    }
    // @@@@新建-取消保存
    public void OnNewCancelSave() {
        OnCloseWindow();
		//变量初始化
		Database.userInfo.isSaved = true;
		Database.userInfo.roomName = string.Empty;
		Database.userInfo.saveFileName = string.Empty;
		Database.userInfo.curSaveRoomId = string.Empty;
		Database.pd = new ProductData();
		Database.u_cameraPosition = Vector3.zero;
		Database.u_cameraRotaion = Quaternion.identity;
		Database.u_cameraTargetPosition = Vector3.zero;
		Database.userRenderCameras.Clear();
		Database.curSelectCameraInfos.Clear();
	
		// Reloading the same level keeps the same index, so without this reset Update would not
		// rebind the UI camera.
		loadedLevel = -1;
		Application.LoadLevel(Database.isTouch + "HomeDesign");
    }
    // @@@@执行新建-保存
    void OnNewHopeSave() {
		// savedAndNew tells UpdateRoomCallback to start a new design after a successful save.
		// OnSaveHandle is called directly because OnNew already captured the snapshot.
		Database.savedAndNew = true;
		popNewHintWindow.SetActive(false);
		OnSaveHandle();
    }
    void OnPop() {
        openBackground.SetActive(!openBackground.activeSelf);
    }
    // 获得当前缩略图
    System.Collections.IEnumerator GetSceneSnapshot(string handle) {
        yield return new WaitForEndOfFrame();
        Database.sceneSnapshot = HomeTypeCore.Utility.ReadScreen(Database.snapshotWidth);
        // In the editor, the snapshot bytes are also written to a fixed file on disk.
        if (Application.platform == RuntimePlatform.WindowsEditor) {
            string thisname = "aaaa.png";
            FileStream cache = new FileStream("d:/" + thisname, FileMode.Create);
            cache.Write(Database.sceneSnapshot, 0, Database.sceneSnapshot.Length);
            cache.Close();
        }
        Invoke(handle, 0);
    }

    void OnSave_() {
        // Entry point for a plain save; clears any savedAndNew left over from a save-then-new
        // request.
        Database.savedAndNew = false;
        OnSave();
    }
    // 保存
    void OnSave() {
		base.StartCoroutine(GetSceneSnapshot("OnSaveHandle"));
    }

    void OnSaveHandle() {
		openBackground.SetActive(false);
		Database.debugInfo = "Database.userInfo.curSaveRoomId = " + Database.userInfo.curSaveRoomId;
        //已有存储数据
        if (Database.userInfo.curSaveRoomId != string.Empty)
        {
            base.StartCoroutine(StartDirectSave());
        }
        else if (Database.userInfo.isLogin)
        {
            // OnSaveAs takes a fresh snapshot before opening the save-as window.
            OnSaveAs();
        }
        else
        {
			OnLogin();
		}
    }

    System.Collections.IEnumerator StartDirectSave() {
        OnCloseWindowButOpen_SaveAsing();
        yield return new WaitForEndOfFrame();
        
        if (jsonManager != null)
        {
            try
            {
                WWWForm form = new WWWForm();
                form.AddField("tradeId", Database.tradeId_updateRoom);
				form.AddField("roomId", Database.userInfo.curSaveRoomId);
                // The XML comes from the design controller when one is loaded, otherwise from
                // Database.pd as a D3 scene. Both are sent as base64 of Utility.GetXMLByte.
                if (cameraDesignController != null)
                {
                    XmlDocument doc = cameraDesignController.GetXmlDocument();
					form.AddField("xmlFile", System.Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(doc)));
                }
                else
                {
                    XmlDocument doc = Database.xmlManager.SaveContent(Database.pd.polygons, Database.pd, XMLManager.SceneType.D3, false);
					 form.AddField("xmlFile", System.Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(doc)));
                }

                form.AddField("smallPicture", System.Convert.ToBase64String(Database.sceneSnapshot));

                // The timeout starts only once the form is built, just before the request is sent.
                startSaveTimer = true;
                saveTime = Time.time;
                StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "UpdateRoomCallback"));
            }
            catch (Exception e)
            {
                // An error while building the form is kept in Database.debugInfo, and no request
                // is sent.
                Database.debugInfo = e.ToString();
            }
        }
    }

	void UpdateRoomCallback() {
		startSaveTimer = false;
		
		// Success means the reply's retCode, as text, equals Database.respond_success. A save
		// started by OnNewHopeSave then resets and reloads the level instead of showing the
		// success message.
		if (jsonManager != null && jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success) {
			Debug.Log("成功");
			//保存后再新建
			if (Database.savedAndNew) {
				OnNewCancelSave();
			}else {
				OnCloseWindowButOpen_SaveAsSuccess();
			}
		}else {
            Debug.Log("失败");
            // A null reply is reported as a network failure; otherwise the server's retMsg is
            // shown.
            string errorInfo = jsonManager.jsonData == null ? "网络故障。" : jsonManager.jsonData[Database.retMsg].ToString();
            OnCloseWindowButOpen_SaveAsFail(errorInfo);
        }
	}

    //@@@弹出存储为弹出窗登录@@@
    void OnSaveAs_() {
        Debug.Log("@@@");
        Database.savedAndNew = false;
        OnSaveAs();
    }
    void OnSaveAs() {
        base.StartCoroutine(GetSceneSnapshot("OnSaveAsHandle"));
    }

    void OnSaveAsHandle() {
        openBackground.SetActive(false);

        if (Database.userInfo.isLogin)
        {
            popSaveAsWindow.SetActive(!popSaveAsWindow.activeSelf);
            // OnDrop(null) is called every time the window is toggled, including when it closes.
            popSaveAsWindow.GetComponent<ProvinceCityAreaController>().OnDrop(null);
            Database.isScreenWindowPop = true;
            if (droplist_class != null)
            {
                droplist_class.SetActive(false);
            }
        }
        else {
			OnLogin();
        }
    }
	
	public void OnLogin() {
		openBackground.SetActive(false);
        popLoginWindow.SetActive(!popLoginWindow.activeSelf);
        
        Database.isScreenWindowPop = true;
        
        if (droplist_class != null)
        {
            droplist_class.SetActive(false);
        }
    }

    void OnExitLogin() {
        //消息框提示
        OnCloseWindowButOpen_ExitLogin();
    }

    void OnConfirmExitLogin() {
        openBackground.SetActive(false);

        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_userLogout);

        // OnExitLoginCallback clears the local credentials without checking the reply's retCode.
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnExitLoginCallback"));
    }

    void OnExitLoginCallback() {
        Database.userInfo.userName = string.Empty;
        Database.userInfo.passworld = string.Empty;
        Database.userInfo.jsessionid = string.Empty;
        Database.userInfo.isLogin = false;

        OnCloseWindow();
		
		loginButton.SetActive(true);
		exitLoginButton.SetActive(false);
    }

    void OnCancelExitLogin() {
        OnCloseWindow();
    }

    void OnUser() {
        openBackground.SetActive(false);
        popFeedbackWindow.SetActive(!popFeedbackWindow.activeSelf);
        Database.isScreenWindowPop = true;
        if (droplist_class != null)
        {
            droplist_class.SetActive(false);
        }
    }
	
	void OnGroup() {
		Database.xmlManager.SaveGroup();
	}
	void OnRender() {
		Debug.Log("OnRender");
		openBackground.SetActive(false);
        popRenderWindow.SetActive(!popRenderWindow.activeSelf);
        Database.isScreenWindowPop = true;
        if (droplist_class != null)
        {
            droplist_class.SetActive(false);
        }
	}
#region 退出程序
	void OnExitApplication() {
	}
		
	void OnApplicationQuit() {
		UnityEngine.Debug.Log("#########################");
	}
#endregion
	public void OnRenderQuery() {	
		OnCloseWindow();	
		openBackground.SetActive(false);	
        // OnCloseWindow has just hidden the background and this window, so the toggle always opens
        // it.
        popRenderQueryWindow.SetActive(!popRenderQueryWindow.activeSelf);	
        Database.isScreenWindowPop = true;	
        if (droplist_class != null)	
        {	
            droplist_class.SetActive(false);	
        }
	}
	
	/// <summary>
	/// Static and Pano views share RenderViewStaticListController, and Ogg uses
	/// RenderViewOggController; each gets the same info and type. OnCloseWindow has just hidden
	/// every render view window, so each branch opens its window.
	/// </summary>
	public void OnRenderViewStatic(ViewType type,RenderListInfo info) {
		OnCloseWindow();
		openBackground.SetActive(false);
        
		if (type == ViewType.Static) {
			popRenderViewStaticWindow.SetActive(!popRenderViewStaticWindow.activeSelf);
			popRenderViewStaticWindow.GetComponentInChildren<RenderViewStaticListController>().Init(info, type);
		}else if (type == ViewType.Pano) {
			popRenderViewPanoWindow.SetActive(!popRenderViewPanoWindow.activeSelf);
			popRenderViewPanoWindow.GetComponentInChildren<RenderViewStaticListController>().Init(info, type);
		}else if (type == ViewType.Ogg) {
			popRenderViewOggWindow.SetActive(!popRenderViewPanoWindow.activeSelf);
			popRenderViewOggWindow.GetComponentInChildren<RenderViewOggController>().Init(info, type);
		}
		
        Database.isScreenWindowPop = true;
        if (droplist_class != null)
        {
            droplist_class.SetActive(false);
        }
	}
}
