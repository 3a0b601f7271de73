/*
 * Checks the 3D view end to end. Enter starts the server, records the first argument of every
 * external call in replies, and loads 3dView from the XML that Home writes: a 4 x 3 m room with a
 * sofa. Tests then act through Mouse, Key, Click and Drag, drop catalogue rows with Drop, or send
 * text commands to CommScript, stepping PlayerLoop until loads finish. Results are read back from
 * meshes, placed models, Database and replies, and each test stops the server it started.
 * Positions are compared as Vector3 strings, which Unity rounds to one decimal, so small float
 * errors pass.
 */
using System;
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;

// The 3D view jobs in the 3dView scene the Player builds, entered with a plan as the plan editor does:
// Database.pd filled from a home XML, then "3dView" loaded; driven by the stand-in's input and the scene's widgets.
public class View3dJobsTests
{
    // A 4 x 3 m room on storey 0, its first wall in oak, a sofa placed at (1,0,1), the user's sky.
    static string Home(string server, string more, string upstairs, string hole)
    {
        // Every model, material and sky url points under the server's upload/catalogue folder; the
        // more and hole fragments write {cat} for it, replaced below.
        string cat = server + "/upload/catalogue/";
        // A non-empty upstairs adds a 3 m storey to layerHeights, giving "2.8,3". Plan vertices
        // (x, y) become world (x, z), so the room spans x 0..4 and z 0..3.
        return "<info scene_version=\"v1.3_1\"><userCubmeap>command=ChangeCubemap;mid=30001;url=" + cat + "30001.ec</userCubmeap><layerHeights>2.8" + (upstairs != "" ? ",3" : "") + "</layerHeights>"
            + "<senenRender count=\"0\" renderType=\"StaticFrame\"></senenRender><homeType designCameraPos=\"2,1.5,-10\" designCameraSize=\"5\">"
            + "<polygon isLoop=\"True\" isBalcony=\"False\" buildLayer=\"0\" layerHeight=\"2.8\" rootId=\"1\"><vs>0,0,0;0,3,0;4,3,0;4,0,0</vs>"
            + "<wallInnerObjsMat>" + cat + "oak.ec,,,</wallInnerObjsMat><wallInnerObjsMatMid>30301,,,</wallInnerObjsMatMid>" + hole.Replace("{cat}", cat) + "</polygon>" + upstairs + "</homeType>"
            + "<container childCount=\"1\" setLayer=\"Furniture_Invisible\" animType=\"NONE\"><param><mid>20001</mid><url>" + cat + "20001.ec</url></param>"
            + "<sub><subObject><position>1,0,1</position><rotation>0,0,0,1</rotation></subObject></sub></container>" + more.Replace("{cat}", cat) + "</info>";
    }

    /// <summary>
    /// Holds the first argument of each external call in arrival order; tests clear it just before
    /// the step whose replies they check.
    /// </summary>
    readonly List<string> replies = new List<string>();
    VendorServer server;
    CameraViewController view;

    /// <summary>
    /// The external-call hook is set before the scene is built so that the build's own calls,
    /// CompleteHomeCreate among them, land in replies. The view found is kept in the field that the
    /// later helpers use.
    /// </summary>
    CameraViewController Enter(string more = "", string upstairs = "", string hole = "")
    {
        server = Ui.Start();
        Ui.CloseNotice();
        Application.onExternalCall = (name, args) => replies.Add((string)args[0]);
        // The plan is built against this server's url, so every catalogue load goes to it.
        Ui.View3d(Home(server.url, more, upstairs, hole));
        Assert.Contains("CompleteHomeCreate", replies);
        return view = GameObject.Find("CameraView").GetComponent<CameraViewController>();
    }

    /// <summary>
    /// Room parts hang under the room root as "True_" plus the part name. Wall names carry a pair
    /// of plan vertex indices: 0,1 runs along x = 0, 1,2 along z = 3, 2,3 along x = 4 and 3,0 along
    /// z = 0.
    /// </summary>
    static Transform Child(Model3D room, string name) { return room.root.transform.FindChild("True_" + name); }

    /// <summary>
    /// Returns the shared mesh's bounds in the mesh's own axes; the wall and skirting checks below
    /// read heights from z.
    /// </summary>
    static Bounds Mesh(Transform t) { return t.GetComponent<MeshFilter>().sharedMesh.bounds; }

    // A 0.9 x 2.1 m door in the middle of the east wall, as the plan editor saves it.
    const string Door = "<holedata holeType=\"Door\" id=\"0\" doorDirction=\"IN\" v0=\"4,3,0\" v1=\"4,0,0\"><rate>0.5</rate><center>4,1.5,0</center>"
        + "<segmentIndex>2,3</segmentIndex><size>0.9,2.1,0,0</size><worldCenter>4,0,1.5</worldCenter><worldRotation>0,0.7071068,0,0.7071068</worldRotation>"
        + "<holeP0>4,1.95,0</holeP0><holeP1>4,1.05,0</holeP1><modelurl>{cat}20201.ec</modelurl><mid>20201</mid><animType>REVOLVE</animType><setLayer>Building</setLayer></holedata>";

    [Fact]
    public void HouseIsBuiltFromThePlan()
    {
        Enter("", "", Door);
        // One outline polygon yields exactly one Model3D.
        Model3D room = Assert.Single(view.model3ds);
        // The door's notch in the east wall, 2.1 m high, and its skirting in two pieces.
        Mesh east = Child(room, "wall_inner_2,3").GetComponent<MeshFilter>().sharedMesh;
        // The door opening gives the east wall 11 vertices, one of them at z = -2.1, the door's
        // height.
        Assert.Equal(11, east.vertexCount);
        Assert.Contains(east.vertices, v => Mathf.Abs(v.z + 2.1f) < 1e-4f);
        Assert.Equal(8, Child(room, "wall_footLine_2,3").GetComponent<MeshFilter>().sharedMesh.vertexCount);
        // The door model stands at the hole's worldCenter (4, 0, 1.5), the plan centre (4, 1.5)
        // moved into world x, z.
        Assert.Equal(new Vector3(4, 0, 1.5f).ToString(), Ui.Placed(server.url + "/upload/catalogue/20201.ec").position.ToString());
        // The floor face covers the whole 4 x 3 m outline, with no thickness.
        Assert.Equal(new Vector3(4, 3, 0), Mesh(room.root.transform.FindChild("Face_Full")).size);
        Assert.Equal(2.8f, Mesh(Child(room, "wall_inner_0,1")).size.z, 3);
        Assert.Equal(Database.wallLineHeight, Mesh(Child(room, "wall_footLine_0,1")).size.z, 3);
        // Wall 0,1 takes entry 0 of both lists: oak for its material and 30301 as its pid. The
        // other entries are empty.
        Assert.StartsWith("oak", Child(room, "wall_inner_0,1").renderer.sharedMaterial.name);
        Assert.Equal("30301", Child(room, "wall_inner_0,1").GetComponent<Model3DController>().fma.pid);
        Assert.Equal(new Vector3(1, 0, 1), Ui.Placed(server.url + "/upload/catalogue/20001.ec").position);
        // The ChangeCubemap command in userCubmeap, with mid 30001, sets the skybox.
        Assert.Equal("skybox_30001", RenderSettings.skybox.name);
        server.Stop();
    }

    // The user's mouse: a button pressed at a point of the world as the view camera shows it, moved, released.
    Vector3 Screen(Vector3 world) { return view.camera.WorldToScreenPoint(world); }

    /// <summary>
    /// Sets the pointer and the button, then runs one frame so the view's update sees the change. A
    /// click is therefore two calls, press then release.
    /// </summary>
    static void Mouse(int button, bool down, Vector3 at)
    {
        Input.mousePosition = at;
        Input.SetMouseButton(button, down);
        PlayerLoop.Step();
    }

    /// <summary>
    /// Sends one whole NGUI drag: start, a single move of dx pixels, a zero move, then the end. One
    /// frame follows so the result is applied.
    /// </summary>
    static void Drag(GameObject widget, float dx)
    {
        UICamera.Notify(widget, "OnDragStart", null);
        UICamera.Notify(widget, "OnDrag", new Vector2(dx, 0));
        UICamera.Notify(widget, "OnDrag", Vector2.zero);
        UICamera.Notify(widget, "OnDragEnd", null);
        PlayerLoop.Step();
    }

    /// <summary>
    /// Finds a widget of the view's bar under UI_View_Root/View.
    /// </summary>
    GameObject Bar(string path) { return GameObject.Find("UI_View_Root/View/" + path); }

    [Fact]
    public void ClickSelectsDragMovesDialTurnsSlidersScaleUndoRestores()
    {
        Enter();
        Transform sofa = Ui.Placed(server.url + "/upload/catalogue/20001.ec");
        view.StopSlowAction();
        // A point 0.7 m up inside the sofa at (1, 0, 1), projected through the view camera.
        Vector3 p = Screen(new Vector3(1, 0.7f, 1));
        replies.Clear();
        Mouse(0, true, p);
        Mouse(0, false, p);
        // The first reply after the click gives the camera mode, the sofa's mid, url and object
        // name, and the part hit (cushion).
        Assert.Equal("Selected=object=(camera=BirdView;mid=20001;url=" + server.url + "/upload/catalogue/20001.ec;model=" + sofa.name + ";subname=cushion)", replies[0]);
        Assert.Same(sofa.gameObject, Assert.Single(Database.selectedObjects).model);

        // Dragged on its floor plane: the point of the plane under the mouse goes with it.
        Ray r = view.camera.ScreenPointToRay(p);
        // Moves along the ray to where y reaches 0. When the ray points down, -origin.y /
        // direction.y is that distance.
        Vector3 grabbed = r.GetPoint(-r.origin.y / r.direction.y);
        Mouse(0, true, p);
        // Moving the pointer to the screen point of grabbed + (1, 0, 0.5) moves the sofa by the
        // same offset, from (1, 0, 1) to (2, 0, 1.5).
        Input.mousePosition = Screen(grabbed + new Vector3(1, 0, 0.5f));
        PlayerLoop.Step();
        Mouse(0, false, Input.mousePosition);
        Assert.Equal(new Vector3(2, 0, 1.5f).ToString(), sofa.position.ToString());

        // The dial's 377.4587 px span -180..180 degrees, a slider's 376.6242 px a scale of 0.5..1.5.
        Ui.Click(Bar("BottomPanel/Rotation"));
        // 90 degrees is a quarter of 360, so the drag is 377.4587 / 4 ≈ 94.36 px.
        Drag(Bar("RotationScale/Dial"), 90 * 377.4587f / 360f);
        Assert.Equal(90, sofa.eulerAngles.y, 2);
        Ui.Click(Bar("BottomPanel/Scale"));
        // The scale range 0.5..1.5 is 1.0 wide, so +0.2 needs 0.2 × 376.6242 ≈ 75.32 px and takes
        // the scale from 1 to 1.2.
        Drag(Bar("ScaleScale/X"), 0.2f * 376.6242f);
        Assert.Equal(1.2f, sofa.localScale.x, 3);

        // A single Undo must restore both the original position and a zero rotation.
        Ui.Click(Bar("BottomPanel/Undo"));
        Assert.Equal(new Vector3(1, 0, 1).ToString(), sofa.position.ToString());
        Assert.Equal(0, sofa.eulerAngles.y, 2);
        server.Stop();
    }

    [Fact]
    public void ShiftClicksSelectTwoObjects()
    {
        // A second sofa at (3, 0, 2), so two separate objects can be clicked.
        Enter("<container childCount=\"1\" setLayer=\"Furniture_Invisible\" animType=\"NONE\"><param><mid>20001</mid><url>{cat}20001.ec</url></param>"
            + "<sub><subObject><position>3,0,2</position><rotation>0,0,0,1</rotation></subObject></sub></container>");
        view.StopSlowAction();
        // Shift stays down for both clicks, so the second click adds to the selection.
        Input.SetKey(KeyCode.LeftShift, true);
        foreach (Vector3 at in new[] { new Vector3(1, 0.7f, 1), new Vector3(3, 0.7f, 2) })
        {
            Mouse(0, true, Screen(at));
            Mouse(0, false, Screen(at));
            PlayerLoop.RunUntil(() => false, 20); // the click comes once the double-click time has passed
        }
        Input.SetKey(KeyCode.LeftShift, false);
        Assert.Equal(2, Database.selectedObjects.Count);
        server.Stop();
    }

    [Fact]
    public void ViewModesFromThePopupAndKeys()
    {
        Enter();
        UIPopupList modes = Bar("ViewMode").GetComponent<UIPopupList>();
        // This mode switches to an orthographic camera 50 m up, over the room's centre x = 2, z =
        // 1.5.
        modes.value = "顶视";
        Assert.True(view.camera.orthographic);
        Assert.Equal(new Vector3(2, 50, 1.5f).ToString(), view.camera.transform.position.ToString());
        modes.value = "鸟瞰";
        Assert.False(view.camera.orthographic);
        PlayerLoop.Step();
        // The distance to hoverCenter one frame after the mode change is the baseline for the W
        // button.
        float d = Vector3.Distance(view.camera.transform.position, view.hoverCenter);
        Ui.Click(Bar("Navigation/W"));
        for (int i = 0; i < 300; i++) PlayerLoop.Step();
        // After 300 frames the camera is about 1 m nearer, compared to one decimal place.
        Assert.Equal(d - 1, Vector3.Distance(view.camera.transform.position, view.hoverCenter), 1);
        modes.value = "漫游";
        // This mode hands the view to the first-person controller and disables the view camera.
        Assert.True(view.firstPersonController.activeSelf && !view.camera.enabled);

        // Observe needs a selection: a click on the sofa in bird view, then the mode's checks see it.
        modes.value = "鸟瞰";
        view.StopSlowAction();
        Vector3 p = Screen(new Vector3(1, 0.7f, 1));
        Mouse(0, true, p);
        Mouse(0, false, p);
        modes.value = "观察";
        // With the sofa selected, this mode sets both the view mode and the camera to AloneView
        // and switches the left panel to materials.
        Assert.Equal(ViewModeName.AloneView, Database.state.curViewMode);
        Assert.Equal(CameraName.AloneView, Database.state.cameraName);
        Assert.Equal("Material", view.nguiLeftPanelController.paneType);
        modes.value = "鸟瞰";
        // Leaving observe mode puts the camera back to BirdView.
        Assert.Equal(CameraName.BirdView, Database.state.cameraName);
        server.Stop();
    }

    /// <summary>
    /// A left click at a world point, projected through the view camera as it stands.
    /// </summary>
    void Click(Vector3 world)
    {
        view.StopSlowAction();
        Vector3 p = Screen(world);
        Mouse(0, true, p);
        Mouse(0, false, p);
    }

    /// <summary>
    /// Presses and releases a key over two frames, so one frame sees it down and the next sees it
    /// up.
    /// </summary>
    static void Key(KeyCode key)
    {
        Input.SetKey(key, true);
        PlayerLoop.Step();
        Input.SetKey(key, false);
        PlayerLoop.Step();
    }

    [Fact]
    public void CopyAndDelete()
    {
        Enter();
        string url = server.url + "/upload/catalogue/20001.ec";
        // The container of the placed sofa; each copy becomes another child of it.
        Transform container = Ui.Placed(url).parent;
        Click(new Vector3(1, 0.7f, 1));
        replies.Clear();
        Ui.Click(Bar("BottomPanel/Copies"));
        // The copy loads asynchronously, and its success reply may take up to 100 frames.
        Assert.True(PlayerLoop.RunUntil(() => replies.Contains("LoadObjects_Success_Copy"), 100));
        Assert.Equal(2, container.childCount);
        // The copy lands 0.2 m along x and z from the original at (1, 0, 1).
        Assert.Equal(new Vector3(1.2f, 0, 1.2f).ToString(), container.GetChild(1).position.ToString());

        Key(KeyCode.Delete);
        Assert.True(PlayerLoop.RunUntil(() => !Database.state.busy, 100));
        Assert.Equal(1, container.childCount);
        // Delete removed the selected original, so the copy at (1.2, 0, 1.2) is now child 0.
        Assert.Equal(new Vector3(1.2f, 0, 1.2f).ToString(), container.GetChild(0).position.ToString());
        Input.SetKey(KeyCode.LeftControl, true);
        Ui.Click(Bar("BottomPanel/Delete"));
        Input.SetKey(KeyCode.LeftControl, false);
        // With Control held, the Delete button removes the whole container, which is named by the
        // MD5 of its url.
        Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(HomeTypeCore.Utility.MD5Encrypt(url)) == null, 100));
        server.Stop();
    }

    // A catalogue item of the class, listed in the 3D view's left panel, dragged and released over the view at a
    // point of the world: over the scene, or over nothing NGUI hovers (a skin).
    void Drop(string classId, string title, Vector3 world, bool overScene = true)
    {
        // Asks the products list for page 1 of the class, then drops the titled row from its list
        // container.
        NGUIProductsListController pl = UnityEngine.Object.FindObjectOfType<NGUIProductsListController>();
        pl.GetJsonData(classId, 1);
        Drop(pl.listContainer, title, world, overScene);
    }

    void Drop(GameObject list, string title, Vector3 world, bool overScene = true)
    {
        // Waits for the title to be listed; a row's position among the titles is also its child
        // index.
        Assert.True(PlayerLoop.RunUntil(() => Ui.Texts(list, "Title").Contains(title), 100));
        PlayerLoop.Step();
        GameObject icon = list.transform.GetChild(Ui.Texts(list, "Title").IndexOf(title)).FindChild("DragIcon").gameObject;
        UICamera.Notify(icon, "OnDragStart", null);
        // With hoveredObject cleared, no widget is under the drop, so it lands on the scene.
        UICamera.hoveredObject = null;
        Input.mousePosition = Screen(world);
        // Over the scene the end goes through UICamera.Notify. Otherwise the icon gets OnDragEnd
        // directly by SendMessage.
        if (overScene) UICamera.Notify(icon, "OnDragEnd", null);
        else icon.SendMessage("OnDragEnd");
        // Waits for pending coroutines and the busy flag to clear. The result is not asserted, so
        // a slow load only shows up in the checks that follow.
        PlayerLoop.RunUntil(() => PlayerLoop.pendingCoroutines == 0 && !Database.state.busy, 200);
    }

    [Fact]
    public void WindowDroppedOnAWallCutsItsHole()
    {
        Enter();
        Model3D room = view.model3ds[0];
        // Dropped just inside wall 1,2, which runs along z = 3.
        Drop("1987", "推拉窗", new Vector3(2, 1.5f, 2.9f));
        HoleData hole = Assert.Single(room.holes);
        // The window is 1.5 m wide and 1.2 m high, with its bottom 0.9 m above the floor.
        Assert.Equal(new[] { 1.5f, 1.2f, 0.9f }, new[] { hole.width, hole.height, hole.rise });
        // The hole centre lies on the wall line z = 3, at the drop's x of 2.
        Assert.Equal("(2.0, 3.0)", new Vector2(hole.worldCenter.x, hole.worldCenter.z).ToString());
        Assert.Equal(hole.worldCenter.ToString(), Ui.Placed(server.url + "/upload/catalogue/20201.ec").position.ToString());
        // Wall 1,2 now has 8 vertices because of the window's opening.
        Assert.Equal(8, Child(room, "wall_inner_1,2").GetComponent<MeshFilter>().sharedMesh.vertexCount);
        server.Stop();
    }

    [Fact]
    public void ModelMaterialAndSkinDropped()
    {
        Enter();
        string cat = server.url + "/upload/catalogue/";
        Drop("1003", "真皮沙发", new Vector3(3, 0, 2));
        // The new sofa model 20002 stands where it was dropped.
        Assert.Equal(new Vector3(3, 0, 2).ToString(), Ui.Placed(cat + "20002.ec").position.ToString());

        // The same floor material dropped on wall 1,2 goes to entry 1 of the room's wall material
        // lists.
        Drop("1989", "橡木地板", new Vector3(2, 1.5f, 2.9f));
        Assert.StartsWith("20301", Child(view.model3ds[0], "wall_inner_1,2").renderer.sharedMaterial.name);
        Polygon room = Database.pd.polygons[0];
        Assert.Equal(new[] { cat + "20301.ec", "20301" }, new[] { room.wallInnerObjsMat[1], room.wallInnerObjsMatMid[1] });
        // Dropped at floor height inside the room, it paints the floor face.
        Drop("1989", "橡木地板", new Vector3(3, 0, 0.6f));
        Assert.StartsWith("20301", view.model3ds[0].root.transform.FindChild("Face_Full").renderer.sharedMaterial.name);
        // The 3D save of the plan keeps the floor's material url and mid.
        Assert.Contains("maturl=\"" + cat + "20301.ec\" matMid=\"20301\"", Database.xmlManager.SaveContent(Database.pd.polygons, Database.pd, XMLManager.SceneType.D3, false).OuterXml);

        // The sky class is bigClassIDs[4], dropped with nothing hovered; it replaces the 30001 sky
        // from Home.
        Drop(Database.bigClassIDs[4], "夜景", new Vector3(2, 1.5f, 2.9f), false);
        Assert.Equal("skybox_30002", RenderSettings.skybox.name);
        server.Stop();
    }

    [Fact]
    public void RightClickMenuSetsTheSkirtingHeight()
    {
        Enter();
        view.StopSlowAction();
        // Just in front of wall 1,2, 0.07 m up, on its skirting.
        Vector3 p = Screen(new Vector3(2, 0.07f, 2.88f));
        Mouse(1, true, p);
        Mouse(1, false, p);
        PlayerLoop.Step();
        GameObject menu = Bar("RightMenu");
        Assert.True(menu.activeSelf);
        // The height is typed in centimetres, so 30 becomes 0.3 m.
        menu.transform.FindChild("WallHeight/Height").GetComponent<UIInput>().value = "30";
        Ui.Click(menu.transform.FindChild("WallHeight/Submit").gameObject);
        PlayerLoop.RunUntil(() => !menu.activeSelf, 10);
        Assert.Equal(0.3f, Mesh(Child(view.model3ds[0], "wall_footLine_1,2")).size.z, 3);
        server.Stop();
    }

    [Fact]
    public void RightClickMenuTilesTheCeiling()
    {
        Enter("<container childCount=\"1\" setLayer=\"Furniture_Invisible\" animType=\"NONE\"><param><mid>40001</mid><url>{cat}40001.ec</url></param><sub><subObject>"
            + "<position>1,2.8,1</position><rotation>0,0,0,1</rotation><adhere>HomeRoot_1@True_ceilingSub_0</adhere></subObject></sub></container>");
        view.StopSlowAction();
        // The panel in Home adheres to ceilingSub_0 of HomeRoot_1 at the 2.8 m ceiling, and the
        // right click lands just below it at 2.79 m.
        Vector3 p = Screen(new Vector3(1, 2.79f, 1));
        Mouse(1, true, p);
        Mouse(1, false, p);
        PlayerLoop.Step();
        GameObject menu = Bar("RightMenu");
        Assert.True(menu.activeSelf);
        menu.transform.FindChild("Ceiling/Tiling").GetComponent<UIToggle>().value = true;
        replies.Clear();
        Ui.Click(menu.transform.FindChild("Ceiling/Submit").gameObject);
        // Tiling reports its end through the Ceiling_Tiling_Success_Batch reply, which may take up
        // to 200 frames.
        Assert.True(PlayerLoop.RunUntil(() => replies.Contains("Ceiling_Tiling_Success_Batch"), 200));
        PlayerLoop.RunUntil(() => !menu.activeSelf, 100);
        Transform panels = Ui.Placed(server.url + "/upload/catalogue/40001.ec").parent;
        // 4 x 3 m of 0.6 m panels: 7 x 5, each scaled to fill; the panel clicked is gone.
        Assert.Equal(35, panels.childCount);
        // Seven panels cover 4.2 m, so each is scaled by 4 / 4.2 ≈ 0.952 in x to fill exactly 4 m.
        Assert.Equal(4 / 4.2f, panels.GetChild(0).localScale.x, 3);
        server.Stop();
    }

    [Fact]
    public void RenderCamerasAddedRemovedAndSaved()
    {
        Enter();
        // A room is first created on the server, so the save has a room id and a folder to write
        // to.
        Database.userInfo.curSaveRoomId = Ui.Post(server, "tradeId", "diy3d_addRoom", "roomName", "客厅", "xmlFile", "")["roomId"].ToString();
        // Up to Database.limitRender (5, from the config) cameras.
        for (int i = 0; i < 6; i++)
        {
            PlayerLoop.Step();
            // Six presses, one more than the limit, so the sixth must be refused.
            Key(KeyCode.P);
        }
        Transform icons = Bar("CameraIcons").transform;
        Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Ui.Texts(icons.gameObject, "Number").ToArray());
        // The fifth camera takes the view camera's current position.
        Assert.Equal(view.camera.transform.position.ToString(), Database.userRenderCameras[4].position.ToString());
        Assert.Equal("创建相机", Ui.Comm().ngui_sweepInfo.GetComponent<NGUISweepInfoController>().label.text);
        // Selecting the second icon and pressing Delete removes that camera, leaving four icons.
        Ui.Click(icons.GetChild(1).gameObject);
        Key(KeyCode.Delete);
        Assert.Equal(4, icons.childCount);
        NGUICommUIController comm = Ui.Comm();
        Ui.Click("Topmenu/Save");
        PlayerLoop.RunUntil(() => comm.v_message == "保存成功！", 50);
        Assert.Equal("保存成功！", comm.v_message);
        // The saved home.xml in the room's folder holds one CameraInfo per remaining camera, and a
        // render count of 4.
        string saved = System.IO.File.ReadAllText(server.root + "/upload/rooms/" + Database.userInfo.curSaveRoomId + "/home.xml");
        Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(saved, "<CameraInfo>").Count);
        Assert.Contains("<senenRender count=\"4\"", saved);
        server.Stop();
    }

    [Fact]
    public void StoreyFilterShowsOneStorey()
    {
        // A second storey, rootId 2 on buildLayer 1, with the same outline and 3 m high.
        Enter("", "<polygon isLoop=\"True\" isBalcony=\"False\" buildLayer=\"1\" layerHeight=\"3\" rootId=\"2\"><vs>0,0,0;0,3,0;4,3,0;4,0,0</vs></polygon>");
        UIPopupList storeys = Bar("Storeys").GetComponent<UIPopupList>();
        Assert.Equal(new[] { "显示全部", "显示第一层", "显示第二层" }, storeys.items.ToArray());
        storeys.value = "显示第一层";
        Assert.True(view.model3ds[0].root.activeSelf);
        Assert.False(view.model3ds[1].root.activeSelf);
        // With only the first storey shown, the hover centre sits at half its 2.8 m height. With
        // both shown it sits at half of 2.8 + 3, which is 2.9.
        Assert.Equal(1.4f, view.hoverCenterTo.y, 3);
        storeys.value = "显示全部";
        Assert.True(view.model3ds[1].root.activeSelf);
        Assert.Equal(2.9f, view.hoverCenterTo.y, 3);
        server.Stop();
    }

    [Fact]
    public void WindowsOpenAndClose()
    {
        Enter();
        Drop("1987", "推拉窗", new Vector3(2, 1.5f, 2.9f));
        // The open animation of the window's R_Y_90 leaf.
        AnimationState leaf = Ui.Placed(server.url + "/upload/catalogue/20201.ec").FindChild("R_Y_90").animation["open"];
        Ui.Click(Bar("BottomPanel/DoorWindowSwitch"));
        // The first switch leaves the animation at its end (normalizedTime 1) with speed 0,
        // holding it open. The second sets speed -1 to play it back shut.
        Assert.Equal(new[] { 1f, 0f }, new[] { leaf.normalizedTime, leaf.speed });
        Ui.Click(Bar("BottomPanel/DoorWindowSwitch"));
        Assert.Equal(-1f, leaf.speed);
        server.Stop();
    }

    [Fact]
    public void WallsFacingTheViewerAreHidden()
    {
        Enter();
        Model3D room = view.model3ds[0];
        // In bird view wall 3,0, along z = 0, is hidden while the opposite wall 1,2 stays shown.
        // Roaming mode shows it again after one frame.
        Assert.False(Child(room, "wall_outer_3,0").gameObject.activeSelf);
        Assert.True(Child(room, "wall_outer_1,2").gameObject.activeSelf);
        Bar("ViewMode").GetComponent<UIPopupList>().value = "漫游";
        PlayerLoop.Step();
        Assert.True(Child(room, "wall_outer_3,0").gameObject.activeSelf);
        server.Stop();
    }

    [Fact]
    public void MinimapClickMovesTheView()
    {
        Enter();
        Camera map = view.smallCamera;
        // A click 10 px right of the map's centre (the screen's): 0.55 across the map's view, over the room's
        // floor, as a click run twice would be too.
        Vector3 there = map.ViewportToWorldPoint(new Vector3(0.55f, 0.5f, 0));
        // The map click takes its position from UICamera.lastTouchPosition, set here before the
        // click.
        UICamera.lastTouchPosition = new Vector2(UnityEngine.Screen.width / 2 + 10, UnityEngine.Screen.height / 2);
        Ui.Click(Bar("SmallMap/Map"));
        // The first-person controller moves to the clicked map point, at a height of 1.
        Assert.Equal(new Vector3(there.x, 1, there.z).ToString(), view.firstPersonController.transform.position.ToString());
        server.Stop();
    }

    [Fact]
    public void BackToThePlanKeepsTheFurniture()
    {
        Enter();
        string url = server.url + "/upload/catalogue/20002.ec";
        Drop("1003", "真皮沙发", new Vector3(3, 0, 2));
        // Going back to the plan loads HomeDesign within one frame, and Database.pd keeps the
        // dropped sofa in modelAndMatsLoadParam.
        Ui.Click(Bar("BottomPanel/EnterHomeType"));
        PlayerLoop.Step();
        Assert.Equal("HomeDesign", Application.loadedLevelName);
        Assert.Contains("url=" + url, Database.pd.modelAndMatsLoadParam);
        replies.Clear();
        Application.LoadLevel("3dView");
        // Reloading 3dView rebuilds the house from Database.pd, which may take up to 500 frames,
        // and the sofa returns to where it was dropped.
        Assert.True(PlayerLoop.RunUntil(() => replies.Contains("CompleteHomeCreate"), 500));
        Assert.Equal(new Vector3(3, 0, 2).ToString(), Ui.Placed(url).position.ToString());
        server.Stop();
    }

    // The page's text commands (CommScript.UnityFun on the scene's "Manager") on the house built in the view.
    [Fact]
    public void HouseCommandsThroughTheCommandApi()
    {
        Enter();
        string cat = server.url + "/upload/catalogue/";
        CommScript comm = GameObject.Find("Manager").GetComponent<CommScript>();
        Model3D room = view.model3ds[0];
        // PutDoor cuts a 0.9 x 2.1 m hole in wall 1,2 at x = 3, standing on the floor, and places
        // the door model at the hole's centre.
        comm.UnityFun("command=PutDoor;url=" + cat + "20201.ec;mid=20201;size=0.9,2.1,0;holeType=Door;homeId=HomeRoot_1;wallName=True_wall_inner_1,2;position=3,1,2.9");
        PlayerLoop.RunUntil(() => PlayerLoop.pendingCoroutines == 0 && !Database.state.busy, 100);
        HoleData door = Assert.Single(room.holes);
        Assert.Equal(new[] { 0.9f, 2.1f, 0f }, new[] { door.width, door.height, door.rise });
        Assert.Equal(door.worldCenter.ToString(), Ui.Placed(cat + "20201.ec").position.ToString());
        // A second door fits at 0.8 m; a third between them would overlap the first door, which spans 2.55..3.45 m.
        foreach (string x in new[] { "0.8", "2.3" })
        {
            // At x = 0.8 the door spans 0.35..1.25 m and fits. At x = 2.3 it spans 1.85..2.75 m
            // and is refused.
            comm.UnityFun("command=PutDoor;url=" + cat + "20201.ec;mid=20201;size=0.9,2.1,0;holeType=Door;homeId=HomeRoot_1;wallName=True_wall_inner_1,2;position=" + x + ",1,2.9");
            PlayerLoop.RunUntil(() => PlayerLoop.pendingCoroutines == 0 && !Database.state.busy, 100);
        }
        Assert.Equal(2, room.holes.Count);

        // ModifyFootLine takes the skirting height in metres, unlike the right-click menu's
        // centimetres.
        comm.UnityFun("command=ModifyFootLine;url=_;mid=_;homeId=HomeRoot_1;wallName=True_wall_footLine_2,3;value=0.25");
        Assert.Equal(0.25f, Mesh(Child(room, "wall_footLine_2,3")).size.z, 3);

        GameObject wall = Child(room, "wall_inner_2,3").gameObject;
        // The wall is addressed by its instance id, and the material is recorded in entry 2 of the
        // plan's lists, for wall 2,3.
        comm.UnityFun("command=ReplaceFixedMaterial;maturl=" + cat + "walnut.ec;mid=30302;objectId=" + wall.GetInstanceID());
        PlayerLoop.RunUntil(() => !Database.state.busy, 100);
        Assert.StartsWith("walnut", wall.renderer.sharedMaterial.name);
        Assert.Equal(new[] { cat + "walnut.ec", "30302" }, new[] { Database.pd.polygons[0].wallInnerObjsMat[2], Database.pd.polygons[0].wallInnerObjsMatMid[2] });
        // A batch goes on past an object that is no longer there and leaves the program free.
        GameObject south = Child(room, "wall_inner_3,0").gameObject, west = Child(room, "wall_inner_0,1").gameObject;
        // objectId=0 matches no object, yet the west wall after it in the batch still changes.
        comm.UnityFun("command=ReplaceFixedMaterial_Batch;maturl=" + cat + "walnut.ec;mid=30302;content=(objectId=" + south.GetInstanceID() + ");content=(objectId=0);content=(objectId=" + west.GetInstanceID() + ")");
        PlayerLoop.RunUntil(() => !Database.state.busy, 100);
        Assert.False(Database.state.busy);
        Assert.StartsWith("walnut", west.renderer.sharedMaterial.name);

        // A material goes on the object observed (its part picked).
        Click(new Vector3(1, 0.7f, 1));
        Bar("ViewMode").GetComponent<UIPopupList>().value = "观察";
        replies.Clear();
        // With only maturl given, the material goes on the observed sofa's picked part and is
        // recorded in its ObjectData mixPrams.
        comm.UnityFun("command=ReplaceMaterial;maturl=" + cat + "leather.ec");
        Assert.True(PlayerLoop.RunUntil(() => replies.Contains("ReplaceMaterial_Success_MaterialPackage=" + cat + "leather.ec"), 100));
        MaterialParams mp = Assert.Single(Ui.Placed(cat + "20001.ec").parent.GetComponent<ObjectData>().lp.mixPrams);
        Assert.Equal(new[] { "cushion", "cushion", cat + "leather.ec" }, new[] { mp.name, mp.sub, mp.maturl });
        server.Stop();
    }

    [Fact]
    public void MaterialDroppedOnARoundPostPaintsEachFace()
    {
        // A round post: an 8-point ring of radius 0.25 around plan point (3, 0.5), stored as a
        // second polygon.
        Enter("", "<polygon isLoop=\"True\" isBalcony=\"False\" isPost=\"True\" buildLayer=\"0\" layerHeight=\"2.8\" rootId=\"2\"><vs>"
            + "3.25,0.5,0;3.1768,0.3232,0;3,0.25,0;2.8232,0.3232,0;2.75,0.5,0;2.8232,0.6768,0;3,0.75,0;3.1768,0.6768,0</vs><postData><floorRect>2.75,0.25,0.5,0.5</floorRect>"
            + "<height>2.8</height><iconMatResource>Materials/PostCircularleMaterial</iconMatResource><length>0.5</length><mid>4001</mid><modelurl></modelurl>"
            + "<postType>Circular</postType><postVs>3,0.5,0</postVs><rectRotation>0</rectRotation><rise>0</rise><setLayer>Building</setLayer><url></url>"
            + "<width>0.5</width><worldCenter>3,0,0.5</worldCenter><worldRotation>0,0,0,1</worldRotation><radius>0.25</radius></postData></polygon>");
        Model3D post = view.model3ds[1];
        // Dropped on the post's face nearest z = 0.25, the ring's edge toward z = 0.
        Drop("1989", "橡木地板", new Vector3(3, 1.5f, 0.25f));
        // The post has one outer wall per ring edge, 8 in all, and every one gets the material.
        Assert.Equal(8, post.outerWallObjs.Count);
        Assert.All(post.outerWallObjs, w => Assert.StartsWith("20301", w.renderer.sharedMaterial.name));
        server.Stop();
    }

    [Fact]
    public void MaterialDroppedInObserveModeGoesOnTheObject()
    {
        Enter();
        Click(new Vector3(1, 0.7f, 1));
        Bar("ViewMode").GetComponent<UIPopupList>().value = "观察";
        replies.Clear();
        // Taken from the materials list rather than the products list, and dropped on the observed
        // sofa.
        Drop(UnityEngine.Object.FindObjectOfType<NGUIMaterialsListController>().listContainer, "棕色皮革", new Vector3(1, 0.7f, 1));
        Assert.Contains("ReplaceMaterial_Success_MaterialPackage=" + server.url + "/upload/catalogue/leather.ec", replies);
        MaterialParams mp = Assert.Single(Ui.Placed(server.url + "/upload/catalogue/20001.ec").parent.GetComponent<ObjectData>().lp.mixPrams);
        // The entry is named after the picked part, cushion, and holds the leather url.
        Assert.Equal(new[] { "cushion", server.url + "/upload/catalogue/leather.ec" }, new[] { mp.name, mp.maturl });
        server.Stop();
    }

    [Fact]
    public void GroupDroppedLoadsItsModelsAroundThePoint()
    {
        Enter();
        Drop("1431", "床头组合", new Vector3(3, 0, 2.2f));
        // The group's models keep their places about its centre (1,0,1), moved to the point dropped on.
        Assert.Equal(new Vector3(3, 0, 2.2f).ToString(), Ui.Placed(server.url + "/upload/catalogue/20005.ec").position.ToString());
        Assert.Equal(new Vector3(3, 0.55f, 2.2f).ToString(), Ui.Placed(server.url + "/upload/catalogue/20101.ec").position.ToString());
        server.Stop();
    }
}
