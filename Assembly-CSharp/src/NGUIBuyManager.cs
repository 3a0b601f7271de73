/*
 * Builds the shopping list for the current design. Furniture is found in the scene by the ids from
 * Utility.GetMd5List, and fixed materials with their areas come from the polygons; both are sent
 * to the server, and the products it returns are matched back into Database.realBuy. Each matched
 * product becomes an NGUIBuyItem under listContainer, and Statistics sums the selected items into
 * the count, price and area labels. Adding to the shop cart posts the selected items and opens the
 * returned cart page. The noRresult, success and fail flags are reset on enable and set by these
 * steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NGUIBuyManager : MonoBehaviour
{
    public GameObject listContainer;
    public UIScrollBar bar;
    public UIScrollView scrollView;
    public UILabel totalNumber;
    public UILabel totalPrice;
    public UILabel totalArea;

    public bool noRresult;
    public bool success;
    public bool fail;

    private JSonManager jsonManager;
    private NGUICommUIController commController;
    private Dictionary<string, BuyData> buy;

    private string bPrefab = "UI_BuyList";

    void Awake()
    {
        jsonManager = transform.root.GetComponent<JSonManager>();
        commController = FindObjectOfType<NGUICommUIController>();
    }

    void OnEnable()
    {
        noRresult = false;
        success = false;
        fail = false;

        Refresh();
    }

    /// <summary>
    /// Disabling clears the list and drops Database.realBuy, so the next enable starts from a new
    /// server query.
    /// </summary>
    void OnDisable()
    {
        Debug.Log("@@@@");
        ClearContainer();
        Database.realBuy = null;
        System.GC.Collect();
    }

    /// <summary>
    /// 获取mid列表并向服务器查询价格
    /// </summary>
    private void Refresh()
    {
        Dictionary<string, float> fml = Utility.GetFixMaterialList(Database.pd.polygons);
        List<string> mids = Utility.GetMd5List();

        // With neither furniture ids nor fixed materials there is nothing to query, so only
        // noRresult is set.
        if (mids.Count == 0 && fml.Count == 0)
        {
            noRresult = true;
            return;
        }
        Database.commLoading.OnChange(1, " ");

        buy = new Dictionary<string, BuyData>();
        foreach (string mid in mids)
        {
            // Furniture is looked up by scene object name. Its quantity is the object's child
            // count and its key is the mid stored on its ObjectData; entries with an empty mid are
            // skipped.
            GameObject obj = GameObject.Find(mid);

            if (obj != null && obj.GetComponent<ObjectData>() != null)
            {
                Debug.LogError(obj.GetComponent<ObjectData>().lp.mid + "::" + obj.transform.childCount);

                BuyData b = new BuyData();
                b.mid = obj.GetComponent<ObjectData>().lp.mid;
                b.number = obj.transform.childCount;
                b.type = BuyData.ObjectType.Furniture;

                if (!string.IsNullOrEmpty(b.mid))
                {
                    buy.Add(b.mid, b);
                }
            }
        }
        foreach (KeyValuePair<string, float> p in fml)
        {
            BuyData b = new BuyData();
            b.mid = p.Key;
            // Fixed materials are counted by area, so their number is 0.
            b.number = 0;
            b.area = p.Value;
            b.type = BuyData.ObjectType.FixMaterial;

            // Dictionary.Add throws on a repeated key, so each mid may appear only once across
            // furniture and fixed materials.
            buy.Add(b.mid, b);
        }

        if (buy.Count > 0)
        {
            WWWForm form = new WWWForm();
            form.AddField("tradeId", Database.tradeId_diy3d_queryProductList);
            // Each key goes into the form as a modelId field.
            BuyData.AddField(buy, "mid", ref form);
            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_ProductList"));
        }
        else
        {
            Database.commLoading.OnChange(1, string.Empty);
            noRresult = true;
        }
    }

    private void OnCallback_ProductList()
    {
        // Only a response whose return code equals Database.respond_success is parsed; any other
        // reply leaves the list empty without setting noRresult.
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            Dictionary<string, BuyData> buyBack = JSonManager.ParseBuyData(jsonManager.jsonData);
            //真正的buy
            if (buyBack.Count > 0)
            {
                // Keeps only products present both locally and in the reply; an empty reply leaves
                // Database.realBuy as it was.
                Database.realBuy = BuyData.Filter(buy, buyBack);
            }

            if (Database.realBuy != null && Database.realBuy.Count > 0)
            {
                SetImage();
            }
            else
            {
                noRresult = true;
            }
        }
        Database.commLoading.OnChange(1, string.Empty);
        buy = null;
    }

    public void SetImage()
    {
        ClearContainer();

        foreach (var a in Database.realBuy)
        {
            // Each product gets a new prefab instance with an NGUIBuyItem holding its data and a
            // link back to this manager.
            GameObject o = NGUITools.AddChild(listContainer, Resources.Load(bPrefab) as GameObject);
            NGUIBuyItem bi = o.AddComponent<NGUIBuyItem>();
            bi.bd = a.Value;
            bi.manager = this;
        }
        listContainer.GetComponent<UIGrid>().Reposition();
        // After the grid repositions the new rows, the scroll bar is reset to the top and the
        // scroll view re-measured.
        bar.value = 0;
        bar.ForceUpdate();
        scrollView.UpdatePosition();
        scrollView.UpdateScrollbars(true);

        StartCoroutine(Statistics());

    }

    private void ClearContainer()
    {
        int count = listContainer.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            // DestroyImmediate detaches the child at once, so taking child 0 count times removes
            // every row.
            DestroyImmediate(listContainer.transform.GetChild(0).gameObject);
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public IEnumerator Statistics()
    {
        // Totals are read only after three frames have ended.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        int count = listContainer.transform.childCount;
        int totalN = 0;
        float totalP = 0;
        float totalA = 0;
        for (int i = 0; i < count; i++)
        {
            GameObject obj = listContainer.transform.GetChild(i).gameObject;
            NGUIBuyItem item = obj.GetComponent<NGUIBuyItem>();

            if (item.GetSelect() == true)
            {
                // Items with neither a number nor an area add nothing. Area is rounded up before
                // pricing, e.g. price 10, number 0 and area 2.3 add 3 to the area and 30 to the
                // price, while number 2 and area 0 add 20.
                if (item.GetNumber() > 0 || item.GetArea() > 0)
                {
                    totalN += item.GetNumber();
                    totalP += item.GetPrice() * item.GetNumber();
                    totalA += Mathf.Ceil(item.GetArea());
                    totalP += item.GetPrice() * Mathf.Ceil(item.GetArea());
                }
            }
            Debug.Log(totalN);
            Debug.Log(totalP);
        }
        totalNumber.text = totalN.ToString();
        totalPrice.text = totalP.ToString("f2");
        totalArea.text = totalA.ToString("f2");
    }

    private bool CreateForm(string type, ref WWWForm form)
    {
        int count = listContainer.transform.childCount;
        bool haveOne = false;

        for (int i = 0; i < count; i++)
        {
            GameObject obj = listContainer.transform.GetChild(i).gameObject;
            NGUIBuyItem item = obj.GetComponent<NGUIBuyItem>();

            if (item.GetSelect() == true)
            {
                // A positive number takes precedence over area. Each selected item becomes a field
                // such as P1_2, with area rounded up, e.g. area 2.3 gives P1_3.
                if (item.GetNumber() > 0)
                {
                    form.AddField(type, item.GetProductId() + "_" + item.GetNumber());
                    haveOne = true;
                }
                else if (item.GetArea() > 0)
                {
                    form.AddField(type, item.GetProductId() + "_" + Mathf.Ceil(item.GetArea()));
                    haveOne = true;
                }
            }
        }
        // Returns false when no selected item has a quantity, in which case no request is sent.
        return haveOne;
    }

    public void OnAddToShopCart()
    {
        // A displayed total of 0 stops here before the loading indicator changes; the label text
        // must parse as a float.
        if (float.Parse(totalPrice.text) == 0)
        {
            return;
        }

        Database.commLoading.OnChange(1, " ");
        success = false;
        fail = false;
        if (Database.realBuy != null && Database.realBuy.Count > 0)
        {
            WWWForm form = new WWWForm();
            form.AddField("tradeId", Database.tradeId_diy3d_addToShopCart);
            if (CreateForm("productId", ref form))
            {
                StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_AddToShopCart"));
            }
        }
    }

    private void OnCallback_AddToShopCart()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            // The cart address drops the last character of Database.server and appends the
            // shopCartUrl from the reply.
            string gotoURL = Database.server.Substring(0, Database.server.Length - 1) + jsonManager.jsonData["shopCartUrl"].ToString();
            Debug.Log("OK" + gotoURL);

            success = true;
            StartCoroutine(Goto(gotoURL));
        }
        else
        {
            fail = true;
        }

        Database.commLoading.OnChange(1, string.Empty);
    }

    private IEnumerator Goto(string gotoURL)
    {
        // Opens the page after two seconds, clearing success and fail first.
        yield return new WaitForSeconds(2);
        success = false;
        fail = false;
        Application.OpenURL(gotoURL);
    }

    /// <summary>
    /// 删除购物清单
    /// </summary>
    /// <param name="obj"></param>
    public void DeleteItem(GameObject obj)
    {
        int count = listContainer.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            GameObject o = listContainer.transform.GetChild(i).gameObject;
            // Only a row that is a direct child of listContainer is destroyed, but the grid is
            // repositioned and the totals recalculated in either case.
            if (o.Equals(obj))
            {
                DestroyImmediate(obj);
                break;
            }
        }
        listContainer.GetComponent<UIGrid>().Reposition();
        bar.value = 0;
        bar.ForceUpdate();
        scrollView.UpdatePosition();
        scrollView.UpdateScrollbars(true);

        StartCoroutine(Statistics());
    }
}

/// <summary>
/// Holds one product row, filled partly from the scene and partly from the server reply.
/// </summary>
public class BuyData
{
    //productId
    public string productId;
    //mid
    public string mid;
    //数量
    public int number;
    //价格
    public float price;
    //品牌
    public string brand;
    //大图大图连接
    public string image;
    //产品名字
    public string productName;

    //材料
    public string caizhi;

    //面积
    public float area;

    public ObjectType type;

    public BuyData() { }

    public enum ObjectType
    {
        Empty,
        Furniture,
        FixMaterial,
    }

    public static void AddField(Dictionary<string, BuyData> buy, string type, ref WWWForm form)
    {
        foreach (KeyValuePair<string, BuyData> kv in buy)
        {
            // With type mid every key becomes a modelId field; any other type sends
            // productId_number for each value.
            if (type == "mid")
            {
                form.AddField("modelId", kv.Key);
            }
            else
            {
                Debug.Log("NNNNNNNNNNNNNNNNNNNNNNNN === " + kv.Value.number);
                form.AddField("productId", kv.Value.productId + "_" + kv.Value.number);
            }
        }
    }

    /// <summary>
    /// Result keys and server data come from buyBack, while type, area and number are overwritten
    /// with the local values for the same key; keys missing from buy are dropped.
    /// </summary>
    public static Dictionary<string, BuyData> Filter(Dictionary<string, BuyData> buy, Dictionary<string, BuyData> buyBack)
    {
        Dictionary<string, BuyData> realBuy = new Dictionary<string, BuyData>();
        foreach (KeyValuePair<string, BuyData> a in buyBack)
        {
            if (buy.ContainsKey(a.Key))
            {
                BuyData b = Copy(a.Value);
                b.type = buy[a.Key].type;
                b.area = buy[a.Key].area;
                b.number = buy[a.Key].number;

                realBuy.Add(a.Key, b);
            }
        }
        return realBuy;
    }

    /// <summary>
    /// Returns a new object with every field copied, so setting fields on the result leaves v
    /// unchanged.
    /// </summary>
    public static BuyData Copy(BuyData v)
    {
        return new BuyData
        {
            brand = v.brand,
            mid = v.mid,
            number = v.number,
            price = v.price,
            productId = v.productId,
            image = v.image,
            productName = v.productName,
            caizhi = v.caizhi,
            area = v.area,
            type = v.type
        };
    }
}
