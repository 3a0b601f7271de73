using System.Collections.Generic;
using System.Linq;
using HomeTypeCore;
using UnityEngine;
using Xunit;

// The plan editor's jobs and PRELOADHOMETYPE: the floor-plan editor of the HomeDesign scene the Player builds, after the start-up
// of StartupJobsTests, driven by the mouse and keys (plan points projected through the design camera) and its NGUI
// widgets.
public class HomeDesignJobsTests : System.IDisposable
{
    VendorServer server;
    CameraDesignController cdc;
    Vector3 o;

    // Start-up to the editor; the pending notice closed; o: a plan point left below the view's centre.
    void Editor()
    {
        server = Ui.Start();
        Ui.CloseNotice();
        PlayerLoop.RunUntil(() => false, 3);
        cdc = Object.FindObjectOfType<CameraDesignController>();
        o = new Vector3(Mathf.Round(cdc.transform.position.x) - 2, Mathf.Round(cdc.transform.position.y) - 2, 0);
    }

    // The tracing picture's name is static, so the tracing-picture test's picture would carry over into later editors.
    public void Dispose()
    {
        server.Stop();
        Database.stencilFileName = string.Empty;
    }

    void Move(Vector3 plan)
    {
        Input.mousePosition = cdc.camera.WorldToScreenPoint(o + plan);
        PlayerLoop.Step();
    }

    // A click, a third of a second after the last (two within 0.3 s on a wall are a double click).
    void Click(Vector3 plan, int button = 0)
    {
        PlayerLoop.RunUntil(() => false, 16);
        Move(plan);
        Input.SetMouseButton(button, true);
        PlayerLoop.Step();
        Input.SetMouseButton(button, false);
        PlayerLoop.Step();
    }

    void Drag(Vector3 from, Vector3 to)
    {
        Move(from);
        Input.SetMouseButton(0, true);
        for (int i = 0; i <= 15; i++) Move(Vector3.Lerp(from, to, i / 15f));
        Input.SetMouseButton(0, false);
        PlayerLoop.Step();
    }

    static void Key(KeyCode key, bool held = false)
    {
        Input.SetKey(KeyCode.LeftControl, held);
        Input.SetKey(key, true);
        PlayerLoop.Step();
        Input.SetKey(key, false);
        PlayerLoop.Step();
        Input.SetKey(KeyCode.LeftControl, false);
    }

    static void Press(string path)
    {
        UICamera.Notify(GameObject.Find(path), "OnClick", null);
        PlayerLoop.Step();
    }

    // A 4 m x 3 m room drawn with the straight brush: four corners, then the first again to close it.
    Polygon Room()
    {
        Press("Room/brushStraight_0");
        foreach (Vector3 p in new[] { Vector3.zero, new Vector3(4, 0), new Vector3(4, 3), new Vector3(0, 3), Vector3.zero }) Click(p);
        return cdc.polygons[cdc.polygons.Count - 1];
    }

    [Fact]
    public void EditorLoadsAndReportsToTheHost()
    {
        List<string> calls = new List<string>();
        server = new VendorServer(Host.Site()).Start();
        Host.App();
        Application.onExternalCall = (f, a) => calls.Add(a[0].ToString());
        Host.UpdateScene(server.url);
        Assert.True(PlayerLoop.RunUntil(() => Host.Shows("Register"), 100000));
        Object.FindObjectOfType<ClientInit>().SuperEnter();
        Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "HomeDesign", 2000));
        PlayerLoop.RunUntil(() => false, 3);
        Camera cam = Object.FindObjectOfType<CameraDesignController>().camera;
        Assert.Contains("Complete_Initialization", calls);
        Assert.Empty(Object.FindObjectOfType<CameraDesignController>().polygons);
        Assert.Equal((int)(Screen.height / (2 * cam.orthographicSize)), GameObject.Find("Rule/Sprite").GetComponent<UISprite>().width);
        Assert.True(Ui.Comm().ngui_SystemNotice.activeSelf);
        Assert.Equal("第一层", GameObject.Find("Build/List").GetComponent<UIPopupList>().value);
    }

    [Fact]
    public void StraightBrushClosesARoom()
    {
        Editor();
        Polygon p = Room();
        Assert.True(p.isLoop);
        Assert.Equal(12f, Mathf.Abs(p.area), 3);
        Assert.Equal(4, p.vs.Count);
        foreach (Vector3 v in new[] { o, o + new Vector3(4, 0), o + new Vector3(4, 3), o + new Vector3(0, 3) }) Assert.Contains(v, p.vs);
        // The free brush: the third corner snaps to the second's x, a click within the loop threshold of the first closes it.
        Press("Room/brushFree_0");
        foreach (Vector3 v in new[] { new Vector3(6, 0), new Vector3(8, 0), new Vector3(8.06f, 2), new Vector3(6, 2), new Vector3(6.1f, 0.1f) }) Click(v);
        Assert.Equal(2, cdc.polygons.Count);
        p = cdc.polygons[1];
        Assert.True(p.isLoop);
        Assert.Contains(o + new Vector3(8, 2), p.vs);
        Assert.Equal(4f, Mathf.Abs(p.area), 3);
    }

    [Fact]
    public void EachToolSetsTheOperationAndItsDefault()
    {
        Editor();
        Press("Door/door_1");
        Assert.Equal(DesginOps.door, CameraDesignController.currentOperate);
        Assert.Equal(Database.defaultDoors[1].width, CameraDesignController.curDWProperty.width);
        Press("Window/window_0");
        Assert.Equal(DesginOps.window, CameraDesignController.currentOperate);
        Assert.Equal(Database.defaultWindows[0].url, CameraDesignController.curDWProperty.modelurl);
        Press("Stairs/stairs_0");
        Assert.Equal(DesginOps.stairs, CameraDesignController.currentOperate);
        Assert.Equal((int)(Database.layerHeights[0] / Database.defaultStairs[0].rise), CameraDesignController.curDWProperty.tilingNum);
        Press("Label/label_2");
        Assert.Equal("LabelMaterial_2", CameraDesignController.curDWProperty.iconMatResource);
        Press("Post/post_1");
        Assert.Equal(DesginOps.post, CameraDesignController.currentOperate);
        Assert.Equal(PostType.circular, CameraDesignController.curDWProperty.postType);
    }

    [Fact]
    public void ARoomTemplateDroppedBecomesItsPolygon()
    {
        Editor();
        Press("Room/dragHome_Home12");
        Move(new Vector3(3, 3));
        Click(new Vector3(3, 3));
        Polygon p = Assert.Single(cdc.polygons);
        Assert.True(p.isLoop);
        Assert.Equal(6, p.vs.Count);
        Assert.Equal(12f, Mathf.Abs(p.area), 3);
    }

    [Fact]
    public void DoorsWindowsStairsLabelsAndPosts()
    {
        Editor();
        Polygon p = Room();
        Click(new Vector3(2, 0));
        Assert.Equal(ElementType.line, CameraDesignController.selected.type);
        Press("Door/door_0");
        Click(new Vector3(1.5f, 0));
        HoleData door = Assert.Single(p.holes);
        Assert.Equal(Database.defaultDoors[0].width, (door.holeP1 - door.holeP0).magnitude, 3);
        Click(new Vector3(3.2f, 0), 1);
        Click(new Vector3(3.2f, 0));
        Press("Window/window_0");
        Click(new Vector3(3.2f, 0));
        Assert.Equal(2, p.holes.Count);
        Press("Stairs/stairs_0");
        Click(new Vector3(2, 1.5f));
        Assert.Single(p.stairsData);
        Press("Label/label_1");
        Click(new Vector3(1, 2));
        Assert.Single(p.labelData);
        Press("Post/post_0");
        Click(new Vector3(8, 1));
        Press("Post/post_1");
        Click(new Vector3(8, 3));
        Assert.Equal(3, cdc.polygons.Count);
        Assert.True(cdc.polygons[1].isPost && cdc.polygons[2].isPost);
        Assert.True(cdc.polygons[1].vs[2] - cdc.polygons[1].vs[0] == new Vector3(0.4f, 0.4f));
        Assert.Equal(Database.postSubdivision, cdc.polygons[2].vs.Count);
    }

    [Fact]
    public void APointDraggedMovesAndASelectedWallTakesATypedLength()
    {
        Editor();
        Polygon p = Room();
        Drag(new Vector3(0, 3), new Vector3(-1, 4));
        Assert.Contains(o + new Vector3(-1, 4), p.vs);
        Click(new Vector3(2, 0));
        Assert.True(cdc.nguiLengthMenu.activeSelf);
        UIInput length = cdc.nguiLengthMenu.GetComponentInChildren<UIInput>();
        Assert.Equal("400", length.value);
        length.value = "550";
        Press("LengthMenu/OK");
        List<Vector3> bottom = p.vs.FindAll(v => v.y == o.y);
        Assert.Equal(2, bottom.Count);
        Assert.Equal(5.5f, (bottom[0] - bottom[1]).magnitude, 3);
        Key(KeyCode.Z, true);
        Assert.Contains(o + new Vector3(4, 0), p.vs);
    }

    [Fact]
    public void MeasureShowsTheWallLengthsAndTheArea()
    {
        Editor();
        Room();
        Assert.Equal("12.00", cdc.nguiAreaText.text);
        Assert.Equal("12.00", cdc.nguiTotalAreaText.text);
        Assert.Equal(12f, Database.homeArea, 3);
        Press("UI_Design_Root/ShowMeasure");
        List<string> texts = new List<string>();
        foreach (UILabel l in cdc.measureContainer.GetComponentsInChildren<UILabel>()) texts.Add(l.text);
        Assert.Equal(new[] { "300 cm", "300 cm", "400 cm", "400 cm" }, texts.OrderBy(t => t));
    }

    [Fact]
    public void RotateAlignBalconyHideAndStagger()
    {
        Editor();
        Polygon p = Room();
        Click(new Vector3(2, 0));
        Press("UI_Design_Root/ToHideSegment");
        Assert.Single(p.GetRoot.GetComponentsInChildren<ElementController>(), e => e.name.StartsWith("Line_hide_"));
        // A balcony: an open line from the room's right wall, closed by the balcony button.
        Press("Room/brushStraight_0");
        foreach (Vector3 v in new[] { new Vector3(4, 0.5f), new Vector3(6, 0.5f), new Vector3(6, 2.5f), new Vector3(4, 2.5f) }) Click(v);
        Click(new Vector3(4, 2.5f), 1);
        Polygon balcony = cdc.polygons[1];
        Click(new Vector3(6, 1.5f));
        Press("UI_Design_Root/Balcony");
        Assert.True(balcony.isBalcony && !balcony.isLoop);
        Assert.Equal(4, balcony.balconyFaceVS.Count);
        Click(new Vector3(2, 1.5f));
        Assert.Equal(ElementType.face, CameraDesignController.selected.type);
        Press("UI_Design_Root/SetAlignCenter");
        Assert.True((Vector2)cdc.transform.position == (Vector2)(o + new Vector3(2, 1.5f)));
        Press("UI_Design_Root/Rotation");
        // Turned 45 degrees about its centre: the corners keep their 2.5 m from it.
        Assert.All(p.vs, v => Assert.Equal(2.5f, (v - o - new Vector3(2, 1.5f)).magnitude, 1));
        Assert.DoesNotContain(o, p.vs);
        Click(new Vector3(2, 1.5f), 1);
        Click(new Vector3(2, 1.5f));
        Press("UI_Design_Root/Staggered");
        Press("StaggeredMenu/OK");
        Assert.All(p.vs, v => Assert.Equal(-0.6f, v.z, 3));
    }

    [Fact]
    public void DeleteAndUndo()
    {
        Editor();
        Polygon p = Room();
        Click(new Vector3(2, 1.5f));
        Key(KeyCode.Delete);
        Assert.Empty(cdc.polygons);
        Key(KeyCode.Z, true);
        p = Assert.Single(cdc.polygons);
        Assert.Equal(12f, Mathf.Abs(p.area), 3);
        Click(new Vector3(4, 3));
        Assert.Equal(ElementType.point, CameraDesignController.selected.type);
        Press("UI_Design_Root/Delete");
        Assert.Equal(3, p.vs.Count);
        Assert.DoesNotContain(o + new Vector3(4, 3), p.vs);
        Key(KeyCode.Z, true);
        Assert.Contains(o + new Vector3(4, 3), p.vs);
        Click(new Vector3(2, 1.5f));
        Press("UI_Design_Root/Rotation");
        Key(KeyCode.Z, true);
        Assert.Contains(p.vs, v => (v - o).magnitude < 0.001f);
    }

    [Fact]
    public void AStoreyAddedOverTwoRoomsCopiesEachUnderItsOwnKey()
    {
        Editor();
        Room();
        Press("Room/brushStraight_0");
        foreach (Vector3 p in new[] { new Vector3(6, 0), new Vector3(8, 0), new Vector3(8, 2), new Vector3(6, 2), new Vector3(6, 0) }) Click(p);
        Press("Build/Add");
        List<Polygon> copies = cdc.polygons.FindAll(p => p.buildLayer == 1);
        Assert.Equal(2, copies.Count);
        Assert.NotEqual(copies[0].md5, copies[1].md5);
    }

    [Fact]
    public void StoreysAddedSwitchedHeightClampedAndDeleted()
    {
        Editor();
        Room();
        Press("Build/Add");
        Assert.Equal(1, Database.curBuildLayer);
        Assert.Equal("共二层", GameObject.Find("Build/Total").GetComponent<UILabel>().text);
        Assert.Equal(2, cdc.polygons.Count);
        Assert.Equal(1, cdc.polygons[1].buildLayer);
        UIInput height = GameObject.Find("Build/Height").GetComponent<UIInput>();
        height.value = "9";
        Press("Build/Submit");
        Assert.Equal("5.50", height.value);
        height.value = "1";
        Assert.Equal(2.2f, Database.layerHeights[1]);
        GameObject.Find("Build/List").GetComponent<UIPopupList>().value = "第一层";
        Assert.Equal(0, Database.curBuildLayer);
        Assert.Equal("2.80", height.value);
        for (int i = 0; i < 9; i++) Press("Build/Add");
        Assert.Equal(Database.layerLimit, Database.layerHeights.Count);
        Assert.Equal(Database.layerLimit, Database.totalBuilder);
        Assert.Equal("本系统只支持10层！", Ui.Comm().v_message);
        Press("Build/Delete");
        Assert.Equal(Database.layerLimit - 1, Database.layerHeights.Count);
    }

    [Fact]
    public void GridAndLabelsShownAndHidden()
    {
        Editor();
        Polygon p = Room();
        Press("Label/label_1");
        Click(new Vector3(1, 2));
        GameObject label = p.GetRoot.transform.FindChild("Label_" + p.id).gameObject;
        Press("UI_Design_Root/ShowLabel");
        Assert.False(label.activeSelf);
        Press("UI_Design_Root/ShowLabel");
        Assert.True(label.activeSelf);
        bool grid = cdc.showGrid;
        Press("UI_Design_Root/ShowGrid");
        Assert.Equal(!grid, cdc.showGrid);
        Press("UI_Design_Root/ShowGrid");
        Assert.Equal(grid, cdc.showGrid);
    }

    [Fact]
    public void ATracingPictureIsChosenCopiedShownAndHidden()
    {
        string dir = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "plan-" + System.Guid.NewGuid().ToString("N"))).FullName;
        System.IO.File.WriteAllBytes(System.IO.Path.Combine(dir, "plan.png"), new Texture2D(1000, 600).EncodeToPNG());
        Editor();
        Press("UI_Design_Root/ImportPicture");
        NGUIImportPictureController browser = Ui.Comm().ngui_importPicture.GetComponent<NGUIImportPictureController>();
        Assert.True(browser.gameObject.activeSelf);
        System.Func<string, GameObject> item = name => browser.listContainer.GetComponentsInChildren<UILabel>().First(l => l.text == name).transform.parent.gameObject;
        foreach (string part in new[] { System.IO.Path.GetPathRoot(dir) }.Concat(dir.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries)))
            UICamera.Notify(item(part), "OnDoubleClick", null);
        UICamera.Notify(item("plan.png"), "OnClick", null);
        PlayerLoop.RunUntil(() => browser.currentPreivew != "", 10);
        Press("ImportPicture/OK");
        GameObject plane = cdc.sentcilPlane.gameObject;
        Assert.True(PlayerLoop.RunUntil(() => plane.activeSelf, 10));
        Assert.True(System.IO.File.Exists(Application.dataPath + "/tem.png"));
        Assert.Equal(1000, plane.renderer.sharedMaterial.mainTexture.width);
        Assert.False(cdc.showGrid);
        Press("UI_Design_Root/ShowHideStencil");
        Assert.False(plane.activeSelf);
        Press("UI_Design_Root/ShowHideStencil");
        Assert.True(plane.activeSelf);
        Press("UI_Design_Root/ImportPicture");
        System.IO.File.Delete(Application.dataPath + "/tem.png");
        UICamera.Notify(item("plan.png"), "OnDoubleClick", null);
        Assert.True(PlayerLoop.RunUntil(() => System.IO.File.Exists(Application.dataPath + "/tem.png"), 10));
        Press("UI_Design_Root/ImportPicture");
        Press("ImportPicture/Close");
        Assert.False(browser.gameObject.activeSelf || Database.isScreenWindowPop);
        Assert.Equal(new Vector3(0.75f, 0.5f, 1), Utility.ScalePicture(150, 100, 1.8f, 0.5f));
    }

    [Fact]
    public void TheThreeDViewNeedsARoomAndGetsThePlan()
    {
        Editor();
        NGUICommUIController comm = Ui.Comm();
        Press("UI_Design_Root/EnterRoom");
        Assert.True(PlayerLoop.RunUntil(() => comm.ngui_noRoom.activeSelf, 10));
        Assert.Equal("HomeDesign", Application.loadedLevelName);
        Press("UI_Comm_Root/NoRoom/Close");
        Polygon p = Room();
        Click(new Vector3(2, 0));
        Click(new Vector3(2, 0));
        Assert.Equal(4, p.vs.Count);
        Press("Stairs/stairs_0");
        Click(new Vector3(2, 1.5f));
        List<string> replies = new List<string>();
        Application.onExternalCall = (f, a) => replies.Add(a[0].ToString());
        Press("UI_Design_Root/EnterRoom");
        Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "3dView", 10));
        p = Assert.Single(Database.pd.polygons);
        Assert.Contains(o + new Vector3(4, 3), p.vs);
        // The served stairs: the base and each step loaded in the view.
        StairsData stairs = Assert.Single(p.stairsData);
        System.Func<string, int> loaded = url => { GameObject c = GameObject.Find(HomeTypeCore.Utility.MD5Encrypt(url)); return c ? c.transform.childCount : 0; };
        Assert.True(PlayerLoop.RunUntil(() => loaded(stairs.stepModelurl) == stairs.tilingNum, 200));
        Assert.Equal(1, loaded(stairs.baseModelurl));
        Assert.DoesNotContain(replies, r => r.Contains("URLError"));
    }

    [Fact]
    public void ANewPlanFromTheTopMenuAndFromTheEditor()
    {
        Editor();
        NGUICommUIController comm = Ui.Comm();
        Press("Room/dragHome_Home11");
        Click(new Vector3(3, 3));
        Assert.False(Database.userInfo.isSaved);
        Press("Topmenu/New");
        Assert.True(PlayerLoop.RunUntil(() => comm.ngui_newHint.activeSelf, 10));
        Press("NewHint/NoSave");
        PlayerLoop.RunUntil(() => false, 3);
        cdc = Object.FindObjectOfType<CameraDesignController>();
        Assert.Empty(cdc.polygons);
        Room();
        Press("UI_Design_Root/New");
        PlayerLoop.RunUntil(() => false, 3);
        cdc = Object.FindObjectOfType<CameraDesignController>();
        Assert.Empty(cdc.polygons);
        Room();
        Assert.Single(cdc.polygons);
    }

    [Fact]
    public void ThePlanSavedAsHomeXmlOpensAgainTheSame()
    {
        Editor();
        Polygon p = Room();
        Click(new Vector3(2, 0));
        Press("Door/door_0");
        Click(new Vector3(1.5f, 0));
        Press("Build/Add");
        GameObject.Find("Build/Height").GetComponent<UIInput>().value = "3.2";
        string file = System.IO.Path.Combine(server.root, "home.xml");
        cdc.GetXmlDocument().Save(file);
        Database.pd = new ProductData();
        Database.layerHeights = new List<float> { 2.8f };
        cdc.HandleOnOpen("file://" + file);
        Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<CameraDesignController>() != cdc, 20));
        PlayerLoop.RunUntil(() => false, 3);
        cdc = Object.FindObjectOfType<CameraDesignController>();
        Assert.Equal(2, cdc.polygons.Count);
        Assert.Equal(new[] { 2.8f, 3.2f }, Database.layerHeights);
        Polygon back = cdc.polygons.Find(x => x.buildLayer == 0);
        Assert.Equal(p.vs, back.vs);
        HoleData door = Assert.Single(back.holes);
        Assert.Equal(Database.defaultDoors[0].width, (door.holeP1 - door.holeP0).magnitude, 3);
        Assert.Equal("共二层", GameObject.Find("Build/Total").GetComponent<UILabel>().text);
    }

    static string Plan(params string[] rooms)
    {
        string xml = "<info scene_version=\"v1.3\"><layerHeights>2.8</layerHeights><homeType designCameraPos=\"2,1.5,-10\" designCameraSize=\"5\">";
        foreach (string vs in rooms) xml += "<polygon isLoop=\"True\" isBalcony=\"False\" buildLayer=\"0\" layerHeight=\"2.8\" rootId=\"1\"><vs>" + vs + "</vs></polygon>";
        return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(xml + "</homeType></info>"));
    }

    // The page's command to the editor: the plan of a saved room (after the default province and city), then of a URL.
    [Fact]
    public void PreloadHomeTypeOpensARoomOrAPlanUrlWithTheDefaultPlace()
    {
        Editor();
        Ui.Post(server, "tradeId", "diy3d_addRoom", "roomName", "客厅", "xmlFile", Plan("0,0,0;4,0,0;4,3,0;0,3,0"));
        Ui.Post(server, "tradeId", "diy3d_addRoom", "roomName", "两室", "xmlFile", Plan("0,0,0;4,0,0;4,3,0;0,3,0", "6,0,0;9,0,0;9,3,0;6,3,0"));
        Object.FindObjectOfType<CommScript>().UnityFun("command=PreloadHomeType;roomId=1;defaultProvince=440000;defaultCity=440300");
        Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<CameraDesignController>() != cdc, 20));
        PlayerLoop.RunUntil(() => false, 3);
        Assert.Equal("440000", Database.defaultProvinceId);
        Assert.Equal(2, Database.defaultCityIndex);
        Assert.Equal("客厅", Database.userInfo.roomName);
        cdc = Object.FindObjectOfType<CameraDesignController>();
        Assert.Contains(new Vector3(4, 3, 0), Assert.Single(cdc.polygons).vs);
        Object.FindObjectOfType<CommScript>().UnityFun("command=PreloadHomeType;url=" + server.url + "/upload/rooms/2/home.xml");
        Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<CameraDesignController>() != cdc, 20));
        PlayerLoop.RunUntil(() => false, 3);
        Assert.Equal(2, Object.FindObjectOfType<CameraDesignController>().polygons.Count);
    }
}
