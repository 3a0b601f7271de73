/*
 * Runs the 3D view screen's UI. Each frame it shows or hides the load progress bar based on
 * Database.loadProgress, updates an input filter with the busy flag, and passes that filter on
 * through signalSends. The On… handlers respond to UI actions: they switch camera modes through
 * the CameraViewController found in Start, toggle panels, save, or rotate the first selected
 * object. Opening a home runs two chained coroutines that download the XML, clear Database.pd and
 * the camera lists, parse the text and load a scene whose name is prefixed with Database.isTouch.
 * Shared state sits in the static Database, and the camera handlers rely on cvc having been found
 * in Start.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using HomeTypeCore;

public class View3dUIController : MonoBehaviour {
    public LoadProgressController lpc;
    public GameObject viewModelCanvas;
    public SignalSends signalSends;
    /// <summary>
    /// Created in Awake rather than Start so that it exists before the first Update, which calls it
    /// every frame.
    /// </summary>
    HomeTypeCore.InputFilter inputFilter;
    public GameObject rotationScale;
    private CameraViewController cvc;

    void Awake()
    {
        inputFilter = new HomeTypeCore.InputFilter();
    }
    // Use this for initialization
    void Start ()
    {
        //1拿到相机控制4种相机
        cvc = (CameraViewController)FindObjectOfType(typeof(CameraViewController));

    }
	
    void OnGUI()
    {
        string uf; 
        string up;
        string uv;

        string uaa;
        string uab;
        string uac;
        string uad;
    }

    // Update is called once per frame
    void Update () {
        // The bar appears only while busy and while progress is strictly between 0 and 1. At
        // exactly 0 or 1, or when not busy, it is hidden, so a load reporting 1.0 hides it even if
        // busy is still set.
        if (Database.state.busy && Database.loadProgress > 0 && Database.loadProgress < 1)
        {
            lpc.gameObject.SetActive(true);
            lpc.SetValue(Database.loadProgress);
        }
        else
        {
            lpc.gameObject.SetActive(false);
        }

        //如果信号过滤器还工作,发送一条信号
        inputFilter.Update(Database.state.busy);
        // The filter is sent every frame, whether or not the state is busy.
        signalSends.SendSigna(this, inputFilter);
    }

    /// <summary>
    /// Builds a fresh scene XML with a declaration and an info root holding scene_version, and lets
    /// the XML manager add the models. It then parses the document and keeps only the scene-object
    /// part in modelAndMatsLoadParam before switching to the HomeDesign scene.
    /// </summary>
    void OnEnterHomeType()
    {
        //2进入户型设计场景,进入没有数据
        XmlDocument doc = new XmlDocument();

        XmlDeclaration xmldecl;
        xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
        // DocumentElement is still null here, and InsertBefore with a null reference node appends,
        // so the declaration lands ahead of the info root added next.
        doc.InsertBefore(xmldecl, doc.DocumentElement);

        XmlElement info = doc.CreateElement("info");
        info.SetAttribute("scene_version", Database.scene_version);
        doc.AppendChild(info);
        Database.xmlManager.GetAllModels(ref doc, info);

        string sceneObjectsXML = string.Empty;
        string modelAndMatXML = string.Empty;
        Vector3 viewerPosition = Vector3.zero;
        Database.xmlManager.ParseSceneObjectsXML(doc, out sceneObjectsXML, out modelAndMatXML, out viewerPosition);

        Database.pd.modelAndMatsLoadParam = sceneObjectsXML;
        // Each polygon's defaultLight is blanked before the scene change.
        foreach (Polygon poly in Database.pd.polygons)
        {
            poly.defaultLight = string.Empty;
        }
        Debug.Log(Database.pd.polygons[0].wallInnerObjsMat + "," + Database.pd.polygons[0].wallLineHeights);
        Application.LoadLevel(Database.isTouch + "HomeDesign");
    }
    void OnViewModeSelect()
    {
        Debug.Log("=========" + viewModelCanvas.activeSelf);
        viewModelCanvas.SetActive(!viewModelCanvas.activeSelf);
    }
    void OnBirdView()
    {
        //1拿到相机
        //2改变状态
        cvc.CameraSwitch(ViewModeName.BirdView);
    }
    void OnRoomView()
    {
        //1拿到相机
        //2改变状态
        cvc.CameraSwitch(ViewModeName.NormalView);
    }
    void OnNormalView()
    {
        //1拿到相机
        //2改变状态
        cvc.CameraSwitch(ViewModeName.NormalView);



    }
    void OnTopView()
    {
        //1拿到相机
        //2改变状态
        cvc.CameraSwitch(ViewModeName.TopView);
    }
    //保存
    void OnSave()
    {
        //相机需记录
        Database.pd.viewCameraPos = cvc.gameObject.camera.transform.position;
        // The camera position is written into Database.pd before SaveContent, so the saved 3D
        // scene includes the current viewpoint.
        Database.xmlManager.SaveContent(Database.pd.polygons, Database.pd, XMLManager.SceneType.D3, false);
    }

    //打开另外冲浪的 world Url
    void OnOpen()
    {
        string url = "http://3d.homedesign.example/upload/unity3d/Browser/Contents/home.xml";
        // busy is raised before the download starts and lowered in StartLoadHomeXML__ once the
        // request finishes, whatever its outcome.
        Database.state.busy = true;
        StartCoroutine(StartLoadHomeXML(url, true));
    }

    public void OnOpen(string url)
    {
        Database.state.busy = true;
        StartCoroutine(StartLoadHomeXML(url, true));
    }

    IEnumerator StartLoadHomeXML(string url,bool enterView3d)
    {
        // Waiting for the end of the frame lets the current frame finish before the loading
        // display changes and the download coroutine starts.
        yield return new WaitForEndOfFrame();
        Database.commLoading.OnChange(1," ");
        StartCoroutine(StartLoadHomeXML__(url, enterView3d));
    }
    IEnumerator StartLoadHomeXML__(string url, bool enterView3d)
    {
        WWW www = new WWW(url);
        yield return www;
        // Database.pd is cleared and busy lowered even when the request fails, so a failed load
        // leaves no current plan and no scene change.
        Database.pd = null;
        Database.state.busy = false;
        if (www.error == null)
        {
            Database.userRenderCameras.Clear();
            Database.curSelectCameraInfos.Clear();
            // Both OnOpen overloads pass true, which loads the 3dView scene; false would load
            // HomeDesign instead. In either branch the scene changes only when ParseHomeXML
            // returns true.
            if (enterView3d)
            {
                if (Database.xmlManager.ParseHomeXML(www.text))
                {
                    
                    //进入设计界面。 isTouch表示是否支持触摸版
                    Application.LoadLevel(Database.isTouch + "3dView");
                }   
             }
            else
            {
                if (Database.xmlManager.ParseHomeXML(www.text))
                {
                    //进入设计界面。 isTouch表示是否支持触摸版
                    Application.LoadLevel(Database.isTouch + "HomeDesign");
                }
            }
        }
        www = null;
    }



    void OnToCenter()
    {
        if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
        {
            //设置摄像机摄影中心
            Database.selectedObjects[0].Print();

            // The current hover center becomes the start point, and the target becomes the bounds
            // center of the first selected object's first sub-object renderer.
            cvc.hoverCenterFrom = cvc.hoverCenter;
            cvc.hoverCenterTo = Database.selectedObjects[0].subList[0].renderer.bounds.center;
        }
    }
    //转动小刻度盘
    void OnRotation()
    {
        // Showing the dial resets it to the first selected object's stored angle, or to 0 with no
        // selection. Hiding it resets nothing.
        rotationScale.SetActive(!rotationScale.activeSelf);
        if (rotationScale.activeSelf)
        {
            if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
            {
                rotationScale.GetComponentInChildren<RotationScaleController>().ReSet(Database.selectedObjects[0].model.GetComponent<ModelData>().curRotationAngle);
            }
            else
            {
                rotationScale.GetComponentInChildren<RotationScaleController>().ReSet(0);
            }
            
        }
    }
    void HandleRotation(object obj)
    {
        if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
        {
            // obj must be a boxed float; unboxing any other type throws InvalidCastException.
            float angle = (float)obj;
            ModelData data = Database.selectedObjects[0].model.GetComponent<ModelData>();
            data.curRotationAngle = angle;
            // The angle is absolute, not cumulative. It is applied on top of initRotation about
            // the model's local up axis, so 90 always gives initRotation turned 90 degrees,
            // however many times this ran before.
            Database.selectedObjects[0].model.transform.localRotation = data.initRotation * Quaternion.AngleAxis(angle, Vector3.up);
        }

    }
    void OnUndo()
    {
        if (Database.undo != null)
            Database.undo.Pop(Database.selectedObjects);
        // After the undo pop, an open dial is resynced to the selection in the same way OnRotation
        // does it.
        if (rotationScale.activeSelf)
        {
            if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
            {
                rotationScale.GetComponentInChildren<RotationScaleController>().ReSet(Database.selectedObjects[0].model.GetComponent<ModelData>().curRotationAngle);
            }
            else
            {
                rotationScale.GetComponentInChildren<RotationScaleController>().ReSet(0);
            }

        }
    }

    void OnShowCamera()
    {
        cvc.ShowRenderCamera();
    }
    void OnDoorWindowSwitch()
    {
        Debug.Log("@@@@");
        // Each ObjectAnimController found in the scene is switched; the null check skips null
        // entries.
        object[] os = FindObjectsOfType(typeof(ObjectAnimController));
        foreach (ObjectAnimController oac in os)
        {
            if(oac!=null)
            oac.Switch();
        }
    }
}
