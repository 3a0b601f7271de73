/*
 * Drives three cascading drop lists for province, city and area. Start fills the province list
 * from Database.provinceList. Picking a province fills the city list, and picking a city fills the
 * area list. Each list comes from the Database cache when present, or else from a request through
 * JSonManager whose reply callback stores the parsed list in that cache. The cur*Key fields hold
 * the current choices and let a callback skip refreshing when its reply belongs to an earlier
 * selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProvinceCityAreaController : MonoBehaviour
{

    /// <summary>
    /// 省市区容器列表
    /// </summary>
    public GameObject container_Province;
    public GameObject container_City;
    public GameObject container_Area;

    /// <summary>
    ///  省市区列表
    /// </summary>
    public DorpListController DropList_Province;
    public DorpListController DropList_City;
    public DorpListController DropList_Area;

    /// <summary>
    /// 选择的省市区
    /// </summary>
    public string curProvinceKey;
    public string curCityKey;
    public string curAreaKey;

    /// <summary>
    /// 省份数据集合
    /// </summary>
    private string[] provinceKeyList;
    private string[] provinceValueList;

    /// <summary>
    /// 城市数据集合
    /// </summary>
    private string[] cityKeyList;
    private string[] cityValueList;

    /// <summary>
    /// 区域数据集合
    /// </summary>
    private string[] areaKeyList;
    private string[] areaValueList;

    /// <summary>
    /// Looked up once in Awake and may be null, in which case LoadData sends nothing.
    /// </summary>
    private JSonManager jsonManager;
    void Awake()
    {
        jsonManager = FindObjectOfType(typeof(JSonManager)) as JSonManager;
    }

	void Start()
	{
        // Keys and Values of the same Dictionary enumerate in matching order, so the two arrays
        // stay aligned by index.
        provinceKeyList = new string[Database.provinceList.Count];
        provinceValueList = new string[Database.provinceList.Count];
        Database.provinceList.Keys.CopyTo(provinceKeyList, 0);
        Database.provinceList.Values.CopyTo(provinceValueList, 0);
        ListDataCollection listcol = new ListDataCollection(provinceValueList, provinceKeyList);
        listcol.ReBuildIndex();
        DropList_Province.CreateList(listcol);
        // A default province is selected only when curProvinceKey is exactly empty and the default
        // index is not -1; a null key does not match string.Empty.
        if (curProvinceKey == string.Empty && Database.defaultProvinceIndex != -1)
        {
            DropList_Province.GetComponent<DorpListController>().SelectChangeEvent(Database.defaultProvinceIndex);
        }
    }
		
	void Update()
	{

	}

    /// <summary>
    /// 选择省份的回调方法
    /// </summary>
    /// <param name="obj"></param>
    void OnSelectProvince(object obj)
    {
        ListData selectedProvince = obj as ListData;
        if (selectedProvince != null)
        {
            curProvinceKey = selectedProvince.pkey;
            // Clearing the city key makes SetCityList pick a default city for the new province.
            curCityKey = string.Empty;
          
            // 判断省份是否存在（如果已经存在的话就没有必要进行网络访问）
            if (Database.cityList.ContainsKey(curProvinceKey))
            {
                SetCityList(curProvinceKey);
            }
            else
            {
               // The callback is passed by name along with the province key, which comes back as
               // jsonManager.param in the reply handler.
               StartCoroutine(LoadData(curProvinceKey, "OnCallback_City"));
            }
        }
    }

    void OnSelectCity(object obj)
    {
        ListData selectedCity = obj as ListData;
        if (selectedCity != null)
        {
            curCityKey = selectedCity.pkey;
            curAreaKey = string.Empty;
            if (Database.areaList.ContainsKey(curCityKey))
            {
                SetAreaList(curCityKey);
            }
            else
            {
                StartCoroutine(LoadData(curCityKey, "OnCallback_Area"));
            }
        }
    }
    /// <summary>
    /// 从web读取城市列表数据
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadData(string pkey, string callback)
    {
        // Waits until the end of the current frame before building the request.
        yield return new WaitForEndOfFrame();
        if (jsonManager != null)
        {
            WWWForm form = new WWWForm();
            // The same tradeId serves both levels; areaId is the parent key whose children are
            // requested.
            form.AddField("tradeId", Database.tradeId_queryAreaList);
            form.AddField("areaId", pkey);
            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, callback, pkey));
        }
    }

    /// <summary>
    /// 解析城市菜单
    /// 1、先去读取数据库
    /// 2、如果数据库没有数据，则通过网络访问获取数据
    /// </summary>
    void OnCallback_City()
    {
        // 城市访问网络回调
        if (jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            // The reply is stored under the province it was asked for (the request's param); a
            // second reply for a cached province is ignored.
            string key = (string)jsonManager.param;
            if (!Database.cityList.ContainsKey(key)) Database.cityList.Add(key, JSonManager.ParsePlaceName(jsonManager.jsonData["areaList"]));
            if (key == curProvinceKey) SetCityList(curProvinceKey);
        }
    }

    /// <summary>
    /// 设置城市列表
    /// </summary>
    void SetCityList(string pkey)
    {
        cityKeyList = new string[Database.cityList[pkey].Count];
        cityValueList = new string[Database.cityList[pkey].Count];
        Database.cityList[pkey].Keys.CopyTo(cityKeyList, 0);
        Database.cityList[pkey].Values.CopyTo(cityValueList, 0);
        ListDataCollection listcol = new ListDataCollection(cityValueList, cityKeyList);
        listcol.ReBuildIndex();
        DropList_City.CreateList(listcol);

        if (curCityKey == string.Empty)
        {
            // Mathf.Max clamps a default of -1 to the first city.
            DropList_City.GetComponent<DorpListController>().SelectChangeEvent(Mathf.Max(0, Database.defaultCityIndex));
        }
    }

    /// <summary>
    /// 解析区域菜单
    /// 1、先去取数据库数据
    /// 2、如果数据库没有则通过网络访问获取数据
    /// </summary>
    void OnCallback_Area()
    {
        // Mirrors OnCallback_City one level down: the reply is cached under the requested city
        // key, and the list is refreshed only if that city is still current.
        if (jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            string key = (string)jsonManager.param;
            if (!Database.areaList.ContainsKey(key)) Database.areaList.Add(key, JSonManager.ParsePlaceName(jsonManager.jsonData["areaList"]));
            if (key == curCityKey) SetAreaList(curCityKey);
        }
    }

    /// <summary>
    /// 设置区域列表
    /// </summary>
    void SetAreaList(string ckey)
    {
        areaKeyList = new string[Database.areaList[ckey].Count];
        areaValueList = new string[Database.areaList[ckey].Count];
        Database.areaList[ckey].Keys.CopyTo(areaKeyList, 0);
        Database.areaList[ckey].Values.CopyTo(areaValueList, 0);
        ListDataCollection listcol = new ListDataCollection(areaValueList, areaKeyList);
        listcol.ReBuildIndex();
        DropList_Area.CreateList(listcol);
        if (curAreaKey == string.Empty)
        {
            // Areas always default to the first entry.
            DropList_Area.GetComponent<DorpListController>().SelectChangeEvent(0);
        }
    }

    void OnSelectArea(object obj)
    {
        ListData selectedArea = obj as ListData;
        if (selectedArea != null)
        {
            curAreaKey = selectedArea.pkey;
        }
    }

	/// <summary>
    /// 关闭其它选择窗口
    /// </summary>
    public void OnDrop(object obj)
    {
        // All three containers are hidden first, so at most the one passed in stays open; a
        // non-GameObject argument just closes them all.
        container_Province.SetActive(false);
        container_City.SetActive(false);
        container_Area.SetActive(false);

        GameObject winObj = obj as GameObject;
        if (winObj != null)
        {
            winObj.SetActive(true);
        }
    }
}
