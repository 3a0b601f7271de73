// The render-farm exporter (see Scenes.cs), the server side's tool and a build of its own: the config its classes read,
// then its scene. SceneModelController.ClearScene destroys every root object off the "Sky" layer after each export,
// so the tool's own objects are on it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

public static partial class Scenes
{
    // The exporter's start: config_Client.xml from host, read as Config's LoadConfig, SystemDataInit and CompleteInit
    // read it for what the exporter's classes use, the export folder it names, then the exporter's scene. False when
    // the config can't be had.
    public static bool StartExporter(string host)
    {
        ClientInit.host = host;
        global::Config.configPath = host + "/core/upload/unity3d/Browser/config_Client.xml"; // as ClientInit derives it for such a host
        WWW www = new WWW(global::Config.configPath);
        SpinWait.SpinUntil(() => www.isDone);
        Database.state = new State();
        Database.xmlManager = new XMLManager();
        if (www.error != null || !Database.xmlManager.ParseConfig(www.text)) return false;
        Database.server = host + "/";
        Database.floatPrecision = (string)Database.xmlManager.ParseConfigValue("outputPrecision", typeof(string));
        Database.exportPath = (string)Database.xmlManager.ParseConfigValue("exportPath", typeof(string));
        Database.pd = new ProductData();
        Database.xmlManager.ParseTradeId();
        Database.xmlManager.ParseInstruct();
        Database.xmlManager.ParseRoomData();
        Database.lfc = new LocalFilesController();
        Database.layerHeights = new List<float> { Database.defaultLayerHeight };
        Database.exportInfo = new ExportInfo();
        Directory.CreateDirectory(Database.exportPath);
        Build("Exporter");
        return true;
    }

    // The export camera with ExportSceneUI, SceneModelController and FBXExportController, their JSonManager, the
    // progress bars and the wall, floor and ceiling materials; "Manager" with CommScript and the loader of BATCHLOAD.
    static void Exporter()
    {
        // The exporter build's tag manager: "Sky" takes the slot of "UI_Popup", which only the client's UI_Comm uses.
        LayerMask.SetLayerName(30, "Sky");
        GameObject manager = Child(null, "Manager", false);
        manager.layer = 30;
        manager.AddComponent<CommScript>().sendManager = Signal(manager, null);
        LoadObjectController loc = manager.AddComponent<LoadObjectController>();
        loc.sendComm = Signal(manager, "SendData");
        loc.signalSend = Signal(null, null);
        manager.SetActive(true);

        GameObject go = Child(null, "ExportCamera", false);
        go.layer = 30;
        go.AddComponent<Camera>();
        go.AddComponent<JSonManager>();
        Database.commLoading = Loading(go, "Loading");
        LoadProgressController lpc = ProgressBar(go);
        SceneModelController smc = go.AddComponent<SceneModelController>();
        smc.lpc = lpc;
        smc.loc = loc;
        smc.floorMat = Plain("Floor");
        smc.innerWallMat = Plain("InnerWall");
        smc.outerWallMat = Plain("OuterWall");
        smc.ceilingMat = Plain("Ceiling");
        go.AddComponent<FBXExportController>().lpc = lpc;
        go.AddComponent<ExportSceneUI>().lpc = lpc;
        go.SetActive(true);
    }

    // Runs the exporter as its user does: the password and the export path (null keeps the config's) typed in, "Start
    // Run" pressed; then frames until a scan ends with nothing exported or refused, or the second scan (the automatic
    // poll) ends. Each new status message is printed.
    public static void RunExporter(string password, string exportPath, Action<string> print)
    {
        GUI.typedTexts.Enqueue(password);
        GUI.typedTexts.Enqueue(exportPath);
        GUI.pressedButton = "Start Run";
        string shown = Database.exportMessage;
        bool scanning = false;
        for (int i = 0, scans = 0; i < 1000000; i++)
        {
            PlayerLoop.Step();
            if (Database.exportMessage != shown) print(shown = Database.exportMessage);
            if (scanning && !ExportSceneUI.doing && (++scans == 2 || !shown.StartsWith("Finished"))) return;
            scanning = ExportSceneUI.doing;
        }
    }
}
