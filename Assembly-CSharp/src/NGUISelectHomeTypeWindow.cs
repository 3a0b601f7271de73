/*
 * Lists, filters and pages saved room layouts, and opens or deletes the one the user picks. Awake
 * wires a page-code maker and a province/city/area picker. Enabling the window, switching the "my
 * rooms / all rooms" toggles, searching or paging all rebuild the shared SearchCondition `sc` and
 * call ConditionSearch. ConditionSearch posts a form through JSonManager, which calls GetComplete
 * back by name; GetComplete then fills the grid with one toggle item per room. Clicking an item
 * records it in `selectItem`, and later confirm, double-click or delete actions act on it.
 */
using UnityEngine;
using System.Collections.Generic;
using Ionic.Zlib;


public class NGUISelectHomeTypeWindow : MonoBehaviour
{
    public UIPopupList typeList;
    public UIPopupList styleList;
    public UIPopupList spaceList;

    public GameObject deleteFileButton;
    public UIToggle my;
    public UIToggle all;

    public GameObject listContainer;

    public List<string> tList;  //类型列表
    public List<string> cList;  //样式列表

    public  List<string> sList;  //面积列表

    public UIInput addressInput;
    public UIInput keyInput;

    public GameObject pageCode;
    public GameObject pageCodeSelect;
    public GameObject pageContainer;

    public GameObject panelNormal;
    public GameObject panelDelete;
    private JSonManager jsonManager;

    private string homeTypePrefab = "UI_RoomType";
    private string pPrefab = "UI_PageCode";
    private string psPrefab = "UI_PageCodeSelect";

    private string curTradeId;

    private SearchCondition sc;

    private List<RoomListData> roomListData;
 
    private List<GameObject> pageObjs;

    /// <summary>
    /// The item whose toggle was last switched on. OnDisable sets it to null, but switching a
    /// toggle off does not.
    /// </summary>
    private NGUIAutoLoad selectItem;

    /// <summary>
    /// Instance IDs of the last two clicked items, newest first, compared by OnDoubleClickItem.
    /// </summary>
    private List<int> clickItemId;
    /// <summary>
    /// Blocks a second delete request while one is in flight; OnCallback_DeleteFile resets it
    /// whatever the reply.
    /// </summary>
    private bool isDeleting;

    public NGUISelectHomeTypeWindow()
    {
    }

    void Awake()
    {
        jsonManager = transform.root.GetComponent<JSonManager>();
        // The page maker calls "OnPageClick" and "OnGoto" on this object by name, so renaming
        // those methods breaks paging silently.
        pageController = new NGUIPageCodeMaker(pageContainer, this, "OnPageClick", 3);
        pageController.useGoto = true;
        pageController.onGoto = "OnGoto";
        pca = GetComponentInChildren<NGUIProvinceCityAreaController>();
        // When the region picker finishes filling its lists, DefaultSearch runs the first search.
        pca.ListCompleteEvent += new NGUIProvinceCityAreaController.ListCompleteEventHandler(DefaultSearch);
        clickItemId = new List<int>();
    }

    // Use this for initialization
    void Start()
    {
        Debug.Log("StartStartStartStartStartStartStartStart....................");

        CreateItemsList(Database.roomTypeArray, typeList, ref tList);
        CreateItemsList(Database.roomStyleArray, styleList, ref cList);
        CreateItemsList(Database.roomSpaceArray, spaceList, ref sList);

        my.optionCanBeNone = true;
        all.optionCanBeNone = true;

        pageObjs = new List<GameObject>();
        sc = new SearchCondition();
    }

    /// <summary>
    /// Copies the array into `dataList` with an extra entry at index 0, so array item k ends up at
    /// index k+1. Index 0 is the no-filter choice, and ConditionSearch leaves a field out of the
    /// form when its value is 0.
    /// </summary>
    void CreateItemsList(string[] content, UIPopupList list, ref List<string> dataList)
    {
        dataList = new List<string>();
        foreach (string str in content)
        {
            dataList.Add(str);
        }
        dataList.Insert(0, "不限");

        list.value = dataList[0];
        list.Close();
    }

    void OnEnable()
    {
        Debug.Log("---------------OnEnable"+Database.curOpenFileType);
      
        bool b = my.value;

        // Keeps the two toggles in step with the open mode chosen elsewhere; OpenFileType.None
        // leaves both as they are.
        if (Database.curOpenFileType == OpenFileType.Myself)
        {
            my.value = true;
            all.value = false;
        }
        else if (Database.curOpenFileType == OpenFileType.Exist)
        {
            all.value = true;
            my.value = false;
        }

        // While the picker still uses its defaults, DefaultSearch will search once the lists are
        // ready, so the search is skipped here to avoid two requests.
        if (!pca.useDefault)
        {
            ReSetCondition();  //先加这个 再切菜单
                SetType();
        }
         
    }
       
    /// <summary>
    /// Runs once from the picker's completion event. Clearing useDefault lets later OnEnable and
    /// OnTypeChange calls run their own reset and search.
    /// </summary>
    private void DefaultSearch(object sender)
    {
        Debug.Log("@@@@@@@@@@@@延迟加载。。。由事件调用。。。。。。。。。。。。。。");
        Debug.Log(pca.curProvinceKey + "," + pca.curCityKey + "," + pca.curAreaKey);

        pca.useDefault = false; //不必查询了，自动选择的只是事件
        SetSearchCondition();
        SetType();
    }

    
    public void SetType()
    {
        Debug.Log("SetTypeSetTypeSetTypeSetType=====" + Database.curOpenFileType);

        // With no open mode there is no trade id to query, so no request is sent and the grid
        // stays as it was.
        if (Database.curOpenFileType == OpenFileType.None)
        {
            return;
        }
        if (Database.curOpenFileType == OpenFileType.Myself)
        {
            curTradeId = Database.tradeId_queryMyRoomList;
            NGUITools.SetActive(deleteFileButton, true);
            deleteFileButton.SetActive(true);
        }
        else
        {
            curTradeId = Database.tradeId_queryRoomList;
            NGUITools.SetActive(deleteFileButton,false);
        }
        // Searches the page the pager already holds, which ReSetCondition sets to 1 before this
        // call in OnEnable and OnTypeChange.
        ConditionSearch(pageController.curPage, sc);
    }

    
    private NGUIPageCodeMaker pageController;
    private NGUIProvinceCityAreaController pca;

    /// <summary>
    /// Clears every filter widget, returns the pager to page 1 and rebuilds `sc` from the region
    /// only. The empty catch means one failing step skips the remaining widget resets, but
    /// SetSearchCondition still runs.
    /// </summary>
    private void ReSetCondition()
    {
        try
        {
            pca.OnReSetAllList();

            addressInput.value = string.Empty;
            keyInput.value = string.Empty;
            typeList.value = tList[0];
            styleList.value = cList[0];
            spaceList.value = sList[0];
            pageController.curPage = 1;
        }
        catch
        { }

        SetSearchCondition();

    }

    /// <summary>
    /// UI上传过来的需要搜索的参数
    /// </summary>
    /// <param name="address"> 区域参数</param>
    /// <param name="keyword"> 关键字</param>
    public void OnSearch(string address,string keyword)
    {
        // The constructor fills in the default province and city. The picker's keys replace them
        // when the picker exists.
        sc = new SearchCondition();

        if (pca != null)
        {
            sc.province = pca.curProvinceKey;
            sc.city = pca.curCityKey;
            sc.area = pca.curAreaKey;
        }

        sc.address = address.Trim();
        sc.keyword = keyword.Trim();
        // IndexOf turns the shown text back into its index, e.g. the second array entry gives 2
        // and the leading no-filter entry gives 0.
        sc.roomType = tList.IndexOf(typeList.value);
        sc.roomStyle = cList.IndexOf(styleList.value);
        sc.roomSpace=sList.IndexOf(spaceList.value);

        // A new search always starts from page 1, whatever page was being shown.
        ConditionSearch(1, sc);
    }

    /// <summary>
    /// 分析地规则对接  关键字符为空
    /// </summary>
    public void SetSearchCondition()
    {
        // Only the region is kept; every other filter falls back to its 0 or empty default, so
        // none of them is sent.
        sc = new SearchCondition();

        if (pca != null)
        {
            sc.province = pca.curProvinceKey;
            sc.city = pca.curCityKey;
            sc.area = pca.curAreaKey;
        }
    }


    //需要延迟加载的     
    public void OnTypeChange(GameObject obj)
    {

         UIToggle c = obj.GetComponent<UIToggle>();

        // Both toggles raise this when one switches on and the other off, so only the one turning
        // on acts.
        if (c != null &&c.value)
        {
            // A toggle whose name contains "Myself" selects the user's own rooms; any other name
            // selects all rooms.
            if (obj.name.IndexOf("Myself") >= 0)
            {
                Database.curOpenFileType = OpenFileType.Myself;
            }
            else
            {
                Database.curOpenFileType = OpenFileType.Exist;
            }
            Debug.Log("@@@@@@@@@@"+obj.name+","+pca.useDefault);

            Debug.Log("toggle");
            if (!pca.useDefault)
            {
                ReSetCondition();
                SetType();
            }
        }
        

    }
    

    /// <summary>
    /// 正常显示状态
    /// </summary>
    /// <param name="page"></param>
    /// <param name="sc"></param>
    private void ConditionSearch(int page, SearchCondition sc)
    {
        // The old items and page codes are removed before the request, so they are gone even if
        // the request fails.
        ClearContainer();
        pageController.ClearPageCodeObj();
        noRresult = false;
        Database.commLoading.OnChange(1, " ");
        WWWForm form = new WWWForm();
        form.AddField("tradeId", curTradeId);
        
        // Page 0 leaves currPage out of the form.
        if (page != 0)
        {
            form.AddField("currPage", page);
        }
        // Numeric filters are sent only when not 0 and text filters only when not null or empty,
        // so default values never reach the server.
        if(sc.roomType!=0)
        {
            form.AddField("roomType", sc.roomType);
        }
        if (!string.IsNullOrEmpty(sc.roomDesign)) //暂时没用到
        {
            form.AddField("roomDesign", sc.roomDesign);
        }
        if (!string.IsNullOrEmpty(sc.furniture))
        {
            form.AddField("furniture", sc.furniture);
        }
        if (sc.roomStyle != 0)
        {
            form.AddField("roomStyle", sc.roomStyle);
        }
        if (sc.roomSpace != 0)
        {
            form.AddField("roomSpace", sc.roomSpace);
        }
        if (!string.IsNullOrEmpty(sc.keyword))
        {
            form.AddField("keyword", sc.keyword);
        }
        if (!string.IsNullOrEmpty(sc.address))
        {
            form.AddField("address", sc.address);
        }

        //地区码用缺省的
        if (!string.IsNullOrEmpty(sc.province))
        {           
            form.AddField("province", sc.province);
        }
        if (!string.IsNullOrEmpty(sc.city))
        {
            form.AddField("city", sc.city);
        }
        if (!string.IsNullOrEmpty(sc.area))  //可以不用设区
        {
            form.AddField("area", sc.area);
        }

        Debug.Log("输出参数字串表输出参数字串表输出参数字串表"+System.Text.Encoding.Default.GetString(form.data));
 
        // Without a JSonManager on the root, no request is made and the grid stays empty.
        if (jsonManager != null)
        {
            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "GetComplete"));
        }
    }

    private void GetComplete()
    {
        Database.commLoading.OnChange(1, string.Empty);
        // Any reply other than Database.respond_success, or no reply, counts as no result, and the
        // grid stays cleared.
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            //解析 结果data 
            roomListData = JSonManager.ParseRoomList(jsonManager.jsonData, out pageController.totalPage, out pageController.curPage);
            //读取照片 写到界面 pageInfo.curpage pi.totalpage
            SetImage();
            //写界面 下面有几页
            pageController.SetPageCodes(pageController.totalPage, pageController.curPage);
            // Set after the grid and page codes are built, so an empty first page also reports no
            // result.
            noRresult = roomListData.Count == 0;
        }
        else
        {
            noRresult = true;
        }
    }

    /// <summary>
    /// True after a failed or empty search; ConditionSearch sets it back to false when a new
    /// request starts.
    /// </summary>
    public bool noRresult;

    public void SetImage()
    {
        //清容器
        ClearContainer();

        //填满容器
        foreach (RoomListData ro in roomListData)
        {
            // Each room gets its own prefab copy, and its NGUIAutoLoad carries the RoomListData
            // that later select, open and delete actions read.
            GameObject cacheItem = NGUITools.AddChild(listContainer, Resources.Load(homeTypePrefab) as GameObject);
            NGUIAutoLoad nal = cacheItem.GetComponent<NGUIAutoLoad>();
            if (nal != null)
            {
                nal.data = ro;
            }
            UIToggle tg = cacheItem.GetComponent<UIToggle>();
            //ui分开
            if(tg!=null)
            {
                 EventDelegate selectDelegate = new EventDelegate(this, "OnSelectItem");
                 EventDelegate.Parameter selectParam = new EventDelegate.Parameter();
                 selectParam.obj = cacheItem;
                 selectDelegate.parameters = new EventDelegate.Parameter[] { selectParam };
                 // Passing the item itself as the parameter lets OnSelectItem tell which toggle
                 // changed.
                 tg.onChange.Add(selectDelegate);
            }
            UIEventTrigger uiET = cacheItem.GetComponent<UIEventTrigger>();
            if(uiET!=null)
            {
                // Both lists are replaced rather than appended to, so any handlers the prefab
                // brought are dropped.
                uiET.onDoubleClick = new List<EventDelegate>();
                EventDelegate yjsd = new EventDelegate(this,"OnDoubleClickItem");
                 uiET.onDoubleClick.Add(yjsd);
                
                 uiET.onClick = new List<EventDelegate>();
                 EventDelegate yjjd = new EventDelegate(this, "OnClickItem");
                 EventDelegate.Parameter clickParam = new EventDelegate.Parameter();
                 clickParam.obj = cacheItem;
                 yjjd.parameters = new EventDelegate.Parameter[] { clickParam };
                 uiET.onClick.Add(yjjd);
            }
        }

        // The grid lays out its children only when Reposition is called, so this must follow the
        // loop.
        listContainer.GetComponent<UIGrid>().Reposition();
    }

    private void ClearContainer()
    {
        //清除其儿子
        int count = listContainer.transform.childCount;
        // DestroyImmediate removes the child at once and the others move up, so index 0 is deleted
        // `count` times; GetChild(i) would skip every other child.
        for (int i = 0; i < count; i++)
        {
            GameObject.DestroyImmediate(listContainer.transform.GetChild(0).gameObject);
        }

        // Frees the assets and memory the destroyed items held.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    private List<HomeTypeCore.ImageData> CreateImageDatas()
    {
        // Returns null, not an empty list, when there are no rooms.
        if (roomListData == null || roomListData.Count == 0)
        {
            return null;
        }

        List<HomeTypeCore.ImageData> icList = new List<HomeTypeCore.ImageData>();

        foreach (RoomListData ro in roomListData)
        {
            HomeTypeCore.ImageData i = new HomeTypeCore.ImageData();
            i.icon = ro.imageUrl;
            i.homeFile = ro.xmlUrl;
            i.title = ro.roomName;
            i.roomId = ro.roomId;
            i.roomName = ro.roomName;
            icList.Add(i);
        }

        return icList;
    }

    void OnDisable()
    {
        Debug.Log(",,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,........................................");
        // Stopping coroutines drops any pending request, so its callback cannot fill a hidden
        // window.
        StopAllCoroutines();
        ClearContainer();
        pageController.ClearPageCodeObj();
        selectItem = null;
        Database.commLoading.OnChange(1, string.Empty);
    }

    public void OnPageClick(GameObject obj)
    {
        // Each page-code button is named by its page number, so the name parses straight to the
        // page; a name that is not a number throws.
        int i = int.Parse(obj.name); //一开始发生了事件传递 父-子-父 trigger挂载到了parent
         
        ConditionSearch(i, sc);
    }

    public void OnGoto(GameObject obj)
    {
        // The goto control must have a child named "Page" holding the typed number.
        UIInput pageInput = obj.transform.FindChild("Page").GetComponent<UIInput>();
        if (!string.IsNullOrEmpty(pageInput.value))
        {
            int page = int.Parse(pageInput.value);
            // Accepts only 1 to totalPage, e.g. with 5 pages, 0 or 6 is ignored; text that is not
            // a number throws in int.Parse.
            if (page > 0 && page <= pageController.totalPage)
            {
                ConditionSearch(page, sc);
            }
        }
    }

    /// <summary>
    /// 选择户型
    /// </summary>
    /// <param name="tg"></param>
    public void OnSelectItem(GameObject obj)
    {
        UIToggle tg = obj.GetComponent<UIToggle>();
        // Switching a toggle off does not clear the selection, so the last item switched on stays
        // selected.
        if (tg.value)
        {
            selectItem = obj.GetComponent<NGUIAutoLoad>();
        }
    }

    /// <summary>
    /// 点击确定按钮
    /// </summary>
    public void OnSelectHome()
    {
        // Items whose data is not enabled cannot be opened.
        if (selectItem != null && selectItem.data.isEnable)
        {
            Debug.Log(selectItem.data.imageUrl);
            Database.userInfo.roomName = selectItem.data.roomName;
            Database.userInfo.curSaveRoomId = selectItem.data.roomId;
            // The room id is kept only for the user's own rooms; when browsing all rooms it is
            // cleared.
            if (Database.curOpenFileType != OpenFileType.Myself)
            {
                Database.userInfo.curSaveRoomId = string.Empty;
            }
            //退出   
            //初始化 hometype              

            CameraDesignController camera = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
            View3dUIController camera2 = (View3dUIController)FindObjectOfType(typeof(View3dUIController));
            // CameraDesignController is tried first; View3dUIController is used only when no
            // CameraDesignController exists.
            if (camera != null)
            {
                camera.HandleOnOpen(selectItem.data.xmlUrl);
            }
            else if (camera2 != null)
            {
                camera2.OnOpen(selectItem.data.xmlUrl);
            }
            // The parent must carry NGUICommUIController; switching it to Normal leaves this
            // window.
            transform.parent.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.Normal);
        }
    }

    public void OnClickItem(GameObject obj)
    {
        // Example: clicking A then B leaves [B, A]; clicking B again leaves [B, B].
        int id = obj.GetInstanceID();
        clickItemId.Insert(0, id);
        if (clickItemId.Count > 2)
        {
            clickItemId.RemoveRange(2, clickItemId.Count - 2);
        }
    }

    public void OnDoubleClickItem()
    {
        // Opens only when the last two clicks hit the same item, so a double-click right after
        // clicking a different item does nothing.
        if (clickItemId.Count == 2 && clickItemId[0] == clickItemId[1])
        {
            OnSelectHome();
        }
        Debug.Log("HHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHH  " + clickItemId.Count);
    }

    /// <summary>
    /// 点击删除按钮
    /// </summary>
    public void OnExpectDelete()
    {
        // Shows the confirm panel only; OnDelete sends the request.
        if (selectItem != null && selectItem.data.isEnable)
        {
            transform.parent.GetComponent<NGUICommUIController>().SetPopLayer(panelDelete);
        }
    }

    /// <summary>
    /// 取消删除
    /// </summary>
    public void OnCancelDelete()
    {
        transform.parent.GetComponent<NGUICommUIController>().CancelPopLayer(panelDelete);
    }

    /// <summary>
    /// 确认删除
    /// </summary>
    public void OnDelete()
    {
        // Needs an enabled selection and no request in flight, so repeated confirm clicks send one
        // request.
        if (selectItem != null && selectItem.data.isEnable && !isDeleting)
        {
            isDeleting = true;
            WWWForm form = new WWWForm();
            form.AddField("tradeId", Database.tradeId_deleteRoom);
            form.AddField("roomId", selectItem.data.roomId);
            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_DeleteFile"));
        }
    }

    private void OnCallback_DeleteFile()
    {
        if (jsonManager.jsonData != null)
        {
            // On success the saved file name and room id are cleared, the confirm panel closes and
            // the current page is fetched again; on failure the panel stays open.
            if (jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
            {
                Database.userInfo.saveFileName = string.Empty;
                Database.userInfo.curSaveRoomId = string.Empty;
                OnCancelDelete();
                ConditionSearch(pageController.curPage, sc);
            }
        }
        isDeleting = false;
    }
}

/// <summary>
/// Search filters sent by ConditionSearch. 0 and empty values mean "no filter" and are left out of
/// the form.
/// </summary>
public class SearchCondition
{
    public int roomType = 0;
    public int roomStyle = 0;
    public int roomSpace = 0;
    public string roomDesign = string.Empty;
    public string furniture = string.Empty;
    public string keyword = string.Empty;
    public string address = string.Empty;
    public string province = string.Empty;
    public string city = string.Empty;
    public string area = string.Empty;

    public SearchCondition()
    {
        // Province and city start from the defaults, so a search without the picker still sends a
        // region; area starts empty and is not sent.
        province = Database.defaultProvinceId;
        city = Database.defaultCityId;
    }
}
