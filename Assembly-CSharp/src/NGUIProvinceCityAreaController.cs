/*
 * Drives three cascading popups for province, city and area. OnEnable copies Database.provinceList
 * into a ListDataCollection and, when Database.useDefault is set, aims the province window and
 * offset at the stored default province; after one fixed update CreateProvinceList fills the
 * province popup. Choosing a province or city builds the child list from the Database.cityList or
 * Database.areaList cache, or requests it through LoadData and builds it in the reply handler only
 * if its key is still the current one. With useDefault, SetAreaList ends the cascade by raising
 * ListCompleteEvent and clearing useDefault.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;


public class NGUIProvinceCityAreaController : MonoBehaviour {

    public UIPopupList pList;

    public UIPopupList cList;

    public UIPopupList aList;


    /// <summary>
    /// Key of the current province; empty means none. OnSelectProvince compares against it to skip
    /// a repeated pick, and OnCallback_City to drop a reply for a province no longer selected.
    /// </summary>
    public string curProvinceKey;

    public string curCityKey;

    public string curAreaKey;

    /// <summary>
    /// Key and display arrays come in pairs filled from the same dictionary's Keys and Values,
    /// which enumerate in the same order, so entry i of one matches entry i of the other.
    /// </summary>
    private string[] provinceKeyList;

    private string[] provinceValueList;

    private string[] cityKeyList;

    private string[] cityValueList;

    private string[] areaKeyList;

    private string[] areaValueList;

    private JSonManager jsonManager;

    /// <summary>
    /// Display strings shown in each popup; each index matches the same index in pData, cData or
    /// aData, which the OnSelect handlers rely on to map a popup value back to its key.
    /// </summary>
    public List<string> provinceList;

    public List<string> cityList;

    public List<string> areaList;

    List<ListData> pData;

    List<ListData> cData;

    List<ListData> aData;


    private ListDataCollection provinceAllData;

    /// <summary>
    /// Number of provinces shown at once; OnPListScroll keeps startIndex between 0 and totalLength
    /// - dataLength.
    /// </summary>
    private int dataLength = 20;

    /// <summary>
    /// The single entry city and area popups show after a reset.
    /// </summary>
    private string defaultSelect = "不限";

    int startIndex;

    int totalLength = 0;

    /// <summary>
    /// Position of the default province inside the current window, filled by Utility.GetListOffset
    /// and used as an index into pData.
    /// </summary>
    int offset = 0;

    /// <summary>
    /// Copied from Database.useDefault on each enable; while true, the popups pick the stored
    /// default indices instead of their first entry.
    /// </summary>
    public bool useDefault;

    //列表加载完成事件Handler  
    public delegate void ListCompleteEventHandler(object sender);

    //声明列表加载完成事件  
    public event ListCompleteEventHandler ListCompleteEvent;

    /// <summary>
    /// Raises ListCompleteEvent with this controller as sender; with no handler attached it does
    /// nothing.
    /// </summary>
    protected virtual void OnListCompleteEvent()
    {
        if (ListCompleteEvent != null) //有悉者注册此事件  
        {
            ListCompleteEvent(this); //调用外部 
        }

    }



    string runLine;

    void OnEnable()
    {

        // The arrays are rebuilt on every enable because OnDisable sets them to null.
        provinceKeyList = new string[Database.provinceList.Count];
        provinceValueList = new string[Database.provinceList.Count];
        Database.provinceList.Keys.CopyTo(provinceKeyList, 0);
        Database.provinceList.Values.CopyTo(provinceValueList, 0);
        provinceAllData = new ListDataCollection(provinceValueList, provinceKeyList);
        totalLength = provinceAllData.Length;
        provinceAllData.ReBuildIndex();
        useDefault = Database.useDefault;
        if (Database.useDefault)
        {
            Debug.Log("DDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDD 设置设置设置设置" + Database.useDefault);
            // Sets startIndex and offset so the window holds nguiDefaultProvinceIndex; without
            // useDefault both keep whatever values they last had.
            Utility.GetListOffset(Database.nguiDefaultProvinceIndex, dataLength, totalLength, out startIndex, out offset);
        }
        StartCoroutine(DelayCall());
    }


    System.Collections.IEnumerator DelayCall()
    {
        yield return new WaitForFixedUpdate();

        CreateProvinceList(provinceAllData, false);

    }
    void Update()
    {
    }


    void Awake()
    {
        // Taken from the root object; if it is null, LoadData sends no request and no child list
        // is loaded from the server.
        jsonManager = transform.root.GetComponent<JSonManager>();
        SetUIPopupList();

    }

    void SetUIPopupList()
    {
        pList.isScroll = true;
        // Binds the popup's scroll event to OnPListScroll by method name, so that method must keep
        // its name and take no parameters.
        EventDelegate dr = new EventDelegate(this, "OnPListScroll");
        pList.onScroll.Add(dr);
    }

    void Start__()
    {
        provinceKeyList = new string[Database.provinceList.Count];
        provinceValueList = new string[Database.provinceList.Count];
        Database.provinceList.Keys.CopyTo(provinceKeyList, 0);
        Database.provinceList.Values.CopyTo(provinceValueList, 0);
        provinceAllData = new ListDataCollection(provinceValueList, provinceKeyList);
        totalLength = provinceAllData.Length;
        provinceAllData.ReBuildIndex();

        if (Database.nguiDefaultProvinceIndex != -1 && Database.nguiDefaultCityIndex != -1)
        {
            Debug.Log("DDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDD 设置设置设置设置" + Database.defaultCityId);
        }

    }

    void CreateProvinceList(ListDataCollection collection, bool refreshContent)
    {
        // pData is what Filter returns for startIndex and dataLength; provinceList mirrors it
        // entry for entry, so a popup index maps straight into pData in OnSelectProvince.
        pData = collection.Filter(startIndex, dataLength, collection.GetByPos(0, -1));
        provinceList = new List<string>();
        for (int i = 0; i < pData.Count; i++)
        {
            provinceList.Add(pData[i].content);
        }
        // A scroll only swaps the popup's content and keeps the current value; any other call
        // picks a value and closes the popup.
        if (refreshContent)
        {
            pList.RefreshContent(provinceList);
        }
        else
        {
            if (useDefault)
            {
                // offset must fall inside pData; it points at the default province within the
                // window that OnEnable chose.
                pList.value = pData[offset].content;
            }
            else
            {
                pList.value = pData[0].content;
            }

            pList.Close();
        }
        Debug.Log("@@@@@@@@@@" + pList.name);
        Debug.Log("useDefault=" + useDefault);

    }

    void CreateCityList(string pkey)
    {
        try
        {
            // Indexing throws if pkey is not cached, so callers check Database.cityList first or
            // come from the reply handler after the key was added; any exception ends in the catch
            // below.
            cityKeyList = new string[Database.cityList[pkey].Count];
            cityValueList = new string[Database.cityList[pkey].Count];
            Database.cityList[pkey].Keys.CopyTo(cityKeyList, 0);
            Database.cityList[pkey].Values.CopyTo(cityValueList, 0);

            ListDataCollection cityAllData = new ListDataCollection(cityValueList, cityKeyList);
            // Requests one page of 800 entries from position 0 rather than a scrolling window like
            // the province list.
            cData = cityAllData.Filter(0, 800, cityAllData.GetByPos(0, -1));
            cityList = new List<string>();
            for (int i = 0; i < cData.Count; i++)
            {
                cityList.Add(cData[i].content);
            }
            Debug.Log(ListCompleteEvent == null);
            // runLine holds a progress marker; the catch replaces it with the exception text.
            runLine = "205";
            if (useDefault)
            {
                // Indexes cityList with the stored default city index as is, so that index must be
                // below the number of cities of the default province.
                cList.value = cityList[Database.nguiDefaultCityIndex];
                Debug.Log("JJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJ" + cList.value);
            }
            else
            {
                cList.value = cData[0].content;
                Debug.Log("kkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkk" + cList.value);
            }
            cList.Close();
        }
        catch (Exception ex)
        {
            runLine = "cData =" + cData.Count + "242" + ex.ToString();
        }
    }

    System.Collections.IEnumerator LoadData(string pkey, string callback)
    {
        // Both list levels go through here with the same trade id; pkey is sent as areaId and also
        // handed to SendRequest, and the reply handlers read it back from jsonManager.param.
        yield return new WaitForEndOfFrame();
        if (jsonManager != null)
        {
            WWWForm form = new WWWForm();
            form.AddField("tradeId", Database.tradeId_queryAreaList);//地区列表获取
            form.AddField("areaId", pkey);
            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, callback, pkey));
        }
    }

    /// <summary>
    /// Caches a parsed list under the key it was asked for (the request's param), only for a key
    /// not yet cached, so a repeated reply adds no duplicate key.
    /// </summary>
    void OnCallback_City()
    {
        if (jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            string key = (string)jsonManager.param;
            if (!Database.cityList.ContainsKey(key))
            {
                Database.cityList.Add(key, JSonManager.ParsePlaceName(jsonManager.jsonData["areaList"]));
            }

            // Only the reply for the province still selected builds the city list; a late reply
            // for an earlier pick just fills the cache.
            if (key == curProvinceKey) CreateCityList(curProvinceKey);
        }
    }

    private void SetAreaList(string ckey)
    {
        // Same precondition as CreateCityList: ckey must already be in Database.areaList.
        areaKeyList = new string[Database.areaList[ckey].Count];
        areaValueList = new string[Database.areaList[ckey].Count];
        Database.areaList[ckey].Keys.CopyTo(areaKeyList, 0);
        Database.areaList[ckey].Values.CopyTo(areaValueList, 0);

        ListDataCollection areaAllData = new ListDataCollection(areaValueList, areaKeyList);
        aData = areaAllData.Filter(0, 800, areaAllData.GetByPos(0, -1));
        areaList = new List<string>();
        for (int i = 0; i < aData.Count; i++)
        {
            areaList.Add(aData[i].content);
        }

        // The event fires only for the cascade started from the stored defaults and only if a
        // listener exists; a city picked by hand never raises it.
        if (ListCompleteEvent != null && useDefault)
        {
            Debug.Log("这里调用加载远程数据这里调用加载远程数据这里调用加载远程数据这里调用加载远程数据");
            OnListCompleteEvent();
        }
        else
        {
            Debug.Log("ListCompleteEvent != null && useDefault" + ListCompleteEvent + "," + useDefault);
        }
        // The default cascade ends here; later selections use the normal path until the next enable.
        useDefault = false;
        // The area popup always starts on its first entry, also during the default cascade.
        aList.value = aData[0].content;
        aList.Close();
    }

    void OnCallback_Area()
    {
        if (jsonManager.jsonData != null)
        {
            if (jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
            {
                string key = (string)jsonManager.param;
                if (!Database.areaList.ContainsKey(key))
                {
                    Database.areaList.Add(key, JSonManager.ParsePlaceName(jsonManager.jsonData["areaList"]));
                }
                // A reply for a city that is no longer current is cached but builds no area list.
                if (key == curCityKey) SetAreaList(curCityKey);
            }
        }

    }

    private void ResetCityArea()
    {
        ResetCity();
        ResetArea();
    }

    private void ResetCity()
    {
        Debug.Log("??????????????????????????...........................??????????????????????????????");
        cityList = new List<string>() { defaultSelect };


        // With the one-entry list the check passes only for index 0, so the city popup always ends
        // up on defaultSelect.
        if (Database.nguiDefaultCityIndex != -1 && Database.nguiDefaultCityIndex < cityList.Count)
        {
            cList.value = cityList[Database.nguiDefaultCityIndex];
        }
        else
        {
            cList.value = cityList[0];
        }


        cList.Close();
    }

    private void ResetArea()
    {
        areaList = new List<string>() { defaultSelect };
        aList.value = areaList[0];
        aList.Close();
    }

    public void OnSelectProvince()
    {
        // provinceList and pData share indices, so the key is read from pData at the position of
        // the shown value.
        int index = provinceList.IndexOf(pList.value);
        // Before the first province list is built pData is null and the key counts as "-1", which
        // resets city and area.
        string pkey = pData == null ? "-1" : pData[index].pkey;

        // Picking the province already current does nothing, so the existing city list and its
        // selection stay.
        if (pkey != "-1" && pkey == curProvinceKey) return;
        if (pkey != "-1")
        {
            Debug.Log(pkey + "*********************************************************************************************************************************");
            curProvinceKey = pkey;
            // Clearing the child keys makes any pending reply for the old city fail its key check,
            // so it only fills the cache.
            curCityKey = string.Empty;
            curAreaKey = string.Empty;

            if (Database.cityList.ContainsKey(curProvinceKey))
            {
                CreateCityList(curProvinceKey);
            }
            else
            {
                // Not cached yet: the city list is built later by OnCallback_City when the reply
                // arrives.
                StartCoroutine(LoadData(curProvinceKey, "OnCallback_City"));
            }
        }
        else
        {
            curProvinceKey = string.Empty;
            ResetCityArea();
        }
    }


    public void OnSelectCity()
    {
        int index = cityList.IndexOf(cList.value);
        // Same lookup as for provinces: cityList and cData share indices, and a null cData counts
        // as "-1".
        string ckey = cData == null ? "-1" : cData[index].pkey;
        // Reselecting the current city keeps the area list unchanged.
        if (ckey != "-1" && ckey == curCityKey) return;
        if (ckey != "-1")
        {
            curCityKey = ckey;
            curAreaKey = string.Empty;
            Debug.Log(curCityKey + "citycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycitycity");


            if (Database.areaList.ContainsKey(curCityKey))
            {
                SetAreaList(curCityKey);
            }
            else
            {
                // Not cached yet: OnCallback_Area builds the area list once the reply arrives and
                // the key still matches.
                StartCoroutine(LoadData(curCityKey, "OnCallback_Area"));
            }
        }
        else
        {
            curCityKey = string.Empty;
            ResetArea();
        }
    }

    public void OnSelectArea()
    {
        //area key
        int index = areaList.IndexOf(aList.value);
        // An area has no children, so it only records the key; "-1" or a null aData clears it.
        string akey = aData == null ? "-1" : aData[index].pkey;
        if (akey != "-1")
        {
            curAreaKey = akey;
        }
        else
        {
            curAreaKey = string.Empty;
        }
    }

    public void OnPListScroll()
    {
        // Mathf.Sign returns 1 for zero, so every scroll event moves the window exactly one entry,
        // back for a negative delta and forward otherwise.
        int delta = (int)(Mathf.Sign(pList.ScrollDelta));
        Debug.Log(delta);
        // Example: with 34 provinces and dataLength 20, startIndex stays between 0 and 14.
        startIndex = Mathf.Clamp(startIndex + delta, 0, totalLength - dataLength);
        CreateProvinceList(provinceAllData, true);
    }
    /// <summary>
    /// 重置到列表第一位
    /// </summary>
    public void OnReSetAllList()
    {
        // Clearing useDefault makes CreateProvinceList pick pData[0] instead of the default
        // offset.
        startIndex = 0;
        useDefault = false;
        CreateProvinceList(provinceAllData, false);
    }

    /// <summary>
    /// 重置所有
    /// </summary>

    void OnDisable()
    {
        // Resets selection and list data so the next OnEnable rebuilds everything from Database;
        // the Database caches are left as they are.
        curProvinceKey = string.Empty;
        curCityKey = string.Empty;
        curAreaKey = string.Empty;
        provinceAllData = null;


        provinceKeyList = null;
        provinceValueList = null;
        cityKeyList = null;
        cityValueList = null;
        areaKeyList = null;
        areaValueList = null;

        provinceList = null;
        cityList = null;
        areaList = null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

}
