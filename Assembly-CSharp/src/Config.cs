/*
 * Runs the client's startup as a chain of coroutines named in initOrder: StartInit starts the step
 * at index current by name, and each step but the last, once its download, server request or
 * callback succeeds, increments current and calls StartInit again. The steps read and fill the
 * static Database, so their order matters: LoadConfig creates the XML manager that SystemDataInit
 * reads, and the province keys stored early are searched by the weather step later. A failed
 * request mostly ends in ShowTimeout, which fills the loading bar, shows the timeout panel and
 * leaves the chain stopped. CompleteInit, the final step, marks initialisation done and loads the
 * next scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;

public class Config : MonoBehaviour {

    #region Variables
    public static  string configPath    = "http://203.0.113.10:8206/core/upload/unity3d/Browser/config_Client.xml";
    public static string cubemapPath = string.Empty;

    public NGUILoadingController nguilpc;
    public GameObject timeout;
    public GameObject timeoutBg;
    public GameObject exitButtonBg;

    private string sharedCubemapPath = string.Empty;
    private WWW     www             = null;
    private Rect    rect;
  
    private JSonManager jsonManager;

    private bool isSimpleShow       = false;
    private Resolution[] res;

    private string curFun;
    /// <summary>
    /// Each entry must match the name of an IEnumerator method on this class, because StartInit
    /// starts it with StartCoroutine(string). SystemDataInit may insert "LoadSharedCubemap" at
    /// runtime.
    /// </summary>
    private List<string> initOrder = new List<string>() { "LoadConfig", "SystemDataInit", "PreLoadData_Province", "QueryAllClass", "PreProclamation", "CityWeather", "CompleteInit"};
    private List<string> initOrderSimple = new List<string>() { "LoadConfig", "SystemDataInit", "CompleteInit" };
    /// <summary>
    /// Index into initOrder of the step now running; each step advances it by one before calling
    /// StartInit.
    /// </summary>
    private int current = 0;

    private string matPath = "vrayMaterialList.xml";
    private Rect loadingRect;
    
    #endregion

    #region NGUI function
    public void Exit()
    {
        Application.Quit();
    }
    #endregion

    #region Timeout did
    /// <summary>
    /// Ends startup on a failed step: the bar is set to full with no text and the timeout panel is
    /// shown, and nothing calls StartInit afterwards.
    /// </summary>
    private void ShowTimeout()
    {
        nguilpc.OnChange(1, string.Empty);
        NGUITools.SetActive(timeout, true);
    }
    #endregion

    #region Unity3D events
    void Awake()
    {
        rect        = new Rect(10, Screen.height - 50, Screen.width - 20, 40);
        jsonManager = GetComponent<JSonManager>();

        // isSimpleShow starts false and nothing here sets it, so the short three-step list is used
        // only if that value changes.
        if (isSimpleShow)
        {
            initOrder = initOrderSimple;
        }
    }

    void OnGUI()
    {
    }

    void Update()
    {
        // While a download is in flight its progress replaces the step fraction StartInit wrote.
        // Each download step sets www back to null when it finishes, so this stops until the next
        // download.
        if (www != null)
        {
            Database.loadProgress = www.progress;
        }
    }

    void Start()
    {
        NGUISeparationCustomer.ChangeTimeoutBg(timeoutBg);
        NGUISeparationCustomer.ChangeExitButtonBg(exitButtonBg);

        int width   = Screen.width;
        int height  = Screen.height;

        int w       = 350;
        int h       = 30;

        loadingRect = new Rect((width - w) * 0.5f, (height - h) * 0.5f, w, h);

        Database.state = new State();
        // Marks the shared state busy for the whole startup; nothing in this class clears it.
        Database.state.busy = true;

        current     = 0;

        StartInit();
    }
    #endregion

    #region Init system
    private void StartInit()
    {
        // When current passes the last index nothing more is started, which is why CompleteInit
        // loads a new scene instead of advancing.
        if(current < initOrder.Count)
        {
            string fn       = initOrder[current];
            curFun          = fn;
            Debug.Log("Initializing..." + fn);

            Database.loadHint = "****初始化*** " + fn + ":";
            // Progress counts the step being started. With the seven-step list, step 0 gives 1/7 ≈
            // 0.14 and CompleteInit gives 7/7 = 1. Inserting LoadSharedCubemap raises the divisor
            // to 8.
            Database.loadProgress = (float)(current + 1) / (float)initOrder.Count;
            nguilpc.OnChange(Database.loadProgress, "Is initializing. " + fn + " ……");
            // Starting by name means the step can be found only through its string in initOrder; a
            // renamed method leaves StartInit starting nothing.
            StartCoroutine(fn);
        }
    }

    #region Generally
    /// <summary>
    /// A generic step: it waits for the end of the frame, then moves on without doing any work.
    /// </summary>
    private IEnumerator CheckRun()
    {
        yield return new WaitForEndOfFrame();
        ++current;
        StartInit();
    }
    #endregion

    #region Load config
    private IEnumerator LoadConfig()
    {
        //配置路径
        Database.info = Utility.GetSameFolderPath(Config.configPath);
        Debug.Log(Utility.GetPath(Config.configPath));
        Debug.Log(Config.configPath);
        www = new WWW(configPath);
        Debug.LogWarning("config path --> " + www.url);

        yield return www;

        // On a download error the timeout panel is shown. If the text arrives but ParseConfig
        // returns false, neither branch advances or shows a timeout, so startup waits on this
        // step.
        if (www.error == null)
        {
            Database.xmlManager = new XMLManager();

            if(Database.xmlManager.ParseConfig(www.text))
            {
                ++current;
                StartInit();
            }
        }
        else
        {
            Debug.Log(www.error);
            ShowTimeout();
        }

        www = null;
    }
    #endregion

    #region System data init
    IEnumerator SystemDataInit()
    {
        yield return new WaitForEndOfFrame();

        // Four name lists are stored in a fixed order (color, float, textureScale, texture2d), so
        // readers can find each kind by its index 0 to 3.
        Database.matAttributeNames  = new List<string[]>();
        Database.matAttributeNames.Add((string[])Database.xmlManager.ParseConfigValue("color", typeof(string[])));
        Database.matAttributeNames.Add((string[])Database.xmlManager.ParseConfigValue("float", typeof(string[])));
        Database.matAttributeNames.Add((string[])Database.xmlManager.ParseConfigValue("textureScale", typeof(string[])));
        Database.matAttributeNames.Add((string[])Database.xmlManager.ParseConfigValue("texture2d", typeof(string[])));

        //custom 
        Database.server                 = (string)Database.xmlManager.ParseConfigValue("server", typeof(string));

        // The config value read just above is replaced by ClientInit.host with a trailing slash,
        // and lightDefine below is appended to this value.
        Database.server = ClientInit.host + "/";

        Database.shaderList             = Database.xmlManager.ParseShaderList();
        Database.floatPrecision         = (string)Database.xmlManager.ParseConfigValue("outputPrecision", typeof(string));
        Database.limitRender            = (int)Database.xmlManager.ParseConfigValue("limitRender", typeof(int));
        //云渲染图片暂存目录
        Database.exportPath             = (string)Database.xmlManager.ParseConfigValue("exportPath", typeof(string));

        //lighmap mode
        string lm                       = (string)Database.xmlManager.ParseConfigValue("lightmapsMode", typeof(string));
        // Enum.Parse throws if the config text is not a LightmapsMode member name, and the
        // coroutine ends without advancing.
        Database.lightmapsMode          = (LightmapsMode)Enum.Parse(typeof(LightmapsMode), lm);

        // Dual mode pairs far and near maps and any other mode pairs color and scale maps. The A/B
        // prefixes take an index, so "LightmapFar-" + 0 gives the same name as lightmap1.
        if (Database.lightmapsMode == LightmapsMode.Dual)
        {
            Database.lightmap1              = "LightmapFar-0";
            Database.lightmap2              = "LightmapNear-0";
            Database.lightmapA              = "LightmapFar-";
            Database.lightmapB              = "LightmapNear-";
        }
        else
        {
            Database.lightmap1              = "LightmapColor-0";
            Database.lightmap2              = "LightmapScale-0";
            Database.lightmapA              = "LightmapColor-";
            Database.lightmapB              = "LightmapScale-";
        }

        //set lightmaps mode
        LightmapSettings.lightmapsMode = Database.lightmapsMode;

        //local cube map
        string lp = (string)Database.xmlManager.ParseConfigValue("sharedCubemap", typeof(string));
        // A non-empty sharedCubemap entry adds a download step right after this one. With current
        // at 1 the name goes in at index 2, so it runs before PreLoadData_Province.
        if(lp != string.Empty)
        {
            sharedCubemapPath = lp;
            initOrder.Insert(current + 1, "LoadSharedCubemap");
        }

        //system light URL
        Database.defaultLightUrl        = Database.server + (string)Database.xmlManager.ParseConfigValue("lightDefine", typeof(string));

        //doors
        Database.defaultDoors           = Database.xmlManager.ParseDefaultDoorWindow("doorDefine");

        //windows
        Database.defaultWindows         = Database.xmlManager.ParseDefaultDoorWindow("windowDefine");

        //stairs
        Database.defaultStairs          = Database.xmlManager.ParseDefaultStairs("stairsDefine");

        //post
        Database.defaultPost            = Database.xmlManager.ParseDefaultPost("postDefine");

        Database.info                   = string.Empty;
        Database.pd                     = new ProductData();

        if(Database.userInfo == null) Database.userInfo           = new UserInfo();

         // The province, city and area tables are emptied here so that later steps fill fresh
         // dictionaries; OnCallback_Province replaces provinceList later.
         Database.provinceList           = new Dictionary<string, string>();
        Database.cityList               = new Dictionary<string, Dictionary<string, string>>();
        Database.areaList               = new Dictionary<string, Dictionary<string, string>>();

        //set tradeIds
        Database.xmlManager.ParseTradeId();
        Database.xmlManager.ParseInstruct();
        Database.xmlManager.ParseTypeStyleSpace();
        Database.xmlManager.ParseRoomData();

        Database.userRenderCameras              = new List<CameraInfo>();
        Database.curSelectCameraInfos           = new List<int>();
        Database.lfc                            = new LocalFilesController();

        Database.aUpdate                        = new AutoUpdateManager();

        // The build starts with one layer at the default height, so totalBuilder is 1 and
        // curBuildLayer 0 refers to that only entry.
        Database.layerHeights = new List<float>();
        Database.layerHeights.Add(Database.defaultLayerHeight);
        Database.totalBuilder = 1;
        Database.curBuildLayer = 0;

        ++current;
        StartInit();
    }
    #endregion

    #region System complete init
    IEnumerator CompleteInit()
    {
        yield return new WaitForEndOfFrame();

        Database.isInitialise               = true;
        Database.exportInfo                 = new ExportInfo();

        // From this point the player pauses when the window loses focus.
        Application.runInBackground         = false;

        if (isSimpleShow)
        {
            Application.LoadLevel("SimpleShow");
        }
        else
        {
            // The scene name is Database.isTouch joined with "UI_Comm", so the loaded scene
            // depends on that value.
            Application.LoadLevel(Database.isTouch + "UI_Comm");
        }
    }

    #endregion

    #region Load shared cubemap
    /// <summary>
    /// Downloads an asset bundle and stores its main asset, cast to Cubemap, as the shared cubemap;
    /// on an error the timeout panel is shown.
    /// </summary>
    private IEnumerator LoadSharedCubemap()
    {
        //download file according cloud platform 
        sharedCubemapPath       = "http://203.0.113.10:8206/core/upload/unity3d/Browser/GrayCloudyDaySkybox.u43.unity3d";

        Database.info           = Utility.GetSameFolderPath(sharedCubemapPath);

        // The download URL comes from the static cubemapPath field.
        www                     = new WWW(cubemapPath);

        Debug.LogWarning("sharedCubemap path --> " + www.url);

        yield return www;

        if (www.error == null)
        {
            Database.shareCubemap       = www.assetBundle.mainAsset as Cubemap;
            Database.shareCubemap.name  = "SharedCubeMap";
            // Unload(false) frees the bundle but keeps the loaded cubemap in use through
            // Database.shareCubemap.
            www.assetBundle.Unload(false);

            ++current;
            StartInit();
        }
        else
        {
            ShowTimeout();
        }

        www = null;
    }
    #endregion
    #endregion

    #region Initialize datas
    #region Load province data
    /// <summary>
    /// Asks the server for the top-level area list; the answer comes back through
    /// OnCallback_Province, which continues the chain.
    /// </summary>
    private IEnumerator PreLoadData_Province()
    {
        yield return new WaitForEndOfFrame();

        WWWForm form            = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryAreaList);

        Debug.Log(Database.jsonURL);

        // JSonManager sends the form and calls the named method on this component when the reply
        // is stored in jsonData; every callback here reads that shared jsonData.
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_Province"));
    }

    private void OnCallback_Province()
    {
        Debug.Log("@@@" + (jsonManager.jsonData == null));

        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            Database.provinceList       = JSonManager.ParsePlaceName(jsonManager.jsonData["areaList"]);

            // A null province table neither advances nor shows the timeout, so startup waits here.
            if (Database.provinceList != null)
            {
                // curIndex starts at the last province so that PreLoadData_City can walk the keys
                // down to index 0.
                curIndex                    = Database.provinceList.Count - 1;
                provinceKeyList             = new string[Database.provinceList.Count];
                Database.provinceList.Keys.CopyTo(provinceKeyList, 0);

                // The keys are also kept as a list so that OnCallback_CityWeather can find a
                // province's index with IndexOf.
                Database.provinceKeyList    = new List<string>();
                Database.provinceKeyList.AddRange(provinceKeyList);
                ++current;
                StartInit();
            }
        }
        else
        {
            ShowTimeout();
        }
    }
    #endregion

    #region Load city data
    private int curIndex;
    private string[] provinceKeyList;

    /// <summary>
    /// Requests the cities of provinceKeyList[curIndex]; OnCallback_City steps curIndex down and
    /// calls this again until index 0 is done.
    /// </summary>
    private IEnumerator PreLoadData_City()
    {
        yield return new WaitForEndOfFrame();

        WWWForm form                = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryAreaList);
        form.AddField("areaId", provinceKeyList[curIndex]);

        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_City"));
    }

    private void OnCallback_City()
    {
        if (jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            // Dictionary.Add throws if the same province key is added twice.
            Database.cityList.Add(provinceKeyList[curIndex], JSonManager.ParsePlaceName(jsonManager.jsonData["areaList"]));

            // With three provinces the requests go for indexes 2, 1 and 0, and only after index 0
            // does the chain advance.
            if (curIndex > 0)
            {
                --curIndex;

                StartCoroutine(PreLoadData_City());
            }
            else
            {
                ++current;
                StartInit();
            }
        }
    }
    #endregion

    #region Load class data
    private IEnumerator QueryAllClass()
    {
        yield return new WaitForEndOfFrame();

        WWWForm form                = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryAllClass);

        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_QueryAllClass"));
    }

    private void OnCallback_QueryAllClass()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            JSonManager.ParseClassList(jsonManager.jsonData);
            ++current;
            StartInit();
        }
        else
        {
            ShowTimeout();
        }
    }
    #endregion

    #region Check login

    /// <summary>
    /// Unlike most steps, OnCallback_CheckLogin advances even when the reply is missing or not
    /// successful, filling userInfo only on success.
    /// </summary>
    private IEnumerator CheckLogin()
    {
        yield return new WaitForEndOfFrame();

        WWWForm form                = new WWWForm();
        form.AddField("tradeId", Database.tradeId_checkLogin);

        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_CheckLogin"));
    }

    private void OnCallback_CheckLogin()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            JSonManager.ParseIsLogin(jsonManager.jsonData, ref Database.userInfo);
        }
        ++current;
        StartInit();
    }
    #endregion

    #region Load Fbx templet
    private IEnumerator LoadFbxTemplet()
    {
        yield return new WaitForEndOfFrame();

        // Loads fbx.xml from the same folder as the config; without an error it hands the text to
        // FbxExporter and advances.
        www = new WWW(Utility.GetSameFolderPath("fbx.xml"));

        yield return www;

        if (www.error == null)
        {
            HomeTypeCore.FbxExporter.XmlToFbx(www.text.ToString());

            ++current;
            StartInit();
        }
    }
    #endregion

    #region Load Vray materials
    private IEnumerator LoadVrayMaterialList()
    {
        yield return new WaitForEndOfFrame();

        www = new WWW(Utility.GetSameFolderPath(matPath));

        yield return www;

        if (www.error == null)
        {
            // The V-Ray material list comes from the same folder, and the chain advances only when
            // parsing returns true.
            if (Database.xmlManager.ParseVrayMaterialList(www.text))
            {
                ++current;
                StartInit();
            }
        }

    }
    #endregion

    #region Proclamation intitialized

    /// <summary>
    /// Fetches the announcement list; the callback decides whether it should pop up, and the chain
    /// advances whatever the reply.
    /// </summary>
    private IEnumerator PreProclamation()
    {
        yield return new WaitForEndOfFrame();

        WWWForm form                = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryClientMessageList);

        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_PreProclamation"));
    }

    private void OnCallback_PreProclamation()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            int pageCount, totalCount;
            List<ImageData> list = JSonManager.ParseProclamationList(jsonManager.jsonData, out pageCount, out totalCount);

            DateTime maxTime            = new DateTime();

            // With an empty list maxTime stays at DateTime.MinValue, so no stored read time can be
            // earlier and no pop-up follows.
            if(list.Count > 0)
            {
                maxTime         = GetMaxTime(list);
            } 

            Database.isPopProclamation = false;

            try
            {
                // readProclamationTime holds the creation time of the newest announcement already
                // read. If it is missing, the default time is used, so any dated announcement
                // counts as unread.
                string dataTimeStr = PlayerPrefs.GetString("readProclamationTime");

                DateTime dataTime   = !string.IsNullOrEmpty(dataTimeStr) ? Convert.ToDateTime(dataTimeStr) : new DateTime();

                if (dataTime < maxTime)
                {
                    Database.isPopProclamation = true;
                }
            }
            catch
            {
                // A stored time that cannot be converted is treated as unread, so the announcement
                // pops up.
                Database.isPopProclamation = true;
            }
        }

        ++current;
        StartInit();
    }

    private DateTime GetMaxTime(List<ImageData> list)
    {
        DateTime maxTime = new DateTime();

        foreach(ImageData id in list)
        {
            DateTime time = new DateTime();

            // Entries with no createTime count as DateTime.MinValue and never become the maximum.
            if(!string.IsNullOrEmpty(id.createTime))
            {
                time            = Convert.ToDateTime(id.createTime);
            }

            if (time > maxTime)
            {
                maxTime         = time;
            }
        }

        return maxTime;
    }
    #endregion

    #region 城市天气获取

    private IEnumerator CityWeather()
    {
        yield return new WaitForEndOfFrame();

        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_diy3d_queryCityWeather);

        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_CityWeather"));
    }

    private void OnCallback_CityWeather()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            Database.cityWeather        = JSonManager.ParseCityWeather(jsonManager.jsonData);

            //调整城市地区字符串，按码位数增加0
            string area = Database.cityWeather.city[0].ToString() + Database.cityWeather.city[1].ToString();

            for (int i = 2; i < Database.cityWeather.city.Length; i++)
            {
                area += "0";
            }

            // A province code not found among the loaded province keys shows the timeout.
            int foundIndex = Database.provinceKeyList.IndexOf(area);

            if (foundIndex >= 0)
            {
                Database.nguiDefaultProvinceIndex   = foundIndex;
                Database.nguiDefaultProvinceId      = area;
                Database.nguiDefaultCityId          = Database.cityWeather.city;

                // The string overload requests that province's cities, and OnCallback_PreCity
                // continues the chain, so this step advances from the nested callback rather than
                // here.
                StartCoroutine(PreLoadData_City(area));

            }
            else
            {
                ShowTimeout();
            }
        }
        else
        {
            ShowTimeout();
        }
    }

    private IEnumerator PreLoadData_City(string pid)
    {
        yield return new WaitForEndOfFrame();

        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryAreaList);
        form.AddField("areaId", pid);

        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_PreCity"));
    }

    /// <summary>
    /// Finds the default city's index among the province's cities. A reply that is not successful
    /// leaves the chain waiting on this step.
    /// </summary>
    private void OnCallback_PreCity()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            try
            {
                Dictionary<string, string> tmp = JSonManager.ParsePlaceName(jsonManager.jsonData["areaList"]);

                string[] array = new string[tmp.Count];
                tmp.Keys.CopyTo(array, 0);

                List<string> keyList = new List<string>();
                keyList.AddRange(array);

                int foundIndex = keyList.IndexOf(Database.nguiDefaultCityId);
                if (foundIndex >= 0)
                {
                    Database.nguiDefaultCityIndex = foundIndex;
                }

                int si = 0, ei = 0;
                Utility.GetListOffset(17, 4, 20, out si, out ei);

                // Advances whether or not the city is found; only a match turns on the default,
                // and an exception leaves startup waiting on this step.
                if (foundIndex >= 0)
                {
                    Database.useDefault = true;
                }
                ++current;
                StartInit();
            }
            catch
            {

            }
        }
    }
    #endregion

    #region 渲染数据
    /// <summary>
    /// Requests one page of pending renders; each reply is handled by OnCallback_LoadRenderInfo.
    /// </summary>
    private void LoadRenderInfo(int i)
    {
        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryPendingRenderingList);
        form.AddField("currPage", i.ToString());

        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_LoadRenderInfo"));
    }

    private void OnCallback_LoadRenderInfo()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            // Adds this page's pending render ids to curRenderIDs, which PreRenderInfo emptied
            // first.
            JSonManager.ParseNoRenderId(jsonManager.jsonData, ref Database.userInfo.curRenderIDs);

            --preRenderTotalPage;
            Report();
        }
    }
    /// <summary>
    /// The number of page replies still due; Report advances the chain when it reaches zero.
    /// </summary>
    private int preRenderTotalPage;
    private void Report()
    {
        if (preRenderTotalPage == 0)
        {
            ++current;
            StartInit();
        }
    }

    /// <summary>
    /// The list is reset before the first request so that page replies append to an empty list.
    /// </summary>
    private IEnumerator PreRenderInfo()
    {
        Database.userInfo.curRenderIDs = new List<string>();

        yield return new WaitForEndOfFrame();

        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryPendingRenderingList);

        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_PreRenderInfo"));
    }

    private void OnCallback_PreRenderInfo()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            int rowCount;
            JSonManager.ParseRenderLists(jsonManager.jsonData, out preRenderTotalPage, out rowCount);

            // With rows present, one request goes out per page, indexes 0 to preRenderTotalPage -
            // 1. With no rows, the chain advances at once.
            if (rowCount > 0)
            {
                for (int i = 0; i < preRenderTotalPage; i++)
                {
                    LoadRenderInfo(i);
                }
            }
            else
            {
                ++current;
                StartInit();
            }
        }
    }
    #endregion
    #endregion
}
