using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using Xunit;

// Helpers of the UI jobs, which run in the Player's scenes against the vendor server stand-in.
static class Ui
{
    // Start-up (Config's chain fills Database from the server) up to UI_Comm and HomeDesign.
    public static VendorServer Start()
    {
        VendorServer server = new VendorServer(Host.Site()).Start();
        Assert.True(Host.Boot(server));
        return server;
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

    // The first object the catalogue or a command placed from url (its container is named by the url's md5).
    public static Transform Placed(string url) { return GameObject.Find(HomeTypeCore.Utility.MD5Encrypt(url)).transform.GetChild(0); }

    public static void Click(GameObject go)
    {
        UICamera.Notify(go, "OnClick", null);
    }

    // A click on a control of UI_Comm (path below its root), then the frames it starts.
    public static void Click(string path)
    {
        Click(GameObject.Find("UI_Comm_Root/" + path));
        PlayerLoop.RunUntil(() => false, 5);
    }

    // A request as the client sends it, for a step before the job (e.g. the save that gave the room its id).
    public static LitJson.JsonData Post(VendorServer server, params string[] fields)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
        using (HttpClient http = new HttpClient())
            return LitJson.JsonMapper.ToObject(http.PostAsync(server.url + "/diy3d/json.html", new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
    }

    // Furniture placed in the 3D view by the page's LoadObject command, in the room's middle.
    public static void Place(VendorServer server, string mid)
    {
        UnityEngine.Object.FindObjectOfType<CommScript>().UnityFun("command=LoadObject;mid=" + mid + ";url=" + server.url + "/upload/catalogue/" + mid + ".ec;position=2,0,1.5");
        PlayerLoop.Step();
        Assert.True(PlayerLoop.RunUntil(() => !Database.state.busy, 100));
    }

    // The user closes the notice that pops up in the plan editor after start-up.
    public static void CloseNotice()
    {
        Assert.True(PlayerLoop.RunUntil(() => Comm().ngui_SystemNotice.activeSelf, 10));
        Click(GameObject.Find("UI_Comm_Root/SystemNotice/Close"));
    }

    // The UI_Comm scene's controller, after start-up.
    public static NGUICommUIController Comm()
    {
        PlayerLoop.Step();
        return UnityEngine.Object.FindObjectOfType<NGUICommUIController>();
    }

    // The 3dView scene entered from the plan editor with a plan (Database.pd filled from its home XML, then
    // "3dView" loaded), once the house is built; the page's replies still reach the handler set before.
    public static void View3d(string home)
    {
        Assert.True(Database.xmlManager.ParseHomeXML(home));
        bool built = false;
        Action<string, object[]> page = Application.onExternalCall;
        Application.onExternalCall = (name, args) => { built |= (string)args[0] == "CompleteHomeCreate"; if (page != null) page(name, args); };
        Application.LoadLevel("3dView");
        Assert.True(PlayerLoop.RunUntil(() => built, 500));
        PlayerLoop.RunUntil(() => PlayerLoop.pendingCoroutines == 0, 200);
        Application.onExternalCall = page;
    }

    // The 3D view's catalogue, entered with a 4 x 3 m room.
    public static NGUI3DLeftPanelController Catalogue()
    {
        View3d("<info scene_version=\"v1.3\"><homeType designCameraPos=\"2,1.5,-10\" designCameraSize=\"5\">"
            + "<polygon isLoop=\"True\" isBalcony=\"False\" buildLayer=\"0\" layerHeight=\"2.8\" rootId=\"1\"><vs>0,0,0;0,3,0;4,3,0;4,0,0</vs></polygon></homeType></info>");
        return UnityEngine.Object.FindObjectOfType<NGUI3DLeftPanelController>();
    }
}

public class CatalogueJobsTests
{
    static GameObject Products(NGUI3DLeftPanelController lp)
    {
        return lp.GetComponentInChildren<NGUIProductsListController>().listContainer;
    }

    [Fact]
    public void ClassPopupsNarrowTheProductList()
    {
        VendorServer server = Ui.Start();
        NGUI3DLeftPanelController lp = Ui.Catalogue();
        NGUIClassShowController cs = lp.GetComponent<NGUIClassShowController>();
        Ui.Click(GameObject.Find("UI_View_Root/LeftPanel/Tag1"));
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
    public void ProductListPagesAndLoadsIcons()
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

        Ui.Click(GameObject.Find("UI_View_Root/LeftPanel/Tag4")); // the background skins
        Assert.True(Ui.Lists(pl.listContainer, 2));
        Assert.Equal(new[] { "晴天", "夜景" }, Ui.Texts(pl.listContainer, "Title"));

        server.Stop();
        pl.GetJsonData("1001", 1);
        Assert.True(PlayerLoop.RunUntil(() => pl.noData, 100));
        Assert.Equal(0, pl.listContainer.transform.childCount);
    }

    [Fact]
    public void MaterialsOfTheSelectedPart()
    {
        VendorServer server = Ui.Start();
        Ui.CloseNotice();
        NGUI3DLeftPanelController lp = Ui.Catalogue();
        Ui.Place(server, "20001");
        // The user clicks the sofa's cushion in the view.
        CameraViewController view = UnityEngine.Object.FindObjectOfType<CameraViewController>();
        view.StopSlowAction();
        Input.mousePosition = view.camera.WorldToScreenPoint(new Vector3(2, 0.7f, 1.5f));
        foreach (bool down in new[] { true, false })
        {
            Input.SetMouseButton(0, down);
            PlayerLoop.Step();
        }
        Assert.Equal("cushion", Assert.Single(Database.selectedObjects).subList[0].name);
        lp.SwitchClassAndMaterial("Material");
        NGUIMaterialsListController ml = lp.GetComponentInChildren<NGUIMaterialsListController>();
        Assert.True(Ui.Lists(ml.listContainer, 2));
        Assert.Equal(new[] { "米色布艺", "棕色皮革" }, Ui.Texts(ml.listContainer, "Title"));
        lp.ChangeMaterialList("frame");
        Assert.True(PlayerLoop.RunUntil(() => Ui.Texts(ml.listContainer, "Title").Contains("胡桃木"), 100));
        Assert.Equal(new[] { "橡木", "胡桃木" }, Ui.Texts(ml.listContainer, "Title"));
        server.Stop();
    }

    [Fact]
    public void DescriptionBuyOpensTheProductPage()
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
        GameObject tile = pl.listContainer.transform.GetChild(1).FindChild("DragIcon").gameObject;
        Ui.Click(tile);
        NGUIDescribeController dc = lp.transform.root.GetComponent<NGUIDescribeController>();
        Assert.True(PlayerLoop.RunUntil(() => dc.panel.activeSelf, 100));
        // The mouse leaves the tile for the pop-up, which stays.
        UICamera.Notify(tile, "OnHover", false);
        UICamera.Notify(dc.panel, "OnHover", true);
        PlayerLoop.RunUntil(() => false, 3);
        Assert.True(dc.panel.activeSelf);
        Assert.Equal("真皮沙发", dc.panel.transform.FindChild("Title").GetComponent<UILabel>().text);
        Assert.Equal("￥5899.00", dc.panel.transform.FindChild("Price").GetComponent<UILabel>().text);
        Assert.Equal("220x95x88 cm", dc.panel.transform.FindChild("Spec").GetComponent<UILabel>().text);
        Ui.Click(dc.panel.transform.FindChild("Button2").gameObject);
        Assert.Equal(server.url + "/product.html?modelId=20002", opened);
        server.Stop();
    }
}
