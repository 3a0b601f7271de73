/*
 * Collects a render request in an immediate-mode GUI form and submits it to the server. OnGUI
 * redraws the room id, render name, type toggles, stereo toggle and message on every GUI pass.
 * OnRenderApply checks that the scene is saved, that cameras exist and that at least one render
 * type is on, then starts the Apply coroutine. Apply fills a WWWForm, ORs the chosen flags into
 * Database.renderTypes, attaches base64 scene XML and hands the form to JSonManager.SendRequest.
 * The reply is handled in AddRenderingCallback, which needs the controllers that Start looks up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class RenderWindow : MonoBehaviour {

    /// <summary>
    /// Must be assigned, because OnGUI reads its TextField style on every pass; a null skin throws
    /// there.
    /// </summary>
    public GUISkin skin;
    #region 窗口布局变量

    /// <summary>
    /// GUI rects in screen pixels, origin top-left; rows step down by 50 px.
    /// </summary>
    private Rect r1 = new Rect(150, 200, 400, 30);
    private Rect r2 = new Rect(150, 250, 100, 30);
    private Rect r3 = new Rect(250, 250, 400, 30);
    private Rect r4 = new Rect(150, 300, 100, 30);
    private Rect r5 = new Rect(250, 300, 100, 30);
    private Rect r6 = new Rect(350, 300, 100, 30);
    private Rect r8 = new Rect(450, 300, 100, 30);
    private Rect r9 = new Rect(150, 350, 100, 30);
    private Rect r10 = new Rect(250, 350, 100, 30);
    private Rect r7 = new Rect(150, 400, 500, 30);//错误信息
    #endregion

    private bool animation = false;
    private bool panorama = false;
    private bool stereo = false;
    private string renderingName = string.Empty;
    /// <summary>
    /// Static frame starts checked, so a fresh form already passes the render-type check.
    /// </summary>
    private bool staticFrame = true;
    private string errormsg = string.Empty;

    #region 其他变量
    private JSonManager jsonManager;
    private CameraDesignController cameraDesignController;
    private CameraViewController cameraViewController;
    private CommUIController commUIController;
    private bool startSaveTimer = false;//开始保存设计定时器
    private float saveTime;
    private float saveDelay = 15;
    #endregion

    #region 初始化
    void Start()
    {
        // Looked up once. Apply does nothing when jsonManager is null, and the callback needs
        // commUIController.
        jsonManager = (JSonManager)FindObjectOfType(typeof(JSonManager));
        commUIController = (CommUIController)FindObjectOfType(typeof(CommUIController));
    }
    #endregion

    #region 界面绘制
    void OnGUI()
    {
        GUI.Label(r1, "户型ID：" + Database.userInfo.curSaveRoomId);
        GUI.Label(r2, "渲染名称：");
        // TextField returns the edited text each pass; assigning it back keeps what was typed.
        renderingName = GUI.TextField(r3, renderingName, skin.GetStyle("TextField"));
        GUI.Label(r4, "渲染类型：");
        staticFrame = GUI.Toggle(r5, staticFrame, "渲染静帧");
        animation = GUI.Toggle(r6, animation, "渲染动画");
        panorama = GUI.Toggle(r8, panorama, "渲染全景");
        GUI.Label(r9, "3D立体图像：");
        stereo = GUI.Toggle(r10, stereo, "启用");
        GUI.Label(r7, errormsg);
    }
    #endregion

    #region 窗口行为方法

    
    //真正申请
    void OnRenderApply()
    {
        errormsg = string.Empty;
        // An empty room id means the scene has not been saved yet.
        if (Database.userInfo.curSaveRoomId == string.Empty)
        {
            errormsg = "需要保存场景后，才能提交渲染申请！";
            return;
        }
        if (Database.userRenderCameras == null || Database.userRenderCameras.Count == 0)
        {
            errormsg = "必须设置相机后，才能提交渲染申请！";
            return;
        }
        // Stereo is not counted here; it only adds a flag to another type.
        if (!(staticFrame || animation || panorama))
        {
            errormsg = "必须选择一种渲染类型，才能提交渲染申请！";
            return;
        }
        errormsg = "OK，正在提交申请……";
        StartCoroutine(Apply());
        Debug.Log("OK" + Database.userInfo.curSaveRoomId);
    }
    //渲染申请
    private IEnumerator Apply()
    {
        // Resumes after this frame's GUI has drawn, so the "submitting" message appears before the
        // work starts.
        yield return new WaitForEndOfFrame();
        if (jsonManager != null)
        {
            // Looked up for each request, so whichever controller exists at that moment chooses
            // the XML source.
            cameraDesignController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
            cameraViewController = (CameraViewController)FindObjectOfType(typeof(CameraViewController));
            try
            {
                WWWForm form = new WWWForm();
                form.AddField("tradeId", Database.tradeId_addRendering);
                form.AddField("roomId", Database.userInfo.curSaveRoomId);
                form.AddField("renderingName", renderingName);
                // Reset to None and then OR each flag, e.g. static frame plus stereo gives
                // StaticFrame|Stereo.
                Database.renderTypes = HomeTypeCore.RenderTypes.None;
                if (staticFrame)
                {
                    Database.renderTypes |= HomeTypeCore.RenderTypes.StaticFrame;
                }
                if (animation)
                {
                    Database.renderTypes |= HomeTypeCore.RenderTypes.Animation;
                }
                if (panorama)
                {
                    Database.renderTypes |= HomeTypeCore.RenderTypes.Panorama;
                }
                if (stereo)
                {
                    Database.renderTypes |= HomeTypeCore.RenderTypes.Stereo;
                }
                XmlDocument doc = null;
                // The design controller takes priority; if neither controller is found, doc stays
                // null and nothing is sent.
                if (cameraDesignController != null)
                {
                    doc = cameraDesignController.GetXmlDocument();
                    form.AddField("xmlFile", Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(doc)));
                }
                else if (cameraViewController != null)
                {
                    doc = Database.xmlManager.SaveContent(Database.pd.polygons,Database.pd, XMLManager.SceneType.D3, false);
                    form.AddField("xmlFile", Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(doc)));
                }
                if (doc != null)//XML不为空
                {
                    startSaveTimer = true;
                    // Marks the send time and starts the save timer; AddRenderingCallback clears
                    // the flag.
                    saveTime = Time.time;
                    // Passes this component and the name of the reply handler defined below.
                    StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "AddRenderingCallback"));
                }
            }
            catch
            {
                
            }
        }
        // Runs as soon as the send coroutine is started, not when it finishes, so the message
        // clears right away.
        errormsg = string.Empty;
    }
    private void AddRenderingCallback()//处理申请提交结果
    {
        startSaveTimer = false;
        // Success only when the reply's retCode text equals respond_success.
        if (jsonManager != null && jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            Debug.Log("成功");
            commUIController.OnCloseWindowButOpen_SaveAsSuccess();
        }
        else
        {
            Debug.Log("失败");
            // This local shadows the field, so the form's own message label is not changed; a
            // missing reply yields the network-fault text.
            string errormsg = jsonManager != null && jsonManager.jsonData != null ? jsonManager.jsonData[Database.retMsg].ToString() : "网络故障。";
            commUIController.OnCloseWindowButOpen_SaveAsFail(errormsg);
        }
    }
    #endregion
}
