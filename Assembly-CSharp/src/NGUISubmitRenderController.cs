/*
 * Handles the render-request form: it fills three quality panels with radio toggles, checks on
 * each enable that there is content, a saved room and at least one render camera, and otherwise
 * shows a message through the shared NGUICommUIController. OnSumbit validates the name and the
 * chosen types, stores the type flags in Database, serialises the scene as Base64 XML and posts it
 * through JSonManager. AddRenderingCallback then records the returned rendering id or shows the
 * server's error. Each message is shown by setting Normal first and then VersatileMessage.
 */
using HomeTypeCore;
using System;
using System.Xml;
using UnityEngine;

public class NGUISubmitRenderController : MonoBehaviour
{
    public UIPanel static_quality;
    public UIPanel pano_quality;
    public UIPanel vidio_quality;
    public GameObject radioButton;

    public string roomId;
    public string msg;
    JSonManager jsonManager;
    NGUICommUIController controller;

    void Awake()
    {
        // Both helpers come from the root object, and every message path below goes through
        // controller, so it is looked up here, before OnEnable runs.
        jsonManager = transform.root.GetComponent<JSonManager>();
        controller = transform.root.GetComponent<NGUICommUIController>();
    }

    void Start()
    {
        // Group numbers 701, 702 and 703 make the toggles exclusive only within their own panel,
        // and the first entry of each panel starts selected.
        SetRadioButton(Database.quality_static, static_quality, 701);
        SetRadioButton(Database.quality_pano, pano_quality, 702);
        SetRadioButton(Database.quality_vidio, vidio_quality, 703);
    }

    void OnEnable()
    {
        if (!Utility.HasContent())
        {
            controller.SetState(NGUICommUIController.UIState.Normal);
            controller.SetState(NGUICommUIController.UIState.NoRoom);
            return;
        }
        // An empty saved-room id means the scene has not been saved; the return state is SaveAs,
        // so dismissing the message leads on to saving.
        if (Database.userInfo.curSaveRoomId == string.Empty)
        {
            controller.v_joy = false;
            controller.v_angry = true;
            controller.v_warn = false;
            controller.v_message = "需要保存场景后，才能提交渲染申请！";
            controller.v_cancelbutton = false;
            controller.v_returnState = NGUICommUIController.UIState.SaveAs;
            controller.SetState(NGUICommUIController.UIState.Normal);
            controller.SetState(NGUICommUIController.UIState.VersatileMessage);
            return;
        }
        // A null camera list is handled the same way as an empty one.
        if (Database.userRenderCameras == null || Database.userRenderCameras.Count == 0)
        {
            controller.v_joy = false;
            controller.v_angry = true;
            controller.v_warn = false;
            controller.v_message = "必须在3D场景中设置至少一台相机后，才能提交渲染申请！";
            controller.v_cancelbutton = false;
            controller.v_returnState = NGUICommUIController.UIState.Normal;
            controller.SetState(NGUICommUIController.UIState.Normal);
            controller.SetState(NGUICommUIController.UIState.VersatileMessage);
        }
        // msg is cleared on every enable, so an error from an earlier attempt does not linger.
        roomId = Database.userInfo.curSaveRoomId;
        msg = string.Empty;
    }

    void OnDisable()
    {
        this.StopAllCoroutines();
    }

    public void OnSumbit(string name, bool staticFrame, bool panorama, bool video, bool stereo)
    {
        // Trimming first means a name made only of spaces fails the empty check below.
        name = name.Trim();
        // Stereo alone is not a render type: with stereo set but none of the other three, the
        // request is rejected and msg explains why.
        if (!staticFrame && !video && !panorama)
        {
            msg = "必须选择一种渲染类型，才能提交渲染申请！";
            return;
        }
        if (string.IsNullOrEmpty(name))
        {
            msg = "请输入渲染名称！";
            return;
        }
        msg = string.Empty;
        // The flags are rebuilt from zero on each call; for example, staticFrame plus stereo gives
        // StaticFrame | Stereogram, with no bits left over from an earlier submit.
        Database.renderTypes = (RenderTypes)0;
        if (staticFrame)
        {
            Database.renderTypes |= RenderTypes.StaticFrame;
        }
        if (video)
        {
            Database.renderTypes |= RenderTypes.VideoFrame;
        }
        if (panorama)
        {
            Database.renderTypes |= RenderTypes.PanoramaFrame;
        }
        if (stereo)
        {
            Database.renderTypes |= RenderTypes.Stereogram;
        }

        CameraDesignController controller1;
        CameraViewController controller2;
        // The design controller takes priority when both are found and supplies its own XML;
        // otherwise the 3D scene is saved from Database.pd.
        Utility.FindControlCamera(out controller1, out controller2);

        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_addRendering);
        form.AddField("roomId", Database.userInfo.curSaveRoomId);
        form.AddField("renderingName", name);
        XmlDocument doc = null;
        if (controller1 != null)
        {
            doc = controller1.GetXmlDocument();
            form.AddField("xmlFile", Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(doc)));
        }
        else if (controller2 != null)
        {
            doc = Database.xmlManager.SaveContent(Database.pd.polygons, Database.pd, XMLManager.SceneType.D3, false);
            form.AddField("xmlFile", Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(doc)));
        }
        // If neither controller was found, doc stays null and no request is sent, with msg left
        // empty.
        if (doc != null && jsonManager != null)
        {
            // The callback is named by a string, so renaming AddRenderingCallback means changing
            // this argument too.
            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "AddRenderingCallback"));
        }
    }

    void AddRenderingCallback()
    {
        // Success requires the return code to equal the success constant; the new rendering id is
        // appended to curRenderIDs, which is created on first use.
        if (jsonManager != null && jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            Debug.Log("成功,id===>" + jsonManager.jsonData["renderingId"].ToString());
            if (Database.userInfo.curRenderIDs == null)
            {
                Database.userInfo.curRenderIDs = new System.Collections.Generic.List<string>();
            }
            Database.userInfo.curRenderIDs.Add(jsonManager.jsonData["renderingId"].ToString());
            controller.v_joy = true;
            controller.v_angry = false;
            controller.v_warn = false;
            controller.v_message = "渲染申请提交成功！请等待返回渲染结果。";
            controller.v_cancelbutton = false;
            controller.v_returnState = NGUICommUIController.UIState.Normal;
            controller.SetState(NGUICommUIController.UIState.Normal);
            controller.SetState(NGUICommUIController.UIState.VersatileMessage);
        }
        else
        {
            Debug.Log("失败");
            // Without response data the text falls back to a network-failure message; the return
            // state is RenderSubmit, so the user comes back to this form.
            string str = jsonManager.jsonData != null ? jsonManager.jsonData[Database.retMsg].ToString() : "网络故障。";
            controller.v_joy = false;
            controller.v_angry = true;
            controller.v_warn = false;
            controller.v_message = "渲染申请提交失败！" + Environment.NewLine + str;
            controller.v_cancelbutton = false;
            controller.v_returnState = NGUICommUIController.UIState.RenderSubmit;
            controller.SetState(NGUICommUIController.UIState.Normal);
            controller.SetState(NGUICommUIController.UIState.VersatileMessage);
        }
    }

    void SetRadioButton(string[] texts, UIPanel panel, int group)
    {
        for (int i = 0; i < texts.Length; i++)
        {
            GameObject button = NGUITools.AddChild(panel.gameObject, radioButton);
            UIToggle toggle = button.GetComponent<UIToggle>();
            toggle.group = group;

            // The delegate carries the new button as its parameter, so OnToggleChange knows which
            // toggle changed.
            EventDelegate ed = new EventDelegate(this, "OnToggleChange");
            EventDelegate.Parameter parm = new EventDelegate.Parameter();
            parm.obj = button;
            ed.parameters = new EventDelegate.Parameter[] { parm };
            toggle.onChange.Add(ed);

            if (i == 0)
            {
                toggle.value = true;
            }
            UILabel bLabel = button.GetComponentInChildren<UILabel>();
            bLabel.text = texts[i];
            // The label is 13 units wide per character, so a four-character text gets a 52 by 14
            // label, and the collider is resized to match.
            bLabel.SetDimensions(texts[i].Length * 13, 14);
            bLabel.ResizeCollider();
        }
        panel.GetComponent<UITable>().repositionNow = true;
    }

    public void OnToggleChange(GameObject obj)
    {
        bool value = obj.GetComponent<UIToggle>().value;
        if (value)
        {
            string text = obj.GetComponentInChildren<UILabel>().text;
            // The parent's name picks which Database selection to update, so the panels must be
            // named exactly static_quality, pano_quality or vidio_quality; other names are
            // ignored, as are toggles switching off.
            switch (obj.transform.parent.name)
            {
                case "static_quality":
                    Database.selStaticQuality = text;
                    break;
                case "pano_quality":
                    Database.selPanoQuality = text;
                    break;
                case "vidio_quality":
                    Database.selVidioQuality = text;
                    break;
            }
        }
    }
}
