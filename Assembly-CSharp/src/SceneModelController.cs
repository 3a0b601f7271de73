/*
 * Rebuilds the house from the polygons in Database.pd as Model3D objects, then issues a batch load
 * command through LoadObjectController. It also steps the export through the render models one at
 * a time. Start subscribes to CommScript.ModifyEvent and FBXExportController.ExportEvent. A
 * creation notice runs PreScene, which starts an export of the current render model. The
 * exporter's event runs ExportComplete, which clears the scene and either moves to the next model
 * or reports totals. AutoUpdateManager starts or stops an external updater process.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;




using System;

public class SceneModelController : MonoBehaviour {
	public LoadProgressController lpc;
	
	/// <summary>
	/// Filled by Init and read by FBXExportController.ExportWindowPlaneLight for the hole light
	/// outlines.
	/// </summary>
	public List<Model3D> model3ds;
	
	public Material floorMat, innerWallMat, outerWallMat, ceilingMat;
	
	public LoadObjectController loc;
	private	CommScript		commScript;
	
	private FBXExportController fbxExportController;
    void Start()
    {
        this.commScript = (CommScript)FindObjectOfType(typeof(CommScript));

        // Creation-complete notifications start the export of the house just built.
        this.commScript.ModifyEvent += new CommScript.ModifyEventHandler(OnCreateComplete);


        fbxExportController = (FBXExportController)FindObjectOfType(typeof(FBXExportController));
        fbxExportController.ExportEvent += new FBXExportController.ExportEventHandler(ExportComplete); //监听输出事件
    }
	
	/// <summary>
	/// Resets model3ds and Database.MD5List; when Database.pd is null, model3ds stays empty and the
	/// batch command carries only its command entry.
	/// </summary>
	public void Init()
	{
		model3ds = new List<Model3D>();		
		Database.MD5List = new List<string>();
		if(Database.pd != null)
		{
			//重新生成这个对象	
			foreach(Polygon p in Database.pd.polygons)
			{
				
                // Uses the Camera on this same GameObject, which is null if none is attached.
                Model3D m3d = new Model3D(GetComponent<Camera>(), p.vs, p.id);
				m3d.subvs = p.subvs;
                m3d.subvsColor = p.subvsColor;
				
				m3d.SetMaterials(floorMat, innerWallMat, outerWallMat, ceilingMat);
				m3d.isLoop = p.isLoop;
				
				m3d.isBalcony = p.isBalcony;
				m3d.balconyVsIndex = p.balconyVsIndex;
				m3d.balconyFaceVS = p.balconyFaceVS;
				m3d.gc = p.gc;
				m3d.holes = p.holes;
				m3d.commBorders = p.commBorders;
				
				m3d.faceObjMat				= p.faceObjMat ;					// 多边形地面的材料
				m3d.faceSubObjsMat			= p.faceSubObjsMat;					//多边形 子区域多边形地面的材料
				m3d.balconyfaceObjMat		= p.balconyfaceObjMat;				//阳台多边形地面的材料
				m3d.wallInnerObjsMat		= p.wallInnerObjsMat;				//多边形物体的墙内侧材料
				m3d.wallOutterObjsMat		= p.wallOutterObjsMat;				//多边形物体的墙外侧材料
				m3d.wallLineObjsMat			= p.wallLineObjsMat;				//多边形物体的围合边界材料
                m3d.wallLineOutsideObjsMat	= p.wallLineOutsideObjsMat;         //多边形物体的围合边界外材料
                m3d.wallLineOtherObjsMat    = p.wallLineOtherObjsMat;           //多边形物体的围合边界其余材料
				m3d.wallLineHeights			= p.wallLineHeights;				//围合边界的高度
                m3d.wallLineHeightsOutside   = p.wallLineHeightsOutside;         //围合边界外的高度
                m3d.wallLineHeightsOther      = p.wallLineHeightsOther;           //围合边界其余的高度
				
				m3d.buildLayer				= p.buildLayer;								//此物体 在第几层
				m3d.layerHeight				= p.layerHeight;							//此物体层 的高度
				
				m3d.floorHoles				= p.floorHoles;				//洞 楼板是台阶的洞
				m3d.ceilingHoles			= p.ceilingHoles;			//洞 天花板是台阶的洞
				
				m3d.stairsData				= p.stairsData;				//阶梯数据
				m3d.labelData				= p.labelData;				//标签数据
				m3d.pd						= p.pd;						//形状数据					
				m3d.isPost					= p.isPost;
				
				//VMaterial 
				m3d.faceObjMatMid			= p.faceObjMatMid;			//多边形地面的材料	V
				m3d.faceSubObjsMatMid		= p.faceSubObjsMatMid;		// 多边形子区域地面的材料	V
				m3d.balconyfaceObjMatMid	= p.balconyfaceObjMatMid;		//阳台多边形地面的材料	V
				m3d.wallInnerObjsMatMid		= p.wallInnerObjsMatMid;		//多边形物体的墙内侧材料	V
				m3d.wallOutterObjsMatMid	= p.wallOutterObjsMatMid;		//多边形物体的墙外侧材料	V
				m3d.wallLineObjsMatMid		= p.wallLineObjsMatMid;		//多边形物体的围合边界材料	V
                m3d.wallLineOutsideObjsMatMid = p.wallLineOutsideObjsMatMid;     //多边形物体的围合边界材料 外部  		V
                m3d.wallLineOtherObjsMatMid = p.wallLineOtherObjsMatMid; /*多边形物体的围合边界材料 其余部分*/
				
				m3d.isStaggered					= p.isStaggered;
				m3d.staggeredHeight				= p.staggeredHeight;
				m3d.isSubStaggered				= p.isSubStaggered;
				m3d.subStaggeredHeight			= p.subStaggeredHeight;
				m3d.divideWallsVs				= p.divideWallsVs;
	
				// Called only after every field above is copied from the polygon.
				m3d.CreateDatas();
				model3ds.Add(m3d);
				
			}
		}
		
		// The command string is "command=BatchLoad;" followed by the parameters built from the
		// polygons and models, then parsed into key/value lists for BATCHLOAD.
		string batchlist = "command=BatchLoad;";
		if(Database.pd != null)
		{
			batchlist += Utility.CreateLoadDWParam(Database.pd.polygons, model3ds);
		}

		Dictionary<string,List<string>> keyValue = HomeTypeCore.Utility.ParseKeyValueRegex(batchlist);

        Database.batchReturnInfo = "CompleteHomeCreate";
		
		loc.BATCHLOAD(keyValue,true);
        
		UnityEngine.Debug.Log( batchlist );
	}
	
	/// <summary>
	/// Sender and info are ignored, so any ModifyEvent starts an export.
	/// </summary>
	public void OnCreateComplete(object sender , string info)
	{
		Debug.Log("@@@@@@######*************");
		StartCoroutine(PreScene());
	}
	
	IEnumerator PreScene()
    {
		// Sends every ObjectAnimController to its end state, then waits one frame so the scene is
		// in that state when export begins.
		object[] all = FindObjectsOfType(typeof(ObjectAnimController));
		foreach( ObjectAnimController  oc in all )
		{
			if( oc != null )
			{
                oc.GotoEnd();
			}
		}
		yield return new WaitForEndOfFrame();
		
		Database.exportMessage = "Start Export...";
		string name		= Database.exportInfo.renderModels[ Database.curExportIndex ].FileName;

        // Passes null for homeDoc and the cameras, so ExportCamera writes no camera and XmlToFbx
        // receives a null homeDoc.
        fbxExportController.Export(Database.exportPath, name, null, null);
    }
	
	/// <summary>
	/// Destroys every root object not on the Sky layer (children go with their roots), then unloads
	/// assets no longer referenced.
	/// </summary>
	private void ClearScene()
	{
		Transform[] all = ( Transform[] )FindSceneObjectsOfType(typeof(Transform));
		List<GameObject> rm = new List<GameObject>();
		// Roots are gathered first and destroyed in a second loop, so the scan never reads a
		// Transform that has already been destroyed.
		foreach(Transform t in all)
		{
			if( t.parent == null && t.gameObject.layer != LayerMask.NameToLayer( HomeTypeCore.LayerName.Sky.ToString() ))
			{
				rm.Add(t.gameObject);
			}
		}
		foreach(GameObject g in rm)
		{
			DestroyImmediate(g);
		}
		rm = null;
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Runs on every "Next" from the exporter. With 3 render models, indexes 0 and 1 advance and
	/// set allowExport; at index 2 the totals are reported, with failed = 3 − successNum.
	/// </summary>
	public void ExportComplete(object sender, string info)
	{
		Debug.Log(info);
		ClearScene();
		
		if( Database.curExportIndex < Database.exportInfo.renderModels.Count-1 )
		{
			Database.curExportIndex ++;
			Database.allowExport = true;
		}
		else 
		{
			Database.exportMessage = "Finished...All, Succeed : "+ Database.successNum + ", failed : " + ( Database.exportInfo.renderModels.Count - Database.successNum ) ;
           
			ExportSceneUI.doing = false;
			
			ExportSceneUI.startTime = Time.time;
			
			Database.loadProgress = 1;
		}
	}
}

#region AutoUpdateManager
public class AutoUpdateManager  
{
	[System.Runtime.InteropServices.DllImport("kernel32.dll")]
	public static extern int WinExec(string exeName, int operType);
	
	public static void StartRunAutodate()
	{
	}
	
	/// <summary>
	/// Logs every running process.
	/// </summary>
	public void GetProcessName()
	{
		System.Diagnostics.Process[] processArray = System.Diagnostics.Process.GetProcesses();
		foreach (System.Diagnostics.Process process in processArray)
		{
			UnityEngine.Debug.Log(process);
		}
	}
	
	/// <summary>
	/// Waits a frame, launches the updater, waits another frame, then quits the application.
	/// </summary>
	public IEnumerator RunAutodate__()
	{	
		yield return new WaitForEndOfFrame();
		Debug.Log("@@@@@@@@@@@@@@");
		RunAutodate();
		yield return new WaitForEndOfFrame();
		Application.Quit();
	}
	
	public void RunAutodate()
	{
		// The updater sits in an Update folder beside the data folder's parent directory.
		string	autoUpExePath = Application.dataPath + "/../Update/Update.exe";

		try
		{
			System.Diagnostics.Process EXEProcess = new System.Diagnostics.Process();
       		EXEProcess.EnableRaisingEvents = false;
       		EXEProcess.StartInfo.FileName = autoUpExePath;
       		EXEProcess.StartInfo.UseShellExecute = false;
       		EXEProcess.StartInfo.RedirectStandardOutput = true;
       		EXEProcess.StartInfo.RedirectStandardInput = false;
       		EXEProcess.StartInfo.RedirectStandardError = false;
			//传参
			EXEProcess.StartInfo.Arguments = "abcd 1234";
			
		    EXEProcess.Start();
			EXEProcess.BeginOutputReadLine();
			// Close releases this component's handle; it does not end the started process.
			EXEProcess.Close();
			EXEProcess = null;
		}
		catch (Exception e)
		{
			// Any launch failure is not rethrown; its text goes to CommUIController.info.
			CommUIController.info = e.ToString();
		}
	}
	
	/// <summary>
	/// Kills only the first running process whose name matches the fixed path's file name without
	/// extension, waiting until it exits.
	/// </summary>
	public void StopAutodate()
	{
		string	autoUpExePath = "E:\\Unity3D_4.3.3\\91Simulate1024TK2D__Client_AutoUpdate\\AutoUpdate\\Update.exe";
		
		System.Diagnostics.Process[] proce = System.Diagnostics.Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(autoUpExePath));
	
        foreach (System.Diagnostics.Process p in proce) {
            if (p.ProcessName.Equals(System.IO.Path.GetFileNameWithoutExtension(autoUpExePath))) {
                p.Kill();
                p.WaitForExit();
                break;
            }
        }
	}
}
#endregion
