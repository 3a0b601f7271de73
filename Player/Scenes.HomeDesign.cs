// The HomeDesign scene (see Scenes.cs): the floor-plan editor.
using UnityEngine;

public static partial class Scenes
{
    // The pop-up UI camera that NGUICommUIController looks for on the UI_Popup layer.
    static void PopupCamera()
    {
        Camera cam = Part<Camera>(null, "PopupCamera");
        cam.cullingMask = 1 << LayerMask.NameToLayer("UI_Popup");
        cam.gameObject.AddComponent<UICamera>();
    }

    // A tool toggle named "<DesginOps>_<index>"; its click runs the panel's TriggleEvent before the toggle itself sees
    // the click.
    static void Tool(ToggleGroupController panel, string name)
    {
        GameObject go = Child(panel.gameObject, name);
        go.AddComponent<UIButton>().onClick.Add(WithItself(panel, "TriggleEvent", go));
        go.AddComponent<UIToggle>();
    }

    /// <summary>
    /// Each call builds one tool panel. Its type and the brush, which all six panels share, are set
    /// before its toggles are wired, and each entry of tools names a child toggle.
    /// </summary>
    static ToggleGroupController Tools(GameObject root, string name, ToggleGroupController.PanelType type, GUITexture brush, params string[] tools)
    {
        ToggleGroupController panel = Part<ToggleGroupController>(root, name);
        panel.cType = type;
        panel.brush = brush;
        foreach (string t in tools) Tool(panel, t);
        return panel;
    }

    // "CameraDesign": the orthographic design camera looking down +z on the plan (z = 0) with CameraDesignController,
    // its 2D materials, the room templates (HomeTempletsCreater), the tracing picture's plane and the texts it
    // measures with; "Manager" with CommScript sending the page's commands to it; "UI_Design_Root" with the tool
    // panels, the storey bar (NGUIBuildController), the rule, the area labels, the length and staggered menus and the
    // editor's buttons. All of it sits under one inactive "HomeDesign" that is switched on at once, so each Awake
    // finds the others; the UI camera comes first, as the measure labels take the first camera under their root.
    static void HomeDesign()
    {
        PopupCamera();
        GameObject scene = Child(null, "HomeDesign", false);
        GameObject root = Child(scene, "UI_Design_Root");
        root.AddComponent<UIRoot>();
        Part<Camera>(root, "Camera").cullingMask = 1 << LayerMask.NameToLayer("UI_Screen");
        GameObject go = Child(scene, "CameraDesign");
        go.transform.position = new Vector3(0, 0, -10);
        Camera cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        // This is half the view's height in world units, so the camera shows 10 units of the plan
        // from top to bottom whatever the window's size.
        cam.orthographicSize = 5;
        CameraDesignController cdc = go.AddComponent<CameraDesignController>();
        cdc.pointMat = Resources.Load("Materials/2D/PointMaterial") as Material;
        cdc.lineMat = Resources.Load("Materials/2D/LineMaterial") as Material;
        cdc.hideLineMat = Resources.Load("Materials/2D/HideLineMaterial") as Material;
        cdc.faceMat = Resources.Load("Materials/2D/FaceMaterial") as Material;
        cdc.balconyLineMat = Resources.Load("Materials/2D/BalconyLineMaterial") as Material;
        cdc.balconyFaceMat = Resources.Load("Materials/2D/BalconyFaceMaterial") as Material;
        cdc.aMat = Resources.Load("Materials/2D/aMaterial") as Material;
        cdc.bMat = Resources.Load("Materials/2D/bMaterial") as Material;
        cdc.doorMat = Resources.Load("Materials/DoorMaterial") as Material;
        cdc.windowMat = Resources.Load("Materials/WindowMaterial_1open") as Material;
        cdc.scaleplateText = go.AddComponent<GUIText>();
        cdc.scaleplateText.material = Resources.Load("Materials/2D/LineMaterial") as Material;
        cdc.measureContainer = Child(root, "MeasureContainer");
        cdc.measureValueText = Part<tk2dTextMesh>(cdc.measureContainer, "MeasureValue");
        cdc.measureValueTextAngle = Part<tk2dTextMesh>(cdc.measureContainer, "MeasureAngle");
        cdc.mousePointer = Part<GUITexture>(scene, "MousePointer", false);
        cdc.prefabHomes = new[] { Child(scene, "PrefabHome0", false), Child(scene, "PrefabHome1", false) };
        GameObject htc = Child(scene, "HomeTemplet", false);
        htc.AddComponent<MeshFilter>();
        htc.AddComponent<MeshRenderer>();
        cdc.htc = htc.AddComponent<HomeTempletsCreater>();
        GameObject plane = Child(scene, "StencilPlane", false);
        // At z = 50 the tracing picture lies behind the plan (z = 0), 60 units from the camera at
        // z = -10 and well inside its default far plane of 1000.
        plane.transform.position = new Vector3(0, 0, 50);
        plane.AddComponent<MeshFilter>().sharedMesh = Quad();
        plane.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
        // The collider is added after the mesh is set, so Unity sizes it to the quad's bounds: 1
        // by 1 and flat in z.
        plane.AddComponent<BoxCollider>();
        plane.AddComponent<StencilImagePlaneController>();
        cdc.sentcilPlane = plane.transform;

        GameObject manager = Child(scene, "Manager");
        manager.AddComponent<CommScript>().sendManager = Signal(go, null);

        NGUIRule rule = Part<NGUIRule>(root, "Rule");
        Part<UISprite>(rule.gameObject, "Sprite");
        cdc.sendUICamera = Signal(rule.gameObject, "OnScale");
        StencilManager stencils = root.AddComponent<StencilManager>();
        stencils.stencil = plane;
        NGUIDesign design = root.AddComponent<NGUIDesign>();
        Button(root, "ImportPicture", design, "ImportPicture");
        Button(root, "ShowHideStencil", design, "OnShowHideStencil");
        // Each button is named by its method with the first two characters dropped, so
        // "OnShowMeasure" is wired to the button "ShowMeasure". Every entry here must start with
        // "On".
        foreach (string m in new[] { "OnShowMeasure", "OnDelete", "OnUndo", "OnRotation", "OnSetAlignCenter", "OnBalcony", "OnToHideSegment",
            "OnShowGrid", "OnShowLabel", "OnLabelSwitch", "OnEnterRoom", "OnNew", "OnSave" })
            Button(root, m.Substring(2), cdc, m);
        // PopStaggeredMenu has no "On" to drop, so its button's name is given apart from the list.
        Button(root, "Staggered", cdc, "PopStaggeredMenu");

        GUITexture brush = Part<GUITexture>(scene, "Brush", false);
        Tools(root, "Room", ToggleGroupController.PanelType.Room, brush, "brushStraight_0", "brushFree_0", "dragHome_Home11", "dragHome_Home12", "dragHome_Home23");
        Tools(root, "Door", ToggleGroupController.PanelType.Door, brush, "door_0", "door_1");
        Tools(root, "Window", ToggleGroupController.PanelType.Window, brush, "window_0", "window_1");
        Tools(root, "Stairs", ToggleGroupController.PanelType.Stairs, brush, "stairs_0");
        Tools(root, "Label", ToggleGroupController.PanelType.Label, brush, "label_1", "label_2");
        Tools(root, "Post", ToggleGroupController.PanelType.Post, brush, "post_0", "post_1");

        NGUISelectAndMovePanelController sm = Part<NGUISelectAndMovePanelController>(root, "SelectAndMove");
        sm.selectToggle = Part<UIToggle>(sm.gameObject, "Select");
        sm.moveToggle = Part<UIToggle>(sm.gameObject, "Move");
        foreach (UIToggle t in new[] { sm.selectToggle, sm.moveToggle })
        {
            // A shared nonzero group lets only one of Select and Move be on at a time.
            t.group = 1;
            t.onChange.Add(WithItself(sm, "OnChange", t.gameObject));
        }

        NGUIBuildController build = Part<NGUIBuildController>(root, "Build");
        build.list = Part<UIPopupList>(build.gameObject, "List");
        // EventDelegate names the method as a string, so the compiler does not catch a rename of
        // ListChange or OnInputChange.
        build.list.onChange.Add(new EventDelegate(build, "ListChange"));
        build.uiAdd = Button(build.gameObject, "Add", build, "Add").gameObject;
        build.uiDelete = Button(build.gameObject, "Delete", build, "Delete").gameObject;
        build.input = Part<UIInput>(build.gameObject, "Height");
        build.input.gameObject.AddComponent<NGUIHeightInput>();
        build.input.onChange.Add(new EventDelegate(build, "OnInputChange"));
        Button(build.gameObject, "Submit", build, "OnInputSubmit");
        build.label = Part<UILabel>(build.gameObject, "Total");

        cdc.nguiAreaText = Part<UILabel>(root, "AreaText");
        cdc.nguiTotalAreaText = Part<UILabel>(root, "TotalAreaText");
        cdc.nguiAreaNote = Part<UILabel>(root, "AreaNote");
        GameObject menu = cdc.nguiLengthMenu = Child(root, "LengthMenu", false);
        UIInput length = Part<UIInput>(menu, "Length");
        Button(menu, "OK", cdc, "OnChangeLength", Value(Part<UIToggle>(menu, "Extend1")), Value(Part<UIToggle>(menu, "Extend2")),
            Value(Part<UIToggle>(menu, "Extend3")), Value(length));
        menu = cdc.nguiStaggeredMenu = Child(root, "StaggeredMenu", false);
        Button(menu, "OK", cdc, "OnChangeStaggered", Value(Part<UIToggle>(menu, "Staggered")), Value(Part<UIInput>(menu, "Height")));

        scene.SetActive(true);
    }

    // A unit quad in the xy plane, facing the design camera.
    static Mesh Quad()
    {
        Mesh m = new Mesh();
        m.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0) };
        // Both triangles wind clockwise as seen from the camera at z = -10, which Unity takes as
        // the front face. Reversed, shaders that cull back faces would not draw the quad.
        m.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        m.RecalculateBounds();
        return m;
    }
}
