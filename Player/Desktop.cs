// The desktop start: the boot scene and what it loads, as a user starts the program. Each line of standard input
// stands for the user's typing or a click; the Player prints each level that loads, each panel that shows and each
// message the start-up screen gives.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Desktop
{
    static readonly HashSet<GameObject> hidden = new HashSet<GameObject>();
    static string message = "";

    // A fresh install in app: <app>/Data is the data path, the systemInfo.exe stand-in beside it.
    public static void Install(string app)
    {
        Application.dataPath = Directory.CreateDirectory(Path.Combine(app, "Data")).FullName;
        PlayerPrefs.filePath = Path.Combine(app, "prefs.txt");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "systemInfo", "systemInfo.exe"), Path.Combine(app, "systemInfo.exe"), true);
        if (!OperatingSystem.IsWindows()) File.SetUnixFileMode(Path.Combine(app, "systemInfo.exe"), (UnixFileMode)0x1ED); // rwxr-xr-x
    }

    // Loads the boot scene with host as ClientInit.host and runs until the program waits for the user.
    public static void Start(string host, Action<string> print)
    {
        hidden.Clear();
        message = "";
        ClientInit.host = host;
        Scenes.onLoaded = name => print("level: " + name);
        Scenes.Install();
        Scenes.Build("Boot");
        Run(print);
    }

    // One line of the user's: "type <object path> <text>" sets a UIInput's value, "click <object path>" sends OnClick.
    // Then frames run until the program waits again, and what changed on screen is printed.
    public static void Line(string line, Action<string> print)
    {
        string[] p = line.Trim().Split(new[] { ' ' }, 3);
        GameObject go = p.Length > 1 ? GameObject.Find(p[1]) : null;
        if (go == null) print("no object: " + line);
        else if (p[0] == "type" && go.GetComponent<UIInput>() != null) go.GetComponent<UIInput>().value = p.Length > 2 ? p[2] : "";
        else if (p[0] == "click") UICamera.Notify(go, "OnClick", null);
        else print("unknown: " + line);
        Run(print);
    }

    static void Run(Action<string> print)
    {
        // A download blocks its frame, so 30 s of frames are enough for what the program waits on (WaitForSeconds).
        for (int i = 0; i < 1500 && !Application.isQuitting; i++)
        {
            PlayerLoop.Step();
            Report(print);
            // A request parked in a JSonManager's queue starts in a later frame's Update.
            if (PlayerLoop.pendingCoroutines == 0 && i > 10 && !Array.Exists(UnityEngine.Object.FindObjectsOfType<JSonManager>(), j => j.queueNumber > 0)) break;
        }
        if (Application.isQuitting) print("quit");
    }

    // The panels under each UI root (and the shared UI_Comm root) that turned on, with their labels' texts.
    static void Report(Action<string> print)
    {
        List<Transform> roots = new List<Transform>();
        foreach (UIRoot r in UIRoot.list) roots.Add(r.transform);
        NGUICommUIController comm = UnityEngine.Object.FindObjectOfType<NGUICommUIController>();
        if (comm != null) roots.Add(comm.transform);
        foreach (Transform root in roots)
            foreach (Transform t in root)
            {
                if (!t.gameObject.activeInHierarchy) { hidden.Add(t.gameObject); continue; }
                if (!hidden.Remove(t.gameObject) || t.GetComponent<UIWidget>() != null) continue;
                List<string> texts = new List<string>();
                foreach (UILabel l in t.GetComponentsInChildren<UILabel>()) if (l.text != "") texts.Add(l.text);
                print("shows: " + t.name + (texts.Count > 0 ? " (" + string.Join(" | ", texts) + ")" : ""));
                if (t.name == "Register") print("machine code: " + Database.userInfo.mCode);
            }
        ClientInit ci = UnityEngine.Object.FindObjectOfType<ClientInit>();
        if (ci != null && ci.msg != message) print("message: " + (message = ci.msg));
    }
}
