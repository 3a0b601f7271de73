/*
 * Runs the 2D floor-plan editing view. Each frame, Update filters the mouse against the work area
 * and any UI intercept, then passes it to one tool handler chosen by the static currentOperate
 * (pan/zoom, select, straight or free brush, door, window, stairs, label, post, template drag).
 * All edited outlines live in the polygons list, and OnPostRender draws them with GL line drawers
 * after the camera renders. The static selected and currentOperate are shared with other
 * components, and ClearOp is the single reset that ends any tool and drops the selection. Loading
 * runs from PRELOADHOMETYPE through optional city and room requests to an XML download, which
 * reloads the design scene; Start rebuilds polygons from Database.pd, and OnEnterRoom packs them
 * back into a new ProductData before loading the 3D scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;
using PolygonClipperLib;
using HomeTypeCore;
using ClipperLib;

/// <summary>
/// Must sit on a GameObject that has a Camera: the camera property is used everywhere, and panning
/// moves this object's own transform.
/// </summary>
public class CameraDesignController : MonoBehaviour
{
	public GUISkin skin;
	public GameObject nguiLengthMenu;
	public GameObject nguiStaggeredMenu;
	public UILabel nguiAreaText;
	public UILabel nguiTotalAreaText;
	public UILabel nguiAreaNote;
	
	public HomeTempletsCreater htc;
	public GUIText scaleplateText;
	
	public tk2dTextMesh measureValueText;
	public tk2dTextMesh measureValueTextAngle;
	public GameObject measureContainer;
	
	public GameObject busy;
	public Material pointMat;
	public Material lineMat;
	public Material faceMat;
	public Material doorMat;
	public Material windowMat;
	
	public Material balconyFaceMat;
	public Material balconyLineMat;
	public Material balconyPointMat;
	public Material hideLineMat;
	
	public Material aMat;
	public Material bMat;
	
	/// <summary>
	/// ClearOp hides every entry and parks it at z = -10000; OnDragHome shows index 1, so the array
	/// needs at least two entries.
	/// </summary>
	public GameObject[] prefabHomes;
	public SignalSends sendUICamera;
	public GameObject messageObj;
	
	public GUITexture mousePointer;
	public Material mat;
	public GLDrawLine TestDraw = new GLDrawLine();
	
	/// <summary>
	/// Per-frame preview drawer for snap guides, wall ranges, stairs and post outlines. Handlers
	/// clear it at the start of each frame, and OnPostRender draws its lines and its quads in
	/// yellow.
	/// </summary>
	public GLDrawLine lineDraw = new GLDrawLine();
	
	/// <summary>
	/// Shared by every PolygonMeasureObject created while drawing or placing doors, so clearing one
	/// measure object clears what is drawn here.
	/// </summary>
	public GLDrawLine measureDraw = new GLDrawLine();
	/// <summary>
	/// Gates drawing of glDrawLine in OnPostRender; OnShowGrid toggles it, and Start turns it off
	/// once a stencil picture is loaded.
	/// </summary>
	public bool showGrid = true;
	
	/// <summary>
	/// Viewport-space rectangle covering the whole camera view (0..1 on both axes), used by
	/// IsMouseInView.
	/// </summary>
	private Rect rect;
	
	/// <summary>
	/// Holds the background grid built once in Awake. Any Clear on this drawer, as in CheckSubvs,
	/// the debug buttons and HandleDoorAndWindow, also drops those grid lines, since they live in
	/// the same drawer.
	/// </summary>
	private GLDrawLine glDrawLine;
	
	/// <summary>
	/// Vector3.zero serves as 'no drag in progress'. Panning only happens while it is non-zero, and
	/// a left-button release resets it.
	/// </summary>
	private Vector3 mouseDownPos;
	
	public List<Polygon> polygons;
	
	/// <summary>
	/// Outline currently being drawn by the brush. Null means the next click starts a new polygon
	/// or continues a selected open end; CreateHome also leaves it pointing at the polygon it made.
	/// </summary>
	private Polygon curPolygon;
	
	/// <summary>
	/// Pixel offset of the camera viewport from the screen's bottom-left, subtracted when placing
	/// mouseFollow. Awake gives the camera the full screen, so camera.rect.x and y are 0 and this
	/// is (0,0).
	/// </summary>
	private Vector2 cameraOffset;
	
	/// <summary>
	/// Live length readout for the outline being drawn or the wall being fitted with a door;
	/// ClearOp clears and nulls it.
	/// </summary>
	private PolygonMeasureObject curMeasure;
	
	private string lengthStr;
	
	private float length;
	
	private Rect lengthRect;
	
	/// <summary>
	/// Stencil image plane. Its StencilImagePlaneController state gates scroll zoom and OnDelete,
	/// and Start moves it to the camera's x/y while keeping its own z.
	/// </summary>
	public Transform sentcilPlane;
	
	/// <summary>
	/// These four strings are filled by PRELOADHOMETYPE. An empty province or city, or "0", means
	/// no default is set.
	/// </summary>
	private string defaultProvince = string.Empty;
	
	private string defaultCity = string.Empty;
	
	private string roomId = string.Empty;
	
	private string xml = string.Empty;
	
	private JSonManager jsonManager;
	
	private NGUISelectAndMovePanelController pc;
	
	private NGUICommUIController nguiCommUIController;
	
	private NGUIBuildController nguiBuildController;
	
	/// <summary>
	/// Mouse work area in pixels with a top-left origin: 201 px is cut from the left, 30 from the
	/// top and 63 from the bottom. On a 1024x768 screen it spans x 201..1024 and y 30..705.
	/// </summary>
	private Rect availablein;
	
	public static List<Vector3> vs1;
	public static List<Vector3> vs2;
	/// <summary>
	/// vsa is the fixed outline and vsbs the list of second outlines built in Start for TestTest;
	/// testIndex picks which entry of vsbs is used.
	/// </summary>
	private List<List<Vector3>> vsbs;
	private List<Vector3> vsa;
	private GameObject lb;
	private int testIndex = 8;
	
	public static List<Vector3> test;
	
	private string aaa = string.Empty;
	private string bbb = string.Empty;
	
	/// <summary>
	/// Template name passed to htc.CreateMesh on every frame of dragHome mode.
	/// </summary>
	public static string curHomeName;
	
	/// <summary>
	/// Tool selector read by Update's switch. Start resets it to camera, and ClearOp and the On*
	/// tool methods change it.
	/// </summary>
	public static DesginOps currentOperate = DesginOps.camera;
	
	/// <summary>
	/// Current selection, shared statically with other components. Many paths set it to null
	/// without a rebuild, while CancelSelectElement rebuilds the owning polygon first.
	/// </summary>
	public static SelectedElement selected;
	
	/// <summary>
	/// Cursor icon that follows the mouse while placing. ClearOp resets its inset to the origin,
	/// hides it and nulls it.
	/// </summary>
	public static GUITexture mouseFollow;
	
	/// <summary>
	/// Settings of the door, window, stairs, label or post being placed; every placement handler
	/// does nothing while it is null.
	/// </summary>
	public static DoorWindowProperty curDWProperty;
	
	/// <summary>
	/// Sets up the view before any Start runs: camera viewport, grid, a fresh undo stack, lookups
	/// of scene components, and deferred tasks that must wait for the end of the first frame.
	/// </summary>
	private void Awake()
	{
		rect = new Rect(0,0,1,1);
		
		
		
		Rect r = new Rect(201,(float)30.0F,(float)(823.0F),(float)(577.0F));
		r=new Rect(201,(float)30.0F,(float)(Screen.width-201.0F),Screen.height-30.0F-63.0F);
		availablein=new Rect(201,(float)30.0F,(float)(Screen.width-201.0F),Screen.height-30.0F-63.0F);
		
		r=new Rect(0,0,Screen.width,Screen.height);
		
		
		// SetCameraRect turns the top-left pixel rectangle into Unity's bottom-left normalized
		// viewport; a full-screen rect becomes (0,0,1,1).
		SetCameraRect(camera,r);
		glDrawLine = new GLDrawLine();
		Color lineCol1 = new Color(46.0f/255.0f,108.0f/255.0f,120.0f/255.0f);
		Color lineCol2 = new Color(100.0f/255.0f,162.0f/255.0f,174.0f/255.0f);
		// The grid is built once into glDrawLine at z = 100 from Database step and count, with two
		// alternating colours; OnPostRender redraws it each frame while showGrid is set.
		glDrawLine.DrawPlaneGrid(new Vector3(0,0,100),Database.gridStep,Database.gridStep,Database.gridNumber,Database.gridNumber,lineCol1,lineCol2);
		
		
		polygons=new List<Polygon>();
		// Must come after SetCameraRect because it reads camera.rect.
		cameraOffset = new Vector2(Screen.width*camera.rect.x,Screen.height*camera.rect.y);
		scaleplateText.material.color=Color.red;
		// Replaces any undo history held in Database, so undo never reaches across a scene load.
		Database.designUndo = new DesignUndo(this);
		
		jsonManager=(JSonManager)FindObjectOfType(typeof(JSonManager));

		pc=(NGUISelectAndMovePanelController)FindObjectOfType(typeof(NGUISelectAndMovePanelController));
		
		nguiCommUIController=(NGUICommUIController)FindObjectOfType(typeof(NGUICommUIController));
		nguiCommUIController.transform.FindChild("Camera").camera.enabled=true;
		nguiBuildController=(NGUIBuildController)FindObjectOfType(typeof(NGUIBuildController));
		
		lengthRect=new Rect(471,522,100,30);
		StartCoroutine(InitRule());
		// First-time handshake: the flag is cleared before sending, so "Complete_Initialization"
		// goes out only once per run.
		if(Database.isInitialise)
		{
			Database.isInitialise=false;
			Database.state.busy=false;
			CommScript comm=(CommScript)FindObjectOfType(typeof(CommScript));
			comm.SendData("Complete_Initialization");
		}
		if(Database.isPopProclamation)
		{
			StartCoroutine(PopProclamation());
		}
		Database.commLoading.OnChange(1.0f," ");
	}
	
	/// <summary>
	/// Waits for the end of the frame so the camera is set up, then measures how many screen pixels
	/// one world unit spans and sends that to the UI camera. With orthographicSize 5 on a
	/// 768-pixel-high screen this is 768 / (2*5) = 76.8.
	/// </summary>
	private IEnumerator InitRule()
	{
		yield return new  WaitForEndOfFrame();
		float len = (camera.WorldToScreenPoint(Vector3.up)-camera.WorldToScreenPoint(Vector3.zero)).magnitude;
		sendUICamera.SendSigna(this,len);
	}
	
	/// <summary>
	/// Deferred one frame so the UI controller is ready; the flag is cleared first so the notice is
	/// shown once.
	/// </summary>
	private IEnumerator PopProclamation()
	{
		yield return new  WaitForEndOfFrame();
		Database.isPopProclamation=false;
		nguiCommUIController.SetState(NGUICommUIController.UIState.SystemNotice);
	}
	
	/// <summary>
	/// Receives request parameters as a dictionary of string lists and uses the first value of each
	/// key. Province plus city takes priority: the city list is fetched and OnCallback_City then
	/// starts the room or XML load. Otherwise roomId is tried, then url. If both defaults are set
	/// but the province is not in provinceKeyList, nothing is loaded here.
	/// </summary>
	public void PRELOADHOMETYPE(object obj)
	{
		Debug.Log(" PRELOADHOMETYPE PRELOADHOMETYPE PRELOADHOMETYPE");
		Dictionary<string,List<string>> dirs = obj as Dictionary<string,List<string>>;	
		// When obj is not such a dictionary, the fields keep whatever values they already had. A
		// present key with an empty list would fail at [0].
		if(dirs!=null)
		{
			roomId = (dirs.ContainsKey("roomId"))?dirs["roomId"][0]:string.Empty;
			xml = (dirs.ContainsKey("url"))?dirs["url"][0]:string.Empty;
			defaultProvince = (dirs.ContainsKey("defaultProvince"))?dirs["defaultProvince"][0]:string.Empty;
			defaultCity = (dirs.ContainsKey("defaultCity"))?dirs["defaultCity"][0]:string.Empty;
		}
		if(defaultProvince!=string.Empty&&defaultProvince!="0"&&defaultCity!=string.Empty&&defaultCity!="0")
		{
			int pIndex = Database.provinceKeyList.IndexOf(defaultProvince);
			if(pIndex>=0)
			{
				Database.defaultProvinceIndex=pIndex;
				Database.defaultProvinceId=defaultProvince;
				Database.defaultCityId=defaultCity;
				StartCoroutine(PreLoadData_City(defaultProvince));	
			}
			Debug.Log("pIndex = "+pIndex);
		}
		else if(roomId!=string.Empty)
		{
			Database.state.busy=true;
			StartCoroutine(StartLoadHomeData(roomId,false));
		}
		else if(xml!=string.Empty)
		{
			Database.state.busy=true;
			StartCoroutine(StartLoadHomeXML(xml,false));
		}
	}

	/// <summary>
	/// JSonManager invokes the callback by the method name string, so renaming OnCallback_City
	/// breaks this request.
	/// </summary>
	private IEnumerator PreLoadData_City(string pid)
	{
		yield return new WaitForEndOfFrame();
		
		WWWForm form = new WWWForm();
		form.AddField("tradeId",Database.tradeId_queryAreaList);
		form.AddField("areaId",pid);
		
		StartCoroutine(jsonManager.SendRequest(Database.jsonURL,form,this,"OnCallback_City"));
	}
	
	/// <summary>
	/// The city index is the position of defaultCity in the enumeration order of the parsed area
	/// dictionary. The room or XML load afterwards runs whether the request succeeded or not.
	/// </summary>
	private void OnCallback_City()
	{
		if(jsonManager.jsonData[Database.retCode].ToString()==Database.respond_success)
		{
			Debug.Log("OK"+jsonManager.rawString);
			Dictionary<string,string> dir=JSonManager.ParsePlaceName(jsonManager.jsonData["areaList"]);
			string [] keys = new string[dir.Count];
			dir.Keys.CopyTo(keys,0);
			List<string> ids=new List<string>();
			ids.AddRange(keys);
			int pIndex = ids.IndexOf(defaultCity);
			if(pIndex>=0)
			{
				Database.defaultCityIndex=pIndex;
			}
		}
		if(roomId!=string.Empty)
		{
			Database.state.busy=true;
			StartCoroutine(StartLoadHomeData(roomId,false));
		}
		else if(xml!=string.Empty)
		{
			Database.state.busy=true;
			StartCoroutine(StartLoadHomeXML(xml,false));
		}
	}
 
	
 	/// <summary>
 	/// Compares each unordered pair once, with j running down from the last list to i+1. For three
 	/// lists the pairs are (0,2), (0,1), (1,2). Each pair call clears glDrawLine, so only the marks
 	/// of the last pair remain.
 	/// </summary>
 	public void CheckSubvs(List<List<Vector3>> subvs)
	{
		for(int i=0;i<subvs.Count;i++)
		{
			for(int j=subvs.Count-1;j>=i;j--)
			{
				if(i==j)continue;
				CheckSubvs(subvs[i],subvs[j]);
			}
		}
	}
	
	/// <summary>
	/// Draws a red line from the origin to every vertex the two lists share exactly, and logs pairs
	/// whose x values differ by less than 0.1 without being equal, printed to six decimals with an
	/// equality flag.
	/// </summary>
	public void CheckSubvs(List<Vector3> p1,List<Vector3> p2)
	{
		glDrawLine.Clear();
		foreach(Vector3 v1 in p1)
		{
			foreach(Vector3 v2 in p2)
			{
				if(v1==v2)
				{
					glDrawLine.Set(Vector3.zero,v1,Color.red);
				}
				else if(Mathf.Abs(v1.x-v2.x)<0.1f)
				{
					Debug.LogError(v1.ToString("f6")+","+v2.ToString("f6")+(v1.x==v2.x));
				}
			}
		}
	}
 
	/// <summary>
	/// Debug buttons that draw geometry experiments into glDrawLine. Button E and C read
	/// polygons[0], and B and A also read polygons[1], so the list must hold that many entries.
	/// </summary>
	private void OnGUI___()
	{
		if(GUILayout.Button("EEEEEEEEE"))
		{
			glDrawLine.Clear();
			Polygon polygon = polygons[0];
			// Builds an outline from the first polygon's vertices with width 0.5, reorders it
			// relative to vs[1], and marks its first two points green and blue.
			List<List<Vector3>> outline = PL_Polygon.GetOutlineFromLine(polygon.vs,0.5f);
			if(outline!=null)
			{
				PL_Polygon.ReOrderOutline(outline[0],polygon.vs[1]);
				
				glDrawLine.SetPolygon(outline[0],Color.red);
				glDrawLine.Set(Vector3.zero,outline[0][0],Color.green);
				glDrawLine.Set(Vector3.zero,outline[0][1],Color.blue);
			}
		}
		
		if(GUILayout.Button("DDDDDDD"))
		{
			glDrawLine.Clear();
			List<Vector3> vs1 = new List<Vector3>();
			vs1.Add(new Vector3(24.8169f, 23.7136f, 0));
			vs1.Add(new Vector3(24.8169f, 25.5241f, 0));
			vs1.Add(new Vector3(26.7745f, 25.5241f, 0));
			vs1.Add(new Vector3(26.7745f, 23.7136f, 0));
			decimal d = new decimal(100);
			decimal a = new decimal(237136,0,0,false,(byte)4);
			a = 2*d-a;
			Debug.LogError(a.ToString("f10"));
			Debug.LogError(a==new decimal(1927408640,410,0,false,(byte)10));
			a = new decimal(1762864,0,0,false,(byte)4);
			a = 2*d-a;
			Debug.LogError(a.ToString("f6"));
			
			List<Vector3> list = PL_Polygon.VerticalMirror(vs1);
			Utility.PrintVector(list);
			List<Vector3> list2 = PL_Polygon.VerticalMirror(list);
			Utility.PrintVector(list2);

			
			
			
			List<Vector3> vs2 = new List<Vector3>();
			vs2.Add(new Vector3(23.7515f, 23.7136f, 0));
			vs2.Add(new Vector3(23.7515f, 27.7136f, 0));
			vs2.Add(new Vector3(27.7515f, 27.7136f, 0));
			vs2.Add(new Vector3(27.7515f, 23.7136f, 0));
			
			glDrawLine.SetLines(vs1,Color.red);
			glDrawLine.SetLines(vs2,Color.green);
			
			List<List<List<ClipperLib.IntPoint>>> relation;
			// Runs the ClipperLib relation test and the PolygonClipperLib one on the same two
			// squares so their results can be compared; the common boundary is drawn yellow.
			Debug.LogError(PL_Polygon.GetPolysRelation(vs1,vs2,out relation));
			List<Vector3> vs12 = PL_Polygon.GetCommonBoundary(vs1,vs2,PolyPositionState.InsideAdjoin);
			glDrawLine.SetLines(vs12,Color.yellow);
			
			List<List<List<PolygonClipperLib.IntPoint>>> r2;
			PolyPositionState ps2 = PolygonOperation.GetPolysRelation(vs1,vs2,out r2);
		}
		
		if(GUILayout.Button("CCCCCCC"))
		{
			glDrawLine.Clear();
			Polygon polygon = polygons[0];
			Debug.LogError(ClipperLib.Clipper.Area(PL_Polygon.ConvertToIntPointList(polygon.vs)));
			// Clipper's SimplifyPolygon splits a self-intersecting path into simple parts, so a
			// logged count above 1 means the first outline crosses itself.
			List<List<ClipperLib.IntPoint>> list = ClipperLib.Clipper.SimplifyPolygon(PL_Polygon.ConvertToIntPointList(polygon.vs),ClipperLib.PolyFillType.pftEvenOdd);
			Debug.LogError(list.Count);
		}
		
		if(GUILayout.Button("BBBBBBBBB"))
		{
			glDrawLine.Clear();
			Polygon polygon1 = polygons[0];
			Polygon polygon2 = polygons[1];
			
			PolyPositionState state = PL_Polygon.IsPolyAdjoinPoly(polygon1.vs,polygon2.vs);
			List<Vector3> vs = PL_Polygon.GetCommonBoundary(polygon1.vs,polygon2.vs,state);
			if(vs!=null)
			{
				Debug.LogError(vs.Count);
				glDrawLine.SetLines(vs,Color.red);
			}
		}
		
		if(GUILayout.Button("AAAAAAAAAAA"))
		{
			Polygon polygon1 = polygons[0];
			Polygon polygon2 = polygons[1];
			
			glDrawLine.Clear();
			
			ClipperLib.PathSetting ps1 = ClipperLib.PathSetting.SetSubject(PL_Polygon.ConvertToIntPointList(polygon1.vs),true);
			ClipperLib.PathSetting ps2 = ClipperLib.PathSetting.SetCliper(PL_Polygon.ConvertToIntPointList(polygon2.vs),true);
			// Unions the two outlines. When they form one piece, union minus polygon1 leaves the
			// part of polygon2 outside polygon1, drawn red after Replenish; union minus polygon2
			// leaves polygon1's own part, drawn green.
			List<List<Vector3>> re = PL_Polygon.CommCliper(ps1,ps2,ClipperLib.ClipType.ctUnion,true,false);
			
			Debug.LogError(re.Count);
			if(re.Count==1)
			{
				ps1 = ClipperLib.PathSetting.SetSubject(PL_Polygon.ConvertToIntPointList(re[0]),true);
				ps2 = ClipperLib.PathSetting.SetCliper(PL_Polygon.ConvertToIntPointList(polygon1.vs),true);
				List<List<Vector3>> res = PL_Polygon.CommCliper(ps1,ps2,ClipperLib.ClipType.ctDifference,true,false);
				
				if(res.Count==1)
				{
					res[0] = PL_Polygon.Replenish(polygon2.vs,res[0]);
					
					Debug.LogError(res.Count);
					Debug.LogError(polygon2.vs.Count);
					glDrawLine.SetPolygon(res[0].ToArray(),Color.red);
					Utility.PrintVector(res[0]);
					
					foreach(Vector3 v in res[0])
					{
						glDrawLine.Set(Vector3.zero,v,Color.yellow);
					}
				}
				
				ps1 = ClipperLib.PathSetting.SetSubject(PL_Polygon.ConvertToIntPointList(re[0]),true);
				ps2 = ClipperLib.PathSetting.SetCliper(PL_Polygon.ConvertToIntPointList(polygon2.vs),true);
				List<List<Vector3>> res1 = PL_Polygon.CommCliper(ps1,ps2,ClipperLib.ClipType.ctDifference,true,false);
				if(res1.Count==1)
				{
					Debug.LogError(res1[0].Count);
					glDrawLine.SetPolygon(res1[0].ToArray(),Color.green);
					Utility.PrintVector(res1[0]);
					foreach(Vector3 v in res1[0])
					{
						glDrawLine.Set(new Vector3(0,50,0),v,Color.white);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Runs PolygonMergeAlgorithm on vsa and vsbs[testIndex]. Segments are tagged 111 and 222 so
	/// the sub-polygons can be looked up per source. Results are drawn raised by 5, 2 and 3.5 along
	/// y so they do not cover the inputs. Needs Start to have filled vsa and vsbs, and testIndex
	/// must be below 25.
	/// </summary>
	private void TestTest()
	{
		glDrawLine.Clear();
		glDrawLine.SetPolygon(vsa,Color.red);
		glDrawLine.SetPolygon(vsbs[testIndex],Color.blue);
		glDrawLine.Set(-Vector3.up,vsa[0],Color.white);
		glDrawLine.Set(-Vector3.up,vsbs[testIndex][0],Color.black);
		Debug.Log("********** "+testIndex);
		List<PolySegment> ps1 = PolySegment.GetPolySegment(vsa,111);
		List<PolySegment> ps2 = PolySegment.GetPolySegment(vsbs[testIndex],222);
		
		
		PolygonMergeAlgorithm pma = new PolygonMergeAlgorithm(vsa,ps1,vsbs[testIndex],ps2,Database.deviation);
		if(pma.targetPoly!=null)
		{
			glDrawLine.SetPolygon(HomeTypeCore.Utility.CopyVs(pma.targetPoly,Vector3.up*5),Color.red);
		}
		
		if(pma.lines!=null)
		{
			glDrawLine.SetLines(HomeTypeCore.Utility.CopyVs(pma.lines,Vector3.up*5),Color.blue);
			
			glDrawLine.Set(Vector3.zero,pma.lines[0]+Vector3.up*5,Color.cyan);
		}
		
		if(pma.subPolys!=null)
		{
			if(pma.subPolys.ContainsKey(111))
			{
				glDrawLine.SetPolygon(HomeTypeCore.Utility.CopyVs(pma.subPolys[111],Vector3.up*2),Color.yellow);
			}
			if(pma.subPolys.ContainsKey(222))
			{
				glDrawLine.SetPolygon(HomeTypeCore.Utility.CopyVs(pma.subPolys[222],Vector3.up*3.5f),Color.green);
			}
		}
		if(pma.dicSubs!=null)
		{
			if(pma.dicSubs.ContainsKey(pma.insertID))
			{
				glDrawLine.SetPolygon(HomeTypeCore.Utility.CopyVs(pma.dicSubs[pma.insertID],Vector3.up*2),Color.yellow);
				Debug.Log("_________"+pma.insertID+"sub的顶点："+pma.dicSubs[pma.insertID].Count);
			}
			if(pma.dicSubs.ContainsKey(pma.vertexID))
			{
				glDrawLine.SetPolygon(HomeTypeCore.Utility.CopyVs(pma.dicSubs[pma.vertexID],Vector3.up*3.5f),Color.green);
				Debug.Log("_________"+pma.vertexID+"sub的顶点："+pma.dicSubs[pma.vertexID].Count);
			}
		}
		
		
		PolygonMergeAlgorithm.PolygonAdd(vsa,vsbs[testIndex]);
	}
	
	/// <summary>
	/// Builds the merge test data, then rebuilds the saved design. Each stored polygon becomes a
	/// new Polygon bound to this scene's camera and text meshes, takes the stored geometry,
	/// materials, heights and attachments, and is rebuilt. Then the camera pose, stencil picture,
	/// UI intercepts and builder are restored, and the time scale is set back to 1.
	/// </summary>
	void Start()
	{
		string aa= "url=" + Utility.ReplaceHost("http://203.0.113.6/diy3d/json.html?tradeId=diy3d_queryModelList&classId=1001&currPage=2")+";";
		Debug.LogError(aa);
		
		List<int> ids = new List<int>(){1,2,3,4};
		Vector3[] vs = new Vector3[]{new Vector3(0,0,0),new Vector3(0,1,0),new Vector3(1,1,0),new Vector3(1,0,0),new Vector3(0.6f,0,0),new Vector3(0.8f,0,0)};
		Vector3 v1 = new Vector3(0,1,0);
		Vector3 v2 = new Vector3(0,0,1);
		
		// L-shaped test outline running from (0,-0.7) up to (0,2), across to (1,2), down to (1,1),
		// across to (2,1) and down to (2,0).
		vsa = new List<Vector3>();
		vsa.Add(new Vector3(0,-0.7f,0));
		vsa.Add(new Vector3(0,2,0));
		vsa.Add(new Vector3(1,2,0));
		vsa.Add(new Vector3(1,1,0));
		vsa.Add(new Vector3(2,1,0));
		vsa.Add(new Vector3(2,0,0));
		
		vsbs = new List<List<Vector3>>();
		
		// Entries 0 to 8 lie against vsa's right edge at x = 2 with different overlaps; entry 10
		// shares the whole (2,0)-(2,1) edge, and entries 9 and 11 to 24 touch or overlap the other
		// edges and corners.
		vsbs.Add(new List<Vector3>(){new Vector3(2.5f,0,0),new Vector3(2,0,0),new Vector3(2,1,0),new Vector3(3,0.8f,0),new Vector3(3,0,0)});		//0
		vsbs.Add(new List<Vector3>(){new Vector3(2.5f,0,0),new Vector3(2,0,0),new Vector3(2,0.3f,0),new Vector3(3,0.8f,0),new Vector3(3,0,0)});		//1
		vsbs.Add(new List<Vector3>(){new Vector3(2.5f,0,0),new Vector3(2,0.6f,0),new Vector3(2,1,0),new Vector3(3,0.8f,0),new Vector3(3,0,0)});		//2
		vsbs.Add(new List<Vector3>(){new Vector3(2.5f,0,0),new Vector3(2,0,0),new Vector3(2,1,0),new Vector3(3,1,0),new Vector3(3,0,0)});			//3
		vsbs.Add(new List<Vector3>(){new Vector3(2,-1,0),new Vector3(2,0,0),new Vector3(2.5f,0,0),new Vector3(2.5f,-1,0),new Vector3(2.3f,-1,0)});	//4
		vsbs.Add(new List<Vector3>(){new Vector3(2.5f,-0.3f,0),new Vector3(2,0.3f,0),new Vector3(2,0.8f,0),new Vector3(3,0.8f,0),new Vector3(3,0,0)});		//5
		vsbs.Add(new List<Vector3>(){new Vector3(2.6f,-0.3f,0),new Vector3(2,-0.3f,0),new Vector3(2,1.8f,0),new Vector3(3,0.8f,0),new Vector3(3,0,0)});	//6
		vsbs.Add(new List<Vector3>(){new Vector3(2.6f,-0.3f,0),new Vector3(2,0.3f,0),new Vector3(2,1.8f,0),new Vector3(3,0.8f,0),new Vector3(3,0,0)});		//7
		vsbs.Add(new List<Vector3>(){new Vector3(2.6f,-0.6f,0),new Vector3(2,-0.3f,0),new Vector3(2,0.8f,0),new Vector3(3,0.8f,0),new Vector3(3,0,0)});	//8
		
		vsbs.Add(new List<Vector3>(){new Vector3(-1.0f,0.3f,0),new Vector3(-1.5f,0.8f,0),new Vector3(0,0.6f,0),new Vector3(0,0.2f,0)});					//9
		vsbs.Add(new List<Vector3>(){new Vector3(2.0f,0.0f,0),new Vector3(2.0f,1.0f,0),new Vector3(3.0f,1.0f,0),new Vector3(3.0f,0.0f,0)});				//10
		vsbs.Add(new List<Vector3>(){new Vector3(1.0f,1.5f,0),new Vector3(1.8f,2.0f,0),new Vector3(1.6f,1.0f,0),new Vector3(1.0f,1.0f,0)});				//11
		vsbs.Add(new List<Vector3>(){new Vector3(1.8f,2.0f,0),new Vector3(2.0f,1.0f,0),new Vector3(1.0f,1.0f,0),new Vector3(1.0f,2.0f,0)});				//12
		vsbs.Add(new List<Vector3>(){new Vector3(1.8f,2.0f,0),new Vector3(2.4f,1.0f,0),new Vector3(1.0f,1.0f,0),new Vector3(1.0f,2.2f,0)});				//13
		vsbs.Add(new List<Vector3>(){new Vector3(1.8f,2.0f,0),new Vector3(1.3f,1.0f,0),new Vector3(1.0f,1.0f,0),new Vector3(1.0f,2.2f,0)});				//14
		vsbs.Add(new List<Vector3>(){new Vector3(1.5f,0.1f,0),new Vector3(1.0f,0.2f,0),new Vector3(1.0f,0.8f,0),new Vector3(2.0f,0.6f,0),new Vector3(2.0f,0.3f,0)});	//15
		vsbs.Add(new List<Vector3>(){new Vector3(0.5f,0.5f,0),new Vector3(1.0f,1.0f,0),new Vector3(1.5f,1.0f,0),new Vector3(1.5f,0.6f,0),new Vector3(1.0f,0.3f,0)});	//16
		vsbs.Add(new List<Vector3>(){new Vector3(0.5f,0.5f,0),new Vector3(2.0f,1.0f,0),new Vector3(2.0f,0.0f,0)});										//17
		vsbs.Add(new List<Vector3>(){new Vector3(0.5f,0.5f,0),new Vector3(0.0f,1.0f,0),new Vector3(2.0f,1.0f,0)});											//18
		vsbs.Add(new List<Vector3>(){new Vector3(0.5f,0.5f,0),new Vector3(1.0f,2.0f,0),new Vector3(1.0f,1.0f,0),new Vector3(2.0f,1.0f,0)});					//19
		vsbs.Add(new List<Vector3>(){new Vector3(1.0f,1.0f,0),new Vector3(2.0f,1.0f,0),new Vector3(2.0f,0.6f,0),new Vector3(1.0f,0.3f,0)});					//20
		vsbs.Add(new List<Vector3>(){new Vector3(0.5f,0.5f,0),new Vector3(2.0f,0.8f,0),new Vector3(2.0f,0.0f,0),new Vector3(1.0f,0.0f,0)});																												//21
		vsbs.Add(new List<Vector3>(){new Vector3(0.5f,0.5f,0),new Vector3(2.0f,1.0f,0),new Vector3(2.0f,0.0f,0),new Vector3(1.0f,0.0f,0)});					//22
		vsbs.Add(new List<Vector3>(){new Vector3(0.3f,0.8f,0),new Vector3(2.0f,1.0f,0),new Vector3(2.0f,0.0f,0),new Vector3(0.0f,0.0f,0)});					//23
		vsbs.Add(new List<Vector3>(){new Vector3(2.0f,1.0f,0),new Vector3(2.0f,0.0f,0),new Vector3(0.0f,0.0f,0)});										//24
		
		
		if(Database.pd!=null)
		{
			Database.pd.idKeys = new Dictionary<string, string>();
			// curBuildLayer is set on every pass, so after the loop it holds the layer of the last
			// stored polygon.
			foreach(Polygon poly in Database.pd.polygons)
			{
				Polygon newPoly = new Polygon(camera,measureValueText,measureValueTextAngle,measureContainer,string.Empty,poly.buildLayer);
				newPoly.SetParams(Database.deviation,Database.selectZoffset,Database.homeWallThick,Database.layerHeights[poly.buildLayer],Database.polyNormalColors,Database.polySelectColors,Database.elementZorder);
				newPoly.vs=poly.vs;
				newPoly.subvs=poly.subvs;
				newPoly.subvsColor=poly.subvsColor;
				newPoly.md5=poly.md5;
				newPoly.rootId=poly.rootId;
				newPoly.divideWalls=poly.divideWalls;
				newPoly.isLoop=poly.isLoop;
				newPoly.isBalcony=poly.isBalcony;
				newPoly.balconyVsIndex=poly.balconyVsIndex;
				newPoly.balconyFaceVS=poly.balconyFaceVS;
				newPoly.holes=poly.holes;
				newPoly.defaultLight=poly.defaultLight;
				
				newPoly.faceObjMat=poly.faceObjMat;
				newPoly.faceSubObjsMat=poly.faceSubObjsMat;
				newPoly.balconyfaceObjMat=poly.balconyfaceObjMat;
				newPoly.wallInnerObjsMat=poly.wallInnerObjsMat;
				newPoly.wallOutterObjsMat=poly.wallOutterObjsMat;
				newPoly.wallLineObjsMat=poly.wallLineObjsMat;
				newPoly.wallLineOutsideObjsMat=poly.wallLineOutsideObjsMat;
				newPoly.wallLineOtherObjsMat=poly.wallLineOtherObjsMat;
				newPoly.wallLineHeights=poly.wallLineHeights;
				Debug.Log("?????????"+poly.wallLineHeights);
				newPoly.wallLineHeightsOutside=poly.wallLineHeightsOutside;
				newPoly.wallLineHeightsOther=poly.wallLineHeightsOther;
				
				newPoly.buildLayer=poly.buildLayer;
				newPoly.layerHeight=poly.layerHeight;
				Database.curBuildLayer=poly.buildLayer;
				
				newPoly.floorHoles=poly.floorHoles;
				newPoly.ceilingHoles=poly.ceilingHoles;
				newPoly.stairsData=poly.stairsData;
				newPoly.labelData=poly.labelData;
				
				newPoly.pd=poly.pd;
				newPoly.isPost=poly.isPost;

				newPoly.faceObjMatMid=poly.faceObjMatMid;
				newPoly.faceSubObjsMatMid=poly.faceSubObjsMatMid;
				newPoly.balconyfaceObjMatMid=poly.balconyfaceObjMatMid;
				newPoly.wallInnerObjsMatMid=poly.wallInnerObjsMatMid;
				newPoly.wallOutterObjsMatMid=poly.wallOutterObjsMatMid;
				newPoly.wallLineObjsMatMid=poly.wallLineObjsMatMid;
				newPoly.wallLineOutsideObjsMatMid=poly.wallLineOutsideObjsMatMid;
				newPoly.wallLineOtherObjsMatMid=poly.wallLineOtherObjsMatMid;
				

				newPoly.isStaggered=poly.isStaggered;
				newPoly.staggeredHeight=poly.staggeredHeight;
				newPoly.isSubStaggered=poly.isSubStaggered;
				newPoly.subStaggeredHeight=poly.subStaggeredHeight;
				
				newPoly.divideWallsVs=poly.divideWallsVs;
				// Stored holes of type Post are removed before the rebuild.
				if(newPoly.holes!=null)newPoly.holes=HoleData.DeleteByType(newPoly.holes,HoleType.Post);
				
				polygons.Add(newPoly);
				Database.userInfo.isSaved=false;
				newPoly.ReBuild(null,ElementType.none,false,null);
				
				Debug.Log("旧的"+Database.pd.modelAndMatsLoadParam);
				
				if(!string.IsNullOrEmpty(Database.pd.modelAndMatsLoadParam))
				{
					// A stored id of 0 is skipped. The trailing '@' in the pattern keeps
					// "HomeRoot_1@" from matching inside "HomeRoot_12@".
					if(poly.id!=0)
					{
						// Rewrites every "HomeRoot_oldId@" in the load string to "HomeRoot_newId@". idKeys keeps the
						// old-to-new HomeRoot object name mapping, and a duplicate old id is added
						// only once.
						Database.pd.modelAndMatsLoadParam=Database.pd.modelAndMatsLoadParam.Replace("HomeRoot_"+poly.id.ToString()+"@","HomeRoot_"+newPoly.id.ToString()+"@");
						if(!Database.pd.idKeys.ContainsKey("HomeRoot_"+poly.id.ToString()))
							Database.pd.idKeys.Add("HomeRoot_"+poly.id.ToString(),"HomeRoot_"+newPoly.id.ToString());
					}
					
				}
				Debug.Log("新的"+Database.pd.modelAndMatsLoadParam);
				
			}
			
			// Restores the camera pose saved by OnEnterRoom__, OnSave or GetXmlDocument.
			transform.position=Database.pd.DesignCameraPos;
			camera.orthographicSize=Database.pd.DesignCameraSize;
			
			// The stencil plane follows the camera in x and y but keeps its own depth.
			sentcilPlane.position=new Vector3(transform.position.x,transform.position.y,sentcilPlane.position.z);
			
		}
		
		
		// A loaded stencil picture replaces the grid as the drawing backdrop, so the grid is
		// hidden.
		if(!string.IsNullOrEmpty(Database.stencilFileName))
		{
			StencilManager st = (StencilManager)FindObjectOfType(typeof(StencilManager));
			if(st!=null)
			{
				st.OnLoadPicture(Database.stencilFileName);
				showGrid=false;
			}
		}
		currentOperate=DesginOps.camera;
		
		Utility.AddIntercept(new string[]{"UI_Comm_Root","UI_Design_Root"});
		
		// Clears the UI intercept so Update processes mouse input again.
		Database.nguiEventIntercept=false;
		nguiBuildController.Init(Database.totalBuilder);
		Debug.Log("Database.pd.modelAndMatsLoadParam==== "+(Database.pd!=null?Database.pd.modelAndMatsLoadParam:null));
		// Time.timeScale is global and survives scene loads; OnEnterRoom__ sets it to 0 before
		// leaving, so it is set back here.
		Time.timeScale=1.0f;
	}
	
	/// <summary>
	/// Called after the camera renders. The grid is drawn first, then each polygon's quads, lines
	/// and measure marks, then the shared preview and measure drawers.
	/// </summary>
	void OnPostRender()
	{
		
		if(showGrid && glDrawLine!=null)
		{
			glDrawLine.Draw();
		}
		
		foreach(Polygon poly in polygons)
		{
			poly.glDrawLine.DrawQuads();
			poly.glDrawLine.Draw();
			poly.measureGL.Draw();
			poly.measureGL.DrawTriangles();
		}
		
		lineDraw.Draw();
		
		lineDraw.DrawQuads(Color.yellow);
		
		measureDraw.Draw();
		measureDraw.DrawTriangles();
	}
	
	/// <summary>
	/// Times of left-button releases, used by HandleSelectObject to detect double clicks.
	/// </summary>
	private float now;
	private float last;
	/// <summary>
	/// Skips all input while a screen window pops up, while the mouse is outside availablein, or
	/// while UI holds the event. These checks run before the key handling too, so Delete and Ctrl+Z
	/// only work with the cursor inside the work area.
	/// </summary>
	void Update()
	{
		if(Database.isScreenWindowPop){
			return;
		}
		Vector3 mousePosition = Input.mousePosition;
		
		if(!IsMouseInAvailable(mousePosition))
		{
			return;
		}
		
		if(Database.nguiEventIntercept)
			return;
		
		switch(currentOperate)
		{
			case DesginOps.selectObject:
				HandleSelectObject(mousePosition);
				break;
			case DesginOps.camera:
				HandleCamera(mousePosition);
				break;
			case DesginOps.brushStraight:
				HandleBrushStraight(mousePosition);
				break;
			case DesginOps.brushFree:
				HandleBrushFree(mousePosition);
				break;
			case DesginOps.door:
				HandleCreateDoor(mousePosition);
				break;
			case DesginOps.window:
				HandleCreateWindow(mousePosition);
				break;
			case DesginOps.dragHome:
				// In dragHome mode the template object is re-enabled and its mesh is built again
				// for curHomeName on every frame.
				htc.gameObject.SetActive(true);
				htc.CreateMesh(curHomeName);
				HandleDragHome(mousePosition);
				break;
			case DesginOps.stairs:
				HandleCreateStairs(mousePosition);
				break;
			case DesginOps.label:
				HandleCreateLabel(mousePosition);
				break;
			case DesginOps.post:
				HandleCreatePost(mousePosition);
				break;
		}
		
		// Runs after the tool handler, so a right-click release first lets the brush finish its
		// own cancel, then always closes both menus and returns to select mode.
		if(Input.GetMouseButtonUp(1))
		{
			NGUITools.SetActive(nguiLengthMenu,false);
			NGUITools.SetActive(nguiStaggeredMenu,false);
			ClearOp(DesginOps.selectObject);
		}
		
		if(Input.GetKeyUp(KeyCode.Delete)&&selected!=null)
		{
			OnDelete();
		}
		
		// Only the left Control key combines with Z for undo.
		if(Input.GetKey(KeyCode.LeftControl)&&Input.GetKeyUp(KeyCode.Z))
		{
			OnUndo();
		}
	}
	
	/// <summary>
	/// DesignUndo reverts the most recent pushed operation; the stack length is logged before the
	/// pop.
	/// </summary>
	public void OnUndo()
	{
		Debug.Log("OK"+Database.designUndo.StackLength);
		Database.designUndo.Pop();
	}
	
	/// <summary>
	/// Converts to viewport coordinates and tests against the 0..1 rect, that is, whether the mouse
	/// is anywhere inside this camera's view.
	/// </summary>
	private bool IsMouseInView(Vector3 mp)
	{
		Vector3 v =camera.ScreenToViewportPoint(mp);
		return rect.Contains((Vector2)v);
	}
	
	/// <summary>
	/// Input.mousePosition has a bottom-left origin while availablein is top-left, so y is flipped.
	/// On a 768-high screen, mouse y 700 becomes 68, which is inside because it is at least 30.
	/// </summary>
	private bool IsMouseInAvailable(Vector3 mp)
	{
		Vector3 m = mp;
		m.y=Screen.height-mp.y;
		return availablein.Contains((Vector2)m);
	}
	
	
	/// <summary>
	/// Turns a pixel rect with a top-left origin into a normalized viewport rect.
	/// Rect(201,30,823,675) on 1024x768 gives x 201/1024 = 0.196, y (768-705)/768 = 0.082, width
	/// 0.804 and height 0.879.
	/// </summary>
	private void SetCameraRect(Camera camera,Rect rect)
	{
		float w = Screen.width;
		float h = Screen.height;
		float x = rect.x/w;
		float y = (h-( rect.y + rect.height))/h ;
		float width = rect.width/w;
		float height = rect.height/h;
		
		camera.rect = new Rect(x,y,width,height);
	}
	
	/// <summary>
	/// 改变选中要素颜色
	/// </summary>
	public void ReBuildColorAndPosition()
	{
		if(polygons!=null&&selected!=null && selected.obj!=null)
		{
			foreach(Polygon poly in polygons)
			{
				int rootID = selected.obj.GetComponent<ElementController>().rootID;
				
				poly.ReBuildColor(rootID,selected.obj,selected.type,selected.vis);
				poly.ReBuildPosition(rootID,selected.obj,selected.type);
			}
		}
	}
	
	/// <summary>
	/// Shows the selected wall's length as world length times 100 with no decimals, so 3.456 units
	/// appears as "346". OnChangeLength divides by 100 again.
	/// </summary>
	public void PopLengthMenu()
	{
		if(selected!=null && selected.type==ElementType.line)
		{
			Vector3 v1 = selected.vis[0].v;
			Vector3 v2 = selected.vis[1].v;
			lengthStr = ((v1-v2).magnitude*100.0f).ToString("f0");
			NGUITools.SetActive(nguiLengthMenu,true);
			nguiLengthMenu.GetComponentInChildren<UIInput>().value=lengthStr;
		}
		else
		{
			NGUITools.SetActive(nguiLengthMenu,false);
		}
	}
	
	/// <summary>
	/// Sub faces are recognised by "sub" in the object name, and their flags are read by index with
	/// bounds checks, falling back to 0 and false. The input field is set to "60" whatever the
	/// stored height, while the toggle shows the stored flag.
	/// </summary>
	public void PopStaggeredMenu()
	{
		if(selected!=null && selected.type==ElementType.face)
		{
			float staggeredHeight = 0;
			bool isStaggered = false;
			if(selected.obj.name.IndexOf("sub")>=0)
			{
				int index = selected.controller.FindSubObjIndex(selected.obj);
				if(index>=0)
				{
					staggeredHeight = index<selected.controller.subStaggeredHeight.Count?selected.controller.subStaggeredHeight[index]:0;
					isStaggered = index<selected.controller.isSubStaggered.Count?selected.controller.isSubStaggered[index]:false;
				}
			}
			else
			{
				staggeredHeight = selected.controller.staggeredHeight;
				isStaggered = selected.controller.isStaggered;
			}
			
			Debug.LogError(selected.obj);
			NGUITools.SetActive(nguiStaggeredMenu,true);
			nguiStaggeredMenu.GetComponentInChildren<UIInput>().value="60";
			nguiStaggeredMenu.GetComponentInChildren<UIToggle>().value=isStaggered;
		}
		else
		{
			NGUITools.SetActive(nguiStaggeredMenu,false);
		}
	}
	
	/// <summary>
	/// The first true flag picks the extend direction: t1 gives 1, t2 gives 2, t3 gives 3, none
	/// gives 0. "250" becomes 2.5 world units, and a non-numeric value makes float.Parse throw.
	/// </summary>
	public void OnChangeLength(bool t1,bool t2,bool t3,string value)
	{
		if(selected!=null && selected.type==ElementType.line && selected.obj!=null)
		{
			float len =float.Parse(value)/100.0f;
			string name = selected.obj.name;
			Database.extendLineDir = t1?1:(t2?2:(t3?3:0));
			SelectedElement s = selected;
			VectorIndex[] vis = selected.controller.ChangeSegLength(selected.vis,len,Database.extendLineDir);
			// ChangeSegLength rebuilds the polygon's child objects and clears the selection, so the
			// selection is put back and its object looked up again by its name.
			selected = s;
			selected.obj = selected.controller.GetRoot.transform.FindChild(name).gameObject;
			selected.controller.ReBuildColor(selected.controller.id,selected.obj,ElementType.line,selected.vis);
			// An undo entry is pushed only when ChangeSegLength returned the changed vertices.
			if(vis!=null)
			{
				Debug.Log("Undo");
				Database.designUndo.Push(DesignOperateType.MODLEN,selected.controller,vis);
			}
		}
	}
	
	/// <summary>
	/// Clamps the typed height into staggeredRange: Mathf.Min caps it at the upper bound, then
	/// Mathf.Max raises it to the lower bound. A result of 0 changes nothing. A sub face updates
	/// its sub outline and re-runs AnalyseVS against all polygons; the main face only changes vs.
	/// Either way the menu closes and the tool returns to select.
	/// </summary>
	public void OnChangeStaggered(bool t1,string value)
	{
		float len = Mathf.Max(Database.staggeredRange[0],Mathf.Min(float.Parse(value),Database.staggeredRange[1]));
		
		if(selected!=null && selected.type==ElementType.face && selected.obj!=null && len!=0)
		{
			if(selected.obj.name.IndexOf("sub")>=0)
			{
				int index = selected.controller.FindSubObjIndex(selected.obj);
				if(index>=0)
				{
					selected.controller.subvs[index] = Utility.AddStaggeredHeight(selected.controller.subvs[index],len);
					selected.controller.AnalyseVS(polygons);
				}
			}
			else
			{
				selected.controller.vs = Utility.AddStaggeredHeight(selected.controller.vs,len);

			}
			DivideWalls.SetData(selected.controller.dwDatas);
		}
		NGUITools.SetActive(nguiStaggeredMenu,false);
		ClearOp(DesginOps.selectObject);
		Database.nguiEventIntercept=false;
	}
	
	
	/// <summary>
	/// Pads the list with value up to len and leaves longer lists unchanged; Count 2 with len 5
	/// adds three copies.
	/// </summary>
	private void ReplenishListLength<T>(ref List<T> list,int len,T value)
	{
		if(list.Count<len)
		{
			int num = len - list.Count;
			
			for(int i=0;i<num;i++)
			{
				list.Add(value);
			}
		}
	}
	
	/// <summary>
	/// 获得户型的总面积
	/// </summary>
	public void GetAllArea()
	{
		
		float cura = 0;
		float alla = 0;
		
		if(polygons!=null)
		{
			foreach(Polygon p in polygons)
			{
				float ta = Mathf.Abs(p.area);
				if(p.buildLayer == Database.curBuildLayer)
				{
					cura+=ta;	
					p.ShowAllMeasure(Database.showMeasure,Database.curBuildLayer);
				}
				else
				{
					p.pm.Clear();
				}
				alla += ta;
			}
		}
		nguiAreaText.text=cura.ToString("f2");
		nguiTotalAreaText.text=alla.ToString("f2");
		nguiAreaNote.text=Database.layerNumers[Database.curBuildLayer]+"层面积：";
		Database.homeArea=alla;
		selected=null;
	}
	
	public void TriggerChange()
	{
		ClearOp(DesginOps.none);
	}
	
	public void ClearOp()
	{
		ClearOp(DesginOps.none);
	}
	
	/// <summary>
	/// The single reset for every tool. It parks template homes, drops the outline in progress,
	/// hides the pointer, stores the new op, clears previews and measures, hides the template
	/// mesher, syncs the panel toggle for select mode, resets the cursor icon and cancels the
	/// selection. The On* tool methods call it first and then set their own state, because it hides
	/// the pointer.
	/// </summary>
	private void ClearOp(DesginOps op)
	{
		foreach(GameObject go in prefabHomes)
		{
			go.SetActive(false);
			go.transform.position=-Vector3.forward*10000;
		}
		curPolygon=null;
		mousePointer.gameObject.SetActive(false);
		mousePointer.transform.position=Vector3.zero;
		currentOperate=op;
		
		
		lineDraw.Clear();
		lineDraw.ClearQuads();
		
		if(curMeasure!=null)
		{
			curMeasure.Clear();
			curMeasure=null;
		}
		
		htc.gameObject.SetActive(false);

		
		if(op==DesginOps.selectObject)
		{
			pc.ChangeToggle("Select");
		}
		if(mouseFollow!=null)
		{
			mouseFollow.pixelInset=new Rect(0,0,mouseFollow.pixelInset.width,mouseFollow.pixelInset.height);
			mouseFollow.gameObject.SetActive(false);
			mouseFollow=null;
		}
		CancelSelectElement();
	}
	
	/// <summary>
	/// Rebuilding with no selected element puts the polygon back to its normal colours before the
	/// selection is dropped.
	/// </summary>
	public void CancelSelectElement()
	{
		if(selected!=null)
		{
			selected.controller.ReBuild(null,ElementType.none);
			selected=null;
		}
	}
	
	public void CancelSelectStencil()
	{
		sentcilPlane.GetComponent<StencilImagePlaneController>().CancelSelect();
	}
	
	/// <summary>
	/// ClearOp() sets the op to none, so each tool switch below overrides it afterwards.
	/// </summary>
	private void OnMoveCanvas()
	{
		ClearOp();
		currentOperate=DesginOps.camera;
	}
	
	private void OnSelectObject()
	{
		ClearOp();
		currentOperate=DesginOps.selectObject;
	}
	
	/// <summary>
	/// The pointer is shown after ClearOp, since ClearOp hides it.
	/// </summary>
	private void OnBrushStraight()
	{
		ClearOp();
		curPolygon=null;
		currentOperate=DesginOps.brushStraight;
		mousePointer.gameObject.SetActive(true);
	}
	
	private void OnBrushFree()
	{
		ClearOp();
		curPolygon=null;
		currentOperate=DesginOps.brushFree;
		mousePointer.gameObject.SetActive(true);
	}
	
	private void OnCreateDoor()
	{
		ClearOp();
		currentOperate=DesginOps.door;
	}
	
	private void OnCreateWindow()
	{
		ClearOp();
		currentOperate=DesginOps.window;
	}
	
	private void OnDragHome()
	{
		ClearOp();
		prefabHomes[1].SetActive(true);
		currentOperate=DesginOps.dragHome;
	}
	
	/// <summary>
	/// Delegates to the parameterless version, which shows prefabHomes[1].
	/// </summary>
	public void OnDragHome(string type)
	{
		OnDragHome();
	}

	/// <summary>
	/// Runs as a coroutine so the reset and data packing take effect before the scene changes.
	/// </summary>
	public void OnEnterRoom()
	{
		Database.commLoading.OnChange(1.0f," ");
		StartCoroutine(OnEnterRoom__());
	}
	
	/// <summary>
	/// Freezes time, resets tools, and after one frame refreshes stairs and light heights. Entries
	/// for the current polygon ids and root ids are removed from the load string, rootIds are reset
	/// to 0, and a new ProductData is built from the polygons together with the camera pose. With
	/// no content the NoRoom panel opens and time resumes; otherwise the 3D scene for the current
	/// input mode loads.
	/// </summary>
	private IEnumerator OnEnterRoom__()
	{
		Time.timeScale = 0;
		ClearOp();
		yield return new WaitForEndOfFrame();
		RefreshAllStairsLength();
		RefreshDefaultLightHeight();
		List<int> ids = Utility.GetPolygonIds(polygons);
		List<int> rootIds = Utility.GetPolygonRootIds(polygons);
		foreach(int id in ids)
		{
			Debug.Log("id=="+id);
		}
		Debug.Log("=============="+(Database.pd!=null?Database.pd.modelAndMatsLoadParam:null));
		if(Database.pd!=null)Database.pd.modelAndMatsLoadParam = ProductData.DeleteContent(Database.pd.modelAndMatsLoadParam,ids,rootIds);
		
		Debug.Log("------------------------------"+(Database.pd!=null?Database.pd.modelAndMatsLoadParam:null));
		for(int i=0;i<polygons.Count;i++)
			polygons[i].rootId=0;
		
		
		// The load string is kept aside because the new ProductData would otherwise lose it.
		string tem = string.Empty;
		if(Database.pd!=null)tem=Database.pd.modelAndMatsLoadParam;
		Database.pd = new ProductData();
		HomeTypeDataState state = Database.pd.HandleHomeTypeData(polygons);
		Database.pd.DesignCameraPos=transform.position;
		Database.pd.DesignCameraSize=camera.orthographicSize;
		
		Database.pd.modelAndMatsLoadParam=tem;
		
		if(state==HomeTypeDataState.NoContent)
		{
			Debug.Log("NoContente");
			NGUICommUIController controller = (NGUICommUIController)(FindObjectOfType(typeof(NGUICommUIController)));
			controller.SetState(NGUICommUIController.UIState.NoRoom);
			Time.timeScale = 1;
		}
		else
		{
			Application.LoadLevel(Database.isTouch+"3dView");
		}
	}
	
	/// <summary>
	/// Saves the camera pose into Database.pd and writes the design through xmlManager; the
	/// returned document is not kept.
	/// </summary>
	private void OnSave()
	{
		Debug.Log("######");
		Database.pd.DesignCameraPos=camera.transform.position;
		Database.pd.DesignCameraSize=camera.orthographicSize;
		Database.xmlManager.SaveContent(polygons,Database.pd,XMLManager.SceneType.D2,true);
	}
	
	/// <summary>
	/// Same save path as OnSave, but returns the document. When NGUIDocManager finds ids that do
	/// not match, the unmatched content is stripped first. Database.pd must be non-null.
	/// </summary>
	public XmlDocument GetXmlDocument()
	{
		Database.pd.DesignCameraPos=camera.transform.position;
		Database.pd.DesignCameraSize=camera.orthographicSize;
		XmlDocument doc= Database.xmlManager.SaveContent(polygons,Database.pd,XMLManager.SceneType.D2,true);

		if(!NGUIDocManager.IsIdMatch(doc))
		{
			Debug.LogError("No Match");
			NGUIDocManager.DeleteNoMatchContent(doc);
		}
		return doc;
	}
	
	
	/// <summary>
	/// Loads a fixed XML address through the same path as OnOpen.
	/// </summary>
	private void OnOpenFile()
	{
		string fileName = "http://3d.floorplans.example/upload/unity3d/Browser/Contents/home_faceMat_3.xml";
		Database.state.busy=true;
		
		StartCoroutine(StartLoadHomeXML(fileName,false));
	}

	/// <summary>
	/// Takes the file chosen in FileListController; an empty file name is ignored.
	/// </summary>
	private void OnOpen()
	{
		if(FileListController.selectedHomeTypeData!=null)
		{
			string fileName = FileListController.selectedHomeTypeData.homeFile;
			if(fileName!=string.Empty)
			{
				Database.state.busy=true;
		
				StartCoroutine(StartLoadHomeXML(fileName,false));
			}
		}
	}
	
	public void HandleOnOpen(string xml)
	{
		if(xml!=string.Empty)
		{
			Database.state.busy=true;
		
			StartCoroutine(StartLoadHomeXML(xml,false));
		}
	}
	
	/// <summary>
	/// Requests the room record, and JSonManager invokes OnCallback_LoadHomeData by its name.
	/// </summary>
	private IEnumerator StartLoadHomeData(string roomId,bool enterView3d)
	{
		yield return new WaitForEndOfFrame();

		WWWForm form = new WWWForm();
		form.AddField("tradeId",Database.tradeId_queryRoom);
		form.AddField("roomId",roomId);
		
		StartCoroutine(jsonManager.SendRequest(Database.jsonURL,form,this,"OnCallback_LoadHomeData"));
	}

	/// <summary>
	/// On success the room name is stored and the room's XML URL is loaded. On failure only the
	/// busy flag is cleared, which ends the wait state.
	/// </summary>
	private void OnCallback_LoadHomeData()
	{
		if(jsonManager.jsonData[Database.retCode].ToString()==Database.respond_success)
		{
			Database.userInfo.roomName = jsonManager.jsonData["roomInfo"]["roomName"].ToString();
			string xmlUrl = jsonManager.jsonData["roomInfo"]["xmlUrl"].ToString();
			StartCoroutine(StartLoadHomeXML(xmlUrl,false));
			
		}
		else
		{
			Database.state.busy=false;
		}
	}
	
	
	/// <summary>
	/// Waits one frame, shows the loading indicator, then starts the download in a separate
	/// coroutine.
	/// </summary>
	private IEnumerator StartLoadHomeXML(string url,bool enterView3d)
	{
		yield return new WaitForEndOfFrame();
		
		Database.commLoading.OnChange(1.0f," ");
		
		StartCoroutine(StartLoadHomeXML__(url, enterView3d));
	}
	
	
	/// <summary>
	/// The busy flag clears as soon as the download ends, error or not. Only a download without
	/// error and a true result from ParseHomeXML lead to a scene load, either the 3D view or this
	/// design scene again, whose Start then rebuilds from Database.pd.
	/// </summary>
	private IEnumerator StartLoadHomeXML__(string url,bool enterView3d)
	{

		WWW www = new WWW(url);
		
		yield return www;
		Database.state.busy=false;
		
		if( www.error == null )
		{
			if(enterView3d)
			{
				if(Database.xmlManager.ParseHomeXML(www.text))
					Application.LoadLevel(Database.isTouch+"3dView");
			}
			else
			{
				if(Database.xmlManager.ParseHomeXML(www.text))
					Application.LoadLevel(Database.isTouch+"HomeDesign");
			}
		}
		www=null;
	}
	
	/// <summary>
	/// Starts an empty design by replacing Database.pd and reloading the design scene.
	/// </summary>
	private void OnNew()
	{
		Database.pd=new ProductData();
		Application.LoadLevel(Database.isTouch+"HomeDesign");
	}
	
	/// <summary>
	/// 显示或隐藏 所有户型的长度标记
	/// </summary>
	public void OnShowMeasure()
	{
		Database.showMeasure=!Database.showMeasure;
		
		foreach(Polygon p in polygons)
		{
			p.ShowAllMeasure(Database.showMeasure,Database.curBuildLayer);
		}
	}
	
	/// <summary>
	/// Everything except the final stencil delete runs only while the stencil plane is in
	/// User_Operating state. Deleting a polygon or face removes its md5 from other polygons'
	/// divideWalls, and any such removal resets the undo history. A point on a one-vertex outline
	/// removes the whole outline. A line on a two-vertex outline is deleted as a face by recursion,
	/// a closed outline gets a new start point instead, and an end segment of an open outline
	/// deletes its end vertex.
	/// </summary>
	public void OnDelete()
	{
		if(selected!=null && sentcilPlane.GetComponent<StencilImagePlaneController>().State==StencilImagePlaneController.StencilState.User_Operating)
		{
			Debug.Log(selected.type);
			if(selected.type==ElementType.layer)
			{
				
			}
			else if(selected.type==ElementType.polygon)
			{
				Debug.LogError("删除整个Polygon,删除层时调用："+selected.controller);
				foreach(Polygon poly in polygons)
				{
					if(poly.id!=selected.controller.id&&poly.divideWalls.Contains(selected.controller.md5))
					{
						poly.divideWalls.Remove(selected.controller.md5);
						Database.designUndo = new DesignUndo(this);
					}
				}
				selected.controller.ClearAllGameObjects(true);
				polygons.Remove(selected.controller);
				selected=null;
				Resources.UnloadUnusedAssets();
				GetAllArea();
			}
			else if(selected.type==ElementType.face)
			{
				Debug.Log("删除整个Polygon"+selected.controller);
				Database.designUndo.Push(DesignOperateType.DeletePoly,selected.controller,selected.controller.vs);
				foreach(Polygon poly in polygons)
				{
					if(poly.id!=selected.controller.id&&poly.divideWalls.Contains(selected.controller.md5))
					{
						poly.divideWalls.Remove(selected.controller.md5);
						Database.designUndo = new DesignUndo(this);
					}
				}
				selected.controller.ClearAllGameObjects(true);
				polygons.Remove(selected.controller);
				selected=null;
				Resources.UnloadUnusedAssets();
				GetAllArea();
			}
			else if(selected.type==ElementType.point)
			{
				if(selected.controller.vsLen==1)
				{
					Debug.Log("只剩下一个点，删除整个Polygon");
					selected.controller.ClearAllGameObjects(true);
					polygons.Remove(selected.controller);
					GetAllArea();
					curPolygon=null;
					lineDraw.Clear();
					lineDraw.ClearQuads();
					if(curMeasure!=null)
					{
						curMeasure.Clear();
						curMeasure=null;
					}
				}
				else
				{
					Vector3 v1 = selected.controller.vs[selected.vis[0].index];
					int subID1,subID2;
					// RemovePoint clears the selection through a rebuild.
					SelectedElement s = selected;
					selected.controller.RemovePoint(selected.vis[0].index,out subID1,out subID2);
					Debug.Log(subID1+","+subID2);
					Database.designUndo.Push(DesignOperateType.DELETEPOINT,s.controller,s.vis[0].index,v1,subID1,subID2);
				}
				selected = null;
				
			}
			else if(selected.type==ElementType.line)
			{
				if(selected.controller.vsLen==2)
				{
					selected.type=ElementType.face;
					OnDelete();
				}
				else if(selected.controller.isLoop)
				{
					selected.controller.SetStartPoint(selected.vis[1].index,false);
				}
				else
				{
					if(selected.vis[0].index==0)
					{
						selected.type=ElementType.point;
						// For the first segment, vis[0] is already the index-0 vertex, so the
						// point branch removes that end.
						selected.vis[0]=selected.vis[0];
						OnDelete();
					}
					else if(selected.vis[1].index==selected.controller.vsLen-1)
					{
						selected.type=ElementType.point;
						selected.vis[0]=selected.vis[1];
						OnDelete();
					}
					else
					{
						// Inner segment of an open outline: both endpoints are recorded for undo
						// before RemoveLine. On a 5-vertex open line, segment (0,1) deletes vertex
						// 0, (3,4) deletes vertex 4 and (1,2) goes here.
						VectorIndex[] vis = new VectorIndex[2];
						vis[0]=new VectorIndex(selected.controller.vs[selected.vis[0].index],selected.vis[0].index);
						vis[1]=new VectorIndex(selected.controller.vs[selected.vis[1].index],selected.vis[1].index);
						Database.designUndo.Push(DesignOperateType.DELETeLINE,selected.controller,vis);
						
						selected.controller.RemoveLine(selected.vis[0].index,selected.vis[1].index);
					}
				}
			}
			else if(selected.type==ElementType.door||selected.type==ElementType.window)
			{
				if(selected.obj!=null)
				{
					selected.controller.RemoveDoorWindow(selected.obj.GetComponent<ElementController>().hd.id);
				}
			}
			else if(selected.type==ElementType.stairs&&selected.stairsID!=0)
			{
				selected.controller.RemoveStairs(selected.stairsID);
			}
			else if(selected.type==ElementType.label&&selected.labelID!=0)
			{
				selected.controller.RemoveLabel(selected.labelID);
			}
			else if(selected.type==ElementType.home)
			{
				selected.controller.ClearAllGameObjects(true);
				polygons.Remove(selected.controller);
				selected=null;
				Resources.UnloadUnusedAssets();
			}
		}
		// Runs on every call, even when nothing is selected.
		StencilImagePlaneController stencil = (StencilImagePlaneController)FindObjectOfType(typeof(StencilImagePlaneController));
		if(stencil!=null)
		{
			stencil.Delete();
		}
	}
	
	/// <summary>
	/// Shift reverses the direction, so rotationAngle 90 becomes -90. A selected face rotates its
	/// outline, sub outlines, linked divide walls and balcony face about one pivot, with
	/// Specification applied to each result, and pushes a MOVE undo entry with the angle. Selected
	/// stairs are rotated in place by the same angle.
	/// </summary>
	public void OnRotation()
	{
		if(selected!=null && selected.type==ElementType.face)
		{
			float flag = 1;
			if(Input.GetKey(KeyCode.LeftShift)||Input.GetKey(KeyCode.RightShift))
			{
				flag = -1;
			}
			Polygon poly = selected.controller;
			
			float angle = flag*Database.rotationAngle;
			// The centroid is taken once before anything rotates, so every part turns about the
			// same pivot.
			Vector3 gc = GeometryLib.GetPolyCentreOfGravity(poly.vs.ToArray());

			poly.vs = PolygonOperation.Specification(HomeTypeCore.Utility.RotateVS(poly.vs,angle,gc));
			if(poly.subvs!=null)
			{
				for(int i=0;i<poly.subvs.Count;i++)
				{
					poly.subvs[i]=PolygonOperation.Specification(HomeTypeCore.Utility.RotateVS(poly.subvs[i],angle,gc));
				}
			}
			if(poly.divideWalls!=null)
			{
				for(int i=0;i<poly.divideWalls.Count;i++)
				{
					Polygon subpoly = Utility.GetPolygonByMd5(polygons,poly.divideWalls[i]);
					if(subpoly!=null)
					{
						subpoly.vs=PolygonOperation.Specification(HomeTypeCore.Utility.RotateVS(subpoly.vs,angle,gc));
						subpoly.ReBuild(null,ElementType.none);
					}
				}
			}
			
			if(poly.balconyFaceVS!=null)
			{
				poly.balconyFaceVS=PolygonOperation.Specification(HomeTypeCore.Utility.RotateVS(poly.balconyFaceVS,angle,gc));
			}
			
			
			Database.userInfo.isSaved=false;
			poly.ReBuild(null,ElementType.none);
			if(Database.designUndo!=null)
			{
				Database.designUndo.Push(DesignOperateType.MOVE,poly,angle);
			}
		}
		
		if(selected!=null&& selected.type==ElementType.stairs&&selected.stairsID!=0)
		{
			float flag = 1;
			if(Input.GetKey(KeyCode.LeftShift)||Input.GetKey(KeyCode.RightShift))
			{
				flag = -1;
			}

			float angle = flag*Database.rotationAngle;
			
			selected.controller.ReBuildStairs(selected.stairsID,Vector3.zero,angle,ElementType.stairs,selected.obj.GetInstanceID());
			
			
			Debug.Log("OOOOOOOOOOOOOKKKKKKKKKKKKKKKKKKK");
		}
	}
	
	public void OnShowGrid()
	{
		showGrid=!showGrid;
	}
	
	public void OnShowLabel()
	{
		Database.showLabel=!Database.showLabel;
		foreach(Polygon poly in polygons)
		{
			poly.OnShowLabel(Database.showLabel);
		}
	}
	
	/// <summary>
	/// A centroid of exactly zero is treated as not available; the camera keeps its z.
	/// </summary>
	public void OnSetAlignCenter()
	{
		if(selected!=null)
		{
			if(selected.controller.gc!=Vector3.zero)
			{
				Vector3 pos = camera.transform.position;
				pos.x=selected.controller.gc.x;
				pos.y=selected.controller.gc.y;
				camera.transform.position=pos;
			}
		}
	}
	
	/// <summary>
	/// Only open outlines are handled, and isBalcony is toggled first. Turning it on with more than
	/// two vertices asks AddBalconyPoints to extend the outline against neighbouring polygons;
	/// success replaces the vertices, stores the balcony face and removes doors and windows, while
	/// a null result reverts the flag. Turning it off, or turning it on with two vertices or fewer,
	/// closes the outline and drops the balcony face.
	/// </summary>
	public void OnBalcony()
	{
		if(selected!=null)
		{
			if(!selected.controller.isLoop)
			{
				selected.controller.isBalcony=!selected.controller.isBalcony;
				if(selected.controller.isBalcony && selected.controller.vs.Count>2)
				{
					List<Vector3> balconyFaceVS;
					Polygon edge;
					List<Vector3> balconyVs = PL_Polygon.AddBalconyPoints(selected.controller.id,selected.controller.vs,polygons,out balconyFaceVS,out edge);
					if(balconyVs!=null)
					{
						selected.controller.vs=balconyVs;
						Debug.Log("补充阳台的顶点 ::: "+selected.controller.vs.Count);
						
						selected.controller.isLoop=false;
						selected.controller.balconyFaceVS=balconyFaceVS;
						selected.controller.RemoveAllDoorWindow();
						Database.userInfo.isSaved=false;
						
						
						selected.controller.ReBuild(null,ElementType.none,false,null);
						
						
						
					}
					else
						selected.controller.isBalcony=false;
				}
				else
				{
					
					selected.controller.isLoop=true;
					selected.controller.balconyFaceVS=null;
					selected.controller.ReBuild(null,ElementType.none,false,null);
				}
			}
		}
		
		// Whatever happened above, the menus close and the tool returns to select.
		NGUITools.SetActive(nguiLengthMenu,false);
		NGUITools.SetActive(nguiStaggeredMenu,false);
		ClearOp(DesginOps.selectObject);
	}
	
	public void OnToHideSegment()
	{
		if(selected!=null && selected.type==ElementType.line)
		{
			Debug.Log("ok"+selected.vis[0].index+","+selected.vis[1].index);
			selected.controller.SetHideSegment(selected.vis[0].index,selected.vis[1].index);
			selected.controller.ReBuild(null,ElementType.none);
		}
	}
	
	private void OnSelectHome()
	{
		CommUIController controller = (CommUIController)(FindObjectOfType(typeof(CommUIController)));
		controller.fileListController.SetType(OpenFileType.Exist);
		Debug.Log("从已有户型中选择");
	}
	
	/// <summary>
	/// A left or middle drag pans by the world distance between the previous and current mouse
	/// point; subtracting it from the camera keeps the content under the cursor. Scrolling changes
	/// orthographicSize by the wheel delta within the Database limits and re-sends pixels per unit.
	/// Measure labels are refreshed after each change.
	/// </summary>
	private void HandleCamera(Vector3 mousePosition)
	{
		
		if(Input.GetMouseButtonDown(0))
		{
			mouseDownPos = mousePosition;
		}
		
		if(Input.GetMouseButton(0)||Input.GetMouseButton(2))
		{
			if(mouseDownPos!=Vector3.zero)
			{
				Vector3 delta = camera.ScreenToWorldPoint(mousePosition)-camera.ScreenToWorldPoint(mouseDownPos);
				transform.position-=delta;
				mouseDownPos=mousePosition;
				foreach(Polygon p in polygons)
				{
					p.ShowAllMeasure(Database.showMeasure,Database.curBuildLayer);
				}
			}
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			mouseDownPos=Vector3.zero;
		}
		
		if(Input.GetAxis("Mouse ScrollWheel")!=0&&sentcilPlane.GetComponent<StencilImagePlaneController>().State==StencilImagePlaneController.StencilState.User_Operating)
		{
			float orthographicSize = camera.orthographicSize - Input.GetAxis("Mouse ScrollWheel");
			orthographicSize=Utility.GetLimitValue(orthographicSize,Database.DesginCameraScaleMin,Database.DesginCameraScaleMax);
			camera.orthographicSize=orthographicSize;
			float len = (camera.WorldToScreenPoint(Vector3.up)-camera.WorldToScreenPoint(Vector3.zero)).magnitude;
			sendUICamera.SendSigna(this,len);
			
			foreach(Polygon p in polygons)
			{
				p.ShowAllMeasure(Database.showMeasure,Database.curBuildLayer);
			}
		}
		
		// Releasing the middle button switches the panel toggle back to Select.
		if(Input.GetMouseButtonUp(2))
		{
			pc.ChangeToggle("Select");
		}
	}
	
	/// <summary>
	/// A second left release within 0.3 s counts as a double click: releases at 10.00 and 10.25
	/// qualify, 10.00 and 10.40 do not. On a selected wall the cursor is projected onto it and a
	/// vertex is inserted only when the foot lies strictly between the endpoints (0 &lt; scale &lt;
	/// 1).
	/// </summary>
	private void HandleSelectObject(Vector3 mousePosition)
	{
		bool doubleClick = false;
		if(Input.GetMouseButtonUp(0))
		{
			now = Time.time;
			if(last+0.3f>now)
			{
				doubleClick=true;
			}
			else
			{
				last = now;
			}
			if(doubleClick&&selected!=null&&selected.type==ElementType.line)
			{
				last=0;
				Vector3 mp = camera.ScreenToWorldPoint(mousePosition);
				mp.z=0;
				float scale;
				Vector3 footpoint = GeometryLib.GetFootpoint(mp,selected.vis[0].v,selected.vis[1].v,out scale);
				if(scale>0&&scale<1)
				{
					// Tells AddPoint which sub outlines also contain the new point.
					int[] subvsIndex = PolygonOperation.GetSubvsIndex(footpoint,selected.controller.subvs);
					selected.controller.AddPoint(footpoint,selected.vis[0].index,selected.vis[1].index,subvsIndex[0],subvsIndex[1]);
				}
			}
		}
		
		if(Input.GetMouseButtonDown(2))
		{
			mouseDownPos = mousePosition;
		}
		
		// A middle drag pans here as well and switches the panel toggle to Move.
		if( Input.GetMouseButton(2)&&mouseDownPos!=Vector3.zero)
		{
			Debug.Log("*******************");
			Vector3 delta = camera.ScreenToWorldPoint(mousePosition)-camera.ScreenToWorldPoint(mouseDownPos);
			transform.position-=delta;
			mouseDownPos=mousePosition;
			pc.ChangeToggle("Move");
		}
		
		if(Input.GetAxis("Mouse ScrollWheel")!=0&&sentcilPlane.GetComponent<StencilImagePlaneController>().State==StencilImagePlaneController.StencilState.User_Operating)
		{
			float orthographicSize = camera.orthographicSize - Input.GetAxis("Mouse ScrollWheel");
			orthographicSize=Utility.GetLimitValue(orthographicSize,Database.DesginCameraScaleMin,Database.DesginCameraScaleMax);
			camera.orthographicSize=orthographicSize;
			float len = (camera.WorldToScreenPoint(Vector3.up)-camera.WorldToScreenPoint(Vector3.zero)).magnitude;
			sendUICamera.SendSigna(this,len);
			foreach(Polygon p in polygons)
			{
				p.ShowAllMeasure(Database.showMeasure,Database.curBuildLayer);
			}
		}
	}
	
	private void HandleBrushStraight(Vector3 mousePosition)
	{
		HandleBrush(mousePosition,DesginOps.brushStraight);
	}
	
	private void HandleBrushFree(Vector3 mousePosition)
	{
		HandleBrush(mousePosition,DesginOps.brushFree);
	}
	
	/// <summary>
	/// The mouse is snapped first: to the polygons, or relative to the last vertex in straight
	/// mode. A red vertical guide goes through a snapped vertex and a green horizontal one through
	/// a snapped line point. In free mode with a selected wall and no snap, the point is projected
	/// onto that wall's line, shown in yellow. The snapped point is written back to mousePosition
	/// so the icon, preview and measure follow it.
	/// </summary>
	private void HandleBrush(Vector3 mousePosition,DesginOps op)
	{
		lineDraw.Clear();
		
		VectorIndex vi1=null,vi2=null;
		Vector3 mv=Vector3.zero;
		if(op==DesginOps.brushStraight)
		{
			if(curPolygon!=null && curPolygon.vsLen>0)
			{
				Vector3 lv = curPolygon.vs[curPolygon.vsLen-1];
				
				mv = Utility.CatchPositionStraight(camera.ScreenToWorldPoint(mousePosition),
									lv,polygons,Database.snapRadius,
									out vi1,out vi2);
			
				mousePosition = camera.WorldToScreenPoint(mv);
			}
			else
			{
				mv = Utility.MouseCatch(camera.ScreenToWorldPoint(mousePosition),
									polygons,Database.snapRadius,
									out vi1,out vi2);
				mousePosition = camera.WorldToScreenPoint(mv);
			}
		}
		else
		{
			mv = Utility.MouseCatch(camera.ScreenToWorldPoint(mousePosition),
									polygons,Database.snapRadius,
									out vi1,out vi2);
			mousePosition = camera.WorldToScreenPoint(mv);
		}
		
		
		/*======顶点捕捉显示红线，线捕捉显示绿线=====*/
		if(vi1!=null)
		{
			Vector3 p0 = vi1.v-Vector3.up*1000;
			Vector3 p1 = vi1.v+Vector3.up*1000;
			lineDraw.Set(p0,p1,Color.red);
		}
		if(vi2!=null)
		{
			Vector3 p0 = vi2.v-Vector3.right*1000;
			Vector3 p1 = vi2.v+Vector3.right*1000;
			lineDraw.Set(p0,p1,Color.green);
		}
		/*===============2012 10 13 添加的废墙间斜线捕捉===========================*/
		if(vi1==null&&vi2==null&&selected!=null&&selected.type==ElementType.line&&currentOperate==DesginOps.brushFree)
		{
			Vector3 dir = selected.vis[0].v-selected.vis[1].v;
			Vector3 p0 = HomeTypeCore.Utility.MovePointAlongDir(selected.vis[0].v,dir,1000);
			Vector3 p1 = HomeTypeCore.Utility.MovePointAlongDir(selected.vis[0].v,-dir,1000);
			lineDraw.Set(p0,p1,Color.yellow);
			
			Debug.Log("斜线捕捉");
			
			float scale;
			mv = GeometryLib.GetFootpoint(camera.ScreenToWorldPoint(mousePosition),selected.vis[0].v,selected.vis[1].v,out scale);
			mousePosition = camera.WorldToScreenPoint(mv);
		}
		
		// Flattened to z = 0 and passed through Specification before it becomes a vertex.
		mv.z=0;
		mv = PolygonOperation.Specification(mv);
		
		if(mouseFollow!=null)
		{
			Rect rect = mouseFollow.pixelInset;
			rect.x = mousePosition.x-cameraOffset.x-6;
			rect.y = mousePosition.y-cameraOffset.y-6;
			mouseFollow.pixelInset=rect;
		}
		
		if(curPolygon!=null && curPolygon.vsLen>0)
		{
			Quads quads = Quads.ParseQuads(curPolygon.vs[curPolygon.vsLen-1],camera.ScreenToWorldPoint(mousePosition),0.2f,0.025f);
			lineDraw.ClearQuads();
			lineDraw.AddQuads(quads);
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			
			if(curPolygon==null)
			{
				// With no outline in progress and a selected end vertex of an open outline,
				// drawing continues that outline. A result of -1 from IsSxtremePoint reverses the
				// vertices so the chosen end is last.
				if(selected!=null && !selected.controller.isLoop && selected.type==ElementType.point)
				{
					int ex = selected.controller.IsSxtremePoint(selected.vis);
					if(ex!=0)
					{
						if(ex==-1)
						{
							selected.controller.vs.Reverse();
						}
						curPolygon=selected.controller;
						curMeasure=new PolygonMeasureObject(measureDraw,curPolygon);
						return;
					}
				}
			}
			
			bool isnew = false;
			if(curPolygon==null)
			{
				curPolygon=new Polygon(camera,measureValueText,measureValueTextAngle,measureContainer,Database.defaultLightUrl,Database.curBuildLayer);
				curPolygon.SetParams(Database.deviation,Database.selectZoffset,Database.homeWallThick,
						Database.layerHeights[Database.curBuildLayer],
						Database.polyNormalColors,Database.polySelectColors,Database.elementZorder);
				polygons.Add(curPolygon);
				curMeasure=new PolygonMeasureObject(measureDraw,curPolygon);
				isnew=true;
			}
			
			if(curPolygon.vsLen>0)
			{
				// A click within 0.2 of the first vertex closes the outline. With the first vertex
				// at (0,0), a click at (0.1,0.15) is 0.18 away and closes it; a click at (0.2,0)
				// is exactly 0.2 away and is added as a vertex.
				if( (curPolygon.vs[0]-mv).magnitude<0.2f)
				{
					PL_Polygon.SplitExecute(curPolygon,polygons);
					Database.designUndo.Push(DesignOperateType.POINTEND,curPolygon,mv);
					curPolygon=null;
					curMeasure.Clear();
					curMeasure=null;
					ClearOp(DesginOps.selectObject);
					return;
				}
			}
			
			curPolygon.Add(mv);
			if(isnew)
			{
				Database.designUndo.Push(DesignOperateType.NEW,curPolygon,mv);
			}
			else
			{
				Database.designUndo.Push(DesignOperateType.ADDPOINT,curPolygon,mv);
			}
		}
		
		if(Input.GetMouseButtonUp(1))
		{
			curPolygon=null;
			if(curMeasure!=null)
			{
				curMeasure.Clear();
				curMeasure=null;
			}
			ClearOp(DesginOps.selectObject);
		}
		
		// The measure includes the cursor as a pending last vertex, so the segment being drawn
		// shows its length live.
		if(curPolygon!=null)
		{
			List<Vector3> vs = new List<Vector3>();
			vs.AddRange(curPolygon.vs);
			Vector3 mp = camera.ScreenToWorldPoint(mousePosition);
			mp.z=0;
			vs.Add(mp);
			
			curMeasure.Clear();
			curMeasure.MeasureLineLength(PolygonMeasure.CreateMeasureData(vs,false),vs,false);
		}
	}
	

	
	
	/// <summary>
	/// Variant of HandleBrush. Snapping moves only the screen position, and the vertex is read back
	/// from the screen at click time. Closing calls PointEnd instead of SplitExecute.
	/// </summary>
	private void HandleBrushXXX(Vector3 mousePosition,DesginOps op)
	{
		lineDraw.Clear();
		
		VectorIndex vi1=null,vi2=null;
		Vector3 mv=Vector3.zero;
		if(op==DesginOps.brushStraight)
		{
			if(curPolygon!=null && curPolygon.vsLen>0)
			{
				Vector3 lv = curPolygon.vs[curPolygon.vsLen-1];
				mousePosition = camera.WorldToScreenPoint(Utility.CatchPositionStraight(camera.ScreenToWorldPoint(mousePosition),
									lv,polygons,Database.snapRadius,
									out vi1,out vi2));
			}
			else
			{
				mousePosition = camera.WorldToScreenPoint(Utility.MouseCatch(camera.ScreenToWorldPoint(mousePosition),
									polygons,Database.snapRadius,
									out vi1,out vi2));
			}
		}
		else
		{
			mousePosition = camera.WorldToScreenPoint(Utility.MouseCatch(camera.ScreenToWorldPoint(mousePosition),
									polygons,Database.snapRadius,
									out vi1,out vi2));
		}
		
		/*======顶点捕捉显示红线，线捕捉显示绿线=====*/
		if(vi1!=null)
		{
			Vector3 p0 = vi1.v-Vector3.up*1000;
			Vector3 p1 = vi1.v+Vector3.up*1000;
			lineDraw.Set(p0,p1,Color.red);
		}
		if(vi2!=null)
		{
			Vector3 p0 = vi2.v-Vector3.right*1000;
			Vector3 p1 = vi2.v+Vector3.right*1000;
			lineDraw.Set(p0,p1,Color.green);
		}
		/*===============2012 10 13 添加的废墙间斜线捕捉===========================*/
		if(vi1==null&&vi2==null&&selected!=null&&selected.type==ElementType.line&&currentOperate==DesginOps.brushFree)
		{
			Vector3 dir = selected.vis[0].v-selected.vis[1].v;
			Vector3 p0 = HomeTypeCore.Utility.MovePointAlongDir(selected.vis[0].v,dir,1000);
			Vector3 p1 = HomeTypeCore.Utility.MovePointAlongDir(selected.vis[0].v,-dir,1000);
			lineDraw.Set(p0,p1,Color.yellow);
			
			Debug.Log("斜线捕捉");
			
			float scale;
			Vector3 footp = GeometryLib.GetFootpoint(camera.ScreenToWorldPoint(mousePosition),selected.vis[0].v,selected.vis[1].v,out scale);
			mousePosition = camera.WorldToScreenPoint(footp);
		}
		
		if(mouseFollow!=null)
		{
			Rect rect = mouseFollow.pixelInset;
			rect.x = mousePosition.x-cameraOffset.x-6;
			rect.y = mousePosition.y-cameraOffset.y-6;
			mouseFollow.pixelInset=rect;
		}
		
		if(curPolygon!=null && curPolygon.vsLen>0)
		{
			Quads quads = Quads.ParseQuads(curPolygon.vs[curPolygon.vsLen-1],camera.ScreenToWorldPoint(mousePosition),0.2f,0.025f);
			lineDraw.ClearQuads();
			lineDraw.AddQuads(quads);
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			if(curPolygon==null)
			{
				if(selected!=null && !selected.controller.isLoop && selected.type==ElementType.point)
				{
					int ex = selected.controller.IsSxtremePoint(selected.vis);
					if(ex!=0)
					{
						if(ex==-1)
						{
							selected.controller.vs.Reverse();
						}
						curPolygon=selected.controller;
						curMeasure=new PolygonMeasureObject(measureDraw,curPolygon);
						return;
					}
				}
			}
			
			bool isnew = false;
			if(curPolygon==null)
			{
				curPolygon=new Polygon(camera,measureValueText,measureValueTextAngle,measureContainer,Database.defaultLightUrl,Database.curBuildLayer);
				curPolygon.SetParams(Database.deviation,Database.selectZoffset,Database.homeWallThick,
						Database.layerHeights[Database.curBuildLayer],
						Database.polyNormalColors,Database.polySelectColors,Database.elementZorder);
				polygons.Add(curPolygon);
				curMeasure=new PolygonMeasureObject(measureDraw,curPolygon);
				isnew=true;
			}
			
			Vector3 mv1 = camera.ScreenToWorldPoint(mousePosition);
			mv1.z=0;
			mv1=PolygonOperation.Specification(mv1);
			Debug.LogError(mv1.ToString("f6"));
			
			if(curPolygon.vsLen>0)
			{
				if((curPolygon.vs[0]-mv1).magnitude<0.2f)
				{
					curPolygon.PointEnd();
					Database.designUndo.Push(DesignOperateType.POINTEND,curPolygon,mv1);
					curPolygon=null;
					curMeasure.Clear();
					curMeasure=null;
					ClearOp(DesginOps.selectObject);
					return;
				}
			}
			
			curPolygon.Add(mv1);
			if(isnew)
			{
				Database.designUndo.Push(DesignOperateType.NEW,curPolygon,mv1);
			}
			else
			{
				Database.designUndo.Push(DesignOperateType.ADDPOINT,curPolygon,mv1);
			}
		}
		
		if(Input.GetMouseButtonUp(1))
		{
			curPolygon=null;
			if(curMeasure!=null)
			{
				curMeasure.Clear();
				curMeasure=null;
			}
			ClearOp(DesginOps.selectObject);
		}
		
		if(curPolygon!=null)
		{
			List<Vector3> vs = new List<Vector3>();
			vs.AddRange(curPolygon.vs);
			Vector3 mp = camera.ScreenToWorldPoint(mousePosition);
			mp.z=0;
			vs.Add(mp);
			
			curMeasure.Clear();
			curMeasure.MeasureLineLength(PolygonMeasure.CreateMeasureData(vs,false),vs,false);
		}
	}
	
	
	
	
	/// <summary>
	/// Door and window both go through HandleDoorAndWindow; the data created on click is chosen by
	/// currentOperate.
	/// </summary>
	private void HandleCreateDoor(Vector3 mousePosition)
	{
		if(curDWProperty!=null)
		{
			HandleDoorAndWindow(mousePosition,curDWProperty);
		}
	}
	
	private void HandleCreateWindow(Vector3 mousePosition)
	{
		if(curDWProperty!=null)
		{
			HandleDoorAndWindow(mousePosition,curDWProperty);
		}
	}
	
	/// <summary>
	/// Works only on a selected wall longer than the opening. The free stretches between existing
	/// holes on that wall are collected; two holes give v1 to h0 start, h0 end to h1 start, and h1
	/// end to v2. The stretch holding the cursor's foot point, the last one if several match, must
	/// be at least width plus holeGap long. With no holes the whole wall is used.
	/// </summary>
	private void HandleDoorAndWindow(Vector3 mousePosition,DoorWindowProperty dwp)
	{
		if(mouseFollow!=null)
		{
			Rect rect = mouseFollow.pixelInset;
			rect.x = mousePosition.x-cameraOffset.x-6;
			rect.y = mousePosition.y-cameraOffset.y-6;
			mouseFollow.pixelInset=rect;
		}
		
		lineDraw.Clear();
		if(selected!=null && selected.type==ElementType.line)
		{
			Vector3 v1 = selected.vis[0].v;
			Vector3 	v2 = selected.vis[1].v;
			if((v1-v2).magnitude<=dwp.width)
			{
				Debug.Log("墙长小于门或者窗的宽度");
				return;
			}
			
			float scale;
			Vector3 mp = GeometryLib.GetFootpoint(camera.ScreenToWorldPoint(mousePosition),v1,v2,out scale);
			if(scale<0&&scale>1)
			{
				return;
			}
			
			List<HoleData> holes = HoleData.FindByIndex(selected.controller.holes,selected.vis[0].index,selected.vis[1].index);
			Debug.LogError(holes.Count);
			List<Vector3[]> holePoints = new List<Vector3[]>();
			
			glDrawLine.Clear();
			foreach(HoleData hd in holes)
			{
				holePoints.Add(new Vector3[]{hd.holeP0,hd.holeP1});
			}
			
			List<Vector3[]> gaps = new List<Vector3[]>();
			for(int i=0;i<holePoints.Count;i++)
			{
				if(i==0)
				{
					gaps.Add(new Vector3[]{v1,holePoints[i][0]});
				}
				if(i==holePoints.Count-1)
				{
					gaps.Add(new Vector3[]{holePoints[i][1],v2});
				}
				else{
					gaps.Add(new Vector3[]{holePoints[i][1],holePoints[i+1][0]});
				}
			}
			Vector3[] gap = null;
			foreach(Vector3[] gvs in gaps)
			{
				float ss;
				GeometryLib.GetFootpoint(mp,gvs[0],gvs[1],out ss);
				if(ss>=0&&ss<=1)
				{
					gap = new Vector3[]{gvs[0],gvs[1]};
				}
			}
			
			if(gap!=null)
			{
				if((gap[0]-gap[1]).magnitude<dwp.width+Database.holeGap)
				{
					return;
				}
				v1 = gap[0];
				v2 = gap[1];
			}
			// Each end moves inward by half the width, so the range holds valid opening centres: a
			// 4-long stretch and width 1 allow centres from 0.5 to 3.5.
			v1 = HomeTypeCore.Utility.MovePointAlongDir(v1,v2-v1,dwp.width*0.5f);
			v2 = HomeTypeCore.Utility.MovePointAlongDir(v2,v1-v2,dwp.width*0.5f);
			
			float scale1;
			
			Vector3 mp1 = GeometryLib.GetFootpoint(mp,v1,v2,out scale1);
			if(scale1<0 || scale1>1)
			{
				return;
			}
			
			lineDraw.Set(v1,v2,Color.blue);
			// Balcony walls take no openings. scale is the foot point's distance from vis[0] over
			// the full wall length, so 1.5 along a 4-long wall gives 0.375.
			if(Input.GetMouseButtonUp(0) && !selected.controller.isBalcony)
			{
				DoorDirction dd = DoorDirction.center;
				
				
				
				
				
				scale = (mp-selected.vis[0].v).magnitude/(selected.vis[0].v-selected.vis[1].v).magnitude;
				if(currentOperate==DesginOps.door)
				{
					HoleData hd = selected.controller.CreateDoorData(scale,selected.vis[0].index,selected.vis[1].index,dd,dwp);
					Database.designUndo.Push(DesignOperateType.DOOR,selected.controller,hd);
					
				}
				else if(currentOperate==DesginOps.window)
				{
					HoleData hd = selected.controller.CreateWindowData(scale,selected.vis[0].index,selected.vis[1].index,dd,dwp);
					Database.designUndo.Push(DesignOperateType.DOOR,selected.controller,hd);
				}
			}
			
			// The measure splits the wall at the cursor to show the distance to each end.
			if(curMeasure==null)
			{
				curMeasure=new PolygonMeasureObject(measureDraw,measureValueText,measureValueTextAngle,measureContainer,camera);
			}
			List<Vector3> vs = new List<Vector3>();
			vs.Add(selected.vis[0].v);
			vs.Add(mp);
			vs.Add(selected.vis[1].v);
			
			curMeasure.Clear();
			curMeasure.MeasureLineLength(PolygonMeasure.CreateMeasureData(vs,false),vs,false);
		}
		else
		{
			lineDraw.Clear();
			if(curMeasure!=null)
			{
				curMeasure.Clear();
			}
			curMeasure=null;
		}
	}
	
	/// <summary>
	/// Needs a selected non-balcony face. The stairs rectangle is centred on the cursor as a yellow
	/// preview, and a click stores it in that face and returns to select.
	/// </summary>
	private void HandleCreateStairs(Vector3 mousePosition)
	{
		lineDraw.Clear();
		lineDraw.ClearQuads();
		if(curDWProperty!=null && selected!=null && selected.type==ElementType.face&&!selected.controller.isBalcony)
		{
			Vector3 mp = camera.ScreenToWorldPoint(mousePosition);
			mp.z=0;
			curDWProperty.drawRect.center = mp;
			lineDraw.DrawQuadsLines(new List<Quads>{Quads.ParseQuads(curDWProperty.drawRect)},Color.yellow);
			if(Input.GetMouseButtonUp(0))
			{
				selected.controller.CreateStairsData(curDWProperty.drawRect,curDWProperty);
				ClearOp(DesginOps.selectObject);
			}
		}
		else
		{
			lineDraw.Clear();
			lineDraw.ClearQuads();
			if(curMeasure!=null)
			{
				curMeasure.Clear();
			}
			curMeasure=null;
		}
	}
	
	/// <summary>
	/// Turns label display on each frame while a face is selected. selected is set to null before
	/// ClearOp so CancelSelectElement does not rebuild the face again.
	/// </summary>
	private void HandleCreateLabel(Vector3 mousePosition)
	{
		Debug.Log("????"+curDWProperty);
		if(curDWProperty!=null && selected!=null && selected.type==ElementType.face)
		{
			Debug.Log("@@@"+selected.type);
			Database.showLabel=true;
			if(Input.GetMouseButtonUp(0))
			{
				Vector3 mp = camera.ScreenToWorldPoint(mousePosition);
				mp.z=0;
				selected.controller.CreateLabelData(mp,curDWProperty.mid,selected.obj.GetInstanceID());
				selected=null;
				ClearOp(DesginOps.selectObject);
			}
		}
	}
	
	/// <summary>
	/// Only rectangle and circular post types are handled; any other type does nothing.
	/// </summary>
	private void HandleCreatePost(Vector3 mousePosition)
	{
		if(curDWProperty!=null &&curDWProperty.postType == PostType.rectangle)
		{
			HandleCreatePost_Rectangle(mousePosition);
		}
		else if(curDWProperty!=null &&curDWProperty.postType == PostType.circular)
		{
			HandleCreatePost_Circular(mousePosition);
		}
	}
	
	/// <summary>
	/// 创建柜子
	/// </summary>
	private void HandleCreatePost_Rectangle(Vector3 mousePosition)
	{
		lineDraw.Clear();
		lineDraw.ClearQuads();
		if(curDWProperty!=null)
		{
			Vector3 centerV = camera.ScreenToWorldPoint(mousePosition);
			centerV.z=0;
			curDWProperty.drawRect.center = centerV;
			
			lineDraw.DrawQuadsLines(new List<Quads>{Quads.ParseQuads(curDWProperty.drawRect)},Color.yellow);
			if(Input.GetMouseButtonUp(0))
			{
				curDWProperty.drawRect.center = centerV;
				Rect r = curDWProperty.drawRect;

				List<Vector3> vs = new List<Vector3>();
				vs.Add(new Vector3(r.xMin,r.yMin,0));
				vs.Add(new Vector3(r.xMin,r.yMax,0));
				vs.Add(new Vector3(r.xMax,r.yMax,0));
				vs.Add(new Vector3(r.xMax,r.yMin,0));
				
				Polygon home = CreateHome(vs,Utility.CreatePostData(curDWProperty,centerV));
				
				ClearOp(DesginOps.selectObject);
			}
		}
		else
		{
			lineDraw.Clear();
			lineDraw.ClearQuads();
			if(curMeasure!=null)
			{
				curMeasure.Clear();
			}
			curMeasure=null;
		}
	}
	
	/// <summary>
	/// The circle is approximated by Database.postSubdivision points and stored as a closed post
	/// polygon.
	/// </summary>
	private void HandleCreatePost_Circular(Vector3 mousePosition)
	{
		lineDraw.Clear();
		if(curDWProperty!=null)
		{
			
			Vector3 centerV = camera.ScreenToWorldPoint(mousePosition);
			centerV.z=0;
			
			lineDraw.SetCircle(centerV,curDWProperty.radius,Color.yellow);
			
			if(Input.GetMouseButtonUp(0))
			{
				
				Polygon home = CreateHome(Utility.GetCircular(centerV,curDWProperty.radius,Database.postSubdivision),Utility.CreatePostData(curDWProperty,centerV));
				
				ClearOp(DesginOps.selectObject);
			}
		}
		else
		{
			lineDraw.Clear();
			
			if(curMeasure!=null)
			{
				curMeasure.Clear();
			}
			curMeasure=null;
		}
		
	}
	
	/// <summary>
	/// Variant that needs a selection and adds the post data to the selected polygon instead of
	/// making a new one.
	/// </summary>
	private void HandleCreatePost__XXXX(Vector3 mousePosition)
	{
		lineDraw.Clear();
		lineDraw.ClearQuads();
		if(curDWProperty!=null && selected!=null)
		{
			Vector3 mp = camera.ScreenToWorldPoint(mousePosition);
			mp.z=0;
			
			curDWProperty.drawRect.center = mp;
			lineDraw.DrawQuadsLines(new List<Quads>{Quads.ParseQuads(curDWProperty.drawRect)},Color.yellow);
			if(Input.GetMouseButtonUp(0))
			{
				selected.controller.CreatePostData(curDWProperty);
				ClearOp(DesginOps.selectObject);
			}
		}
		else
		{
			lineDraw.Clear();
			lineDraw.ClearQuads();
			if(curMeasure!=null)
			{
				curMeasure.Clear();
			}
			curMeasure=null;
		}
	}
	
	/// <summary>
	/// Places the template so the centre of its bounds sits under the cursor at z = -6. A click
	/// turns its vertices into a new closed polygon; the undo entry uses curPolygon, which
	/// CreateHome has just set.
	/// </summary>
	private void HandleDragHome(Vector3 mousePosition)
	{
		Vector3 te = camera.ScreenToWorldPoint(mousePosition);
		te.z = -6;
		Bounds nb = htc.gameObject.renderer.bounds;

		htc.gameObject.transform.position = te-htc.bounds.center;
	
		if(Input.GetMouseButtonUp(0))
		{
			List<Vector3> vs = htc.GetVector();
			CreateHome(vs);
			Database.designUndo.Push(DesignOperateType.DRAGHOME,curPolygon,vs);
		
			ClearOp(DesginOps.selectObject);
		}
	}
	#region 特殊处理类
	/// <summary>
	/// The new outline is closed, on the current layer, and snapped through Specification. Non-null
	/// PostData marks it as a post. It is appended to polygons and left in curPolygon.
	/// </summary>
	public Polygon CreateHome(List<Vector3> vs,PostData pd)
	{
		curPolygon=new Polygon(camera,measureValueText,measureValueTextAngle,measureContainer,Database.defaultLightUrl,Database.curBuildLayer);
		
		curPolygon.SetParams(Database.deviation,Database.selectZoffset,Database.homeWallThick,
						Database.layerHeights[Database.curBuildLayer],
						Database.polyNormalColors,Database.polySelectColors,Database.elementZorder);
		polygons.Add(curPolygon);
		vs = PolygonOperation.Specification(vs);
		curPolygon.vs=vs;
		curPolygon.isLoop=true;
		if(pd!=null)
		{
			curPolygon.isPost=true;
			curPolygon.pd = pd;
		}
		Database.userInfo.isSaved=false;
		curPolygon.ReBuild(null,ElementType.none);
		
		return curPolygon;
	}
	
	public Polygon CreateHome(List<Vector3> vs)
	{
		return CreateHome(vs,null);
	}
	/// <summary>
	/// Resolves overlap between a closed, plain polygon and the first neighbour on the same layer
	/// that PolygonsCalculate accepts. outPoly is deleted. target turns curPoly into an open
	/// dividing wall registered in the neighbour's divideWalls; without target curPoly is deleted.
	/// other replaces the neighbour's outline and fits its sub outlines. Only one neighbour is
	/// handled per call.
	/// </summary>
	public void GetCommBorders(Polygon curPoly)
	{
		if(curPoly.IsError)return;
		if(curPoly.subvs!=null)return;
		if(!curPoly.isLoop)return;
		if(curPoly.isBalcony)return;
		if(curPoly.isPost)return;

		for(int i=0;i<polygons.Count;i++)
		{
			if(curPoly.buildLayer!=polygons[i].buildLayer)continue;
			if(curPoly.id==polygons[i].id)continue;
			
			if(!polygons[i].isLoop || !curPoly.isLoop)continue;
			
			if(polygons[i].vsLen<3||curPoly.vsLen<3)continue;
			
			if(polygons[i].subvs!=null&&curPoly.subvs!=null)continue;
			
			if(polygons[i].isPost)continue;
			if(polygons[i].isBalcony)continue;
			
			// An erroneous neighbour is skipped only when it has no sub outlines.
			if(polygons[i].IsError&&polygons[i].subvs==null)continue;
			
			int id = curPoly.id;
			Polygon neighbour = polygons[i];
			Polygon outPoly;
			List<Vector3> target;
			List<Vector3> other;
			List<List<Vector3>> otherSubvs;
			
			if(PolygonOperation.PolygonsCalculate(curPoly,polygons[i],out outPoly,out target,out other,out otherSubvs,this))
			{
			
				Debug.LogError("=================="+target==null);
				// Sub outlines are fitted to the new outline, then each pair is fitted once, with
				// the later list adjusted against the earlier one.
				if(other!=null&&otherSubvs!=null)
				{
					for(int j=0;j<otherSubvs.Count;j++)
					{
						otherSubvs[j]=Utility.AdjustVector(otherSubvs[j],other);
					}
					for(int j=0;j<otherSubvs.Count;j++)
					{
						for(int k=otherSubvs.Count-1;k>=j;k--)
						{
							if(j==k)continue;
							otherSubvs[k]=Utility.AdjustVector(otherSubvs[k],otherSubvs[j]);
						}
					}
				}
				
				if(outPoly!=null)
				{
					// Deletion goes through OnDelete with a synthetic face selection, so it
					// depends on the stencil plane being in User_Operating state and pushes a
					// DeletePoly undo entry.
					selected = new SelectedElement(null,null,outPoly,ElementType.face);
					OnDelete();
				}
				
				if(target!=null)
				{
					curPoly.vs=target;
					curPoly.isLoop=false;
					curPoly.subvs=null;
					curPoly.divideWalls.Clear();
					curPoly.holes.Clear();
					
					curPoly.ReBuild(null,ElementType.none,false,null);
					
					polygons[i].divideWalls.Add(curPoly.md5);
				}
				else
				{
					selected = new SelectedElement(null,null,curPoly,ElementType.face);
					OnDelete();
				}
				
				// OnDelete may have removed entries and shifted indices, so the neighbour is found
				// again. With [A, cur, B] and B as the neighbour, deleting cur moves B from index
				// 2 to 1.
				i = polygons.IndexOf(neighbour);
				if(other!=null)
				{
					polygons[i].vs=other;
					polygons[i].subvs=otherSubvs;
					polygons[i].DeleteHolesWhenChange(other);
					polygons[i].balconyVsIndex = new List<int[]>();
					
					if(target!=null)
					{
						if(polygons[i].divideWallsVs==null)
						{
							polygons[i].divideWallsVs=new List<List<Vector3>>();
						}
						polygons[i].divideWallsVs.Add(Utility.CopyVectorList(target));
					}
					if(target!=null)
					{
						if(polygons[i].dwDatas==null)
						{
							polygons[i].dwDatas=new List<DivideWalls>();
						}
						DivideWalls dw = new DivideWalls();
						dw.vs=Utility.CopyVectorList(target);
						polygons[i].dwDatas.Add(dw);
					}
					
					polygons[i].ReBuild(null,ElementType.none,false,null);
				}
				
				break;
			}
		}
		
	}
	
	/// <summary>
	/// Variant using PolygonOperation.Combine. newVsA replaces the neighbour's outline and clears
	/// its holes, and newVsB turns curPoly into a dividing wall, otherwise curPoly is deleted. Undo
	/// history is reset after a change.
	/// </summary>
	public void GetCommBorders__(Polygon curPoly)
	{
		for(int i=0;i<polygons.Count;i++)
		{
			if(curPoly.buildLayer!=polygons[i].buildLayer)continue;		
			if(curPoly.id==polygons[i].id)continue;
			
			if(!polygons[i].isLoop || !curPoly.isLoop)continue;
			
			if(polygons[i].vsLen<3||curPoly.vsLen<3)continue;
			Debug.Log("Start.........................");
			
			List<Vector3> newVsA;
			List<List<Vector3>> newSubvsA;
			List<Vector3> newVsB;
			List<List<Vector3>> newSubvsB;
			List<List<PolygonClipperLib.IntPoint>> uVs;
			
			List<Vector3> outlineA;
			List<Vector3> outlineB;
			List<Vector3> mvps;
			
			if(PolygonOperation.Combine(polygons[i],curPoly,
					out newVsA,out newSubvsA,
					out newVsB,out newSubvsB,
					out uVs,
					out outlineA,out outlineB,out mvps))
			{
				if(newVsA!=null)
				{
					polygons[i].vs = newVsA;
					polygons[i].subvs = newSubvsA;
					polygons[i].holes.Clear();
					polygons[i].balconyVsIndex = new List<int[]>();
					polygons[i].ReBuild(null,ElementType.none,false,null);
				}
				
				if(newVsB!=null)
				{
					curPoly.vs=newVsB;
					curPoly.isLoop=false;
					curPoly.subvs=null;
					curPoly.divideWalls.Clear();
					curPoly.holes.Clear();
					
					curPoly.ReBuild(null,ElementType.none,false,null);
					
					polygons[i].divideWalls.Add(curPoly.md5);
				}
				else
				{
					selected = new SelectedElement(null,null,curPoly,ElementType.face);
					OnDelete();
				}
				Database.designUndo = new DesignUndo(this);
				break;
			}
		}
	}
	#endregion
	#region 其他处理类
	/// <summary>
	/// Each polygon decides its own visibility from the current build layer.
	/// </summary>
	public void ShowHidePolygonsByLayer()
	{
		foreach(Polygon poly in polygons)
		{
			poly.SetVisibility(Database.curBuildLayer);
		}
	}
	
	public void OnLabelSwitch()
	{
		ClearOp(DesginOps.selectObject);
	}
	
	/// <summary>
	/// Vector3 is a struct, so each light position is copied, its y set to the polygon's layer
	/// height, and written back into the list.
	/// </summary>
	public void RefreshDefaultLightHeight()
	{
		foreach(Polygon poly in polygons)
		{
			if(poly.lightPos!=null)
			{
				for(int i=0;i<poly.lightPos.Count;i++)
				{
					Vector3 v = poly.lightPos[i];
					v.y=Database.layerHeights[poly.buildLayer];
					poly.lightPos[i]=v;
				}
			}
		}
	}
	
	/// <summary>
	/// Only polygons on the current layer whose stored height differs are updated. tilingNum
	/// truncates height / stepRise, so 2.8 / 0.17 = 16.47 gives 16 and floorRect.height becomes 16
	/// * stepLength. A stepRise of 0 keeps the old count. Storing the new layerHeight makes the
	/// next call skip the polygon.
	/// </summary>
	public void RefreshStairsLength()
	{
		foreach(Polygon poly in polygons)
		{
			if(poly.buildLayer==Database.curBuildLayer&&poly.stairsData!=null && poly.layerHeight!=Database.layerHeights[Database.curBuildLayer])
			{
				Debug.Log("##########"+poly.layerHeight);
				foreach(StairsData data in poly.stairsData)
				{
					if(data.stepRise!=0)
					{
						data.tilingNum = (int)(Database.layerHeights[Database.curBuildLayer]/data.stepRise);
					}
					data.floorRect.height=data.tilingNum*data.stepLength;
				}
				poly.layerHeight = Database.layerHeights[Database.curBuildLayer];
				Debug.Log("**********"+poly.layerHeight);
				poly.ReBuild(null,ElementType.none,false,null);
			}
		}
	}
	
	/// <summary>
	/// Updates stairs in every polygon using that polygon's own layer height, and sets each width
	/// to stepWidth. The corner rectangle is rotated about its centre by rectRotation. floorHole
	/// and ceilingHole then refer to the same array, and no rebuild happens here.
	/// </summary>
	public void RefreshAllStairsLength()
	{
		foreach(Polygon poly in polygons)
		{
			if(poly.stairsData!=null)
			{
				foreach(StairsData data in poly.stairsData)
				{
					if(data.stepRise!=0)
					{
						data.tilingNum = (int)(Database.layerHeights[poly.buildLayer]/data.stepRise);
					}
					data.floorRect.height=data.tilingNum*data.stepLength;
					data.floorRect.width=data.stepWidth;	//2013年3月28日 统一台阶宽度;
					Rect r = data.floorRect;
				
					Vector3[] vs = new Vector3[4];
					vs[0]=new Vector3(r.xMin,r.yMin,0);
					vs[1]=new Vector3(r.xMin,r.yMax,0);
					vs[2]=new Vector3(r.xMax,r.yMax,0);
					vs[3]=new Vector3(r.xMax,r.yMin,0);
					if(data.rectRotation!=0)
					{
						vs = HomeTypeCore.Utility.RotateVS(vs, data.rectRotation, r.center);
					}
					data.floorHole=vs;
					data.ceilingHole=vs;
				}
			}
		}
	}
	#endregion
}
