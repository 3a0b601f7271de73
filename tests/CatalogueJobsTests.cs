using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using Xunit;

// What the host loads for the jobs of the catalogue, render, shop and notice panels, against the vendor server
// stand-in: the NGUI prefabs of Resources and the UI roots with the project's controllers, built inactive and then
// switched on, so each controller's Awake sees its inspector fields set, like a scene load.
static class Ui
{
    // Start-up (Config's chain fills Database from the server) up to UI_Comm, and the prefabs the lists use.
    public static VendorServer Start()
    {
        VendorServer server = new VendorServer(Host.Site()).Start();
        Assert.True(Host.Boot(server));
        Prefab("UI_Product", p =>
        {
            Part<UITexture>(p, "Icon");
            Part<UILabel>(p, "Title");
            Part<UITexture>(p, "DragIcon").gameObject.AddComponent<NGUIDargController>();
        });
        foreach (string s in new[] { "UI_PageCode", "UI_PageCodeSelect" }) Prefab(s, p => { p.AddComponent<UIButton>(); Part<UILabel>(p, "Label"); });
        Prefab("UI_PageGoto", p => { Part<UIButton>(p, "Button"); Part<UILabel>(p, "Num"); Part<UIInput>(p, "Page"); });
        Prefab("UI_RenderItem", p =>
        {
            Part<UILabel>(p, "Title");
            Part<UILabel>(p, "Time");
            foreach (string b in new[] { "Ogg", "Static", "Pano" })
            {
                Part<UISprite>(p, b).spriteName = "button_" + b;
                p.transform.FindChild(b).gameObject.AddComponent<TweenColor>();
            }
        });
        Prefab("UI_RenderStitc", p => { p.AddComponent<UITexture>(); p.AddComponent<UIButton>(); Part<UIButton>(p, "Zoom"); });
        Prefab("UI_BuyList", p =>
        {
            foreach (string l in new[] { "Brand", "ProductName", "Price", "ProductId", "LabelNumber", "LabelArea" }) Part<UILabel>(p, l);
            Part<UIInput>(p, "Number");
            Part<UIInput>(p, "Area");
            Part<UIToggle>(p, "Select");
            Part<UIButton>(p, "Del");
            Part<UITexture>(p, "Texture");
        });
        Prefab("UI_ProclamationItem", p =>
        {
            p.AddComponent<UIButton>();
            foreach (string l in new[] { "Title", "Time", "Id" }) Part<UILabel>(p, l);
            Part<UISprite>(p, "Icon").spriteName = "公告";
        });
        Prefab("RadioButton", p => { p.AddComponent<UIToggle>(); Part<UILabel>(p, "Label"); });
        return server;
    }

    static void Prefab(string path, Action<GameObject> build)
    {
        GameObject go = Host.Child(null, path, false);
        build(go);
        Resources.Add(path, go);
    }

    public static T Part<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Host.Child(parent, name, active).AddComponent<T>();
    }

    public static List<string> Texts(GameObject list, string label)
    {
        List<string> texts = new List<string>();
        foreach (Transform t in list.transform) texts.Add(t.FindChild(label).GetComponent<UILabel>().text);
        return texts;
    }

    // Runs frames until the list holds n items, and one more for the items' Start.
    public static bool Lists(GameObject list, int n)
    {
        bool done = PlayerLoop.RunUntil(() => list.transform.childCount == n, 100);
        PlayerLoop.Step();
        return done;
    }

    public static void Click(GameObject go)
    {
        UICamera.Notify(go, "OnClick", null);
    }

    // A request as the client sends it, for a step before the job (e.g. the save that gave the room its id).
    public static LitJson.JsonData Post(VendorServer server, params string[] fields)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
        using (HttpClient http = new HttpClient())
            return LitJson.JsonMapper.ToObject(http.PostAsync(server.url + "/diy3d/json.html", new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
    }

    static T Panel<T>(GameObject root, string name) where T : Component
    {
        return Part<T>(root, name, false);
    }

    static void Lists(NGUIListMaker list)
    {
        list.listContainer = Part<UIGrid>(list.gameObject, "List").gameObject;
        list.pageContainer = Part<UITable>(list.gameObject, "Pages").gameObject;
    }

    // The UI_Comm scene ("UI_Comm_Root", kept across levels): NGUICommUIController with its JSonManager, camera, loading
    // bar and file panel, one inactive panel per state of these jobs, and NGUIDetectRenderResult with its JSonManager.
    // Its Start loads HomeDesign, which holds nothing these jobs use.
    public static NGUICommUIController Comm()
    {
        GameObject root = Host.Child(null, "UI_Comm_Root", false);
        root.AddComponent<JSonManager>();
        NGUICommUIController c = root.AddComponent<NGUICommUIController>();
        root.AddComponent<NGUIDetectRenderResult>();
        Part<JSonManager>(root, "DetectRender");
        c.uiCamera = Part<Camera>(root, "Camera").gameObject.AddComponent<UICamera>();
        c.loading = Host.Loading(root, "Loading");
        c.ngui_filePanel = Part<UIGrid>(root, "FilePanel").gameObject;
        c.ngui_background = Host.Child(root, "Background", false);
        c.ngui_versatileMessage = Panel<NGUIVMController>(root, "VersatileMessage").gameObject;
        c.ngui_feedback = Panel<NGUIFeedbackController>(root, "Feedback").gameObject;
        NGUISystemNoticeController notices = Panel<NGUISystemNoticeController>(root, "SystemNotice");
        Lists(notices);
        c.ngui_SystemNotice = notices.gameObject;

        NGUISubmitRenderController submit = Panel<NGUISubmitRenderController>(root, "RenderSubmit");
        submit.radioButton = (GameObject)Resources.Load("RadioButton");
        submit.static_quality = Part<UIPanel>(submit.gameObject, "static_quality");
        submit.pano_quality = Part<UIPanel>(submit.gameObject, "pano_quality");
        submit.vidio_quality = Part<UIPanel>(submit.gameObject, "vidio_quality");
        foreach (UIPanel p in submit.gameObject.GetComponentsInChildren<UIPanel>(true)) p.gameObject.AddComponent<UITable>();
        c.ngui_renderSubmit = submit.gameObject;
        NGUIRenderListController browse = Panel<NGUIRenderListController>(root, "RenderBrowse");
        browse.listContainer = Part<UIGrid>(browse.gameObject, "List").gameObject;
        browse.pageContainer = Part<UITable>(browse.gameObject, "Pages").gameObject;
        c.ngui_renderBrowse = browse.gameObject;
        NGUIRenderViewList view = Panel<NGUIRenderViewList>(root, "RenderStaticAndPano");
        Lists(view);
        view.sample = Host.Child(view.gameObject, "Sample", false);
        c.ngui_renderStaticAndPano = view.gameObject;
        NGUIOggController ogg = Panel<NGUIOggController>(root, "RenderOgg");
        ogg.gameObject.AddComponent<AudioSource>();
        Part<UITexture>(ogg.gameObject, "Screen");
        ogg.progressUI = Host.Child(ogg.gameObject, "Progress");
        foreach (string s in new[] { "LoadPointer", "PlayPointer" }) Part<UISprite>(ogg.progressUI, s);
        c.ngui_renderOgg = ogg.gameObject;

        NGUIBuyManager buy = Panel<NGUIBuyManager>(root, "Buy");
        buy.listContainer = Part<UIGrid>(buy.gameObject, "List").gameObject;
        buy.scrollView = Part<UIScrollView>(buy.gameObject, "View");
        buy.bar = Part<UIScrollBar>(buy.gameObject, "Bar");
        buy.totalNumber = Part<UILabel>(buy.gameObject, "TotalNumber");
        buy.totalPrice = Part<UILabel>(buy.gameObject, "TotalPrice");
        buy.totalArea = Part<UILabel>(buy.gameObject, "TotalArea");
        c.ngui_buy = buy.gameObject;
        root.SetActive(true);
        PlayerLoop.Step();
        return c;
    }

    // The 3D view's catalogue ("UI_View_Root", with its JSonManager): the left panel with the class popups, the product
    // list and the material list, and the product description pop-up.
    public static NGUI3DLeftPanelController Catalogue()
    {
        GameObject root = Host.Child(null, "UI_View_Root", false);
        root.AddComponent<JSonManager>();
        NGUIDescribeController dc = root.AddComponent<NGUIDescribeController>();
        dc.camera = Part<Camera>(root, "Camera");
        UICamera.current = dc.camera.gameObject.AddComponent<UICamera>();
        dc.panel = Host.Child(root, "Describe", false);
        foreach (string l in new[] { "Title", "Price", "Spec", "Describe" }) Part<UILabel>(dc.panel, l);
        Part<UIButton>(dc.panel, "Button1");
        Part<UIButton>(dc.panel, "Button2").onClick.Add(new EventDelegate(dc, "OnBuy"));

        GameObject left = Host.Child(root, "LeftPanel");
        NGUI3DLeftPanelController lp = left.AddComponent<NGUI3DLeftPanelController>();
        NGUIClassShowController cs = left.AddComponent<NGUIClassShowController>();
        lp.commLoadingProduct = Host.Loading(left, "Loading");
        cs.popList_1 = Part<UIPopupList>(left, "PopList1");
        Part<UILabel>(cs.popList_1.gameObject, "Label");
        cs.popList_2 = Part<UIPopupList>(left, "PopList2");
        lp.switchTitle = Part<UIToggle>(left, "TitleButton");
        NGUIProductsListController pl = Part<NGUIProductsListController>(left, "Products");
        lp.productPanel = Host.Child(pl.gameObject, "ProductPanel");
        pl.listContainer = Part<UIGrid>(lp.productPanel, "List").gameObject;
        pl.pageContainer = Part<UITable>(lp.productPanel, "Pages").gameObject;
        NGUIMaterialsListController ml = Part<NGUIMaterialsListController>(left, "Materials", false);
        lp.materialPanel = ml.gameObject;
        ml.listContainer = Part<UIGrid>(ml.gameObject, "List").gameObject;
        ml.pageContainer = Part<UITable>(ml.gameObject, "Pages").gameObject;
        root.SetActive(true);
        PlayerLoop.Step();
        return lp;
    }
}

public class CatalogueJobsTests
{
    static GameObject Products(NGUI3DLeftPanelController lp)
    {
        return lp.GetComponentInChildren<NGUIProductsListController>().listContainer;
    }

    [Fact]
    public void E1ClassPopupsNarrowTheProductList()
    {
        VendorServer server = Ui.Start();
        NGUI3DLeftPanelController lp = Ui.Catalogue();
        NGUIClassShowController cs = lp.GetComponent<NGUIClassShowController>();
        cs.ChangeBigClass(1);
        Assert.Equal(new[] { "客厅", "卧室" }, cs.bindingData_1);
        Assert.True(Ui.Lists(Products(lp), 4));
        cs.popList_1.ClickItem("卧室");
        Assert.Equal(new[] { "床" }, cs.bindingData_2);
        cs.popList_2.ClickItem("床");
        Assert.Equal("1006", cs.selectID);
        Assert.True(Ui.Lists(Products(lp), 2));
        Assert.Equal(new[] { "双人床", "床头柜" }, Ui.Texts(Products(lp), "Title"));
        server.Stop();
    }

    [Fact]
    public void E2ProductListPagesAndLoadsIcons()
    {
        VendorServer server = Ui.Start();
        NGUIProductsListController pl = Ui.Catalogue().GetComponentInChildren<NGUIProductsListController>();
        pl.GetJsonData("1001", 2);
        Assert.True(Ui.Lists(pl.listContainer, 1));
        Assert.Equal(new[] { "床头柜" }, Ui.Texts(pl.listContainer, "Title"));
        Assert.Equal(new[] { "1", "2" }, Array.ConvertAll(pl.pageContainer.GetComponentsInChildren<UIButton>(), b => b.name));
        Ui.Click(pl.pageContainer.transform.FindChild("1").gameObject);
        Assert.True(Ui.Lists(pl.listContainer, 4));
        Assert.Equal(new[] { "布艺沙发", "真皮沙发", "实木茶几", "双人床" }, Ui.Texts(pl.listContainer, "Title"));
        Assert.True(PlayerLoop.RunUntil(() => Array.TrueForAll(pl.listContainer.GetComponentsInChildren<NGUIProductUIController>(), t => t.isEnable), 100));
        Assert.Equal(8, ((Texture2D)pl.listContainer.GetComponentInChildren<UITexture>().mainTexture).width);

        pl.GetJsonData(Database.bigClassIDs[4], -1);
        Assert.True(Ui.Lists(pl.listContainer, 2));
        Assert.Equal(new[] { "晴天", "夜景" }, Ui.Texts(pl.listContainer, "Title"));

        server.Stop();
        pl.GetJsonData("1001", 1);
        Assert.True(PlayerLoop.RunUntil(() => pl.noData, 100));
        Assert.Equal(0, pl.listContainer.transform.childCount);
    }

    // A model placed in the 3D view, selected: its container (named by md5) with ObjectData, and the part picked.
    static HomeTypeCore.SelectedObject Selected(string mid, string part)
    {
        GameObject container = new GameObject("md5-" + mid);
        container.AddComponent<ObjectData>().lp = new LoadParams { mid = mid };
        GameObject sub = new GameObject(part);
        sub.transform.parent = container.transform;
        return new HomeTypeCore.SelectedObject { container = container, subList = new List<GameObject> { sub } };
    }

    [Fact]
    public void E3MaterialsOfTheSelectedPart()
    {
        VendorServer server = Ui.Start();
        NGUI3DLeftPanelController lp = Ui.Catalogue();
        Database.selectedObjects = new List<HomeTypeCore.SelectedObject> { Selected("20001", "cushion") };
        lp.SwitchClassAndMaterial("Material");
        NGUIMaterialsListController ml = lp.GetComponentInChildren<NGUIMaterialsListController>();
        Assert.True(Ui.Lists(ml.listContainer, 2));
        Assert.Equal(new[] { "米色布艺", "棕色皮革" }, Ui.Texts(ml.listContainer, "Title"));
        lp.ChangeMaterialList("frame");
        Assert.True(PlayerLoop.RunUntil(() => Ui.Texts(ml.listContainer, "Title").Contains("胡桃木"), 100));
        Assert.Equal(new[] { "橡木", "胡桃木" }, Ui.Texts(ml.listContainer, "Title"));

        // A model the catalogue doesn't hold: the part list answers 3001 and the panel shows no data.
        Database.selectedObjects[0] = Selected("99999", "cushion");
        ml.GetPartList(Database.selectedObjects[0]);
        Assert.True(PlayerLoop.RunUntil(() => ml.noData, 100));
        server.Stop();
    }

    [Fact]
    public void E4DescriptionBuyOpensTheProductPage()
    {
        VendorServer server = Ui.Start();
        NGUI3DLeftPanelController lp = Ui.Catalogue();
        NGUIProductsListController pl = lp.GetComponentInChildren<NGUIProductsListController>();
        pl.GetJsonData("1003", 1);
        Assert.True(Ui.Lists(pl.listContainer, 2));
        PlayerLoop.Step();
        string opened = null;
        Application.onOpenURL = u => opened = u;
        UICamera.lastTouchPosition = new Vector2(100, 100);
        Ui.Click(pl.listContainer.transform.GetChild(1).FindChild("DragIcon").gameObject);
        NGUIDescribeController dc = lp.transform.root.GetComponent<NGUIDescribeController>();
        Assert.True(PlayerLoop.RunUntil(() => dc.panel.activeSelf, 100));
        Assert.Equal("真皮沙发", dc.panel.transform.FindChild("Title").GetComponent<UILabel>().text);
        Assert.Equal("￥5899.00", dc.panel.transform.FindChild("Price").GetComponent<UILabel>().text);
        Assert.Equal("220x95x88 cm", dc.panel.transform.FindChild("Spec").GetComponent<UILabel>().text);
        Ui.Click(dc.panel.transform.FindChild("Button2").gameObject);
        Assert.Equal(server.url + "/product.html?modelId=20002", opened);
        Assert.True(new System.Net.Http.HttpClient().GetAsync(opened).Result.IsSuccessStatusCode);
        server.Stop();
    }
}
