/*
 * Runs an unattended export loop driven by Update and shared Database state. Starting a run, or in
 * automatic mode waiting autoTimeInterval seconds after the last scan ended, posts the password to
 * Database.jsonURL to fetch pending renderings. A non-empty list resets curExportIndex to 0 and
 * raises Database.allowExport. Each time the flag is raised, Update clears it and downloads the
 * XML of the model at curExportIndex for SceneModelController. The static doing flag prevents
 * overlapping scans.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ExportSceneUI : MonoBehaviour {

    public LoadProgressController lpc;

    private SceneModelController sceneModelController;
    private JSonManager jsonManager;
    /// <summary>
    /// Set by ScanData and cleared when a scan finds nothing or fails; while it is true, no new
    /// scan starts.
    /// </summary>
    public static bool doing;
    /// <summary>
    /// True from Start Run until Stop Run or a failed request.
    /// </summary>
    private bool run;
    private int width;
    private int height;
    private Rect stateLineRect;

    /// <summary>
    /// Time the last scan ended empty or failed; the automatic wait is measured from it.
    /// </summary>
    public static float startTime;

    private bool auto = true;
    private int autoTimeInterval = 10; // 单位 ： 秒

    void Start()
    {
        jsonManager = GetComponent<JSonManager>();
        sceneModelController = GetComponent<SceneModelController>();
        width = Screen.width;
        height = Screen.height;
        stateLineRect = new Rect(10, height - 50, width, 30);

        Database.aaa = new GameObject("aaa");
        Database.aaa.transform.rotation = Quaternion.identity;
        Database.aaa.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.Default.ToString());

        // Replaces the initial 10 with the configured value, which the GUI field can change later.
        autoTimeInterval = (int)Database.xmlManager.ParseConfigValue("autoTimeInterval", typeof(int));

    }

    void Update()
    {
        if (Database.allowExport)
        {
            // Cleared at once, so one raise of the flag loads exactly one model.
            Database.allowExport = false;

            if (Database.exportInfo.renderModels != null
                && Database.exportInfo.renderModels.Count > Database.curExportIndex)
            {
                // Progress counts the model being loaded: with 4 models, index 0 gives 0.25 and
                // index 3 gives 1.0.
                Database.loadProgress = (Database.curExportIndex + 1) * 1f / Database.exportInfo.renderModels.Count;

                // 读取待更改渲染模型
                StartCoroutine(StartLoadHomeXML(Database.exportInfo.renderModels[Database.curExportIndex].renderingXmlFile));
            }
        }

        // The bar shows only strictly between 0 and 1, so it is hidden while the last model
        // (progress 1) loads.
        if (Database.loadProgress > 0 && Database.loadProgress < 1 && lpc != null)
        {
            lpc.gameObject.SetActive(true);
            lpc.SetValue(Database.loadProgress);
        }
        else
        {
            lpc.gameObject.SetActive(false);
        }
    
        // While running with no scan in progress, auto mode rescans once autoTimeInterval seconds
        // have passed since startTime. With auto off, nothing restarts after the first scan.
        if (run && !doing)
        {
			if (auto) {
				if (Time.time - startTime >= autoTimeInterval) {
					ScanData();
				}
			}
        }
        Debug.Log(Database.loadProgress);
    }

    private void ScanData()
    {
        // doing is set before the request so neither Update nor Start Run can start a second scan;
        // successNum restarts at 0 for the new batch.
        doing = true;
        Database.successNum = 0;
        StartCoroutine(GetRenderData());

        Debug.Log("ScanData");
    }

    void OnGUI()
    {
        GUILayout.BeginHorizontal("box", GUILayout.Width(300));
        GUILayout.Label("Password:");
        Database.exportInfo.password = GUILayout.PasswordField(Database.exportInfo.password, '*', GUILayout.Width(100));
		
        // exportType[0] and [1] are the FBX and OBJ-MTL flags; both may be on or off together.
        Database.exportInfo.exportType[0] = GUILayout.Toggle(Database.exportInfo.exportType[0], "FBX");

        Database.exportInfo.exportType[1] = GUILayout.Toggle(Database.exportInfo.exportType[1],"OBJ-MTL");
        GUILayout.EndHorizontal();	
		GUILayout.BeginHorizontal("box", GUILayout.Width(600));	
        GUILayout.Label("Export Path: ");
        Database.exportPath = GUILayout.TextField(Database.exportPath, GUILayout.Width(500));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal("box", GUILayout.Width(300));	
        // The button is drawn only while stopped, and a click is ignored while a scan is still in
        // progress.
        if (!run && GUILayout.Button("Start Run") && !doing)
        {
            run = true;
            ScanData();
        }

        // Stop Run only clears run; a scan or export already under way continues.
        if (run && GUILayout.Button("Stop Run"))
        {
            run = false;
        }

        auto = GUILayout.Toggle(auto, "Automatic Exporting");
        int interval;
        // Text that does not parse as an int leaves the interval unchanged, and the field is
        // redrawn from the current value each frame, so it cannot be left empty.
        if (int.TryParse(GUILayout.TextField( autoTimeInterval.ToString()), out interval))
        {
            autoTimeInterval = interval;
        }
        GUILayout.EndHorizontal();
        // Shown only while curExportIndex points inside the list.
        if (Database.exportInfo.renderModels != null 
            && Database.exportInfo.renderModels.Count > 0
            && Database.curExportIndex < Database.exportInfo.renderModels.Count)
        {
            GUILayout.BeginHorizontal("box");
            GUILayout.Label("Current Index: " + Database.curExportIndex);
            GUILayout.Label("Current xmlURL: " + Database.exportInfo.renderModels[Database.curExportIndex].renderingXmlFile);
            GUILayout.EndHorizontal();
        }

        GUI.Label(stateLineRect, "Status Message : " + Database.exportMessage);
    }

    private IEnumerator GetRenderData()
    {
		
        yield return new WaitForEndOfFrame();
		
        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryPendingRendering);
        form.AddField("password", Database.exportInfo.password);

        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_GetRenderData"));
    }

    void OnCallback_GetRenderData()
    {
		
        // Success requires retCode, as text, to equal Database.respond_success.
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
			
            Database.exportInfo.renderModels = JSonManager.ParseRenderModels(jsonManager.jsonData);

            // A non-empty list starts exporting from index 0 and keeps doing set. An empty one
            // ends the scan and restarts the automatic wait.
            if (Database.exportInfo.renderModels.Count > 0)
            {
                Database.curExportIndex = 0;
                Database.allowExport = true;
            }
            else
            {
                Database.exportMessage = "No Data!";
                doing = false;
				startTime = Time.time;
			}
        }
        else
        {
            if (jsonManager.jsonData == null) {
                Database.exportMessage = "No Network !";
            }
            else {
                Database.exportMessage = jsonManager.jsonData[Database.retMsg].ToString();
                
            }
            doing = false;
			startTime = Time.time;
            // A failed request also stops the run, so scanning resumes only after Start Run is
            // pressed again.
            run = false;
        }
    }
    #region Render Export
    System.Collections.IEnumerator StartLoadHomeXML(string url) {
        WWW www = new WWW(url);
        yield return www;
        
        // A download error or a false result from ParseHomeXML skips Init and calls ExportComplete
        // with this component and the name Next.
        if (www.error == null && Database.xmlManager.ParseHomeXML(www.text)) {
           sceneModelController.Init();
        }
        else { // 解析错误
            sceneModelController.ExportComplete(this,"Next");
        }
    }
    #endregion
}
