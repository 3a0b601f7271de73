/*
 * Gathers the scene's home meshes, doors and windows, lights, cameras, furnishings and window
 * light planes into HomeTypeCore.FbxExporter, then turns the result into an FBX file and reports
 * back. Export or ExportOnly resets the shared state (path, name, a fresh document from
 * PreXmlDocument, completeContent, completeNum, start time) and starts one coroutine per category.
 * Each coroutine first waits for the end of the frame, writes its objects, adds its own tag to
 * completeContent and calls OnComplete. Only the call that brings the tag count up to completeNum
 * runs XmlToFbx and raises "Next", either at once or after a status request.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using System.Xml;

using UnityEngine;


/// <summary>
/// Mono Export U3D FBX To 3Ds Max Tools
/// </summary>


public class FBXExportController : MonoBehaviour
{
	
	public delegate void ExportEventHandler(object sender, string info);
	public event ExportEventHandler ExportEvent;
	/// <summary>
	/// Raises ExportEvent with this controller as sender; when no handler is subscribed, nothing
	/// happens.
	/// </summary>
	protected virtual void OnExportEvent(string info)
	{
		if (ExportEvent != null)
			ExportEvent(this, info);
	}
	
	
	public LoadProgressController lpc;
	
	private XmlDocument doc;
	private string path;
	private string name;
	
	private XmlDocument homeDoc;

	
	/// <summary>
	/// Read by ExportCamera: the first entry places the temporary camera and its target, and the
	/// whole list is handed to the writer.
	/// </summary>
	private List<HomeTypeCore.CameraInfo> userRenderCameras;
	
	void Start()
	{	
		jsonManager = GetComponent<JSonManager>();
	}

	/// <summary>
	/// One tag per finished export coroutine; its count is compared with completeNum in OnComplete.
	/// </summary>
	private List<string> completeContent;
	
	/// <summary>
	/// Number of coroutines the current run waits for: 6 after Export and 4 after ExportOnly.
	/// </summary>
	private int completeNum = 6;
	
	private bool isExport;
	
	/// <summary>
	/// Time.time when the run started, used for the elapsed seconds in the progress message.
	/// </summary>
	private float sTime;
	private JSonManager jsonManager;
	
		
	/// <summary>
	/// Export the specified path, name, homeDoc and userRenderCameras.
	/// </summary>
	/// <param name='path'>
	/// Path.
	/// </param>
	/// <param name='name'>
	/// Name.
	/// </param>
	/// <param name='homeDoc'>
	/// Home doc.
	/// </param>
	/// <param name='userRenderCameras'>
	/// User render cameras.
	/// </param>
	public void Export( string path , string name , XmlDocument homeDoc , List<HomeTypeCore.CameraInfo> userRenderCameras )
	{
		// All shared state is reset here before any coroutine starts, so a new run does not count
		// tags left over from an earlier run.
		Database.exportMessage = "Export: " + path + name;
		this.path	= path;
		this.name	= name;
		this.homeDoc	= homeDoc;
		this.userRenderCameras	= userRenderCameras;		
		doc		= HomeTypeCore.FbxExporter.PreXmlDocument();
		this.completeContent = new List<string>();
		this.isExport = true;
		this.sTime	= Time.time;
		// Must equal the number of StartCoroutine calls below, or OnComplete never reaches the
		// count and no FBX is written.
		completeNum = 6;
		
		// Each coroutine first yields until the end of the frame, so all six are started before
		// any of them writes.
		StartCoroutine( ExportHomeModel() );
		StartCoroutine( ExportDoorWindow() );
		StartCoroutine( ExportLight() );
		StartCoroutine( ExportCamera() );
		StartCoroutine( ExportFurnish() );
		StartCoroutine( ExportWindowPlaneLight() );
	}
	
	/// <summary>
	/// Does the same as Export without door/window and furnishing. It leaves homeDoc and
	/// userRenderCameras as an earlier Export set them, or null, and those values reach
	/// ExportCamera and XmlToFbx.
	/// </summary>
	public void ExportOnly( string path , string name )
	{
		Database.exportMessage = "Export: " + path + name;
		this.path	= path;
		this.name	= name;
		
		doc		= HomeTypeCore.FbxExporter.PreXmlDocument();
		this.completeContent = new List<string>();
		this.isExport = true;
		this.sTime	= Time.time;
		completeNum = 4;
		
		StartCoroutine( ExportHomeModel() );
		StartCoroutine( ExportLight() );
		StartCoroutine( ExportCamera() );
		StartCoroutine( ExportWindowPlaneLight() );
	}


    /// <summary>
    /// Scans every Transform in the scene. For each one whose name contains "HomeRoot", it writes
    /// all MeshFilters in that object and its children.
    /// </summary>
    IEnumerator ExportHomeModel()
    {
        yield return new WaitForEndOfFrame();
        Transform[] goes = (Transform[])FindObjectsOfType(typeof(Transform));
        for (int k = 0; k < goes.Length; k++)
        {
            if (goes[k].name.IndexOf("HomeRoot") != -1)
            {
                Component[] goets = goes[k].GetComponentsInChildren(typeof(MeshFilter));
                for (int m = 0; m < goets.Length; m++)
                {
                    HomeTypeCore.FbxExporter.WriteMeshToXml((goets[m] as MeshFilter));
                }
            }
        }
        completeContent.Add("ExportHomeModel");
        OnComplete();
    }


    /// <summary>
    /// Writes the meshes of the objects Utility.GetSceneAllObjects returns for the door/window
    /// layer, found by looking up that layer's index by name.
    /// </summary>
    IEnumerator ExportDoorWindow()
    {
        yield return new WaitForEndOfFrame();
        object[] allObjs = Utility.GetSceneAllObjects(typeof(GameObject),
            LayerMask.NameToLayer(HomeTypeCore.LayerName.DoorWinodw.ToString()));
        for (int t = 0; t < allObjs.Length; t++)
        {
            Component[] goets = (allObjs[t] as GameObject).GetComponentsInChildren(typeof(MeshFilter));
            for (int m = 0; m < goets.Length; m++)
            {
                HomeTypeCore.FbxExporter.WriteMeshToXml((goets[m] as MeshFilter));
            }
        }
        completeContent.Add("ExportDoorWindow");
        OnComplete();
    }

    /// <summary>
    /// Writes every Light in the scene through the exporter's Light overload.
    /// </summary>
    IEnumerator ExportLight()
    {
		yield return new WaitForEndOfFrame();

        Light[] _lights = (Light[])FindObjectsOfType(typeof(Light));
        for (int t = 0; t < _lights.Length; t++)
        {
            HomeTypeCore.FbxExporter.WriteMeshToXml(_lights[t]);
        }
		completeContent.Add("ExportLight");
		OnComplete();
	}

	IEnumerator ExportCamera()
	{		
		yield return new WaitForEndOfFrame();

        // The camera is written only when Database.userRenderCameras is non-null and the list
        // passed to Export holds at least one entry; otherwise the tag is still added, so the
        // count can complete.
        if (Database.userRenderCameras != null && userRenderCameras != null && userRenderCameras.Count > 0)
        {
            List<GameObject> tems = new List<GameObject>();
            GameObject temCamera = new GameObject("TemCamera_Anim");

            temCamera.transform.position = userRenderCameras[0].position;
            temCamera.transform.rotation = userRenderCameras[0].rotation;

            GameObject temCameraTarget = new GameObject("TemCamera_Anim.Target");
            temCameraTarget.transform.position = userRenderCameras[0].targetPosition;

            HomeTypeCore.FbxExporter.WriteMeshToXml(temCamera, temCameraTarget, userRenderCameras);

            tems.Add(temCamera);
            tems.Add(temCameraTarget);

            // The temporary camera and target are destroyed right after writing, so no helper
            // objects stay in the scene.
            for (int i = 0; i < tems.Count; i++)
            {
                UnityEngine.Object.DestroyImmediate(tems[i]);
            }
        }
		completeContent.Add("ExportCamera");
		OnComplete();
    }

    IEnumerator ExportFurnish()
    {
		yield return new WaitForEndOfFrame();

        object[] allObjs = Utility.GetSceneAllObjects(typeof(GameObject),
            LayerMask.NameToLayer(HomeTypeCore.LayerName.Furnish.ToString()));
        for (int t = 0; t <  allObjs.Length; t++)
        {
            Component[] goets = (allObjs[t] as GameObject).GetComponentsInChildren(typeof(MeshFilter));
            for (int m = 0; m < goets.Length; m++)
            {
                HomeTypeCore.FbxExporter.WriteMeshToXml((goets[m] as MeshFilter));
            }
        }
		completeContent.Add("ExportFurnish");
		OnComplete();
    }

    /// <summary>
    /// Builds one plane mesh per hole outline. Triangles are computed on a flattened copy from
    /// ChangePlane_XX with Database.deviation, while the vertices stay the original 3D points.
    /// </summary>
    IEnumerator ExportWindowPlaneLight()
    {
		yield return new WaitForEndOfFrame();

	    List<MeshFilter> planes = new List<MeshFilter>();
        // A SceneModelController must exist in the scene with model3ds filled by Init before this
        // runs.
        SceneModelController cvc = (SceneModelController)FindObjectOfType(typeof(SceneModelController));
        // The models are the ones the exporter's SceneModelController built. Each hole light outline
        // in every model becomes one plane.
        foreach (Model3D m3d in cvc.model3ds)
        {
            foreach (Vector3[] vs in m3d.holeVrayLights)
            {
                List<Vector3> xy = HomeTypeCore.GeometryLib.ChangePlane_XX(new List<Vector3>(vs));
                Mesh mesh = new Mesh();
                mesh.vertices = vs;
                mesh.triangles = HomeTypeCore.GeometryLib.AnalyzeTriangle(xy.ToArray(), Database.deviation);
                mesh.uv = m3d.GetUV(mesh.vertices);
                mesh.RecalculateBounds();
                mesh.RecalculateNormals();

                // The planes stay in the scene after writing. SceneModelController.ClearScene
                // later removes them with the other root objects.
                GameObject obj = new GameObject("VrayLightPlane", typeof(MeshFilter), typeof(MeshRenderer));
                obj.GetComponent<MeshFilter>().sharedMesh = mesh;
                obj.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
                obj.transform.RotateAround(Vector3.right, Mathf.PI / 2);//绕右轴旋转90度保证法线一致  

                planes.Add(obj.GetComponent<MeshFilter>());
            }
        }

        for (int i = 0; i < planes.Count; i++)
        {
            HomeTypeCore.FbxExporter.WriteMeshToXml(planes[i]);
        }
        completeContent.Add("ExportWindowPlaneLight");
		OnComplete();
    }

    /// <summary>
    /// Updates the progress message on every call, for example "CompleteContent:
    /// ExportLight,ExportCamera Time = 0.4".
    /// </summary>
    void OnComplete()
    {
        Database.exportMessage = "CompleteContent: " + string.Join(",", completeContent.ToArray()) + " Time = " + (Time.time - sTime);
        // Each coroutine adds exactly one tag, so only the last one to finish passes this check.
        if (completeContent.Count == completeNum)
        {
            // The "Next" event is raised here when XmlToFbx returns false. When it returns true, the
            // rendering's status is sent first, and its callback raises "Next".
            if (!HomeTypeCore.FbxExporter.XmlToFbx(path, name, homeDoc)) OnExportEvent("Next");
            else StartCoroutine(UpdateRenderingStatus());
        }
    }
	
	
	/// <summary>
	/// Updates the rendering status.
	/// </summary>
	/// <returns>
	/// The rendering status.
	/// </returns>
	IEnumerator UpdateRenderingStatus()
	{
		// Posts the order code, password, the current render model's renderingId and
		// Database.exportSuccess through the JSonManager found in Start, naming the callback to
		// run on reply.
		yield return new WaitForEndOfFrame();
		WWWForm form = new WWWForm();
		form.AddField("tradeId"			, Database.tradeId_updateRenderingStatus);	//修改状态的订单code
		form.AddField("password"		, Database.exportInfo.password);
		form.AddField("renderingId"		, Database.exportInfo.renderModels[Database.curExportIndex].renderingId );
		form.AddField("status"			,Database.exportSuccess);
		StartCoroutine( jsonManager.SendRequest( Database.jsonURL, form, this, "OnCallback_UpdateRenderingStatus" ) );
		
	}
	
	/// <summary>
	/// Only this path increments successNum. A run where XmlToFbx returned false raises "Next"
	/// without it, so ExportComplete counts that run as failed.
	/// </summary>
	private void OnCallback_UpdateRenderingStatus()
	{
		Database.successNum++;
		OnExportEvent("Next");
	}
}
