/*
 * Runs the save-as window. Start lays out three rows of option buttons (room type, style, space)
 * from the Database arrays and hands them to selection components on this object, and OnGUI draws
 * the name, address and description fields. OnSave checks that a name, every selection and a scene
 * snapshot exist; StartSave then builds a WWWForm from the inputs, the selected button names and
 * the scene XML, and posts it through JSonManager with AddRoomCallback as the handler. StartSave
 * starts a timer, AddRoomCallback stops it, and Update reports failure to the parent
 * CommUIController once saveDelay passes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using HomeTypeCore;

public class SaveAsWindow : MonoBehaviour
{
    public GameObject selectButton;//选择框
    public GameObject selectButton_;//背板
    public GameObject roomContainer;//户型选择容器；
    public DorpListController DropList_RoomType;//下拉框；
    public DorpListController DropList_RoomStyle;//下拉框；
    public DorpListController DropList_RoomSpace;//下拉框；
    public SessionController sec;
    public GUISkin skin;
    public GameObject nameFrame;//名称标题框

    private Rect roomNameRect;//户型名称框
    private Rect addressRect;//户型地址框
    private Rect describeRect;//户型描述框

    /// <summary>
    /// Found once in Awake. When it is null, StartSave still shows the saving state but never posts
    /// the form, and no timeout starts.
    /// </summary>
    private JSonManager jsonManager;
    /// <summary>
    /// -1 means nothing chosen; while it is -1, SetRoomTypeList, SetRoomStyleList and
    /// SetRoomSpaceList fire selection of entry 0 on their drop lists.
    /// </summary>
    int roomTypeIndex = -1;
    int roomStyleIndex = -1;
    int roomSpaceIndex = -1;
    string roomName = string.Empty;
    string address = string.Empty;
    string describe = string.Empty;


    private RoomTypeSelectController rtsc;//户型的选择机制；
    private RoomStyleSelectController rssc;
    private RoomSpaceSelectController rc;

    ScopeController sc;

    void Awake()
    {
         jsonManager = (JSonManager)FindObjectOfType(typeof(JSonManager));
        // Share-scope selection component on this same object; OnSave requires its curClick, and
        // StartSave parses that button's name.
        sc = GetComponent<ScopeController>();
    }

    int loadedLevel;
    CameraDesignController cameraDesigncontroller;

    void Update()
    {
        if (loadedLevel != Application.loadedLevel)
        {
            cameraDesigncontroller = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
            loadedLevel = Application.loadedLevel;
        }

        // Looked up again every frame, so it is null whenever the scene holds no
        // CameraDesignController; StartSave then serializes Database.pd instead.
        cameraDesigncontroller = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));

        // saveTime is stamped in StartSave when the request goes out. Example: with a send at
        // 10.0s and saveDelay 15, the first frame after 25.0s reports failure. Clearing the flag
        // first makes the report happen once.
        if (startSaveTimer)
        {
            if (Time.time - saveTime > saveDelay)
            {
                startSaveTimer = false;//不再开启计时器；
                Debug.Log("放弃等待");
                transform.parent.GetComponent<CommUIController>().OnCloseWindowButOpen_SaveAsFail("未知异常。");
                
            }
        }
    }

    

    void Start()
    {
        // Fixed GUI pixel rectangles for the three OnGUI fields; the description area is 80 high
        // for multi-line TextArea input.
        roomNameRect = new Rect(208, 175, 250, 30);
        addressRect = new Rect(208, 458, 250, 30);
        describeRect = new Rect(208, 358, 600, 80);

        // Button rows are built once here. The selection components fetched inside these calls are
        // the ones OnSave later dereferences.
        SetRoomTypeSelect();
        SetRoomStyleSelect();
        SetRoomSpaceSelect();
    }

    void OnGUI()
    {
        // While a message window is up, the fields are not drawn, so they take no input, but their
        // text is kept.
        if(!Database.popMessageWindow)
        {
            roomName = GUI.TextField(roomNameRect, roomName, skin.GetStyle("TextField"));
            address = GUI.TextField(addressRect, address, skin.GetStyle("TextField"));
            describe = GUI.TextArea(describeRect, describe, skin.GetStyle("TextField"));
        }
    }


    /// <summary>
    /// Creates one button and one backing object for each Database.roomTypeArray entry, laid out
    /// left to right. Each step's offset depends on the previous entry's string length; len is 0
    /// only for the first item.
    /// </summary>
    private void SetRoomTypeSelect()
    {
        Vector3 pos = DropList_RoomType.transform.position;
        List<tk2dButton> list = new List<tk2dButton>();
        List<tk2dButton> list_ = new List<tk2dButton>();
        int len = 0;
        for(int i=0; i< Database.roomTypeArray.Length; i++)
        {
            if (i > 0)
            {
                // Example: with labels "AB" and "CDE", item 0 sits 40 units right of the drop list
                // and item 1 sits 2*14+40 = 68 units right of item 0.
                len = Database.roomTypeArray[i - 1].Length;
            }

            Vector3 curPos = pos;
            // Both calls get the same pos and the same x offset, so a button and its backing share
            // x and differ only in z. curPos from the second call becomes the next start.
            list.Add(CreateSelectObject(selectButton, "type", i, pos, len, out curPos, 0.0f).GetComponent<tk2dButton>());
            list_.Add(CreateSelectObject(selectButton_, "type_", i, pos, len, out curPos, -0.1f).GetComponent<tk2dButton>());
            pos = curPos;
        }

        // buttons and buttons_ stay index-aligned with the array. ForceBuild runs only after both
        // are assigned, and nothing is handed over if the component is absent.
        rtsc = GetComponent<RoomTypeSelectController>();
        if (rtsc != null)
        {
            rtsc.UpEvent = true;
            rtsc.buttons = list.ToArray();
            rtsc.buttons_ = list_.ToArray();
            rtsc.ForceBuild();
        }
    }
    /// <summary>
    /// Same layout as SetRoomTypeSelect, driven by Database.roomStyleArray, with buttons named
    /// "&lt;i&gt;style".
    /// </summary>
    private void SetRoomStyleSelect()
    {
        Vector3 pos = DropList_RoomStyle.transform.position;
        List<tk2dButton> list = new List<tk2dButton>();
        List<tk2dButton> list_ = new List<tk2dButton>();
        int len = 0;
        for (int i = 0; i < Database.roomStyleArray.Length; i++)
        {

            if (i > 0)
            {
                len = Database.roomStyleArray[i - 1].Length;
            }

            Vector3 curPos = pos;
            list.Add(CreateSelectObject(selectButton, "style", i, pos, len, out curPos, 0.0f).GetComponent<tk2dButton>());
            list_.Add(CreateSelectObject(selectButton_, "style_", i, pos, len, out curPos, -0.1f).GetComponent<tk2dButton>());
            pos = curPos;
        }

        rssc = GetComponent<RoomStyleSelectController>();
        if (rssc != null)
        {
            rssc.UpEvent = true;
            rssc.buttons = list.ToArray();
            rssc.buttons_ = list_.ToArray();
            rssc.ForceBuild();
        }
    }
    /// <summary>
    /// Same layout again for Database.roomSpaceArray, with buttons named "&lt;i&gt;space".
    /// </summary>
    private void SetRoomSpaceSelect()
    {
        Vector3 pos = DropList_RoomSpace.transform.position;
        List<tk2dButton> list = new List<tk2dButton>();
        List<tk2dButton> list_ = new List<tk2dButton>();
        int len = 0;
        for (int i = 0; i < Database.roomSpaceArray.Length; i++)
        {
            if (i > 0)
            {
                len = Database.roomSpaceArray[i - 1].Length;
            }
            Vector3 curPos = pos;
            list.Add(CreateSelectObject(selectButton, "space", i, pos, len, out curPos, 0.0f).GetComponent<tk2dButton>());
            list_.Add(CreateSelectObject(selectButton_, "space_", i, pos, len, out curPos, -0.1f).GetComponent<tk2dButton>());

            pos = curPos;
        }

        rc = GetComponent<RoomSpaceSelectController>();
        if (rc != null)
        {
            rc.UpEvent = true;
            rc.buttons = list.ToArray();
            rc.buttons_ = list_.ToArray();
            rc.ForceBuild();
        }
    }



    /// <summary>
    /// Clones bt under roomContainer and names it index followed by name, e.g. 2 and "type" give
    /// "2type", the name StartSave later parses. It is placed preWorldLength*14+40 units right of
    /// pos at the given z, so preWorldLength 3 gives 82. curPos returns the new world position.
    /// </summary>
    private GameObject CreateSelectObject(GameObject bt, string name, int index, Vector3 pos, int preWorldLength, out Vector3 curPos, float z)
    {
        GameObject obj = (GameObject)Instantiate(bt);
        obj.name = index + name;
        obj.transform.parent = roomContainer.transform;
        Vector3 offset = Vector3.right * (float)(preWorldLength * 14 + 40);
        offset.z = z;
        obj.transform.position = pos + offset;
        curPos = obj.transform.position;
        return obj;
    }
    /// <summary>
    /// Rebuilds the drop list from the array. While roomTypeIndex is still -1, it fires selection
    /// of entry 0 so the list has a default.
    /// </summary>
    void SetRoomTypeList()
    {
        ListDataCollection tList = new ListDataCollection(Database.roomTypeArray);
        tList.ReBuildIndex();
        DropList_RoomType.CreateList(tList);

        if (roomTypeIndex == -1)
        {
            DropList_RoomType.GetComponent<DorpListController>().SelectChangeEvent(0);
        }
    }
    void SetRoomStyleList()
    {
        ListDataCollection tList = new ListDataCollection(Database.roomStyleArray);
        tList.ReBuildIndex();
        DropList_RoomStyle.CreateList(tList);
        if (roomStyleIndex == -1)
        {
            DropList_RoomStyle.GetComponent<DorpListController>().SelectChangeEvent(0);
        }
    }
    void SetRoomSpaceList()
    {
        ListDataCollection tList = new ListDataCollection(Database.roomSpaceArray);
        tList.ReBuildIndex();
        DropList_RoomSpace.CreateList(tList);
        if (roomSpaceIndex == -1)
        {
            DropList_RoomSpace.GetComponent<DorpListController>().SelectChangeEvent(0);
        }
    }

    /// <summary>
    /// Each guard returns silently with no message. The name must be non-blank after trimming, so "
    /// " fails, and the space, style, type, share scope and snapshot must all be set before
    /// StartSave starts.
    /// </summary>
    void OnSave()
    {
        if(roomName.Trim() == string.Empty)
        {
            return;
        }

        if (rc.curClick == null)
        {
            return;
        }//如果没有当前的场景类型；
        if (rssc.curClick == null)
        {
            return;
        }//如果没有当前风格
        if (rtsc.curClick == null)
        {
            return;
        }//如果没有当前的户型；
        if (sc.curClick == null)
        {//当前是否选中了分享范围；
            return;
        }
        if (Database.sceneSnapshot == null)
        {
            return;
        }

        Debug.Log("OnSave" + jsonManager);
        StartCoroutine(StartSave());
    }

    /// <summary>
    /// Posts a form filled with literal constants rather than the window's inputs, using the same
    /// URL and AddRoomCallback handler as StartSave. It calls cameraDesigncontroller without a null
    /// check.
    /// </summary>
    private IEnumerator StartSave__()
    {
        yield return new WaitForEndOfFrame();
        if (jsonManager != null)
        {
            WWWForm form = new WWWForm();
            form.AddField("tradeId", "diy3d_addRoom");
            form.AddField("roomName", "户型123");
            ProvinceCityAreaController pcac = GetComponent<ProvinceCityAreaController>();            
            form.AddField("province", "440000");
            form.AddField("city", "440300");
            form.AddField("area", "440305");
            form.AddField("address", "示例路1号示例大厦1楼");
            form.AddField("furniture", "1");

            XmlDocument doc = cameraDesigncontroller.GetXmlDocument();
            form.AddField("xmlFile", "eG1s5paH5Lu2");
            form.AddField("smallPicture", "iVBORw0KGgoAAAANSUhEUgAAADIAAAAxCAYAAACYq/ofAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAQkSURBVGhD7ZhJTFNRFIYfOC2MLnCIGhNjFOdp4YQDohLX7o0rNe6McWGikiAO0TigUcAhgFYFNQ4BEVBRoWDU6MqFimApLXRAqG6kUBM5nv+21zxrhfsY5JX0T06apq/33e/955577tNiiimmmGKKaaiLWE5/PYW+Rq/KvRaaWjaMmvyfohemurWIJj7UKPGxRvMrNHL5P0cfTGXrPZrAECsqNdpYM5IWPtVo9hON0yyKnKloKaTxJYCIo5TqkZRsHUHr+XMRw8xidxrb35sf5pH3Oo1jiJXshISQAZjFDINUc7R/MC/MYy87wem0UudEeOhhbN/fmQ+mxJMXcuLfEDIAs+SZRjMY5o3viXlgSj1XKYEhkgBh7R4CsU5cM5wmlWp0vHa7OUAeuPNEOiVVxocmGHnyMnDN6qphIrVy7enmgLjvuiCq06qqntMJEYSIF5XrquOIOkQXdQ0Y8Z3mLLEmVvHEjDqR35ihPq+2gIc2v1pK3k57v8MAAulkDCKeEnlDtDQeVZ/P1x8ttOnFBJrCiwlP4Bt/D/3UZxU4TwknMDFVCAAjnQqcJ9Tn4Qt4KbUmQdTqVG4N5vBTwCC+gLvPMIXOM6I6GYXAw7zVlKl+/zaebIp1rICQi28DfwJmJg/WFnD1GuYGP00s7N44YQjCx2siuXo0LdFByADMXIbBBuTrBUw+5zUg1hiEQJN4t/m8+v1aeXIp1WPFbvmvMihh4MyXgFN58Fx7hlgTa7jiGHVCGaLjZzvVc7+SVDWqWwgZgJnHMNMfaUrVLK/xsKhOa62AiDymPoIQcTSbIe65stSdcHfYKePjFhpTrHH/goEi30AfgMEhZ1p59zAXG9KDTggINSewuyOdit2X1SGksOkd/LCVJnOpXcf9iyrMAoaBM+4O2183zbGlieoUdEIVIk6kU4k71ziEFA74R2p30JQyjQdWg0EHChg40+Sv+33zbNsBsbCNpBMgkE7Fnl44EUmHPm4Tm6AqjHQG5dnV0UBF7ku6NaHmBNp2/L/Ma+kfCAjOHKvdaQgGzix/HoQBlGp6BiH4HM5OlHqu9B+EXifrdtEkfrKqMLgGGx2ciPR7eEgIwJd7rw0MhBScQQFIVsx11dBD4CVD6HYDq9N1uwXMWuFMzznfU2CfkhDPvtz+PxBS52x7QzB9cwZHWLyjGhQIqbP1e8T5WLUahQf+Awi0ONbW+4MDIZVt26dzRh0G6SSdGHQIqYsNaYacQTqhNMOJmrYic0BI5TTsFzA99VBwYjk7MY/3lpe+h+aCkEJrDhi8DIgEIyBCTrz2lZkTQsriOC46gOBh6W8ItPumdSJcFsexP5wBxDKGQJtveifCdd1x4nc1k2vi7VcTvY81optNmeIQFdUQUpfs6dzF5kc3BOT011JLp/pLiZiGrjTtF8Me0FANvEJDAAAAAElFTkSuQmCC");

            string tem = rtsc.curClick.name;
            form.AddField("roomType", 2);
            tem = rssc.curClick.name;
            form.AddField("roomStyle", 1);
            tem = rc.curClick.name;
            form.AddField("roomSpace", 1);

            form.AddField("roomArea", 102);
            tem = sc.curClick.name;
            form.AddField("shareFlag", 2);//分享范围
            Debug.Log(System.Text.Encoding.Default.GetString(form.data));

            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "AddRoomCallback"));//表示户型保存时 
        }
    }
    /// <summary>
    /// Holds the latest diagnostic text: an exception's text, then the encoded form, then the raw
    /// server reply. Each stage overwrites it.
    /// </summary>
    string info = "xxx";

    IEnumerator StartSave()
    {

        // Switches the UI to the saving state before the frame wait and before any field is read.
        transform.parent.GetComponent<CommUIController>().OnCloseWindowButOpen_SaveAsing();//当前正在进行保存哦

        yield return new WaitForEndOfFrame();
        if (jsonManager != null)
        {

            WWWForm form = new WWWForm();
            // An exception anywhere in this block is only logged. The request is still sent below
            // with whichever fields were added before it.
            try
            {
                Debug.Log("Database.userInfo.jsessionid set = " + (Database.userInfo.jsessionid != null));
                form.AddField("tradeId", Database.tradeId_addRoom);
                form.AddField("roomName", roomName);
                ProvinceCityAreaController pcac = GetComponent<ProvinceCityAreaController>();
                form.AddField("province", pcac.curProvinceKey);//省
                form.AddField("city", pcac.curCityKey);//市
                form.AddField("area", pcac.curAreaKey);//区/县
                form.AddField("address", address);
                
                form.AddField("furniture", 1);//有无自己的选项家具

                if (cameraDesigncontroller != null)
                {
                    XmlDocument doc = cameraDesigncontroller.GetXmlDocument();
                    // xmlFile carries the scene XML as Base64 of its bytes. Without a
                    // CameraDesignController, the 3D content is serialized from Database.pd and
                    // its polygons.
                    form.AddField("xmlFile", Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(doc)));
                }
                else
                {
                    XmlDocument doc = Database.xmlManager.SaveContent(Database.pd.polygons, Database.pd, XMLManager.SceneType.D3, false);
                    form.AddField("xmlFile", Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(doc)));
                }

                form.AddField("smallPicture", Convert.ToBase64String(Database.sceneSnapshot));//截图 ； 

                string tem = rtsc.curClick.name;
                // Button names are "<index>type", so stripping "type" leaves the zero-based index
                // and +1 makes it one-based. Example: "2type" gives 2, so roomType is sent as 3.
                form.AddField("roomType", ((HomeTypeCore.Utility.ParseInt(tem.Replace("type", string.Empty))) + 1));//当前的户型选择框；房子类型

                tem = rssc.curClick.name;
                form.AddField("roomStyle", ((HomeTypeCore.Utility.ParseInt(tem.Replace("style", string.Empty)))) + 1);
                tem = rc.curClick.name;
                form.AddField("roomSpace", ((HomeTypeCore.Utility.ParseInt(tem.Replace("space", string.Empty)))) + 1);

                form.AddField("roomArea", 100);//暂时设置为100；
                tem = sc.curClick.name;
                // Scope names are parsed the same way ("1scope" gives 1) but sent without +1,
                // unlike the three selections above.
                form.AddField("shareFlag",((HomeTypeCore.Utility.ParseInt(tem.Replace("scope", string.Empty)))));//分享范围

                // saveFileInfo is replaced and filled before any reply, so it holds these values
                // even if the save then fails.
                Database.userInfo.saveFileInfo = new SaveFileInfo();
                Database.userInfo.saveFileInfo.roomName = roomName;
                Database.userInfo.saveFileInfo.province = pcac.curProvinceKey;
                Database.userInfo.saveFileInfo.city = pcac.curCityKey;
                Database.userInfo.saveFileInfo.area = pcac.curAreaKey;
                Database.userInfo.saveFileInfo.address =address;
                Database.userInfo.saveFileInfo.furniture = 1;
                Database.userInfo.saveFileInfo.roomType = ((HomeTypeCore.Utility.ParseInt(rtsc.curClick.name.Replace("type", string.Empty))) + 1);//当前的户型选择框；房子类型

                Database.userInfo.saveFileInfo.roomStyle = ((HomeTypeCore.Utility.ParseInt(rssc.curClick.name.Replace("style", string.Empty)))) + 1;
                Database.userInfo.saveFileInfo.roomSpace = ((HomeTypeCore.Utility.ParseInt(rc.curClick.name.Replace("space", string.Empty)))) + 1;

                Database.userInfo.saveFileInfo.roomArea = 100;//暂时设置为100；
                // tem still holds the scope button name that was read for shareFlag.
                Database.userInfo.saveFileInfo.shareFlag = ((HomeTypeCore.Utility.ParseInt(tem.Replace("scope", string.Empty))));//分享范围
            }
            catch (Exception e)
            {
                Debug.Log("Error = " + e.ToString());
                info = e.ToString();
            }

            Debug.Log(System.Text.Encoding.Default.GetString(form.data));
            info = System.Text.Encoding.Default.GetString(form.data);
            // The timer starts just before the request, so Update can report failure if the
            // callback does not run within saveDelay.
            startSaveTimer = true;
            saveTime = Time.time;
            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "AddRoomCallback"));//表示户型保存时 
        }
    }

    bool startSaveTimer;
    float saveTime;
    float saveDelay = 15.0f;//15.0f秒

    /// <summary>
    /// The handler named in SendRequest stops the timeout first. Success needs parsed JSON whose
    /// retCode field equals Database.respond_success; the window then hides, and userInfo records
    /// the name, the saved flag and the returned roomId.
    /// </summary>
    void AddRoomCallback()
    {
        startSaveTimer = false;//不再开启计时器；
        info = jsonManager.rawString;
        Debug.Log(jsonManager.rawString);

        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            gameObject.SetActive(false);

            Database.userInfo.saveFileName = roomName;//废弃
            Database.userInfo.isSaved = true;
            Database.userInfo.curSaveRoomId = jsonManager.jsonData["roomId"].ToString();
            Database.userInfo.roomName = roomName;

            // savedAndNew chooses between the save-then-new flow and the plain save-success
            // window.
            if (Database.savedAndNew)
            {
                transform.parent.GetComponent<CommUIController>().OnNewCancelSave();
            }
            else
            {
                transform.parent.GetComponent<CommUIController>().OnCloseWindowButOpen_SaveAsSuccess();
            }
        }
        else
        {
            Debug.Log("失败");
            // The failure text is the server's retMsg when JSON was parsed, otherwise a fixed
            // network-failure message.
            String msg = jsonManager.jsonData != null ? jsonManager.jsonData[Database.retMsg].ToString() : "网络故障。";
            transform.parent.GetComponent<CommUIController>().OnCloseWindowButOpen_SaveAsFail(msg);
        }
    }
}
