/*
 * Routes 3D-view toolbar events: it switches camera modes through the scene's
 * CameraViewController, opens the rotation or scale panel for the current selection, and handles
 * undo and door and window animations. Delete and copy are sent as text commands through
 * SignalSends. OnEnterHomeType serialises all models into Database.pd.contentDoc, extracts their
 * load parameters and loads the HomeDesign level. Several handlers read Database.selectedObjects
 * and take its first entry as the reference object.
 */
using System;
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

public class NGUIViewEventManager : MonoBehaviour
{
    public SignalSends sendComm;
    public GameObject rotationScale;
    public GameObject scaleScale;
    CameraViewController cvc;
    // Use this for initialization
    void Start()
    {
        // Start expects a CameraViewController in the scene, opens in bird view and records it as
        // the last mode.
        cvc = (CameraViewController)UnityEngine.Object.FindObjectOfType(typeof(CameraViewController));
        Database.lastViewModeName = ViewModeName.BirdView;
        cvc.CameraSwitch(ViewModeName.BirdView);
    }

    public void OnViewModeSelect(GameObject obj)
    {
        if (cvc == null) return;
        ViewModeName name = ViewModeName.Empty;
        string selected = obj.GetComponent<UIPopupList>().value;
        // The cases match the popup's displayed labels for the top, bird, trip and observe views;
        // any other text leaves name Empty, and nothing switches.
        switch (selected)
        {
            case "顶视":
                name = ViewModeName.TopView;
                break;
            case "鸟瞰":
                name = ViewModeName.BirdView;
                break;
            case "漫游":
                name = ViewModeName.TripView;
                break;
            case "观察":
                // Observe mode needs a selection; without one, the last mode is chosen again.
                if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
                {
                    name = ViewModeName.AloneView;
                }
                else
                    name = Database.lastViewModeName;
                break;
        }
        if (name != ViewModeName.Empty)
        {
            Debug.Log("????????" + Database.lastViewModeName);
            Database.lastViewModeName = name;
            cvc.CameraSwitch(name);
        }
    }

    public void OnShowCamera()
    {
        cvc.ShowRenderCamera();
    }

    public void OnEnterHomeType()
    {
        // Time is paused before the scene XML is rebuilt and the design level is loaded.
        Time.timeScale = 0;
        // A fresh document is built each time: a UTF-8 declaration, then an info root carrying
        // scene_version, which GetAllModels fills.
        Database.pd.contentDoc = new System.Xml.XmlDocument();
        System.Xml.XmlDeclaration xdl = Database.pd.contentDoc.CreateXmlDeclaration("1.0", "utf-8", null);
        Database.pd.contentDoc.InsertBefore(xdl, Database.pd.contentDoc.DocumentElement);

        System.Xml.XmlElement root = Database.pd.contentDoc.CreateElement("info");
        root.SetAttribute("scene_version", Database.scene_version);

        Database.pd.contentDoc.AppendChild(root);

        Database.xmlManager.GetAllModels(ref Database.pd.contentDoc, root);
        Debug.LogError(Utility.GetXMLString(Database.pd.contentDoc));
        //——————————————————————————————————解析XML文件，拿到视图相机预加载信息——————————————————————————————————          
        string modelLoadParam;
        string meshModelInfo;
        UnityEngine.Vector3 center;
        // Only the model load parameter is kept in Database.pd; the mesh info and center outputs
        // are not used here.
        Database.xmlManager.ParseSceneObjectsXML(Database.pd.contentDoc, out modelLoadParam, out meshModelInfo, out center);
        Database.pd.modelAndMatsLoadParam = modelLoadParam;
        foreach (Polygon item in Database.pd.polygons)
        {
            item.defaultLight = string.Empty;
        }

        Debug.Log(modelLoadParam);
        Debug.Log(Database.pd.polygons[0].wallInnerObjsMat + "," + Database.pd.polygons[0].wallLineHeights);
        Application.LoadLevel(Database.isTouch + "HomeDesign");
    }

    public void OnRotation()
    {
        // Without a selection, neither panel opens; otherwise the scale panel is hidden so that
        // only one adjuster shows at a time.
        if (Database.selectedObjects == null || Database.selectedObjects.Count == 0) return;
        NGUITools.SetActive(scaleScale, false);
        NGUITools.SetActive(rotationScale, !rotationScale.activeSelf);
        if (rotationScale.activeSelf)
        {
            float crtAngle = 0;
            if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
            {
                crtAngle = Database.selectedObjects[0].model.GetComponent<ModelData>().curRotationAngle;
            }
            // When it opens, the panel starts from the first selected object's current rotation
            // angle.
            rotationScale.GetComponentInChildren<NGUIRotationScaleController>().ReSet(crtAngle);
        }
    }

    public void OnScale()
    {
        if (Database.selectedObjects == null || Database.selectedObjects.Count == 0) return;
        NGUITools.SetActive(rotationScale, false);
        NGUITools.SetActive(scaleScale, !scaleScale.activeSelf);
        if (scaleScale.activeSelf)
        {
            Vector3 scale = Vector3.one;
            if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
            {
                scale = Database.selectedObjects[0].model.transform.localScale;
            }
            // Every scale controller under the panel is reset to the first selected object's local
            // scale, for example (1, 1, 1) for an unscaled model.
            NGUIScaleScaleController[] controllers = scaleScale.GetComponentsInChildren<NGUIScaleScaleController>();
            foreach (var item in controllers)
            {
                item.ReSet(scale);
            }
        }
    }

    public void OnDoorWindowSwitch()
    {
        UnityEngine.Debug.Log("@@@@");
        // Calls Switch on every ObjectAnimController found in the scene, skipping null entries.
        UnityEngine.Object[] list = UnityEngine.Object.FindObjectsOfType(typeof(ObjectAnimController));
        foreach (ObjectAnimController item in list)
        {
            if (item != null)
            {
                item.Switch();
            }
        }
    }

    public void OnToCenter()
    {
        if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
        {
            Database.selectedObjects[0].Print();
            // Sets a from and to pair for the hover center, aiming it at the bounds center of the
            // first selected object's first sub-object.
            cvc.hoverCenterFrom = cvc.hoverCenter;
            cvc.hoverCenterTo = Database.selectedObjects[0].subList[0].renderer.bounds.center;
        }
    }

    public void OnUndo()
    {
        if (Database.undo != null)
        {
            // After the undo, an open rotation panel is resynced with the first selection's angle,
            // or with 0 when nothing remains selected.
            Database.undo.Pop(Database.selectedObjects);
        }
        if (rotationScale.activeSelf)
        {
            if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
            {
                rotationScale.GetComponentInChildren<NGUIRotationScaleController>().ReSet(Database.selectedObjects[0].model.GetComponent<ModelData>().curRotationAngle);
            }
            else
            {
                rotationScale.GetComponentInChildren<NGUIRotationScaleController>().ReSet(0);
            }
        }
    }

    public void OnDelete()
    {
        // Holding either Control key turns delete into type=all; otherwise only the selection is
        // deleted. The command is a semicolon-separated key=value string.
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            string s = "command=Delete;type=all;";
            if (sendComm != null)
            {
                sendComm.SendSigna(this, s);
            }
        }
        else
        {
            string s = "command=Delete;type=selected;";
            if (sendComm != null)
            {
                sendComm.SendSigna(this, s);
            }
        }
    }

    public void OnCopies()
    {
        // Copying is skipped while Database.state.busy is set.
        if (Database.selectedObjects.Count > 0 && !Database.state.busy)
        {
            // Copies are offset by 0.2 on x and z, so an object at (1, 0, 2) is copied to (1.2, 0,
            // 2.2).
            Vector3 stepV3 = new Vector3(0.2f, 0, 0.2f);
            List<string> contents = new List<string>();
            foreach (SelectedObject item in Database.selectedObjects)
            {
                ObjectData data = item.container.GetComponent<ObjectData>();
                string content = "mid=" + data.lp.mid;
                content += ";url=" + data.lp.url;
                content += ";position=" + HomeTypeCore.Utility.Vector3ToString(item.model.transform.position + stepV3, Database.floatPrecision);
                content += ";rotation=" + item.model.transform.rotation.ToString(Database.floatPrecision);
                content += ";createTime=" + data.lp.createTime;
                content += ";title=" + data.lp.title;
                content += ";update=" + data.lp.update;
                content += ";posFlag=" + data.lp.posFlag;
                content += ";modelFlag=" + data.lp.modelFlag;
                content += ";adhere=" + data.lp.adhere;

                // Each object's fields are wrapped in content=(...), and all of them are joined
                // with ; after command=BatchLoad, giving
                // command=BatchLoad;content=(...);content=(...).
                contents.Add("content=(" + content + ")");
            }
            string com = "command=BatchLoad;" + string.Join(";", contents.ToArray());
            Database.batchReturnInfo = "LoadObjects_Success_Copy";
            if (sendComm != null)
            {
                sendComm.SendSigna(this, com);
            }
        }
    }
}
