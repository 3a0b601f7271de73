// The program's scenes: Unity's scene files can't be had, so each scene that Application.LoadLevel names is built here
// with the project's classes, inactive with the children and inspector fields its scripts look up, then switched on,
// so each Awake sees them. The UI prefabs that Resources.Load names are registered here in their plainest form.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
    {
        { "Boot", Boot }, { "Update", Update }, { "Config", Config }, { "UI_Comm", Comm }, { "HomeDesign", HomeDesign }, { "3dView", View3d },
        { "Exporter", Exporter },
    };

    // Called with each scene's name once it is built (the Player prints it).
    public static Action<string> onLoaded;

    // Registers the prefabs and builds each level that loads; the first scene is built by Load.
    public static void Install()
    {
        Prefabs();
        Application.onLoadLevel = Build;
    }

    public static void Build(string name)
    {
        Action build;
        if (builders.TryGetValue(name, out build)) build();
        if (onLoaded != null) onLoaded(name);
    }

    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    public static T Part<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Child(parent, name, active).AddComponent<T>();
    }

    // A button whose click (OnClick) runs target's method, with the given parameters, as a scene wires it.
    public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method, params EventDelegate.Parameter[] parameters)
    {
        UIButton b = Part<UIButton>(parent, name);
        b.onClick.Add(new EventDelegate(target, method) { parameters = parameters });
        return b;
    }

    public static NGUILoadingController Loading(GameObject parent, string name)
    {
        GameObject go = Child(parent, name, false);
        NGUILoadingController l = go.AddComponent<NGUILoadingController>();
        l.panel = Part<UISprite>(go, "Panel");
        l.pointer = Part<UISprite>(go, "Pointer");
        l.message = Part<UILabel>(go, "Message");
        go.SetActive(true);
        return l;
    }

    // The tk2d progress bar (a sprite and its "LoadProgress" fill) under parent.
    static LoadProgressController ProgressBar(GameObject parent)
    {
        GameObject bar = Child(parent, "Progress", false);
        bar.AddComponent<tk2dSprite>();
        Part<tk2dSlicedSprite>(bar, "LoadProgress");
        return bar.AddComponent<LoadProgressController>();
    }

    // A blank material of the given name (no art is shipped).
    static Material Plain(string name)
    {
        return new Material(Shader.Find("Diffuse")) { name = name };
    }

    // A send with no receiver stands for one wired to nothing (the loaders' position signal).
    public static SignalSends Signal(GameObject receiver, string action)
    {
        return new SignalSends { receives = receiver == null ? new ReceiverItem[0] : new[] { new ReceiverItem { receiver = receiver, action = action } } };
    }

    static void Prefab(string path, Action<GameObject> build)
    {
        GameObject go = Child(null, path, false);
        build(go);
        Resources.Add(path, go);
    }

    // The UI prefabs of Resources that the lists instantiate.
    static void Prefabs()
    {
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
        Prefab("UI_RoomType", p => { p.AddComponent<UIToggle>(); p.AddComponent<NGUIAutoLoad>(); p.AddComponent<UIEventTrigger>(); });
        Prefab("UI_MeasureText", p => p.AddComponent<UILabel>());
        Prefab("Icon_Directory", p => { p.AddComponent<UIEventListener>(); p.AddComponent<NGUIListItemInfo>(); Part<UISprite>(p, "Icon"); Part<UILabel>(p, "Label"); });
    }

    // The boot scene: NGUISetFullScreen with the sprite it shows on a screen below 1024x768.
    static void Boot()
    {
        GameObject root = Child(null, "UI_Boot_Root", false);
        root.AddComponent<UIRoot>();
        root.AddComponent<NGUISetFullScreen>().sprite = Part<UISprite>(root, "LowResolution", false);
        root.SetActive(true);
    }

    // The Update scene: ClientInit and its JSonManager, the NGUI root with one panel per state; the register and login
    // panels' buttons pass their inputs' values to ClientInit.OnRegister and OnLogin.
    static void Update()
    {
        GameObject root = Child(null, "UI_Update_Root");
        root.AddComponent<UIRoot>();
        foreach (string s in new[] { "Update", "Login", "Register", "Upgrader", "Timeout", "Close" }) Child(root, s, s == "Close"); // ChangeState never hides Close
        GameObject layout = Child(null, "SpriteLayout");
        layout.AddComponent<SpriteLayoutManager_Init>().enabled = false;
        GameObject go = Child(null, "ClientInit", false);
        go.AddComponent<JSonManager>();
        ClientInit ci = go.AddComponent<ClientInit>();
        ci.loading = Loading(root, "UI_Loading");
        ci.progress = Part<UISprite>(root, "Progress");
        ci.slm = layout.GetComponent<SpriteLayoutManager_Init>();
        GameObject register = root.transform.FindChild("Register").gameObject, login = root.transform.FindChild("Login").gameObject;
        Button(register, "Button", ci, "OnRegister", Value(Part<UIInput>(register, "Code")), Value(Part<UIInput>(register, "Account")), Value(Part<UIInput>(register, "Password")));
        Button(login, "Button", ci, "OnLogin", Value(Part<UIInput>(login, "Account")), Value(Part<UIInput>(login, "Password")), Value(Part<UIToggle>(login, "Remember")));
        Button(root.transform.FindChild("Upgrader").gameObject, "Button", ci, "OnClientUpgrade");
        Button(root.transform.FindChild("Upgrader").gameObject, "Cancel", ci, "OnClientUpgradeCancel");
        Button(root.transform.FindChild("Update").gameObject, "Button", ci, "OnMianUpdate");
        Button(root.transform.FindChild("Update").gameObject, "Cancel", ci, "OnMianUpdateCancel");
        Button(root.transform.FindChild("Close").gameObject, "Button", ci, "QuitApplication");
        go.SetActive(true);
    }

    static EventDelegate.Parameter Value(Component widget, string field = "value")
    {
        return new EventDelegate.Parameter { obj = widget, field = field };
    }

    // A handler that is passed the widget's own object, as the scripts' OnChange(GameObject) handlers take it.
    static EventDelegate WithItself(MonoBehaviour target, string method, GameObject widget)
    {
        return new EventDelegate(target, method) { parameters = new[] { new EventDelegate.Parameter { obj = widget } } };
    }

    // The Config scene: Config with its JSonManager, loading bar and timeout panel.
    static void Config()
    {
        GameObject go = Child(null, "Config", false);
        go.AddComponent<JSonManager>();
        Config config = go.AddComponent<Config>();
        config.nguilpc = Loading(go, "Loading");
        config.timeout = Child(go, "Timeout", false);
        Button(config.timeout, "Exit", config, "Exit");
        go.SetActive(true);
    }
}
