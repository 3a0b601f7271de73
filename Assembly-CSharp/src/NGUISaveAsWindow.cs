/*
 * Drives a save-as dialog that posts the current room, its options and a snapshot to the server.
 * Start fills four radio groups whose toggles write a 1-based choice into selType, selStyle,
 * selSpace and selAuthority. OnSaveAs checks its inputs, builds the form, records the same values
 * in Database.userInfo.saveFileInfo, shows PanelWait and starts the request. AddRoomCallback, or a
 * timeout in Update, then shows the success or fail panel. A countdown afterwards closes the
 * dialog through OnIKnow or OnIKnowSucceed, which clear isSaving so another save can start.
 */
using UnityEngine;

public class NGUISaveAsWindow : MonoBehaviour
{
    public UIPanel roomType;
    public UIPanel roomStyle;
    public UIPanel roomSpace;
    public UIPanel authority;
    public GameObject radioButton;
    public int selType = 0;
    public int selStyle = 0;
    public int selSpace = 0;
	public int selAuthority = 0;
    
    string roomName;
    JSonManager jsonManager;
    CameraDesignController cameraDesigncontroller;

    bool isSaving = false;
    bool waitTimer = false;
    float waitStartTime;
    /// <summary>
    /// Seconds to wait for AddRoomCallback before Update reports a timeout.
    /// </summary>
    float saveDelay = 15;
    bool returnTimer = false;
    float returnStartTime;
    /// <summary>
    /// Seconds the result panel stays before Update closes it; counted down into timeSecond.
    /// </summary>
    float returnDelay = 10;
    public string timeSecond;
    public string msg;
    public string saveHint;

	private NGUIProvinceCityAreaController pca;
    
    void Awake()
    {
        // A missing JSonManager leaves jsonManager null, and OnSaveAs then returns without saving.
        jsonManager = transform.root.GetComponent<JSonManager>() as JSonManager;
        CloseAllPanel();
        NGUITools.SetActive(transform.FindChild("PanelNormal").gameObject, true);
		this.pca = this.GetComponentInChildren<NGUIProvinceCityAreaController>();
		// Each time the area controller finishes its list, useDefault is switched off.
		this.pca.ListCompleteEvent += DefaultSearch;
    }

	private void DefaultSearch(object sender)
    {
		this.pca.useDefault = false;
    }

    void Update()
    {
        if (waitTimer)
        {
            float t = Time.time - waitStartTime;
            if (t > saveDelay)
            {
				waitTimer = false;
				returnTimer = true;
				returnStartTime = Time.time;
				// A timeout takes the same path as a failed reply: the fail panel shows and the
				// return countdown starts.
				OnResult("保存失败。远程服务器响应超时！", "PanelFail");
			}
        }

        if (returnTimer)
        {
			// Remaining seconds; for example, 3.4 s elapsed out of 10 leaves 6.6, shown as "7" by
			// f0.
			float t = returnDelay - (Time.time - returnStartTime);
			timeSecond = t.ToString("f0");
			if (t <= 0)
			{
                // Which close runs depends on Database.userInfo.isSaved, not on the panel showing;
                // both stop returnTimer through OnIKnow.
                if (Database.userInfo.isSaved)
                {
                    OnIKnowSucceed();
                }
                else
                {
                    OnIKnow();
                }
			}
		}
    }

    void Start()
    {
        // Distinct group ids keep the four option sets independent, so each group has its own
        // single checked toggle.
        SetRadioButton(Database.roomTypeArray, this.roomType, 101);
        SetRadioButton(Database.roomStyleArray, this.roomStyle, 102);
        SetRadioButton(Database.roomSpaceArray, this.roomSpace, 103);
        SetRadioButton(Database.authorityArray, this.authority, 104);
    }

    void SetRadioButton(string[] texts, UIPanel panel, int group)
    {
        for(int i = 0; i < texts.Length; ++i)
        {
            GameObject go = NGUITools.AddChild(panel.gameObject, radioButton);
            UIToggle toggle = go.GetComponent<UIToggle>();
            toggle.group = group;
            // The handler is bound by method name, so OnToggleChange must stay public under that
            // name; the toggle's own GameObject is its argument.
            EventDelegate ed = new EventDelegate(this, "OnToggleChange");
            EventDelegate.Parameter ep = new EventDelegate.Parameter();
            ep.obj = go;
            ed.parameters = new EventDelegate.Parameter[] { ep };
            toggle.onChange.Add(ed);
            if (i == 0)
            {
                // The first option starts checked.
                toggle.value = true;
            }
            UILabel label = go.GetComponentInChildren<UILabel>();
            label.text = texts[i];
            // The width grows with text length; for example, 4 characters give 4 × 13 + 20 = 72.
            // The collider is then resized to match.
            label.SetDimensions(texts[i].Length * 13 + 20, 14);
            label.ResizeCollider();
        }
        panel.GetComponent<UITable>().repositionNow = true;
    }

    public void OnToggleChange(GameObject obj)
    {
        bool gg = obj.GetComponent<UIToggle>().value;
        if (gg)
        {
            string text = obj.GetComponentInChildren<UILabel>().text;
            // The parent panel's GameObject name selects the field, so these names must match the
            // panels in the hierarchy.
            switch (obj.transform.parent.name)
            {
                case "PanelRoomType":
                    // Index plus one: the first option is 1, while 0 is both the value before any
                    // choice and the result when text is not in the array.
                    this.selType = System.Array.IndexOf<string>(Database.roomTypeArray, text) + 1;
                    break;
                case "PanelRoomStyle":
                    this.selStyle = System.Array.IndexOf<string>(Database.roomStyleArray, text) + 1;
                    break;
                case "PanelRoomSpace":
                    this.selSpace = System.Array.IndexOf<string>(Database.roomSpaceArray, text) + 1;
                    break;
                case "PanelRoomAuthority":
                    this.selAuthority = System.Array.IndexOf<string> (Database.authorityArray, text) + 1;
                    break;
            }
        }
    }
    /// <summary>
    /// 保存另存为
    /// </summary>
    /// <param name="roomName"></param>
    /// <param name="estate"></param>
    /// <param name="curProvinceKey"></param>
    /// <param name="curCityKey"></param>
    /// <param name="curAreaKey"></param>
    /// <param name="describe"></param>
    public void OnSaveAs(string roomName, string estate, string curProvinceKey, string curCityKey, string curAreaKey, string describe)
    {
		// Inputs are trimmed before the checks, so a name made only of spaces counts as empty.
		roomName = roomName.Trim();
		estate = estate.Trim();
		describe = describe.Trim();

        if (Database.sceneSnapshot == null)
        {
            return;
        }
		// 回传
		if (jsonManager == null) {
			return;
		}
		// 防止多次回传
		if (isSaving) {
			return;
		}
		if (string.IsNullOrEmpty(roomName)) {
			this.saveHint = "必须填写户型名称！";
			return;
		}
        isSaving = true;
		this.roomName = roomName;

		WWWForm form = new WWWForm ();
		form.AddField ("tradeId", Database.tradeId_addRoom);
		form.AddField ("roomName", roomName);
		form.AddField ("province", curProvinceKey);
		form.AddField ("city", curCityKey);
		form.AddField ("area", curAreaKey);
		form.AddField ("address", estate);
        form.AddField("furniture", Utility.IsFurniture());
		form.AddField ("roomType", selType);
		form.AddField ("roomStyle", selStyle);
		form.AddField ("roomSpace", selSpace);
        form.AddField("roomArea", Database.homeArea.ToString("f2"));
		form.AddField ("shareFlag", selAuthority);
        cameraDesigncontroller = FindObjectOfType(typeof(CameraDesignController)) as CameraDesignController;
		// The XML comes from the CameraDesignController when one exists, otherwise from
		// Database.xmlManager's 3D save of the current polygons; either way it is sent as Base64.
		if (cameraDesigncontroller != null)
		{
          System.Xml.XmlDocument xmlDoc = cameraDesigncontroller.GetXmlDocument();
          form.AddField("xmlFile", System.Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(xmlDoc)));
        }
        else
		{
            System.Xml.XmlDocument xmlDoc = Database.xmlManager.SaveContent(Database.pd.polygons, Database.pd, XMLManager.SceneType.D3, false);
            form.AddField("xmlFile", System.Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(xmlDoc)));
		}
		form.AddField ("smallPicture", System.Convert.ToBase64String(Database.sceneSnapshot));
		Debug.Log (System.Text.Encoding.Default.GetString (form.data));
        // saveFileInfo is filled before the reply arrives, whatever the outcome.
        Database.userInfo.saveFileInfo = new HomeTypeCore.SaveFileInfo();
        Database.userInfo.saveFileInfo.roomName = roomName;
        Database.userInfo.saveFileInfo.province = curProvinceKey;
        Database.userInfo.saveFileInfo.city = curCityKey;
        Database.userInfo.saveFileInfo.area = curAreaKey;
        Database.userInfo.saveFileInfo.address = estate;
        Database.userInfo.saveFileInfo.furniture = Utility.IsFurniture();
        Database.userInfo.saveFileInfo.roomType = selType;
        Database.userInfo.saveFileInfo.roomStyle = selStyle;
        Database.userInfo.saveFileInfo.roomSpace = selSpace;
        Database.userInfo.saveFileInfo.roomArea = Database.homeArea;
        Database.userInfo.saveFileInfo.shareFlag = selAuthority;

		// 提交中
		waitTimer = true;
		// Starts the timeout that Update watches.
		waitStartTime = Time.time;
		msg = string.Empty;
		CloseAllPanel ();
		NGUITools.SetActive(transform.FindChild("PanelWait").gameObject, true);

        // 向服务器发送数据
		StartCoroutine (jsonManager.SendRequest (Database.jsonURL, form, this, "AddRoomCallback"));
    }

    /// <summary>
    /// Passed to SendRequest by name as a string in OnSaveAs, so it must keep this name. If the
    /// timeout already fired, this still replaces the fail panel and restarts the countdown.
    /// </summary>
    void AddRoomCallback()
    {
		waitTimer = false;
		returnTimer = true;
		returnStartTime = Time.time;

        if (jsonManager.jsonData != null)
        {
			string retCode = jsonManager.jsonData[Database.retCode].ToString();
            if (retCode == Database.respond_success)
            {
                Database.userInfo.saveFileName = roomName;
                Database.userInfo.isSaved = true;
                // A successful reply must contain roomId.
                Database.userInfo.curSaveRoomId = jsonManager.jsonData["roomId"].ToString();
                Database.userInfo.roomName = roomName;
                OnResult("保存成功！", "PanelSucceed");
            }
            else
            {
                OnResult("保存失败。" + jsonManager.jsonData[Database.retMsg].ToString(), "PanelFail");
            }
        }
        else
        {
            OnResult("保存失败。未知网络异常！", "PanelFail");
        }
    }

    void OnResult(string m, string p)
    {
        msg = m;
        CloseAllPanel();
        // p must name one of the four child panels.
        NGUITools.SetActive(transform.FindChild(p).gameObject, true);
    }

    void CloseAllPanel()
    {
        // All four child panels must exist; FindChild returns null for a missing one, and
        // .gameObject then throws.
        NGUITools.SetActive(transform.FindChild("PanelNormal").gameObject, false);
        NGUITools.SetActive(transform.FindChild("PanelWait").gameObject, false);
        NGUITools.SetActive(transform.FindChild("PanelSucceed").gameObject, false);
        NGUITools.SetActive(transform.FindChild("PanelFail").gameObject, false);
    }

    public void OnCancel()
    {
        transform.parent.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.Normal);
    }

    public void OnIKnow()
    {
        returnTimer = false;
        isSaving = false;
        msg = string.Empty;
        CloseAllPanel();
        NGUITools.SetActive(transform.FindChild("PanelNormal").gameObject, true);
    }

    public void OnIKnowSucceed()
    {
        OnIKnow();
        // After the reset, the UI returns to Normal; when Database.savedAndNew is set,
        // OnNewCancelSave is then called on the same controller.
        transform.parent.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.Normal);
        // 是否新建
        if (Database.savedAndNew)
        {
            transform.parent.GetComponent<NGUICommUIController>().OnNewCancelSave();
        }
    }
}
