/*
 * Builds the 3D parts of one floor outline as Unity objects under a single root: walls with door
 * and window openings, floors, ceilings, skirting, ceiling bands, balcony rails and posts. Plan
 * points use x and y, and height runs along -z. CreateDatas is the entry point. It first computes
 * the staggered-height lines, the layer offset and a ProfileLine, then calls the builders in a
 * fixed order. The wall builders fill flooringAngularLine and flooringAngularLine_outer per
 * segment, and GetOffsetFlooringAngularLine projects those onto offset lines for CreateWallLine,
 * so walls must come before skirting. ModifyDoor and ModifyFootHeight later rebuild single walls
 * or skirting pieces by object name, then call Database.commHMModifer.StartReplace to apply queued
 * material overrides.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PolygonClipperLib;
using HomeTypeCore;

using Vector3 = UnityEngine.Vector3;

/// <summary>
/// Builds the 3D model of one floor polygon: walls, floor, ceiling and skirting lines.
/// Not a UnityEngine.Behaviour.
/// </summary>
public class Model3D
{
	/// <summary>
	/// Outline points in plan coordinates. x and y are the plan axes, and z is height, with up
	/// being negative.
	/// </summary>
	public List<Vector3>  vs;
	/// <summary>
	/// Room outlines inside the main outline. When this is null, CreateDatas, CreateCeiling and
	/// CreateFaceObj treat the whole of vs as one room.
	/// </summary>
	public List<List<Vector3>> subvs;
	/// <summary>
	/// Per-room colour. It is applied to a room floor only when faceSubObjsMat has no material
	/// entry at that room's index.
	/// </summary>
	public List<Color> subvsColor;
	//阳台
	public List<int[]> balconyVsIndex;
	/// <summary>
	/// Outline used for the floor and ceiling instead of vs when isBalcony is set. CreateDatas
	/// reads its Count whenever isBalcony is true.
	/// </summary>
	public List<Vector3> balconyFaceVS;
	
	/// <summary>
	/// Closed outline when true, open wall run when false. Each builder copies it into LoopData,
	/// and it also prefixes every object name as "True" or "False".
	/// </summary>
	public bool isLoop;
	/// <summary>
	/// Selects the balcony builders in CreateDatas. ModifyDoor refuses to edit a balcony.
	/// </summary>
	public bool isBalcony;
	/// <summary>
	/// Together with a non-null pd, makes CreateDatas build a column through CreatePost instead of
	/// a room.
	/// </summary>
	public bool isPost;

	
	/// <summary>
	/// Plan point the camera is turned toward at the end of a non-post build. It is first passed
	/// through ConvertPlaneToXZ.
	/// </summary>
	public Vector3 gc;

	public List<Segment>  commBorders;
	
	/// <summary>
	/// vs converted by ConvertPlaneToXZ in both constructors.
	/// </summary>
	public List<Vector3> xzvs;
	/// <summary>
	/// Profile built in CreateDatas. For each segment, borderPolyVectors holds four floor corners:
	/// indices 0 and 1 are used for the outer face and 2 and 3 for the inner face.
	/// borderPolyVectors_H holds the same corners at the top, and borderPolyVectors_Balcony holds
	/// them at balcony height.
	/// </summary>
	public ProfileLine baseLine;

	public GLDrawLine glDrawLine;
	public List<WallData> wallDatas;
	/// <summary>
	/// Openings on walls. Each one names its segment by index0 and index1, HoleData.FindByIndex
	/// looks them up per segment, and ReCreateHoleData appends new ones.
	/// </summary>
	public List<HomeTypeCore.HoleData> holes;
	/// <summary>
	/// Union of the renderer bounds of all outer walls. It is recomputed at the end of every
	/// outer-wall builder.
	/// </summary>
	public Bounds renderBounds;
	/// <summary>
	/// One entry per floor object, in creation order. CreateFaceObj resets it.
	/// </summary>
	public List<Bounds> floorBounds;
	/// <summary>
	/// Positive floor area per floor object, in the same order as floorBounds.
	/// </summary>
	public List<float> floorAreas;

	/// <summary>
	/// Set only by the three-argument constructor. The non-post branch of CreateDatas calls LookAt
	/// on it, so it must not be null there.
	/// </summary>
	private Camera camera;
	/// <summary>
	/// Parent of every object created here. Meshes are built in layer-local coordinates, and the
	/// root is moved to layerOffset once building or editing ends.
	/// </summary>
	public GameObject root;
	/// <summary>
	/// Floor objects, one per room or one for the whole outline.
	/// </summary>
	public List<GameObject> faceObjSubs;
	/// <summary>
	/// Ceiling objects, one per room, in the order of subvs.
	/// </summary>
	public List<GameObject> ceilingObjSubs;
	/// <summary>
	/// Inner wall faces in segment order. ModifyDoor destroys one by name without removing it from
	/// this list.
	/// </summary>
	public List<GameObject> innerWallObjs;
	/// <summary>
	/// Outer wall faces. For posts they are added only when isLoop is set.
	/// </summary>
	public List<GameObject> outerWallObjs;
	/// <summary>
	/// Skirting objects. SetHeightData uses its Count to size a default height list.
	/// </summary>
	public List<GameObject> lineWallObjs;

	//窗户或者门的缝隙的底部需要vray光源
	public List<Vector3[]> holeVrayLights;
	/// <summary>
	/// Renderer bounds of the outer walls built by the latest outer-wall call. It is replaced on
	/// each call, so after a partial rebuild it holds only the rebuilt walls.
	/// </summary>
	public List<Bounds> outWallBounds;

	/// <summary>
	/// Maps each outer wall object to its first vertex normal after the wall's matrix is applied.
	/// ModifyDoor removes the entry before it destroys the object.
	/// </summary>
	public Dictionary<GameObject,Vector3> outWallNormals;

	//灯光容器
	public List<Vector3> lightPos;
	/// <summary>
	/// The four materials below stay null until SetMaterials is called. Call it before CreateDatas.
	/// </summary>
	private Material floorMat;
	private Material innerWallMat;
	private Material outerWallMat;
	private Material ceilingMat;

	/// <summary>
	/// Names the root "HomeRoot_" + id, and is matched against Database.pd.polygons in
	/// SetHeightData and GetFootHeight.
	/// </summary>
	public int id;

	public int rootId;
	//地板材质
	public string faceObjMat;
	/// <summary>
	/// Floor material string for the balcony. Every material string is queued together with its Mid
	/// counterpart.
	/// </summary>
	public string balconyfaceObjMat;
	//房间
	public List<string> faceSubObjsMat;
	//内墙
	public List<string> wallInnerObjsMat;
	//外墙
	public List<string> wallOutterObjsMat;
	// 踢脚线
	public List<string>  wallLineObjsMat;
	public List<string>  wallLineOutsideObjsMat;

	public List<string>  wallLineOtherObjsMat;

	/// <summary>
	/// Each Mid entry is read at the same index as its main list without a bounds check of its own.
	/// Wherever the main entry is non-null, the Mid list must be at least that long.
	/// </summary>
	public string faceObjMatMid;
	public string balconyfaceObjMatMid;
	public List<string> faceSubObjsMatMid;
	public List<string> wallInnerObjsMatMid;
	public List<string> wallOutterObjsMatMid;
	public List<string> wallLineObjsMatMid;
	public List<string> wallLineOutsideObjsMatMid;
	public List<string> wallLineOtherObjsMatMid;

	/// <summary>
	/// Inner skirting height per segment index, stored as a positive number. When present,
	/// CreateWallLine uses its negation in place of the default height.
	/// </summary>
	public List<float>  wallLineHeights;
	/// <summary>
	/// Outer skirting height per segment index. It is read when CreateWallLine runs with reverse
	/// set.
	/// </summary>
	public List<float>  wallLineHeightsOutside;

	/// <summary>
	/// Heights of the two end caps of an open run. AdjustHeight reads index 0 or 1.
	/// </summary>
	public List<float>  wallLineHeightsOther;
	
	/// <summary>
	/// Per inner wall segment, the floor-level points of its skirting, read in pairs. Keys are
	/// segment indices, and a key added twice throws.
	/// </summary>
	private Dictionary<int,List<Vector3>> flooringAngularLine;
	/// <summary>
	/// The inner skirting points moved onto the moreShrinkOffsetPoints line. These form the visible
	/// front of the skirting.
	/// </summary>
	private Dictionary<int,List<Vector3>> offsetFlooringAngularLine;
	/// <summary>
	/// The same points on the shrinkOffsetPoints line. CreateWallLine closes the skirting top
	/// between the two lines.
	/// </summary>
	private Dictionary<int,List<Vector3>> noOffsetFlooringAngularLine;
	/// <summary>
	/// Outer counterparts, built from moreOffsetPoints and offsetPoints. They are used for open
	/// runs and posts.
	/// </summary>
	private Dictionary<int,List<Vector3>> offsetFlooringAngularLine_outer;
	private Dictionary<int,List<Vector3>> noOffsetFlooringAngularLine_outer;
	private Dictionary<int,List<Vector3>> flooringAngularLine_outer;
	/// <summary>
	/// Bottom and top corners at the free ends of the first and last skirting pieces, gathered by
	/// CreateWallLine. CreateHeadEndWallLine needs exactly eight.
	/// </summary>
	private List<Vector3> otherWalllineVs;
	/// <summary>
	/// Matching top-cap corners for the two end caps, also expected to number eight.
	/// </summary>
	private List<Vector3> otherWalllineVsSealRoof;
	//楼层
	public int buildLayer;
	//楼层高度
	public float layerHeight;
	//楼层偏移
	public Vector3 layerOffset;

	/// <summary>
	/// Raises the whole outline by staggeredHeight. Balcony parts check this flag before adding the
	/// height.
	/// </summary>
	public bool isStaggered;
	public float staggeredHeight;
	/// <summary>
	/// Per-room staggered flags and heights, indexed like subvs. They are passed to
	/// Utility.AddStaggeredHeight with the room index.
	/// </summary>
	public List<bool> isSubStaggered;
	public List<float> subStaggeredHeight; 

	public List<List<Vector3>> divideWallsVs;

	/// <summary>
	/// Wall and ceiling height. A value of 0 is replaced in CreateDatas by the layer's height from
	/// Database.
	/// </summary>
	public float forceLayerHeight;

	/// <summary>
	/// When true, CreateDatas adds the band between wall and ceiling.
	/// </summary>
	public bool isCeilingBorder = true;

	/// <summary>
	/// When true, CreateDatas adds the extra vertical planes from CreateSttaggeredPlanes.
	/// </summary>
	public bool isCeilingSweep;

	/// <summary>
	/// Extra height added to inner walls, outer walls and the ceiling band, after any staggered
	/// height.
	/// </summary>
	public float hangInTheAirHeight;
	public SingleWallInfo swi;

	/// <summary>
	/// Maps a segment key "i,next" to a height that Utility.AddStaggeredHeight adds to that
	/// segment's wall, gap, border and skirting vertices. Segments without a key are left as they
	/// are.
	/// </summary>
	public Dictionary<string,float> staggeredLines;

	//房间洞口
	public List<Vector3[]> floorHoles;

	/// <summary>
	/// Outlines cut out of ceilings. When this is non-null, CreateDatas also extrudes their edges
	/// and runs CreateFence.
	/// </summary>
	public List<Vector3[]> ceilingHoles;

	/// <summary>
	/// Iterated by CreateFence, so it must be non-null whenever ceilingHoles is.
	/// </summary>
	public List<StairsData> stairsData;
	public List<LabelData> labelData;

	//柱子的数据
	public List<PostData> postData;
	/// <summary>
	/// Post data. postType and radius are read, so it must be set before CreatePost.
	/// </summary>
	public PostData pd;

	/// <summary>
	/// Either Database.ceilingHolesThickness or 0. It is chosen in CreateDatas by whether any
	/// ceiling holes exist.
	/// </summary>
	private float ceilingHolesThickness;
	/// <summary>
	/// Length of one flat face of a round post, set only on the circular post path.
	/// </summary>
	private float circularSLen;
	/// <summary>
	/// Stores only the outline and its XZ copy. It creates no root, lists or camera, so the build
	/// methods need the three-argument constructor.
	/// </summary>
	public Model3D(List<Vector3>  vs)
	{
		this.vs = vs;
		xzvs = ConvertPlaneToXZ(vs);
	}
	
	/// <summary>
	/// Creates the root and the empty containers the builders append to.
	/// offsetFlooringAngularLine_outer and noOffsetFlooringAngularLine_outer are left unset here;
	/// GetOffsetFlooringAngularLine assigns them later.
	/// </summary>
	public Model3D (Camera camera , List<Vector3> vs ,int id)
	{
		this.camera = camera;
		this.id = id;
		root = new GameObject("HomeRoot_"+id);

		glDrawLine = new GLDrawLine();
		
		this.vs = vs;
		xzvs = ConvertPlaneToXZ(vs);

		renderBounds = new Bounds ();

		innerWallObjs = new List<GameObject> ();
		outerWallObjs = new List<GameObject> ();
		lineWallObjs = new List<GameObject> ();
		outWallNormals = new Dictionary<GameObject, Vector3> ();
		commBorders = new List<Segment> ();
		
		holes = new List<HomeTypeCore.HoleData>();

		flooringAngularLine = new Dictionary<int, List<Vector3>> ();
		offsetFlooringAngularLine = new Dictionary<int, List<Vector3>> ();
		noOffsetFlooringAngularLine = new Dictionary<int, List<Vector3>> ();

		lightPos = new List<Vector3>();

		otherWalllineVs = new List<Vector3>();
		otherWalllineVsSealRoof = new List<Vector3>();

		faceObjSubs = new List<GameObject> ();
		ceilingObjSubs = new List<GameObject> ();

		holeVrayLights = new List<Vector3[]>();

		// isLoop is still false during the constructor, so this dictionary is always created. Open
		// outlines and posts add to it later.
		if (!isLoop)
			flooringAngularLine_outer = new Dictionary<int, List<Vector3>> ();
	}

	/// <summary>
	/// Order of arguments: floor, inner wall, outer wall, ceiling. Both wall builders and the
	/// skirting use these, so this must run before CreateDatas.
	/// </summary>
	public void SetMaterials (Material fm , Material iw , Material ow , Material cm)
	{
		floorMat = fm;
		innerWallMat = iw;
		outerWallMat = ow;
		ceilingMat = cm;
	}

	/// <summary>
	/// Builds a column: its faces, its top, and skirting around its outside. Both branches make the
	/// same calls. The circular branch first sets circularSLen so that each face's texture
	/// continues around the column.
	/// </summary>
	public void CreatePost()
	{
		if(pd.postType == HomeTypeCore.PostType.Circular)
		{
			// The length of one of the post's flat faces. GetUV uses it to offset each face's
			// texture.
			circularSLen = pd.radius*Mathf.PI*2 / Database.postSubdivision;

			// The inner post builder creates no objects. What it leaves behind is the
			// flooringAngularLine entries that GetOffsetFlooringAngularLine reads further down.
			List<List<Vector3[]>> innerGaps = CreateWall_Inner_Post (vs, baseLine,null);
			List<List<Vector3[]>> outterGaps = CreateWall_Outer_Post (vs, baseLine,null);

			CreateCeiling_Post (vs);

			// Post skirting runs on the outer offset lines with reverse set, so it faces away from
			// the column.
			offsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine (baseLine.moreOffsetPoints);
			noOffsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine (baseLine.offsetPoints);
			CreateWallLine (0 , -Database.wallLineHeight , offsetFlooringAngularLine_outer , noOffsetFlooringAngularLine_outer , true,null);

		}
		else
		{
			List<List<Vector3[]>> innerGaps = CreateWall_Inner_Post (vs, baseLine,null);
			List<List<Vector3[]>> outterGaps = CreateWall_Outer_Post (vs, baseLine,null);

			CreateCeiling_Post (vs);

			offsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine (baseLine.moreOffsetPoints);
			noOffsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine (baseLine.offsetPoints);
			CreateWallLine (0 , -Database.wallLineHeight , offsetFlooringAngularLine_outer , noOffsetFlooringAngularLine_outer , true,null);
		}

		// Moves the whole post to its layer once every part exists under root.
		root.transform.position = layerOffset;
	}
	/// <summary>
	/// Entry point for a full build. Each call creates new objects under root and adds to the keyed
	/// dictionaries, so it is meant to run once per model.
	/// </summary>
	public void CreateDatas ()
	{ 
		// With no rooms, the whole outline is one room that uses the outline-wide staggered flag
		// and height.
		List<List<Vector3>> subvsTemp = subvs == null?new List<List<Vector3>> ( new List<Vector3>[] { vs }) : subvs ;
		List<bool> isSubStaggeredTemp = subvs == null ? new List<bool>(new bool[]{isStaggered}) : isSubStaggered;
		List<float> subStaggeredHeightTemp = subvs == null ? new List<float>(new float[]{staggeredHeight}) : subStaggeredHeight;

		// Computed before any builder runs, since walls, gaps, borders and skirting all look up
		// their segment key in it.
		staggeredLines = Utility.GetStaggeredLines (vs , subvsTemp , isSubStaggeredTemp , subStaggeredHeightTemp);

		// The hole edges get thickness only when at least one ceiling hole exists. Otherwise the
		// extrusion depth is 0.
		if (ceilingHoles != null && ceilingHoles.Count > 0) {
			ceilingHolesThickness = Database.ceilingHolesThickness;
		} else {
			ceilingHolesThickness = 0;
		}


		// Set before building, but applied to root only at the end. Meshes are built in
		// layer-local coordinates.
		layerOffset = Utility.GetBuilderUpOffset (buildLayer, Database.layerHeights);

		// 0 means "not set": the layer's height from Database is used.
		if (forceLayerHeight == 0)
			forceLayerHeight = Database.layerHeights [buildLayer];
		//专门处理普通柱子
		if (isPost && pd != null)
		{
			// A post is built with zero wall thickness, since its outline is the column itself.
			baseLine = new ProfileLine (vs , 0 , Database.wallLineOffset , Database.ceilingBorder , forceLayerHeight , Database.homeBalconyHeight,isLoop);
			CreatePost ();
		}
		else
		{
			// Unlike the post path, the profile here uses the house wall thickness, so inner and
			// outer faces are that far apart.
			baseLine = new ProfileLine (vs , Database.homeWallThick , Database.wallLineOffset , Database.ceilingBorder , forceLayerHeight , Database.homeBalconyHeight,isLoop);

			// A room floor is built only for a closed outline of at least three points. Balconies
			// use balconyFaceVS instead.
			if (vs.Count > 2 && !isBalcony && isLoop)
				CreateFaceObj (vs, subvs);
			if (isBalcony && balconyFaceVS.Count > 2)
				CreateFaceObj (balconyFaceVS, null);
			List<List<Vector3[]>> innerGaps;
			List<List<Vector3[]>> outterGaps;
			// Balcony walls run only up to balcony height and carry no openings.
			if (isBalcony) {
				innerGaps = CreateWall_Inner_Balcony (vs, baseLine);
				outterGaps = CreateWall_Outer_Balcony (vs, baseLine);
			
			} else {
				innerGaps = CreateWall_Inner (vs, baseLine,null);
				outterGaps = CreateWall_Outer (vs, baseLine,null);
			}
			if (isBalcony) {
				CreateBalconyHandrail (vs, baseLine);
			}
			// Needs both gap lists in segment order. The balcony builders return empty lists, so a
			// balcony gets no jamb faces.
			CreateWall_HolesLinkGaps (innerGaps, outterGaps);
			if (isBalcony) {
				CreateWall_Border_Balcony (vs, baseLine);
			} else {
				CreateWall_Border (vs, baseLine);
			}

			if (vs.Count > 2 && isLoop)
			{
				CreateCeiling(vs);
			}
			// The count tested is that of vs, but the ceiling is built from balconyFaceVS.
			if (vs.Count > 2 && isBalcony)
			{
				CreateCeiling(balconyFaceVS);
			}
			if (ceilingHoles != null ) {
				CreateCeilingHolesThickness ();
			}
			if (ceilingHoles != null) {
				CreateFence ();
			}
			// Must follow the inner wall builders, because GetOffsetFlooringAngularLine walks
			// flooringAngularLine, which they fill.
			offsetFlooringAngularLine = GetOffsetFlooringAngularLine (baseLine.moreShrinkOffsetPoints);
			noOffsetFlooringAngularLine = GetOffsetFlooringAngularLine (baseLine.shrinkOffsetPoints);
			CreateWallLine (0 , -Database.wallLineHeight , offsetFlooringAngularLine , noOffsetFlooringAngularLine , false,null);
			// An open run shows both sides, so it also gets outer skirting. CreateHeadEndWallLine
			// comes after both CreateWallLine calls, since those gather the end points it joins.
			if (!isLoop)
			{
				offsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine (baseLine.moreOffsetPoints);
				noOffsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine (baseLine.offsetPoints);
				CreateWallLine (0 , -Database.wallLineHeight , offsetFlooringAngularLine_outer , noOffsetFlooringAngularLine_outer , true,null);

				CreateHeadEndWallLine(otherWalllineVs , otherWalllineVsSealRoof);
			}
			if (isCeilingBorder)
				CreateCeilingBorder (baseLine.ceilingOffsetPoints , baseLine.shrinkOffsetPoints);
			// A closed non-balcony outline has no free ends, so it gets no end faces.
			if (isBalcony)
				CreateBreakWall_Balcony (vs,baseLine);
			else
				if(!isLoop)
					CreateBreakWall (vs,baseLine);
			//创建分层次的屋顶
		
			if(isCeilingSweep)
				CreateSttaggeredPlanes();
			//相机的角度
			camera.transform.LookAt (ConvertPlaneToXZ(this.gc));
			root.transform.position = layerOffset;
		}
	}
	/// <summary>
	/// For each segment from index 0 to Count-2, builds a vertical quad from the layer's base
	/// height up to base height plus forceLayerHeight. For example, a base of 3 and a height of 2.8
	/// give z from -3 to -5.8. The closing segment of a loop gets no plane.
	/// </summary>
	private void CreateSttaggeredPlanes()
	{
		float f = Database.layerHeights [buildLayer];
		float g = Database.layerHeights [buildLayer] + forceLayerHeight;
		
		for (int i = 0; i < vs.Count-1; i++)
		{
			List<Vector3> ps = new List<Vector3> ();
			ps.Add(vs[i]+new Vector3(0,0,-f));
			ps.Add(vs[i+1]+new Vector3(0,0,-f));
			ps.Add(vs[i+1]+new Vector3(0,0,-g));
			ps.Add(vs[i]+new Vector3(0,0,-g));
			// Reversing the four corners flips the winding, which decides the side the plane
			// faces.
			ps.Reverse();
			List<Vector3> psXZ = HomeTypeCore.GeometryLib.ChangePlane_XX (ps);
			Mesh newMesh = new Mesh ();
			newMesh.vertices = ps.ToArray ();
			newMesh.triangles = HomeTypeCore.GeometryLib.AnalyzeTriangle (psXZ.ToArray (),Database.deviation);
			newMesh.uv = GetUV (psXZ.ToArray());
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			
			GameObject obj = CreateGameObject (isLoop+"_ceilingSweep_"+i, HomeTypeCore.ElementType.Ceiling, newMesh, innerWallMat,null ,0);

		}
	}
	//将平面的3d坐标点解析到XZ平面.y和z互换
	private Vector3 ConvertPlaneToXZ (Vector3 v)
	{
		v.z = v.y;
		v.y = 0;
		return v;
	}
	
	/// <summary>
	/// Builds a new list, so the input is not changed.
	/// </summary>
	private List<Vector3> ConvertPlaneToXZ (List<Vector3> vs)
	{
		List<Vector3> newVs = new List<Vector3> ();
		for (int i = 0; i < vs.Count; i++)
		{
			newVs.Add (ConvertPlaneToXZ (vs [i]));
		}
		return newVs;
	}
	/// <summary>
	/// Builds the inner face of each wall segment, with its openings, and returns one list of
	/// opening outlines per segment. When only is non-null, segments not listed get a null entry
	/// and nothing else. Each face's outline starts with its four corners. Each opening then adds
	/// its outline as further vertices. The outline is flattened with ChangePlane_XX and
	/// triangulated, and the unflattened vertices go to the mesh in the same order.
	/// </summary>
	private List<List<Vector3[]>> CreateWall_Inner (List<Vector3> vs , ProfileLine baseline,List<int[]> only)
	{
		LoopData loopData = new LoopData (vs.Count);
		loopData.isLoop = isLoop;
		//获得存储门窗缺口的数组Gaps
		List<List<Vector3[]>> Gaps = new List<List<Vector3[]>> ();
		List<List<Vector3>> downHsPolyVsListAll = new List<List<Vector3>>();
		#region 墙需要生成的平面的循环
		// Runs over the profile's segments, not over vs. The two counts differ for an open run.
		for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
		{
			if (only != null)
			{
				bool isOn = false;
				foreach (var item in only)
				{ 
					// A listed pair must match both the segment start and its next point. A pair
					// given in the other direction is skipped.
					if (item[0] == i && item[1] == loopData.NextNode (i))
					{
						isOn = true;
						break;
					}
				}
				if (!isOn)
				{
					Gaps.Add (null);
					continue;
				}
			}
			List<Vector3[]> subGaps = new List<Vector3[]> ();
			List<Vector3> downHsPolyVs = new List<Vector3> ();

			#region 墙的四边形的4个顶点
			
			// The order is floor start, top start, top end, floor end, using inner corners 3 and
			// 2.
			downHsPolyVs.Add (baseLine.borderPolyVectors [i] [3]);
			downHsPolyVs.Add (baseLine.borderPolyVectors_H [i] [3]);
			downHsPolyVs.Add (baseLine.borderPolyVectors_H [i] [2]);
			downHsPolyVs.Add (baseLine.borderPolyVectors [i] [2]);

			Debug.LogError("hhhhhhhhhhhhh"+(baseLine.borderPolyVectors[i][3]==baseLine.borderPolyVectors[i][2]));


			#endregion

			#region 循环出现在这个当前墙这个点上的门和窗,只考虑出现在这个点上等于下一个点的洞口,
			//loopData.NextNode (i)当前点i的下一个点
			int nextCrossIndex = loopData.NextNode (i);
			List<HomeTypeCore.HoleData> HDs = HomeTypeCore.HoleData.FindByIndex (holes, i, nextCrossIndex);//只返回当前墙上的门和窗
		
			if (HDs != null && HDs.Count > 0) {
				 //遍历当前墙的洞口对象的坐标
				HDs.Reverse();
				foreach (HomeTypeCore.HoleData hd in HDs) {
					//门或者窗,两种类型,墙中
					if (hd.type == HomeTypeCore.HoleType.iWindow || hd.type == HomeTypeCore.HoleType.iWindow_Balcony) {

						//获得平面的洞口的范围的四边形的4个顶点坐标,范围是结合了所在墙的厚度
						Vector3[] hps = HomeTypeCore.HoleData.GetHolePoints (hd , baseLine.borderPolyVectors[i][3],baseLine.borderPolyVectors[i][2]);

						// Corners are appended in reverse order, because the inner face is walked
						// the opposite way from the outer one.
						downHsPolyVs.Add (hps [3]);
						downHsPolyVs.Add (hps [2]);
						downHsPolyVs.Add (hps [1]);
						downHsPolyVs.Add (hps [0]);

						subGaps.Add (hps);
					}

					if (hd.type == HomeTypeCore.HoleType.iDoor) {
						Vector3[] hps = HomeTypeCore.HoleData.GetHolePoints (hd, baseLine.borderPolyVectors[i][3], baseLine.borderPolyVectors[i][2]);
						Vector3 p = hps [3];
						// A door opening must reach the floor. The outline drops to a copy of the
						// door corner at z = 0, runs round the door, and comes back to that same
						// floor point. This cuts a notch into the bottom edge instead of leaving
						// an inner hole.
						p.z = 0;
						downHsPolyVs.Add (p);
						downHsPolyVs.Add (hps [3]);
						downHsPolyVs.Add (hps [2]);
						downHsPolyVs.Add (hps [1]);
						downHsPolyVs.Add (hps [0]);
						downHsPolyVs.Add (hps [3]);
						downHsPolyVs.Add (p);

						List<Vector3> doorPosList = new List<Vector3> ();
						doorPosList.AddRange (hps);
						downHsPolyVsListAll.Add (doorPosList);
						subGaps.Add (hps);
					}

					//门洞口,门洞口可以穿墙
					if(hd.type == HomeTypeCore.HoleType.openDoor)
					{
						// This overload also takes the hole's width and height.
						Vector3[] hps = HomeTypeCore.HoleData.GetHolePoints (hd, baseLine.borderPolyVectors[i][3], baseLine.borderPolyVectors[i][2], hd.width, hd.height);
						
						downHsPolyVs.Add (hps [3]);
						downHsPolyVs.Add (hps [2]);
						downHsPolyVs.Add (hps [1]);
						downHsPolyVs.Add (hps [0]);
						
						subGaps.Add (hps);
					}
				}//HD的所有洞口

			}
			#endregion

			// Added even when the segment has no openings, so Gaps stays indexed by segment.
			Gaps.Add (subGaps);
			#region 生成墙上的单个周围的洞口平面.首先将所有关于窗或者门的洞口平面变换到XZ的平面,这是已经将变换上去了.垂直的y轴,变换到了z轴上,实际上还是在2d平面.只是为3d模型创建了平面,最后变换回去

			List<Vector3> xzvs1 = HomeTypeCore.GeometryLib.ChangePlane_XX(downHsPolyVs);
			
			for (int j = 0; j < downHsPolyVsListAll.Count; j++) {
				downHsPolyVsListAll [j] = HomeTypeCore.GeometryLib.ChangePlane_XX (downHsPolyVsListAll [j]);
			}
			
			//根据面和浮点误差值计算出索引值
			int[] triangles = HomeTypeCore.GeometryLib.AnalyzeTriangle(xzvs1.ToArray(),Database.deviation);
			
			List<Vector3> copyDownHsPolyVs = Utility.CopyVectorList(downHsPolyVs);
			
			
			// Uses the same "i,next" form as Utility.GetStaggeredLines, so only segments with an
			// entry are raised.
			string key = i + "," + nextCrossIndex;
			if (staggeredLines.ContainsKey (key))
			{
				copyDownHsPolyVs = Utility.AddStaggeredHeight (downHsPolyVs, staggeredLines[key]);
			}
			
			// The shifted copy goes to the mesh, while downHsPolyVs keeps its unshifted heights.
			// The skirting scan below relies on exact z == 0 to find floor points.
			copyDownHsPolyVs = Utility.AddStaggeredHeight (copyDownHsPolyVs, hangInTheAirHeight);
			
			Mesh newMesh = new Mesh ();
			newMesh.vertices = copyDownHsPolyVs.ToArray ();
			newMesh.triangles = triangles;
			newMesh.uv = GetUV (xzvs1.ToArray());
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			
			//创建单个3d模型平面 Type.Ceiling
			string hide = string.Empty;
			// The "hide_" tag marks segments listed in balconyVsIndex. Those objects are still
			// built but deactivated.
			if (CheckSegmentIsHide(i, nextCrossIndex))
			{
				hide = "hide_";
			}
			GameObject wallObj = CreateGameObject (isLoop+"_wall_inner_"+hide + i + "," + nextCrossIndex, HomeTypeCore.ElementType.Ceiling , newMesh , innerWallMat , null , 0);
			// Inner walls move from the Obstacle layer set in CreateGameObject to the Wall layer.
			wallObj.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.Wall.ToString());
			if (CheckSegmentIsHide(i, nextCrossIndex))
			{
				wallObj.SetActive (false);
			}
			innerWallObjs.Add (wallObj);
			//找到3dMat的对象,修改贴图
			if (wallInnerObjsMat != null && i < wallInnerObjsMat.Count && wallInnerObjsMat[i] != null)
			{
				// The override is keyed by the object, so each wall object can be queued only
				// once.
				Database.commHMModifer.replaceMatsMid.Add (wallObj , new List<string>(){wallInnerObjsMat[i],wallInnerObjsMatMid[i]});
			}
			List<Vector3> angularLine = new List<Vector3> ();
			// Vertices 0..3 are the wall's own corners. From index 4 on, only floor-level points,
			// the door notch feet, are kept. With the wall start and end added, the list is read
			// in pairs by CreateWallLine, one skirting piece per pair. One door gives [start,
			// foot, foot, end], which makes two pieces.
			for (int vi = 4; vi < downHsPolyVs.Count; vi++)
			{
				if (downHsPolyVs [vi].z == 0)
				{
					angularLine.Add (downHsPolyVs [vi]);
				}
			}
			angularLine.Reverse ();
			angularLine.Insert (0 , downHsPolyVs [0]);
			angularLine.Add (downHsPolyVs [3]);

			// Here the list has the form [wall start, door feet in pairs, wall end]. For example,
			// one door gives four points and so two skirting pieces.
			flooringAngularLine.Add (i , angularLine);

			// The wall's own matrix takes hole points into world space. During ModifyDoor the root
			// sits at the origin.
			Matrix4x4 m = wallObj.transform.localToWorldMatrix;

			if (HDs != null) {

				foreach (HomeTypeCore.HoleData holeData in HDs) {
				
					// The opening is oriented along the wall in world space, pointing from v1
					// toward v0.
					Vector3 direction = m.MultiplyPoint (holeData.v0) - m.MultiplyPoint (holeData.v1);
					holeData.worldRotation = Quaternion.FromToRotation (Vector3.right, direction);
					if (holeData.type == HomeTypeCore.HoleType.iDoor) {
						// Doors are turned a further 180 degrees compared with windows.
						holeData.worldRotation *= Quaternion.Euler (0, 180, 0);
					}

					// May add a further half turn, depending on the door direction bits.
					holeData.worldRotation = AddRotationByDoorDirction (holeData.doorDirction, holeData.worldRotation);

					
					Vector3 direction1 = Vector3.Cross(holeData.v1-holeData.v0,-Vector3.forward).normalized;
					
					Vector3 hpc = HomeTypeCore.Utility.MovePointAlongDir(holeData.center,direction1 ,0);
					
					// This replaces the point computed just above. The centre is the midpoint of
					// the hole's two wall points.
					hpc = (holeData.holeP0+holeData.holeP1)*0.5f;
					
					if (holeData.type == HomeTypeCore.HoleType.iDoor) {
						// A door's centre is lowered by its rise.
						hpc.z -= holeData.rise;
					} 
					
					Debug.Log (((holeData.v0-hpc).magnitude + "," + (holeData.v1 - hpc).magnitude));
					// The world centre is used to place the opening's model.
					holeData.worldCenter = m.MultiplyPoint (hpc);
				}
			}

			#endregion
		}

		#endregion

		return Gaps;
	}
	/// <summary>
	/// Same outline logic as CreateWall_Inner, without staggered heights and without making
	/// objects. Its lasting effect is the flooringAngularLine entries for the post's skirting.
	/// </summary>
	private List<List<Vector3[]>> CreateWall_Inner_Post (List<Vector3> vs , ProfileLine baseline,List<int[]> only)
	{
		LoopData loopData = new LoopData (vs.Count);
		loopData.isLoop = isLoop;
		
		List<List<Vector3[]>> Gaps = new List<List<Vector3[]>> ();
		List<List<Vector3>> downHsPolyVsListAll = new List<List<Vector3>>();
		for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
		{
			if (only != null)
			{
				bool isOn = false;
				foreach (var item in only)
				{ 
					if (item[0] == i && item[1] == loopData.NextNode (i))
					{
						isOn = true;
						break;
					}
				}
				if (!isOn)
				{
					Gaps.Add (null);
					continue;
				}
			}
			List<Vector3[]> subGaps = new List<Vector3[]> ();
			
			List<Vector3> downHsPolyVs = new List<Vector3> ();
			
			downHsPolyVs.Add (baseLine.borderPolyVectors [i] [3]);
			downHsPolyVs.Add (baseLine.borderPolyVectors_H [i] [3]);
			downHsPolyVs.Add (baseLine.borderPolyVectors_H [i] [2]);
			downHsPolyVs.Add (baseLine.borderPolyVectors [i] [2]);

			int nextCrossIndex = loopData.NextNode (i);
			List<HomeTypeCore.HoleData> HDs = HomeTypeCore.HoleData.FindByIndex (holes, i, nextCrossIndex);
			
			if (HDs != null && HDs.Count > 0) {
				HDs.Reverse();
				foreach (HomeTypeCore.HoleData hd in HDs) {
					if (hd.type == HomeTypeCore.HoleType.iWindow || hd.type == HomeTypeCore.HoleType.iWindow_Balcony) {
						Vector3[] hps = HomeTypeCore.HoleData.GetHolePoints (hd , baseLine.borderPolyVectors[i][3],baseLine.borderPolyVectors[i][2]);
						
						downHsPolyVs.Add (hps [3]);
						downHsPolyVs.Add (hps [2]);
						downHsPolyVs.Add (hps [1]);
						downHsPolyVs.Add (hps [0]);
						
						subGaps.Add (hps);
					}
					
					if (hd.type == HomeTypeCore.HoleType.iDoor) {
						Vector3[] hps = HomeTypeCore.HoleData.GetHolePoints (hd, baseLine.borderPolyVectors[i][3], baseLine.borderPolyVectors[i][2]);
						Vector3 p = hps [3];
						p.z = 0;
						downHsPolyVs.Add (p);
						downHsPolyVs.Add (hps [3]);
						downHsPolyVs.Add (hps [2]);
						downHsPolyVs.Add (hps [1]);
						downHsPolyVs.Add (hps [0]);
						downHsPolyVs.Add (hps [3]);
						downHsPolyVs.Add (p);
						
						List<Vector3> doorPosList = new List<Vector3> ();
						doorPosList.AddRange (hps);
						downHsPolyVsListAll.Add (doorPosList);
						subGaps.Add (hps);
					}
					
					//门洞口,门洞口可以穿墙
					if(hd.type == HomeTypeCore.HoleType.openDoor)
					{
						Vector3[] hps = HomeTypeCore.HoleData.GetHolePoints (hd, baseLine.borderPolyVectors[i][3], baseLine.borderPolyVectors[i][2], hd.width, hd.height);
						
						downHsPolyVs.Add (hps [3]);
						downHsPolyVs.Add (hps [2]);
						downHsPolyVs.Add (hps [1]);
						downHsPolyVs.Add (hps [0]);
						
						subGaps.Add (hps);
					}
				}
			}
			
			Gaps.Add (subGaps);
			
			List<Vector3> xzvs1 = HomeTypeCore.GeometryLib.ChangePlane_XX(downHsPolyVs);
			
			for (int j = 0; j < downHsPolyVsListAll.Count; j++) {
				downHsPolyVsListAll [j] = HomeTypeCore.GeometryLib.ChangePlane_XX (downHsPolyVsListAll [j]);
			}

			int[] triangles = HomeTypeCore.GeometryLib.AnalyzeTriangle(xzvs1.ToArray(),Database.deviation);
			
			
			Mesh newMesh = new Mesh ();
			newMesh.vertices = downHsPolyVs.ToArray ();
			newMesh.triangles = triangles;
			newMesh.uv = GetUV (xzvs1.ToArray());
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			
			
			string hide = string.Empty;
			if (CheckSegmentIsHide(i, nextCrossIndex))
			{
				hide = "hide_";
			}
			List<Vector3> angularLine = new List<Vector3> ();
			for (int vi = 4; vi < downHsPolyVs.Count; vi++)
			{
				if (downHsPolyVs [vi].z == 0)
				{
					angularLine.Add (downHsPolyVs [vi]);
				}
			}
			angularLine.Reverse ();
			angularLine.Insert (0 , downHsPolyVs [0]);
			angularLine.Add (downHsPolyVs [3]);
			
			flooringAngularLine.Add (i , angularLine);
		}

		return Gaps;
	}
	

	/// <summary>
	/// Builds the balcony rail as a closed box for each segment: inner, outer, top and bottom
	/// faces. It then adds two end faces and places a pillar prefab at every outline point.
	/// </summary>
	private void CreateBalconyHandrail(List<Vector3> vs , ProfileLine baseline)
	{
		LoopData loopData = new LoopData (vs.Count);
		loopData.isLoop = isLoop;

		// Both offsets are negative, so the rail sits above the floor. Its underside is the gap
		// high, and its top is the gap plus the rail height.
		float offset1 = -Database.BalconyHandrailGap;
		float offset2 = -Database.BalconyHandrailGap-Database.BalconyHandrailHeight;

		#region 内侧三角面
		
		
		for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
		{
			List<Vector3> downHsPolyVs = new List<Vector3> ();
			
			// The inner side uses balcony corners 3 and 2, at the rail's lower and upper offsets.
			downHsPolyVs.Add (baseLine.borderPolyVectors_Balcony [i] [3]+Vector3.forward*offset1);
			downHsPolyVs.Add (baseLine.borderPolyVectors_Balcony [i] [3]+Vector3.forward*offset2);
			downHsPolyVs.Add (baseLine.borderPolyVectors_Balcony [i] [2]+Vector3.forward*offset2);
			downHsPolyVs.Add (baseLine.borderPolyVectors_Balcony [i] [2]+Vector3.forward*offset1);

			// Flattened before the staggered height is added, so triangulation and UVs ignore the
			// raise.
			Vector3[] xzvs1 = HomeTypeCore.GeometryLib.ChangePlane_XX(downHsPolyVs).ToArray();
			
			if (isStaggered)
			{
				downHsPolyVs = Utility.AddStaggeredHeight (downHsPolyVs , staggeredHeight);
			}
			
			Mesh newMesh = new Mesh ();
			newMesh.vertices = downHsPolyVs.ToArray ();
			newMesh.triangles = PolyToTriangles.TriangulateIndex(xzvs1, null);
			newMesh.uv = GetUV (xzvs1);
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			
			
			//创建单个面
			string hide = string.Empty;
			if (CheckSegmentIsHide(i, loopData.NextNode (i)))
			{
				hide = "hide_";
			}
			GameObject wallIn = CreateGameObject (isLoop+"_Handrail_inner_"+hide + i , HomeTypeCore.ElementType.Ceiling , newMesh , innerWallMat , null , 0);
			if (CheckSegmentIsHide(i, loopData.NextNode (i)))
			{ 
				wallIn.SetActive (false);
			}
			
		}
		
		#endregion
		#region 外侧三角面
		
		for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
		{
			List<Vector3> downHsPolyVs = new List<Vector3> ();
			
			// The outer side uses corners 1 and 0, in the same lower, upper, upper, lower order.
			downHsPolyVs.Add (baseLine.borderPolyVectors_Balcony [i] [1]+Vector3.forward*offset1);
			downHsPolyVs.Add (baseLine.borderPolyVectors_Balcony [i] [1]+Vector3.forward*offset2);
			downHsPolyVs.Add (baseLine.borderPolyVectors_Balcony [i] [0]+Vector3.forward*offset2);
			downHsPolyVs.Add (baseLine.borderPolyVectors_Balcony [i] [0]+Vector3.forward*offset1);

			Vector3[] xzvs1 = HomeTypeCore.GeometryLib.ChangePlane_XX(downHsPolyVs).ToArray();
			
			if (isStaggered)
			{
				downHsPolyVs = Utility.AddStaggeredHeight (downHsPolyVs , staggeredHeight);
			}
			
			Mesh newMesh = new Mesh ();
			newMesh.vertices = downHsPolyVs.ToArray ();
			newMesh.triangles = PolyToTriangles.TriangulateIndex(xzvs1, null);
			newMesh.uv = GetUV (xzvs1);
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			
			
			//创建单个面
			string hide = string.Empty;
			if (CheckSegmentIsHide(i, loopData.NextNode (i)))
			{
				hide = "hide_";
			}
			GameObject wallIn = CreateGameObject (isLoop+"_Handrail_outer_"+hide + i , HomeTypeCore.ElementType.Ceiling , newMesh , innerWallMat , null , 0);
			if (CheckSegmentIsHide(i, loopData.NextNode (i)))
			{
				wallIn.SetActive (false);
			}
		}
		
		#endregion

		#region 顶部三角面
		
		for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
		{
			Mesh newMesh = new Mesh ();
			
			List<Vector3> downHsPolyVs = new List<Vector3> ();
			// The top face uses all four corners of the segment at the rail's upper offset.
			foreach (Vector3 v in baseLine.borderPolyVectors_Balcony [i])
			{
				downHsPolyVs.Add (v + Vector3.forward*offset2);
			}
			if (isStaggered)
			{
				
				downHsPolyVs = Utility.AddStaggeredHeight (downHsPolyVs , staggeredHeight);
				
			}
			newMesh.vertices = downHsPolyVs.ToArray ();
			
			// Triangulated straight from the 3D vertices, since the top is a horizontal face.
			int[] t = PolyToTriangles.TriangulateIndex(newMesh.vertices, null);
			foreach (int h in t)
			{
				Debug.Log ("面索引 " + h);
			}
			
			newMesh.triangles = PolyToTriangles.TriangulateIndex(newMesh.vertices, null);
			
			newMesh.uv = GetUV (newMesh.vertices);
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			
			
			//创建单个面
			string hide = string.Empty;
			if (CheckSegmentIsHide(i, loopData.NextNode (i)))
			{
				hide = "hide_";
			}
			GameObject wallTop = CreateGameObject (isLoop+"_Handrail_top_"+hide + i , HomeTypeCore.ElementType.Ceiling , newMesh , outerWallMat , null , 0);
			if (CheckSegmentIsHide(i, loopData.NextNode (i)))
			{
				wallTop.SetActive (false);
			}
		}
		
		
		#endregion
		#region 底部三角面
		
		for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
		{
			Mesh newMesh = new Mesh ();
			
			List<Vector3> downHsPolyVs = new List<Vector3> ();
			foreach (Vector3 v in baseLine.borderPolyVectors_Balcony [i])
			{
				downHsPolyVs.Add (v + Vector3.forward*offset1);
			}
			if (isStaggered)
			{
				
				downHsPolyVs = Utility.AddStaggeredHeight (downHsPolyVs , staggeredHeight);
			}
			newMesh.vertices = downHsPolyVs.ToArray ();
			
			newMesh.triangles = PolyToTriangles.TriangulateIndex(newMesh.vertices, null);
			// The bottom face reuses the top's triangulation with reversed winding, so it faces
			// down.
			newMesh.triangles = HomeTypeCore.Utility.ReverseMeshTriangles (newMesh.triangles);
			newMesh.uv = GetUV (newMesh.vertices);
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			
			
			//创建单个面
			string hide = string.Empty;
			if (CheckSegmentIsHide(i, loopData.NextNode (i)))
			{
				hide = "hide_";
			}
			GameObject wallTop = CreateGameObject (isLoop+"_Handrail_bottom_"+hide + i , HomeTypeCore.ElementType.Ceiling , newMesh , outerWallMat , null , 0);
			if (CheckSegmentIsHide(i, loopData.NextNode (i)))
			{
				wallTop.SetActive (false);
			}
		}
		#endregion
		
		//开头结尾两个面
		
		int[] itemIndexs = new int[]{0,baseline.borderPolyVectors.Count-1};
		// End faces close the first segment's start side (corners 0 and 3) and the last segment's
		// end side (corners 2 and 1). With a single segment, both come from index 0.
		for (int i = 0; i < itemIndexs.Length; i++)
		{
			List<Vector3> downHsPolyVs = new List<Vector3> ();
			int itemIndex = itemIndexs [i];
			if (i == 0)
			{
				downHsPolyVs.Add (baseline.borderPolyVectors_Balcony [itemIndex] [0]+Vector3.forward*offset1);
				downHsPolyVs.Add (baseline.borderPolyVectors_Balcony [itemIndex] [0]+Vector3.forward*offset2);
				downHsPolyVs.Add (baseline.borderPolyVectors_Balcony [itemIndex] [3]+Vector3.forward*offset2);
				downHsPolyVs.Add (baseline.borderPolyVectors_Balcony [itemIndex] [3]+Vector3.forward*offset1);
			}
			else
			{
				downHsPolyVs.Add (baseline.borderPolyVectors_Balcony [itemIndex] [2]+Vector3.forward*offset1);
				downHsPolyVs.Add (baseline.borderPolyVectors_Balcony [itemIndex] [2]+Vector3.forward*offset2);
				downHsPolyVs.Add (baseline.borderPolyVectors_Balcony [itemIndex] [1]+Vector3.forward*offset2);
				downHsPolyVs.Add (baseline.borderPolyVectors_Balcony [itemIndex] [1]+Vector3.forward*offset1);
			}
			
			Vector3[] xzvs1 = HomeTypeCore.GeometryLib.ChangePlane_XX(downHsPolyVs).ToArray();
			
			if (isStaggered)
			{
				downHsPolyVs = Utility.AddStaggeredHeight (downHsPolyVs , staggeredHeight);
			}
			
			Mesh newMesh = new Mesh ();
			newMesh.vertices = downHsPolyVs.ToArray ();
			newMesh.triangles = PolyToTriangles.TriangulateIndex(xzvs1, null);
			newMesh.uv = GetUV (xzvs1);
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			
			//创建单个面
			GameObject pragam = CreateGameObject (isLoop+"_Handrail_break_"+i, HomeTypeCore.ElementType.Ceiling, newMesh, innerWallMat,null,0);
		}
		//柱子 PrefabHome/Resource/BalconyPillar
		
		GameObject pillar = (GameObject)Resources.Load("BalconyPillar");
		List<GameObject> objs = new List<GameObject>();
		if(pillar != null)
		{

			Debug.Log("Prefab="+pillar);
			// Refers to vs itself unless the staggered branch replaces it with a new list.
			List<Vector3> posList = vs;
			if(isStaggered)
			{
				posList = Utility.AddStaggeredHeight (posList , staggeredHeight);
			}
			
			for (int i = 0; i < posList.Count; i++)
			{
				GameObject obj = (GameObject)UnityEngine.Object.Instantiate(pillar);
				obj.transform.position = posList[i];
				obj.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.Obstacle.ToString());
				obj.transform.RotateAround(Vector3.right,Mathf.PI/2);
				obj.transform.parent = root.transform;
				
				Matrix4x4 m ;
				m =  new Matrix4x4();
				// A 90 degree turn about x maps (x, y, z) to (x, -z, y). This lifts plan heights
				// stored as negative z onto Unity's up axis. For example, (1, 2, -0.5) becomes (1,
				// 0.5, 2).
				m.SetTRS(Vector3.zero,Quaternion.Euler(90,0,0),Vector3.one);
				obj.transform.position = m.MultiplyPoint(obj.transform.position);
				obj.transform.localRotation = Quaternion.Euler(0,0,0);
				
				// Pillars are lifted to the handrail, at balcony height plus half the gap.
				obj.transform.position += new Vector3(0,Database.homeBalconyHeight+Database.BalconyHandrailGap/2f);
				objs.Add(obj);
			}

			// At least two points are needed. The end pillars are moved 0.1 toward their
			// neighbours.
			Vector3 v1 = objs[0].transform.position;
			v1 = HomeTypeCore.Utility.MovePointAlongDir(v1,objs[1].transform.position-objs[0].transform.position,0.1f);
			
			
			objs[0].transform.position = v1;
			
			Vector3 v2 = objs[objs.Count-1].transform.position;
			v2 = HomeTypeCore.Utility.MovePointAlongDir(v2,objs[objs.Count-2].transform.position-objs[objs.Count-1].transform.position,0.1f);
			objs[objs.Count-1].transform.position = v2;
		}
		
		
	}
	
	/// <summary>
	/// Builds the low inner wall of a balcony, from floor up to balcony height, one face per
	/// segment and with no openings. The returned list stays empty. flooringAngularLine still gets
	/// one entry per segment for the skirting.
	/// </summary>
	private List<List<Vector3[]>> CreateWall_Inner_Balcony (List<Vector3> vs , ProfileLine baseline)
	{
		LoopData loopData = new LoopData (vs.Count);
		loopData.isLoop = isLoop;
		
		List<List<Vector3[]>> Gaps = new List<List<Vector3[]>> ();

		#region 内侧三角面
		
		
		for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
		{
			List<Vector3[]> subGaps = new List<Vector3[]> ();
			List<Vector3> downHsPolyVs = new List<Vector3> ();
			
			downHsPolyVs.Add (baseLine.borderPolyVectors [i] [3]);
			downHsPolyVs.Add (baseLine.borderPolyVectors_Balcony [i] [3]);
			downHsPolyVs.Add (baseLine.borderPolyVectors_Balcony [i] [2]);
			downHsPolyVs.Add (baseLine.borderPolyVectors [i] [2]);
			
			int nextCrossIndex = loopData.NextNode (i);
			
			List<Vector3> xzvs1 = HomeTypeCore.GeometryLib.ChangePlane_XX(downHsPolyVs);
			
			//进行三角化
			int[] triangles = PolyToTriangles.TriangulateIndex(xzvs1.ToArray(), null);
			
			
			string key = i + "," + nextCrossIndex;
			if (staggeredLines.ContainsKey (key))
			{
				downHsPolyVs = Utility.AddStaggeredHeight (downHsPolyVs , staggeredLines[key]);
			}
			
			Mesh newMesh = new Mesh ();
			newMesh.vertices = downHsPolyVs.ToArray ();
			newMesh.triangles = triangles;
			newMesh.uv = GetUV (xzvs1.ToArray());
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			
			
			//创建单个面
			string hide = string.Empty;
			if (CheckSegmentIsHide(i, nextCrossIndex))
			{
				hide = "_Hide_";
			}
			GameObject wallObj = CreateGameObject (isLoop+"_wall_inner"+hide + i , HomeTypeCore.ElementType.Ceiling , newMesh , innerWallMat , null , 0);
			if (CheckSegmentIsHide(i, nextCrossIndex))
			{
				wallObj.SetActive (false);
			}
			// The face has only its four corners, so the scan from index 4 adds nothing. The
			// result is [floor start, floor end], which is one skirting piece.
			List<Vector3> angularLine = new List<Vector3> ();
			for (int vi = 4; vi < downHsPolyVs.Count; vi++)
			{
				if (downHsPolyVs [vi].z == 0)
				{
					angularLine.Add (downHsPolyVs [vi]);
				}
			}
			angularLine.Reverse ();
			angularLine.Insert (0 , downHsPolyVs [0]);
			angularLine.Add (downHsPolyVs [3]);
			
			flooringAngularLine.Add (i , angularLine);
		}

		#endregion
		
		return Gaps;
	}
	/// <summary>
	/// For example, a direction value of 3 has bit 2 set and is flipped, while a value of 1 is left
	/// as it is.
	/// </summary>
	private Quaternion AddRotationByDoorDirction (HomeTypeCore.DoorDirction dir, Quaternion q){

		// Bit value 2 of the door direction flips the model 180 degrees about Y. Other bits leave
		// the rotation unchanged here.
		if (((int)dir&2) != 0) {
			q *= Quaternion.Euler (0, 180, 0);
		}
		
		return q;
		
	}
	//外面的面创建
	private List<List<Vector3[]>> CreateWall_Outer (List<Vector3> vs , ProfileLine baseline,List<int[]> only)
	{
		LoopData loopData = new LoopData (vs.Count);
		loopData.isLoop = isLoop;

		//所有洞的面
		List<List<Vector3[]>> Gaps = new List<List<Vector3[]>> ();

		// Replaced on each call, so renderBounds below covers only the segments built in this
		// call.
		outWallBounds = new List<Bounds> ();

		for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
		{
			if (only != null)
			{
				bool isOn = false;
				foreach (var item in only)
				{ 
					if (item[0] == i && item[1] == loopData.NextNode (i))
					{
						isOn = true;
						break;
					}
				}
				if (!isOn)
				{
					Gaps.Add (null);
					continue;
				}
			}
			List<Vector3[]> subGaps = new List<Vector3[]> ();

			List<Vector3> downHsPolyVs = new List<Vector3> ();
			
			downHsPolyVs.Add (baseLine.borderPolyVectors [i] [1]);
			downHsPolyVs.Add (baseLine.borderPolyVectors_H [i] [1]);
			downHsPolyVs.Add (baseLine.borderPolyVectors_H [i] [0]);
			downHsPolyVs.Add (baseLine.borderPolyVectors [i] [0]);
			//到第i个点的下一个点的洞口信息
			int nextCrossIndex = loopData.NextNode (i);
			List<HomeTypeCore.HoleData> HDs = HomeTypeCore.HoleData.FindByIndex (holes, i, nextCrossIndex);
			if (HDs != null && HDs.Count > 0) {
				foreach (HomeTypeCore.HoleData hd in HDs) {

					if (hd.type == HomeTypeCore.HoleType.iWindow || hd.type == HomeTypeCore.HoleType.iWindow_Balcony) {
						Vector3[] hps = HomeTypeCore.HoleData.GetHolePoints (hd , baseLine.borderPolyVectors[i][0],baseLine.borderPolyVectors[i][1]);

						downHsPolyVs.Add (hps [0]);
						downHsPolyVs.Add (hps [1]);
						downHsPolyVs.Add (hps [2]);
						downHsPolyVs.Add (hps [3]);

						subGaps.Add (hps);
					}

					if (hd.type == HomeTypeCore.HoleType.iDoor) {
						Vector3[] hps = HomeTypeCore.HoleData.GetHolePoints (hd , baseLine.borderPolyVectors[i][0],baseLine.borderPolyVectors[i][1]);
						// Door notch on the outer side. It drops to a floor copy of corner 0, runs
						// round the door, and returns to that point.
						Vector3 p = hps [0];
						p.z = 0;
						downHsPolyVs.Add (p);
						downHsPolyVs.Add (hps [0]);
						downHsPolyVs.Add (hps [1]);
						downHsPolyVs.Add (hps [2]);
						downHsPolyVs.Add (hps [3]);
						downHsPolyVs.Add (hps [0]);
						downHsPolyVs.Add (p);

						subGaps.Add (hps);
					}
					
					//门洞口,门洞口可以穿墙
					if(hd.type == HomeTypeCore.HoleType.openDoor)
					{
						Vector3[] hps = HomeTypeCore.HoleData.GetHolePoints (hd, baseLine.borderPolyVectors[i][3], baseLine.borderPolyVectors[i][2], hd.width, hd.height);
						Vector3 p = Vector3.Cross (baseLine.borderPolyVectors [i] [2] - baseLine.borderPolyVectors [i] [3] , -Vector3.forward);
						
						// A see-through opening is taken from the inner edge. It is then pushed
						// one wall thickness along the wall normal so the outer outline lines up
						// with the outer face.
						hps[0] = HomeTypeCore.Utility.MovePointAlongDir(hps[0],p,Database.homeWallThick);
						hps[1] = HomeTypeCore.Utility.MovePointAlongDir(hps[1],p,Database.homeWallThick);
						hps[2] = HomeTypeCore.Utility.MovePointAlongDir(hps[2],p,Database.homeWallThick);
						hps[3] = HomeTypeCore.Utility.MovePointAlongDir(hps[3],p,Database.homeWallThick);


						downHsPolyVs.Add (hps [0]);
						downHsPolyVs.Add (hps [1]);
						downHsPolyVs.Add (hps [2]);
						downHsPolyVs.Add (hps [3]);

						subGaps.Add (hps);
					}
				}
			}

			Gaps.Add (subGaps);
			//将带有门的窗的3点坐标变换到XZ平面
			Vector3[] xzvs1 = HomeTypeCore.GeometryLib.ChangePlane_XX(downHsPolyVs).ToArray();


	

			// Both raises are applied to the copy only. downHsPolyVs keeps z == 0 at floor points
			// for the skirting scan below.
			List<Vector3> copyDownHsPolyVs = Utility.CopyVectorList(downHsPolyVs);
			
			string key = i + "," + nextCrossIndex;
			if (staggeredLines.ContainsKey (key))
			{
				copyDownHsPolyVs = Utility.AddStaggeredHeight (downHsPolyVs , staggeredLines[key]);
			}
			
			copyDownHsPolyVs = Utility.AddStaggeredHeight (copyDownHsPolyVs , hangInTheAirHeight);
			//创建平面mesh
			Mesh newMesh = new Mesh ();
			newMesh.vertices = copyDownHsPolyVs.ToArray ();
			newMesh.triangles = HomeTypeCore.GeometryLib.AnalyzeTriangle(xzvs1,Database.deviation);
			newMesh.uv = GetUV (xzvs1);

			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			//创建外墙的3Dmodel
			Material mat2 = outerWallMat;
			// Open polylines and posts show both sides as interior, so the outer side gets the
			// inner material.
			if (!isLoop || isPost)
			{
				mat2 = innerWallMat;
			}
			string hide = string.Empty;
			if (CheckSegmentIsHide(i, nextCrossIndex))
			{
				hide = "hide_";
			}
			GameObject wallObj = CreateGameObject (isLoop+"_wall_outer_"+hide + i + "," + nextCrossIndex, HomeTypeCore.ElementType.Ceiling, newMesh, mat2,null ,0);
			if (CheckSegmentIsHide(i, nextCrossIndex))
			{
				wallObj.SetActive (false);
			}
			// Bounds are read right after creation, so they reflect where root sits at that
			// moment.
			outWallBounds.Add (wallObj.renderer.bounds);
			if (CheckSegmentIsHide(i, nextCrossIndex))
			{
				wallObj.SetActive(false);
			}
			outerWallObjs.Add (wallObj);

			if ( wallOutterObjsMat != null && wallOutterObjsMat.Count > i && wallOutterObjsMat [i] != null)
			{
				Database.commHMModifer.replaceMatsMid.Add (wallObj , new List<string>(){wallOutterObjsMat[i],wallOutterObjsMatMid[i]});
			}
			// Normals are recorded only for closed, non-post outlines. Open walls instead feed
			// flooringAngularLine_outer, which is used for skirting on the outer side.
			if (isLoop && !isPost)
			{
				Matrix4x4 m = wallObj.transform.localToWorldMatrix;
				outWallNormals.Add (wallObj , m.MultiplyPoint (newMesh.normals[0]));
			}
			if (!isLoop || isPost)
			{
				List<Vector3> angularLine = new List<Vector3> ();
				for (int vi = 4; vi < downHsPolyVs.Count; vi++)
				{
					if (downHsPolyVs[vi].z == 0)
					{
						angularLine.Add (downHsPolyVs[vi]);
					}
				}
				angularLine.Reverse ();
				angularLine.Insert (0 , downHsPolyVs [0]);
				angularLine.Add (downHsPolyVs [3]);
				Debug.Log("??????????  flooringAngularLine_outer = " +  flooringAngularLine_outer);
				Debug.Log("添加"+i);
				// Needs flooringAngularLine_outer, which the three-argument constructor creates. A
				// repeated segment key throws.
				flooringAngularLine_outer.Add (i , angularLine);
				wallObj.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.Wall.ToString());
			}

		}

		// There must be at least one segment, since outWallBounds[0] is read before the loop.
		renderBounds = outWallBounds [0];
		foreach (Bounds b in outWallBounds)
		{
			renderBounds.Encapsulate (b);
		}
		return Gaps;
	}
	//柱子的外墙面,已经不是平面了
	private List<List<Vector3[]>> CreateWall_Outer_Post (List<Vector3> vs , ProfileLine baseline,List<int[]> only)
	{
		LoopData loopData = new LoopData (vs.Count);
		loopData.isLoop = isLoop;
		
		//所有洞的面
		List<List<Vector3[]>> Gaps = new List<List<Vector3[]>> ();
		
		outWallBounds = new List<Bounds> ();
		
		// Runs over vs.Count, not over the profile's segments.
		for (int i = 0; i < vs.Count; i++)
		{
			if (only != null)
			{
				bool isOn = false;
				foreach (var item in only)
				{ 
					if (item[0] == i && item[1] == loopData.NextNode (i))
					{
						isOn = true;
						break;
					}
				}
				if (!isOn)
				{
					Gaps.Add (null);
					continue;
				}
			}
			List<Vector3[]> subGaps = new List<Vector3[]> ();
			
			List<Vector3> downHsPolyVs = new List<Vector3> ();

			downHsPolyVs.Add (baseLine.borderPolyVectors [i] [1]);
			downHsPolyVs.Add (baseLine.borderPolyVectors_H [i] [1]);
			downHsPolyVs.Add (baseLine.borderPolyVectors_H [i] [0]);
			downHsPolyVs.Add (baseLine.borderPolyVectors [i] [0]);
			//到第i个点的下一个点的洞口信息
			int nextCrossIndex = loopData.NextNode (i);
			List<HomeTypeCore.HoleData> HDs = HomeTypeCore.HoleData.FindByIndex (holes, i, nextCrossIndex);
			if (HDs != null && HDs.Count > 0) {
				foreach (HomeTypeCore.HoleData hd in HDs) {
					
					if (hd.type == HomeTypeCore.HoleType.iWindow || hd.type == HomeTypeCore.HoleType.iWindow_Balcony) {
						Vector3[] hps = HomeTypeCore.HoleData.GetHolePoints (hd , baseLine.borderPolyVectors[i][0],baseLine.borderPolyVectors[i][1]);
						
						downHsPolyVs.Add (hps [0]);
						downHsPolyVs.Add (hps [1]);
						downHsPolyVs.Add (hps [2]);
						downHsPolyVs.Add (hps [3]);
						
						subGaps.Add (hps);
					}
					
					if (hd.type == HomeTypeCore.HoleType.iDoor) {
						Vector3[] hps = HomeTypeCore.HoleData.GetHolePoints (hd , baseLine.borderPolyVectors[i][0],baseLine.borderPolyVectors[i][1]);
						Vector3 p = hps [0];
						p.z = 0;
						downHsPolyVs.Add (p);
						downHsPolyVs.Add (hps [0]);
						downHsPolyVs.Add (hps [1]);
						downHsPolyVs.Add (hps [2]);
						downHsPolyVs.Add (hps [3]);
						downHsPolyVs.Add (hps [0]);
						downHsPolyVs.Add (p);

						subGaps.Add (hps);
					}
					
					//门洞口,门洞口可以穿墙
					if(hd.type == HomeTypeCore.HoleType.openDoor)
					{
						Vector3[] hps = HomeTypeCore.HoleData.GetHolePoints (hd, baseLine.borderPolyVectors[i][3], baseLine.borderPolyVectors[i][2], hd.width, hd.height);
						Vector3 p = Vector3.Cross (baseLine.borderPolyVectors [i] [2] - baseLine.borderPolyVectors [i] [3] , -Vector3.forward);
						
						hps[0] = HomeTypeCore.Utility.MovePointAlongDir(hps[0],p,Database.homeWallThick);
						hps[1] = HomeTypeCore.Utility.MovePointAlongDir(hps[1],p,Database.homeWallThick);
						hps[2] = HomeTypeCore.Utility.MovePointAlongDir(hps[2],p,Database.homeWallThick);
						hps[3] = HomeTypeCore.Utility.MovePointAlongDir(hps[3],p,Database.homeWallThick);
						
						
						downHsPolyVs.Add (hps [0]);
						downHsPolyVs.Add (hps [1]);
						downHsPolyVs.Add (hps [2]);
						downHsPolyVs.Add (hps [3]);

						subGaps.Add (hps);
					}
				}
			}
			
			Gaps.Add (subGaps);
			//将带有门的窗的3点坐标变换到XZ平面
			Vector3[] xzvs1 = HomeTypeCore.GeometryLib.ChangePlane_XX(downHsPolyVs).ToArray();

			
			
			//创建平面mesh
			Mesh newMesh = new Mesh ();
			newMesh.vertices = downHsPolyVs.ToArray ();
			newMesh.triangles = HomeTypeCore.GeometryLib.AnalyzeTriangle(xzvs1,Database.deviation);
			newMesh.uv = GetUV (xzvs1 , i);
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			//创建外墙的3Dmodel
			Material mat2 = outerWallMat;
			if (!isLoop || isPost)
			{
				mat2 = innerWallMat;
			}
			string hide = string.Empty;
			if (CheckSegmentIsHide(i, nextCrossIndex))
			{
				hide = "hide_";
			}
			GameObject wallObj = CreateGameObject (isLoop+"_wall_outer_post_"+hide + i + "," + nextCrossIndex, HomeTypeCore.ElementType.Ceiling, newMesh, mat2,null ,0);
			if (CheckSegmentIsHide(i, nextCrossIndex))
			{
				wallObj.SetActive (false);
			}
			outWallBounds.Add (wallObj.renderer.bounds);
			if (CheckSegmentIsHide(i, nextCrossIndex))
			{
				wallObj.SetActive(false);
			}

			//普通柱子要加纹理
	
			if (pd.postType == HomeTypeCore.PostType.Circular)
			{
				string replaceMatString = Database.commHMModifer.GetMatString (wallOutterObjsMat);
				if (!string.IsNullOrEmpty (replaceMatString))
				{
					Database.commHMModifer.replaceMats.Add (wallObj , replaceMatString);
				}
				
			}
			else if ( wallOutterObjsMat != null && wallOutterObjsMat.Count > i && wallOutterObjsMat [i] != null)
			{
				Database.commHMModifer.replaceMatsMid.Add (wallObj , new List<string>(){wallOutterObjsMat[i],wallOutterObjsMatMid[i]});
			}
			 
			//柱子自身处理
			if (isLoop)
			{
				outerWallObjs.Add (wallObj);
				Matrix4x4 m = wallObj.transform.localToWorldMatrix;
				outWallNormals.Add (wallObj , m.MultiplyPoint (newMesh.normals[0]));
			}
			if (!isLoop || isPost)
			{
				List<Vector3> angularLine = new List<Vector3> ();
				for (int vi = 4; vi < downHsPolyVs.Count; vi++)
				{
					if (downHsPolyVs[vi].z == 0)
					{
						angularLine.Add (downHsPolyVs[vi]);
					}
				}
				angularLine.Reverse ();
				angularLine.Insert (0 , downHsPolyVs [0]);
				angularLine.Add (downHsPolyVs [3]);
				Debug.Log("??????????  flooringAngularLine_outer = " +  flooringAngularLine_outer);
				Debug.Log("添加"+i);
				
				flooringAngularLine_outer.Add (i , angularLine);
				wallObj.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.Wall.ToString());
			}
			
		}
		
		renderBounds = outWallBounds [0];
		foreach (Bounds b in outWallBounds)
		{
			renderBounds.Encapsulate (b);
		}
		return Gaps;
	}
	/// <summary>
	/// Builds the low outer wall of a balcony up to balcony height. It has no openings, and the
	/// returned list stays empty.
	/// </summary>
	private List<List<Vector3[]>> CreateWall_Outer_Balcony (List<Vector3> vs , ProfileLine baseline)
	{
		LoopData loopData = new LoopData (vs.Count);
		loopData.isLoop = isLoop;
		
		//所有洞的面
		List<List<Vector3[]>> Gaps = new List<List<Vector3[]>> ();
		
		outWallBounds = new List<Bounds> ();
		
		for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
		{
			List<Vector3[]> subGaps = new List<Vector3[]> ();
			
			List<Vector3> downHsPolyVs = new List<Vector3> ();
			
			downHsPolyVs.Add (baseLine.borderPolyVectors [i] [1]);
			downHsPolyVs.Add (baseLine.borderPolyVectors_Balcony [i] [1]);
			downHsPolyVs.Add (baseLine.borderPolyVectors_Balcony [i] [0]);
			downHsPolyVs.Add (baseLine.borderPolyVectors [i] [0]);
			//到第i个点的下一个点的洞口信息
			int nextCrossIndex = loopData.NextNode (i);

			Vector3[] xzvs1 = HomeTypeCore.GeometryLib.ChangePlane_XX(downHsPolyVs).ToArray();
			
			string key = i + "," + nextCrossIndex;
			if (staggeredLines.ContainsKey (key))
			{
				downHsPolyVs = Utility.AddStaggeredHeight (downHsPolyVs , staggeredLines[key]);
			}

			
			Mesh newMesh = new Mesh ();
			newMesh.vertices = downHsPolyVs.ToArray ();
			newMesh.triangles = PolyToTriangles.TriangulateIndex(xzvs1, null);
			newMesh.uv = GetUV (xzvs1);
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();

			// An open balcony run shows both sides as interior and uses the inner material outside
			// too.
			Material notBalconyMat = outerWallMat;
			if (!isLoop)
			{
				notBalconyMat = innerWallMat;
			}
			
			string hide = string.Empty;
			if (CheckSegmentIsHide(i, nextCrossIndex))
			{
				hide = "hide_";
			}
			GameObject wallObj = CreateGameObject (isLoop+" _wall_outer_"+hide + i, HomeTypeCore.ElementType.Ceiling, newMesh, notBalconyMat,null ,0);

			outWallBounds.Add (wallObj.renderer.bounds);
			
			if (isLoop)
			{
				outerWallObjs.Add (wallObj);
				Matrix4x4 m = wallObj.transform.localToWorldMatrix;
				outWallNormals.Add (wallObj , m.MultiplyPoint (newMesh.normals[0]));
			}
			if (!isLoop)
			{
				List<Vector3> angularLine = new List<Vector3> ();
				for (int vi = 4; vi < downHsPolyVs.Count; vi++)
				{
					if (downHsPolyVs[vi].z == 0)
					{
						angularLine.Add (downHsPolyVs[vi]);
					}
				}
				angularLine.Reverse ();
				angularLine.Insert (0 , downHsPolyVs [0]);
				angularLine.Add (downHsPolyVs [3]);

				flooringAngularLine_outer.Add (i , angularLine);
			}
			
		}
		
		renderBounds = outWallBounds [0];
		foreach (Bounds b in outWallBounds)
		{
			renderBounds.Encapsulate (b);
		}
		return Gaps;
	}

	/// <summary>
	/// Builds the jamb faces that close each opening across the wall thickness. A segment is linked
	/// only when both gap lists have an entry, it is not empty, and both lists hold the same number
	/// of openings.
	/// </summary>
	private void CreateWall_HolesLinkGaps (List<List<Vector3[]>> holeGaps_inner , List<List<Vector3[]>> holeGaps_outer)
	{
		LoopData loopData = new LoopData (vs.Count);
		loopData.isLoop = isLoop;

		for (int i = 0; i < holeGaps_inner.Count; i++)
		{
			if (holeGaps_inner [i] != null && holeGaps_outer [i] != null && holeGaps_inner [i].Count != 0 && holeGaps_inner [i].Count == holeGaps_outer [i].Count)
			{
				List<Vector3[]> gap1 = holeGaps_inner [i];
				List<Vector3[]> gap2 = holeGaps_outer [i];
				
				// Inner and outer gap lists hold the same holes in opposite order along the wall.
				// A wall is linked only when both lists have the same count, so index j pairs one
				// opening's inner and outer outlines.
				gap2.Reverse (); //这两个gap 方向是相反的
				
				for (int j = 0; j < gap1.Count; j++)
				{
					Vector3[] g1 = gap1 [j];
					Vector3[] g2 = gap2 [j];
					LoopData directLoopA = new LoopData (g1.Length);
					directLoopA.isLoop = true;
					// Walks the four corners of the opening and wraps from the last corner back to
					// the first.
					for (int k = 0; k < g1.Length; k++)
					{
						int next = directLoopA.NextNode (k);
						// An edge with both ends on the floor is the door threshold. It gets no
						// face, so the door stays open at the bottom.
						if ((g1 [k].z == 0 && g1 [next].z == 0) || (g2 [next].z == 0 && g2 [k].z == 0))
						{
							continue;
						}

						// One face per edge of the opening, spanning the wall thickness from the
						// inner outline to the outer one.
						Vector3[] dv = new Vector3[]{g1 [k] , g1 [next] , g2 [next] , g2 [k]};
						// The jambs take the same staggered height as the wall they cut through.
						string staggeredKey = i + "," + loopData.NextNode (i);
						if (staggeredLines.ContainsKey (staggeredKey))
						{
							dv = Utility.AddStaggeredHeight (dv , staggeredLines[staggeredKey]).ToArray ();
						}

						Mesh dMesh = new Mesh ();
						dMesh.vertices = dv;
						dMesh.triangles = new int[]{0,1,2,0,2,3};

						// l runs along the opening's edge, and w runs across the wall from inner
						// to outer outline.
						float l = (dMesh.vertices [1] - dMesh.vertices [0]).magnitude;
						float w = (dMesh.vertices [3] - dMesh.vertices [0]).magnitude;

						Vector2 uv0 = Vector2.zero;
						// UVs are scaled by the face's own side lengths. For example, l = 1.2 and
						// uvH = 0.6 give v = 2, so the texture repeats twice up the jamb.
						Vector2 uv1 = new Vector2 (0 , l / Database.uvH);
						Vector2 uv2 = new Vector2 (w / Database.uvW , l / Database.uvH);
						Vector2 uv3 = new Vector2 (w / Database.uvW , 0);
						dMesh.uv = new Vector2[]{uv0,uv1,uv2,uv3};
						
						dMesh.RecalculateBounds ();
						dMesh.RecalculateNormals ();
						CreateGameObject (isLoop+"_wall_Gap_"+i + "," + loopData.NextNode (i) + "," + k, HomeTypeCore.ElementType.Ceiling , dMesh , outerWallMat , null , 0);

					}
					if (isLoop)
					{
						Debug.Log ("获得门窗洞的填充平面");
						// The outer outline of each linked opening is kept only for closed
						// outlines.
						holeVrayLights.Add (holeGaps_outer [i][j]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Caps the top of each wall with the four top corners of its segment. The cap is raised with
	/// the wall when the segment has a staggered height.
	/// </summary>
	private void CreateWall_Border (List<Vector3> vs , ProfileLine baseline)
	{
		LoopData loopData = new LoopData (vs.Count);
		loopData.isLoop = isLoop;
		
		for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
		{
			Vector3[] hpVs = baseLine.borderPolyVectors_H [i];
			
			string key = i + "," + loopData.NextNode (i);
			if (staggeredLines.ContainsKey (key))
			{
				hpVs = Utility.AddStaggeredHeight (hpVs , staggeredLines[key]).ToArray ();
			}
			
			Mesh newMesh = new Mesh ();
			newMesh.vertices = hpVs;
			// Triangulated straight from the 3D corners, since the top cap is horizontal.
			newMesh.triangles = HomeTypeCore.GeometryLib.AnalyzeTriangle(newMesh.vertices,Database.deviation);
			newMesh.uv = GetUV (newMesh.vertices);
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			
			string hide = string.Empty;
			if (CheckSegmentIsHide(i, loopData.NextNode (i)))
			{
				hide = "hide_";
			}
			GameObject wall = CreateGameObject (isLoop+"_wall_border_top_"+hide + i , HomeTypeCore.ElementType.Ceiling , newMesh , outerWallMat , null , 0);
			if (CheckSegmentIsHide(i, loopData.NextNode (i)))
			{
				wall.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Caps each balcony wall at balcony height. Here the outline-wide staggered flag applies, not
	/// the per-segment lines.
	/// </summary>
	private void CreateWall_Border_Balcony (List<Vector3> vs , ProfileLine baseline)
	{
		LoopData loopData = new LoopData (vs.Count);
		loopData.isLoop = isLoop;
		
		for (int i = 0; i < baseLine.borderPolyVectors.Count; i++)
		{
			Vector3[] hpVs = baseLine.borderPolyVectors_Balcony [i];
			
			if (isStaggered)
			{
				hpVs = Utility.AddStaggeredHeight (hpVs , staggeredHeight).ToArray ();
			}
			
			Mesh newMesh = new Mesh ();
			newMesh.vertices = hpVs;
			newMesh.triangles = PolyToTriangles.TriangulateIndex(newMesh.vertices, null);
			newMesh.uv = GetUV (newMesh.vertices);
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			
			
			string hide = string.Empty;
			if (CheckSegmentIsHide(i, loopData.NextNode (i)))
			{
				hide = "hide_";
			}
			GameObject wall = CreateGameObject (isLoop+"_wall_border_top_"+hide + i , HomeTypeCore.ElementType.Ceiling , newMesh , outerWallMat , null , 0);
			if (CheckSegmentIsHide(i, loopData.NextNode (i)))
			{
				wall.SetActive(false);
			}
		}
	}
	

	
	
	
	
	#region 天花板
	/// <summary>
	/// Builds one flat top for a post at forceLayerHeight, with no holes cut.
	/// </summary>
	private void CreateCeiling_Post (List<Vector3> vs)
	{
		List<Vector3> downHsPolyVs = new List<Vector3> ();
		
		foreach (Vector3 v in vs)
		{
			Vector3 point = v;
			// Ceilings sit at z = -forceLayerHeight. In the plan's own coordinates, height runs
			// along -z.
			point.z -= forceLayerHeight;
			downHsPolyVs.Add (point);
		}
		Vector3[] nxzvs1;
		int[] triangles1;
		PolygonOperation.ClipDifference (downHsPolyVs , null , out nxzvs1 , out triangles1);
		
		List<int> temp = new List<int> ();
		// A null triangle result gives a mesh with no triangles instead of failing.
		if (triangles1 != null)
			temp.AddRange (triangles1);
		Mesh newMesh = new Mesh ();
		newMesh.vertices = nxzvs1;
		newMesh.triangles = temp.ToArray();
		newMesh.uv = GetUV (newMesh.vertices);
		
		newMesh.RecalculateBounds ();
		newMesh.RecalculateNormals ();
		
		GameObject obj2 = CreateGameObject (isLoop+"_ceilingSub_", HomeTypeCore.ElementType.Floor, newMesh, ceilingMat,null,0);
	}
	/// <summary>
	/// Builds one ceiling per room at forceLayerHeight. Each gets the room's staggered height and
	/// has ceilingHoles cut out. For closed outlines, a light position is also recorded at each
	/// room's centroid.
	/// </summary>
	private void CreateCeiling (List<Vector3> vs)
	{
		
		
		List<List<Vector3>> subvsTemp = new List<List<Vector3>> ();
		if (subvs != null)
		{
			subvsTemp = subvs;
		} else
		{
			subvsTemp.Add (vs);
		}
		int cn = 0;
		foreach (List<Vector3> vs1 in subvsTemp)
		{
			//创建模型
			List<Vector3> downHsPolyVs = new List<Vector3> ();
			
			foreach (Vector3 v in vs1)
			{
				Vector3 point = v;
				point.z -= forceLayerHeight;
				downHsPolyVs.Add (point);
			}
			
			if (isBalcony)//阳台//
			{
				if (isStaggered)
				{
					downHsPolyVs = Utility.AddStaggeredHeight (downHsPolyVs , staggeredHeight);
				}
			} else
			{
				// With no room list, the outline-wide staggered height is used. Otherwise the
				// room's flag and height are taken at index cn.
				if (subvs == null)
				{
					downHsPolyVs = Utility.AddStaggeredHeight (downHsPolyVs , staggeredHeight);
				}
				else
				{
					
					downHsPolyVs = Utility.AddStaggeredHeight (downHsPolyVs , isSubStaggered , subStaggeredHeight , cn);
					Debug.LogError("cn=="+cn);
				}
					
			}
			
			//单个面
			GameObject obj2 = null;
			// A three-point outline is turned into a parallelogram before triangulation.
			if (downHsPolyVs.Count == 3)
			{
				List<Vector3> newDownHsPolyVs = HomeTypeCore.Utility.TriangleToParallelogram (downHsPolyVs);
				Mesh newMesh = new Mesh ();
				newMesh.vertices = newDownHsPolyVs.ToArray ();
				List<int> temp = new List<int> ();
				int[] trianglesSingles = PolyToTriangles.TriangulateIndex(newMesh.vertices, null);
				if (trianglesSingles != null)
				{
					temp.AddRange (trianglesSingles);
				}
				temp.Reverse ();
				newMesh.triangles = temp.ToArray ();
				newMesh.uv = GetUV (newMesh.vertices);
				
				newMesh.RecalculateBounds ();
				newMesh.RecalculateNormals ();
				
				obj2 = CreateGameObject (isLoop+"_ceilingSub_"+cn, HomeTypeCore.ElementType.Floor, newMesh, ceilingMat,null,0);
			}
			else
			{
				
				Vector3[] nxzvs1;
				int[] triangles1;
				// ClipDifference takes the outline and the holes, and returns both the new
				// vertices and their triangles.
				PolygonOperation.ClipDifference (downHsPolyVs , ceilingHoles , out nxzvs1 , out triangles1);
				
				List<int> temp = new List<int> ();
				if (triangles1 != null)
					temp.AddRange (triangles1);
				// Reversing the index list flips the winding, so the ceiling faces the other way
				// from the floor built from the same outline.
				temp.Reverse ();
				Mesh newMesh = new Mesh ();
				newMesh.vertices = nxzvs1;
				newMesh.triangles = temp.ToArray();
				newMesh.uv = GetUV (newMesh.vertices);
				
				newMesh.RecalculateBounds ();
				newMesh.RecalculateNormals ();
				
				
				obj2 = CreateGameObject (isLoop+"_ceilingSub_"+cn, HomeTypeCore.ElementType.Floor, newMesh, ceilingMat,null,0);
			}
			if (isBalcony)
			{
				obj2.SetActive (true);
			}
			else
			{
				// Ceilings of open outlines are built but stay inactive. Balcony ceilings are
				// always shown.
				obj2.SetActive (isLoop);
			}
			cn++;
			
			ceilingObjSubs.Add (obj2);
			// One light position per room, at the ceiling height of the room's centroid, after the
			// ceiling object's matrix is applied.
			if (isLoop)
			{
				Matrix4x4 m = obj2.transform.localToWorldMatrix;
				//临时用来存储重心
				Vector3 pos =   GeometryLib.GetPolyCentreOfGravity (vs1.ToArray ());
				pos.z = -forceLayerHeight;
				lightPos.Add(m.MultiplyPoint(pos));
			}
		}

	}
	#endregion

	/// <summary>
	/// Gives each ceiling hole an edge. The hole outline is moved to ceiling height and extruded by
	/// the negated thickness. The isBottom list with the single value 1 is passed through to
	/// ExtrudePoly.
	/// </summary>
	private void CreateCeilingHolesThickness () {
		List<int> isBottom = new List<int> { 1 };
		for (int i = 0; i < ceilingHoles.Count; i++) {
			Vector3[] nxzvs;
			int[] triangles;
			List<Vector3> downHsPolyVs = new List<Vector3>();
			foreach (Vector3 v in ceilingHoles [i]) {
				Vector3 point = v;
				point.z -= forceLayerHeight;
				downHsPolyVs.Add (point);
			}

			PolygonOperation.ExtrudePoly (downHsPolyVs.ToArray (), -ceilingHolesThickness, isBottom, out nxzvs, out triangles);
			Debug.Log("CreateCeilingHolesThicknessCreateCeilingHolesThickness");
			Utility.PrintVector (nxzvs);
			Mesh newMesh = new Mesh ();
			newMesh.vertices = nxzvs;
			newMesh.triangles = triangles;
			newMesh.uv = GetUV (newMesh.vertices);
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			
			GameObject obj2 = CreateGameObject (isLoop+"_ceilingThickness_"+i, HomeTypeCore.ElementType.Floor, newMesh, ceilingMat,null,0);
		}
	}
	//创建楼梯口的围栏
	private void CreateFence () {

		foreach (StairsData sd in stairsData) {
			Debug.Log (sd.floorRect);

			Rect rect = Utility.RectBulge (sd.floorRect, 0.5f, 0.4f, 0);

			Debug.Log(rect);



		}


	}
	//非闭合墙两端的侧面
	private void CreateBreakWall (List<Vector3> vs , ProfileLine baseline)
	{
		int[] itemIndexs = new int[]{0,baseline.borderPolyVectors.Count-1};
		for (int i = 0; i < itemIndexs.Length; i++)
		{
			List<Vector3> downHsPolyVs = new List<Vector3> ();
			int itemIndex = itemIndexs [i];
			if (i == 0)
			{
				downHsPolyVs.Add (baseline.borderPolyVectors [itemIndex] [0]);
				downHsPolyVs.Add (baseline.borderPolyVectors_H [itemIndex] [0]);
				downHsPolyVs.Add (baseline.borderPolyVectors_H [itemIndex] [3]);
				downHsPolyVs.Add (baseline.borderPolyVectors [itemIndex] [3]);
			}
			else
			{
				downHsPolyVs.Add (baseline.borderPolyVectors [itemIndex] [2]);
				downHsPolyVs.Add (baseline.borderPolyVectors_H [itemIndex] [2]);
				downHsPolyVs.Add (baseline.borderPolyVectors_H [itemIndex] [1]);
				downHsPolyVs.Add (baseline.borderPolyVectors [itemIndex] [1]);
			}
			
			Vector3[] xzvs1 = HomeTypeCore.GeometryLib.ChangePlane_XX(downHsPolyVs).ToArray();
			
			Mesh newMesh = new Mesh ();
			newMesh.vertices = downHsPolyVs.ToArray ();
			newMesh.triangles = PolyToTriangles.TriangulateIndex(xzvs1, null);
			newMesh.uv = GetUV (xzvs1);
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			CreateGameObject (isLoop+"_wall_break_"+i , HomeTypeCore.ElementType.Ceiling , newMesh , innerWallMat , null , 0);
		}
	}


	/// <summary>
	/// Same end closing as CreateBreakWall, but only up to balcony height.
	/// </summary>
	private void CreateBreakWall_Balcony (List<Vector3> vs , ProfileLine baseline)
	{
		int[] itemIndexs = new int[]{0,baseline.borderPolyVectors.Count-1};
		for (int i = 0; i < itemIndexs.Length; i++)
		{
			List<Vector3> downHsPolyVs = new List<Vector3> ();
			int itemIndex = itemIndexs [i];
			if (i == 0)
			{
				downHsPolyVs.Add (baseline.borderPolyVectors [itemIndex] [0]);
				downHsPolyVs.Add (baseline.borderPolyVectors_Balcony [itemIndex] [0]);
				downHsPolyVs.Add (baseline.borderPolyVectors_Balcony [itemIndex] [3]);
				downHsPolyVs.Add (baseline.borderPolyVectors [itemIndex] [3]);
			}
			else
			{
				downHsPolyVs.Add (baseline.borderPolyVectors [itemIndex] [2]);
				downHsPolyVs.Add (baseline.borderPolyVectors_Balcony [itemIndex] [2]);
				downHsPolyVs.Add (baseline.borderPolyVectors_Balcony [itemIndex] [1]);
				downHsPolyVs.Add (baseline.borderPolyVectors [itemIndex] [1]);
			}
			
			Vector3[] xzvs1 = HomeTypeCore.GeometryLib.ChangePlane_XX(downHsPolyVs).ToArray();
			
			Mesh newMesh = new Mesh ();
			newMesh.vertices = downHsPolyVs.ToArray ();
			newMesh.triangles = PolyToTriangles.TriangulateIndex(xzvs1, null);
			newMesh.uv = GetUV (xzvs1);
			
			newMesh.RecalculateBounds ();
			newMesh.RecalculateNormals ();
			CreateGameObject (isLoop+"_wall_break_"+i , HomeTypeCore.ElementType.Ceiling , newMesh , innerWallMat , null , 0);
		}
	}

	/// <summary>
	/// Moves each flooringAngularLine entry onto the moreShrinkOffsetPoints line and adds it to
	/// offsetFlooringAngularLine. The first and last points become the offset segment's ends, and
	/// the points between are projected onto it with GetFootpoint.
	/// </summary>
	private void GetOffsetFlooringAngularLine (ProfileLine baseline)
	{
		LoopData loopData = new LoopData (baseline.moreShrinkOffsetPoints.Count);
		loopData.isLoop = isLoop;
		
		
		foreach (KeyValuePair<int,List<Vector3>> dp in flooringAngularLine)
		{
			
			int index = dp.Key;
			int index1 = loopData.NextNode (index);
			if (index1 != -1)
			{
				Vector3 v = baseline.moreShrinkOffsetPoints [index];
				Vector3 v1 = baseline.moreShrinkOffsetPoints [index1];
				List<Vector3> vs = new List<Vector3> ();
				for (int i = 0; i < dp.Value.Count; i++)
				{
					if (i == 0)
					{
						vs.Add (v);
					}
					else if (i == dp.Value.Count - 1)
					{
						vs.Add (v1);
					}
					else
					{
						float rate;
						Vector3 footPoint = GeometryLib.GetFootpoint (dp.Value [i] , v , v1 , out rate);
						vs.Add (footPoint);
					}
				}
				offsetFlooringAngularLine.Add (dp.Key , vs);
			}
		}
	}
	/// <summary>
	/// Returns a new dictionary in which every flooringAngularLine entry is moved onto the given
	/// offset line. For example, [start, foot, foot, end] becomes [offset[i], projection,
	/// projection, offset[i+1]], so door gaps keep their place along the wall. Keys whose NextNode
	/// is -1 get no entry.
	/// </summary>
	private Dictionary<int,List<Vector3>> GetOffsetFlooringAngularLine (List<Vector3> offset)
	{
		
		
		LoopData loopData = new LoopData (offset.Count);
		loopData.isLoop = isLoop;
		
		Dictionary<int,List<Vector3>> dic = new Dictionary<int, List<Vector3>> ();
		foreach (KeyValuePair<int,List<Vector3>> dp in flooringAngularLine)
		{
			int index = dp.Key;
			int index1 = loopData.NextNode (index);
			if (index1 != -1)
			{
				Vector3 v = offset [index];
				Vector3 v1 = offset [index1];
				List<Vector3> vs = new List<Vector3> ();
				for (int i = 0; i < dp.Value.Count; i++)
				{
					if (i == 0)
					{
						vs.Add (v);
					}
					else if (i == dp.Value.Count - 1)
					{
						vs.Add (v1);
					}
					else
					{
						float rate;
						Vector3 footPoint = GeometryLib.GetFootpoint (dp.Value [i] , v , v1 , out rate);
						vs.Add (footPoint);
					}
				}
				dic.Add (dp.Key , vs);
			}
		}	
		return dic;
	}
	/// <summary>
	/// Builds plain vertical skirting strips from offsetFlooringAngularLine, one per point pair,
	/// between zFrom and zTo. It adds no top cap and no per-wall height.
	/// </summary>
	private void CreateWallLineXX (float zFrom , float zTo)
	{
		foreach(KeyValuePair<int,List<Vector3>> vss in offsetFlooringAngularLine)
		{
			List<Vector3> vs = vss.Value;
			
			for (int i = 0; i < vs.Count / 2; i++)
			{
				Vector3 p1 = vs [2 * i];
				Vector3 p2 = vs [2 * i + 1];
				
				List<Vector3> temp = new List<Vector3> ();
				temp.Add (HomeTypeCore.Utility.MovePointAlongDir (p1 , Vector3.forward , zFrom));
				temp.Add (HomeTypeCore.Utility.MovePointAlongDir (p1 , Vector3.forward , zTo));
				temp.Add (HomeTypeCore.Utility.MovePointAlongDir (p2 , Vector3.forward , zTo));
				temp.Add (HomeTypeCore.Utility.MovePointAlongDir (p2 , Vector3.forward , zFrom));

				Vector3[] xztemp = HomeTypeCore.GeometryLib.ChangePlane_XX(temp).ToArray();
				
				Mesh newMesh = new Mesh ();
				newMesh.vertices = temp.ToArray ();
				newMesh.triangles = PolyToTriangles.TriangulateIndex(xztemp, null);
				newMesh.uv = GetUV (xztemp);
				
				newMesh.RecalculateBounds ();
				newMesh.RecalculateNormals ();
				
				CreateGameObject (isLoop+"_wall_footLine_"+vss.Key+"_"+i , HomeTypeCore.ElementType.Ceiling , newMesh , floorMat , null , 0);
			}
		}
	}

	/// <summary>
	/// Builds skirting for each segment key in offset, one piece per point pair (2i, 2i+1). Each
	/// piece is a front face on the offset line from zFrom to zTo. Where NoOffset exists, a top cap
	/// from the offset line back to the NoOffset line at zTo is merged in. NoOffset must hold the
	/// same keys and at least as many points. When only is set, only listed segments are built.
	/// </summary>
	private void CreateWallLine (float zFrom , float zTo , Dictionary<int,List<Vector3>> offset , Dictionary<int,List<Vector3>> NoOffset , bool reverse,List<int[]> only)
	{
		
		if(NoOffset == null)
		{
			return;
		}
		LoopData loopData = new LoopData (vs.Count);
		loopData.isLoop = isLoop;
		
		// Keys come from the offset dictionary. Any key missing in NoOffset throws when its points
		// are read.
		foreach (KeyValuePair<int,List<Vector3>> vss in offset)
		{
			if (only != null)
			{
				bool isOn = false;
				foreach (var item in only)
				{
					if (item[0] == vss.Key && item[1] == loopData.NextNode (vss.Key))
					{
						isOn = true;
						break;
					}
				}
				if (!isOn)
				{
					continue;
				}
			}
			List<float> heights = null;
			if(reverse)
			{
				heights = wallLineHeightsOutside;
			}
			else
			{
				heights = wallLineHeights;
			}
			
			if(heights != null)
			{
				// A per-wall height, when present, replaces zTo for that wall only. Heights are
				// stored positive and used negated, since up is -z here.
				if (vss.Key < heights.Count)
					zTo = -heights [vss.Key];
				
			}
			
			
			
			
			// Only for open runs: on1 marks the first segment and on2 the last. With one segment,
			// both are set on key 0.
			bool on1 = false;
			bool on2 = false;
			if (!isLoop)
			{
				if (vss.Key == 0)
					on1 = true;
				// An open outline's first and last skirting pieces are lengthened by
				// wallLineOffset at their free ends. Their corner points are then kept for the end
				// caps.
				if (offset.Count == 1 || vss.Key == offset.Count - 1)
					on2 = true;
			}
			List<Vector3> vs = vss.Value;
			// vs.Count / 2 pieces are built. For example, four points give two pieces, and a
			// trailing odd point is ignored.
			for (int i = 0; i < vs.Count / 2; i++)
			{
				Vector3 p1 = vs [2 * i];
				Vector3 p2 = vs [2 * i + 1];
				
				Vector3 offp1 = Vector3.zero;
				Vector3 offp2 = Vector3.zero;
				if (NoOffset != null)
				{
					offp1 = NoOffset [vss.Key] [2 * i];
					offp2 = NoOffset [vss.Key] [2 * i + 1];
				}
				if (on1 && i == 0)
				{
					// Moves away from p2. For example, p1 = (0,0), p2 = (2,0) and an offset of
					// 0.02 give (-0.02,0).
					p1 = HomeTypeCore.Utility.MovePointAlongDir (p1 , p1 - p2 , Database.wallLineOffset);
				}
				if (on2 && i == vs.Count / 2 - 1)
				{
					p2 = HomeTypeCore.Utility.MovePointAlongDir (p2 , p2 - p1 , Database.wallLineOffset);
				}
				
				List<Vector3> vsForward = new List<Vector3> ();
				// Order is p1 bottom, p1 top, p2 top, p2 bottom. With zFrom 0 and zTo negative,
				// the top lies above the floor.
				vsForward.Add (HomeTypeCore.Utility.MovePointAlongDir (p1 , Vector3.forward , zFrom));
				vsForward.Add (HomeTypeCore.Utility.MovePointAlongDir (p1 , Vector3.forward , zTo));
				vsForward.Add (HomeTypeCore.Utility.MovePointAlongDir (p2 , Vector3.forward , zTo));
				vsForward.Add (HomeTypeCore.Utility.MovePointAlongDir (p2 , Vector3.forward , zFrom));
				
				
				// The end-cap points are collected only on a full build (only == null). Partial
				// rebuilds must not add to the eight points CreateHeadEndWallLine expects.
				if (on1 && i == 0 && only == null)
				{
					// Points are copied before the reversal below. The inner call adds four points
					// (first piece's p1, last piece's p2) and the outer call four more, in that
					// order.
					otherWalllineVs.Add (vsForward [0]);
					otherWalllineVs.Add (vsForward [1]);
				}
				if (on2 && i == vs.Count / 2 - 1 && only == null)
				{
					otherWalllineVs.Add (vsForward [2]);
					otherWalllineVs.Add (vsForward [3]);
				}
				
				List<Vector3> vsUp = new List<Vector3> ();
				if (NoOffset != null)
				{
					// Top cap corners: p1 on the front line, then p1 and p2 on the NoOffset line,
					// then p2 on the front line, all at zTo.
					vsUp.Add (HomeTypeCore.Utility.MovePointAlongDir (p1 , Vector3.forward , zTo));
					vsUp.Add (HomeTypeCore.Utility.MovePointAlongDir (offp1 , Vector3.forward , zTo));
					vsUp.Add (HomeTypeCore.Utility.MovePointAlongDir (offp2 , Vector3.forward , zTo));
					vsUp.Add (HomeTypeCore.Utility.MovePointAlongDir (p2 , Vector3.forward , zTo));
					
					
					
					if (on1 && i == 0 && only == null)
					{
						otherWalllineVsSealRoof.Add (vsUp [0]);
						otherWalllineVsSealRoof.Add (vsUp [1]);
					}
					if (on2 && i == vs.Count / 2 - 1 && only == null)
					{
						otherWalllineVsSealRoof.Add (vsUp [2]);
						otherWalllineVsSealRoof.Add (vsUp [3]);
					}
				}
				
				
				
				string insideOut = string.Empty;
				
				
				
				
				
				// Outer skirting faces the other way, so its vertex order is reversed to flip the
				// winding of the front and top faces.
				if (reverse)
				{
					vsForward.Reverse ();
					insideOut = "outside_";
				}
				if (NoOffset != null && reverse)
				{
					vsUp.Reverse ();
				}
				
				
				Vector3[] xzvsForward = HomeTypeCore.GeometryLib.ChangePlane_XX(vsForward).ToArray();
				int[] vsForwardTriangles = PolyToTriangles.TriangulateIndex(xzvsForward, null);
				Vector2[] vsForwardUV = GetUV (xzvsForward);
				
				Vector3[] combineVSFOrward = vsForward.ToArray ();
				
				
				
				if (NoOffset != null)
				{
					
					Vector3[] xzvsUp = HomeTypeCore.GeometryLib.ChangePlane_XX(vsUp).ToArray();
					int[] vsUpTriangles = PolyToTriangles.TriangulateIndex(xzvsUp, null);
					Vector2[] vsUpUV = GetUV (xzvsUp);
					
					// The front face and the top cap are merged into one mesh, so a skirting piece
					// is one object.
					PolygonOperation.MergeUV (vsForward.ToArray () , vsForwardTriangles , vsForwardUV , vsUp.ToArray () , vsUpTriangles , vsUpUV , out combineVSFOrward , out vsForwardTriangles , out vsForwardUV);
				}
				
				
				
				string key = vss.Key+","+loopData.NextNode (vss.Key);
				if (staggeredLines.ContainsKey (key))
				{
					// The staggered height is applied after merging, so the front and the top cap
					// rise together.
					combineVSFOrward = Utility.AddStaggeredHeight (combineVSFOrward , staggeredLines[key]).ToArray ();
				}
				
				Mesh newMesh = new Mesh ();
				newMesh.vertices = combineVSFOrward;
				newMesh.triangles = vsForwardTriangles;
				newMesh.uv = vsForwardUV;
				Utility.PrintVector (combineVSFOrward);
				
				newMesh.RecalculateBounds ();
				newMesh.RecalculateNormals ();
				
				string hide = string.Empty;
				if (CheckSegmentIsHide(vss.Key, vss.Key + 1))
				{
					hide = "hide_";
				}
				GameObject lineWall = CreateGameObject (isLoop+"_wall_footLine_"+insideOut+hide+vss.Key + "," + loopData.NextNode (vss.Key) , HomeTypeCore.ElementType.Ceiling , newMesh , floorMat , null , 0);

				lineWall.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.Wall.ToString());
				if (CheckSegmentIsHide(vss.Key, vss.Key + 1))
				{
					lineWall.SetActive (false);
				}
				lineWallObjs.Add (lineWall);
				
				// Inner pieces take wallLineObjsMat and outer pieces take wallLineOutsideObjsMat,
				// both at the segment's index.
				if (!reverse && wallLineObjsMat != null && wallLineObjsMat.Count > vss.Key && wallLineObjsMat [vss.Key] != null)
				{
					Debug.Log (lineWall + "更换脚线的材质" + wallLineObjsMat [vss.Key]);
					Database.commHMModifer.replaceMatsMid.Add (lineWall , new List<string>(){wallLineObjsMat[vss.Key],wallLineObjsMatMid[vss.Key]});
				}
				else
					if (reverse && wallLineOutsideObjsMat != null && wallLineOutsideObjsMat.Count > vss.Key && wallLineOutsideObjsMat [vss.Key] != null)
				{
					Database.commHMModifer.replaceMatsMid.Add (lineWall , new List<string>(){wallLineOutsideObjsMat[vss.Key],wallLineOutsideObjsMatMid[vss.Key]});
				}
			}
		}
	}
	/// <summary>
	/// Builds the two end caps of an open run's skirting, each a front face merged with a top cap.
	/// For example, cap 0 takes the outer start points (count-4, count-3) and the inner start
	/// points (1, 0), so it joins inner and outer skirting at the start of the run. Cap 1 does the
	/// same at the end.
	/// </summary>
	private void CreateHeadEndWallLine (List<Vector3> wvs , List<Vector3> wvsSealRoof)
	{
		int count = wvs.Count;
		// Exactly eight points are needed: four from the start end and four from the last end, in
		// the order CreateWallLine adds them. Any other count builds nothing.
		if(wvs != null && wvs.Count == 8 && wvsSealRoof!= null && wvsSealRoof.Count == 8)
		{
			Debug.LogError("hhhhhhhhhhhhhhhhhhhhhh"); 
			for (int j = 0; j < 2; j++) {
				List<Vector3> vs = new List<Vector3> ();
				if (j == 0) {
					// Cap 0 joins the first and last pieces' start-side points, and cap 1 their
					// end-side points. Cap points have their height replaced by AdjustHeight.
					vs.Add (wvs [count - 4]);
					vs.Add (wvs [count - 3]);
					vs.Add (wvs [1]);
					vs.Add (wvs [0]);
				} else {
					vs.Add (wvs [3]);
					vs.Add (wvs [2]);
					vs.Add (wvs [count - 2]);
					vs.Add (wvs [count - 1]);
				}
				// Indices 1 and 2 are the cap's top corners. Only their height changes, so the cap
				// can be taller or lower than the skirting it joins.
				vs[1] = AdjustHeight(j,vs[1]);

				vs[2] = AdjustHeight(j,vs[2]);
				Debug.LogError("tem"+vs[1]);

				List<Vector3> vsSealRoof = new List<Vector3> ();
				if (j == 0) {
					vsSealRoof.Add (wvsSealRoof [count - 4]);
					vsSealRoof.Add (wvsSealRoof [count - 3]);
					vsSealRoof.Add (wvsSealRoof [1]);
					vsSealRoof.Add (wvsSealRoof [0]);
				} else {
					vsSealRoof.Add (wvsSealRoof [3]);
					vsSealRoof.Add (wvsSealRoof [2]);
					vsSealRoof.Add (wvsSealRoof [count - 2]);
					vsSealRoof.Add (wvsSealRoof [count - 1]);
				}
				// All four top-cap corners take the cap's height, so the cap stays flat.
				vsSealRoof[1] = AdjustHeight(j,vsSealRoof[1]);
				
				vsSealRoof[2] = AdjustHeight(j,vsSealRoof[2]);
				vsSealRoof[0] = AdjustHeight(j,vsSealRoof[0]);
				vsSealRoof[3] = AdjustHeight(j,vsSealRoof[3]);
				Debug.LogError("temSealRoof"+vsSealRoof[1]);
				Vector3[] xzvss = HomeTypeCore.GeometryLib.ChangePlane_XX(vs).ToArray();
				Vector3[] vss = vs.ToArray ();
				int[] vssTriangles = PolyToTriangles.TriangulateIndex(xzvss, null);
				Vector2[] vssUV = GetUV (xzvss);
				
				Vector3[] xzvsUp = HomeTypeCore.GeometryLib.ChangePlane_XX(vsSealRoof).ToArray();
				Vector3[] vsUp = vsSealRoof.ToArray ();
				int[] vsUpTriangles = PolyToTriangles.TriangulateIndex(xzvsUp, null);
				Vector2[] vsUpUV = GetUV (xzvsUp);
				
				Vector3[] resv;
				int[] restri;
				Vector2[] resUV;
				
				// Front and top are merged into one mesh, so each cap is one object.
				PolygonOperation.MergeUV (vss , vssTriangles , vssUV , vsUp , vsUpTriangles , vsUpUV , out resv , out restri , out resUV);
				
				Mesh newMesh = new Mesh ();
				newMesh.vertices = resv;
				newMesh.triangles = restri;
				newMesh.uv = resUV;
				
				newMesh.RecalculateBounds ();
				newMesh.RecalculateNormals ();
				
				GameObject lineWall = CreateGameObject (isLoop+"_wall_footLine_other_"+j , HomeTypeCore.ElementType.Ceiling , newMesh , floorMat , null , 0);
				
				lineWall.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.Wall.ToString());
				// Cap j takes wallLineOtherObjsMat at index j.
				if (wallLineOtherObjsMat != null && wallLineOtherObjsMat.Count > j && wallLineOtherObjsMat [j] != null)
				{
					Debug.Log ("更换脚线的材质");
					Database.commHMModifer.replaceMatsMid.Add (lineWall , new List<string>(){wallLineOtherObjsMat[j],wallLineOtherObjsMatMid[j]});
				}
			}
		}
	}

	/// <summary>
	/// Gives cap j its height. wallLineHeightsOther, when set, must have entries at index 0 and 1;
	/// otherwise the default height is used.
	/// </summary>
	private Vector3 AdjustHeight(int index,Vector3 v)
	{
		// For example, with wallLineHeightsOther [0.1, 0.12], index 1 gives z = -0.12. Without the
		// list, the default height is used.
		Vector3 temp = v;
		temp.z = -Database.wallLineHeight;
		if(wallLineHeightsOther != null)
		{
			foreach (float m in wallLineHeightsOther)
			{
				Debug.Log("MMMMMMMM"+m);
			}
		}
		if(wallLineHeightsOther != null)
			temp.z = -wallLineHeightsOther[index];
		return temp;
	}
	/// <summary>
	/// Builds a band per segment from the shrink line, ceilingBorder below the ceiling, up to the
	/// ceiling offset line at full height. For example, a height of 2.8 and a border of 0.1 give a
	/// lower edge at z = -2.7 and an upper edge at z = -2.8. Staggered and hang heights are added
	/// to each quad.
	/// </summary>
	private void CreateCeilingBorder (List<Vector3> ceilingOffset , List<Vector3> shrinkOffset)
	{
		LoopData loopData = new LoopData (ceilingOffset.Count);
		loopData.isLoop = isLoop;
		
		for (int i = 0; i < loopData.Length; i++)
		{
			int next = loopData.NextNode (i);
			
			// NextNode returns -1 past the end of an open outline, so its last point has no band.
			if (next != -1)
			{
				List<Vector3> quad = new List<Vector3> ();
				
				
				// The ceiling border is a band from the inner line, ceilingBorder below the
				// ceiling, up to the ceiling offset line at full height.
				quad.Add (HomeTypeCore.Utility.MovePointAlongDir (shrinkOffset [i] , -Vector3.forward , forceLayerHeight - Database.ceilingBorder));
				
				quad.Add (HomeTypeCore.Utility.MovePointAlongDir (ceilingOffset [i] , -Vector3.forward , forceLayerHeight));
				quad.Add (HomeTypeCore.Utility.MovePointAlongDir (ceilingOffset [next] , -Vector3.forward , forceLayerHeight));
				quad.Add (HomeTypeCore.Utility.MovePointAlongDir (shrinkOffset [next] , -Vector3.forward , forceLayerHeight - Database.ceilingBorder));
				
				Vector3[] xzvs1 = HomeTypeCore.GeometryLib.ChangePlane_XX(quad).ToArray();
				
				string key = i + "," + next;
				if (staggeredLines.ContainsKey (key))
				{
					quad = Utility.AddStaggeredHeight (quad , staggeredLines[key]);
				}
				
				quad = Utility.AddStaggeredHeight (quad , hangInTheAirHeight);
				
				
				Mesh newMesh = new Mesh ();
				newMesh.vertices = quad.ToArray ();
				newMesh.triangles = PolyToTriangles. TriangulateIndex (xzvs1, null);
				newMesh.uv = GetUV (xzvs1);
				
				newMesh.RecalculateBounds ();
				newMesh.RecalculateNormals ();

				CreateGameObject (isLoop+"_wall_ceilineBorder_"+i , HomeTypeCore.ElementType.Ceiling , newMesh , outerWallMat , null , 0);
			}
		}
	}
	/// <summary>
	/// Builds the same band from the profile's own lines, without staggered or hang heights.
	/// </summary>
	private void CreateCeilingBorder (HomeTypeCore.ProfileLine baseline)
	{
		LoopData loopData = new LoopData (baseline.ceilingOffsetPoints.Count);
		loopData.isLoop = isLoop;
		
		for (int i = 0; i < loopData.Length; i++)
		{
			int next = loopData.NextNode (i);
			
			if (next != -1)
			{
				List<Vector3> quad = new List<Vector3> ();
				
				
				quad.Add (HomeTypeCore.Utility.MovePointAlongDir (baseline.shrinkOffsetPoints [i] , -Vector3.forward , forceLayerHeight - Database.ceilingBorder));
				
				quad.Add (HomeTypeCore.Utility.MovePointAlongDir (baseline.ceilingOffsetPoints [i] , -Vector3.forward , forceLayerHeight));
				quad.Add (HomeTypeCore.Utility.MovePointAlongDir (baseline.ceilingOffsetPoints [next] , -Vector3.forward , forceLayerHeight));
				quad.Add (HomeTypeCore.Utility.MovePointAlongDir (baseline.shrinkOffsetPoints [next] , -Vector3.forward , forceLayerHeight - Database.ceilingBorder));
				
				Vector3[] xzvs1 = HomeTypeCore.GeometryLib.ChangePlane_XX(quad).ToArray();
				
				Mesh newMesh = new Mesh ();
				newMesh.vertices = quad.ToArray ();
				newMesh.triangles = PolyToTriangles. TriangulateIndex (xzvs1, null);
				newMesh.uv = GetUV (xzvs1);
				
				newMesh.RecalculateBounds ();
				newMesh.RecalculateNormals ();

				CreateGameObject (isLoop+"_wall_ceilineBorder_"+i , HomeTypeCore.ElementType.Ceiling , newMesh , outerWallMat , null , 0);
			}
		}
	}

	/// <summary>
	/// Triangulates an outline with holes. With no holes, or none that GetHoleState reports as
	/// inside or on the border, it triangulates the outline alone. Inside holes go to
	/// TriangulateIndex, and CombineHoles merges their vertices with the outline, so the indices
	/// match.
	/// </summary>
	private void ProcessHole__ (List<Vector3> vs , List<Vector3[]> holes , out Vector3[] nvs , out int[] triangles)
	{
		if (holes == null || holes.Count == 0)
		{
			nvs = vs.ToArray ();
			triangles = PolyToTriangles.TriangulateIndex(nvs, null);
			return;
		}
		
		
		Vector3 v1 = vs[0];
		float zh = v1.z;
		
		List<Vector3> vs1 = new List<Vector3> ();
		vs1.AddRange (vs);
		Debug.Log ("随便取一个z值==" + zh);
		
		List<Vector3[]> insideHoles = new List<Vector3[]> ();
		List<Vector3[]> BorderHoles = new List<Vector3[]> ();
		
		foreach (Vector3[] v in holes)
		{
			// Holes that are neither inside nor on the border are dropped.
			HoleState hs = PolygonOperation.GetHoleState (vs , v);
			Debug.Log ("洞的状态==" + hs);
			if (hs == HoleState.Inside)
			{
				insideHoles.Add (v);	
			}
			else if (hs == HoleState.Border)
			{
				BorderHoles.Add (v);	
			}
		}
		
		if (BorderHoles.Count == 0 && insideHoles.Count == 0)
		{
			nvs = vs.ToArray ();
			triangles = PolyToTriangles.TriangulateIndex(nvs, null);
			return;
		}
		
		if (BorderHoles.Count > 0)
		{
			List<IntPoint> subject = PolygonOperation.ToCPolygon (vs1);
			List<List<IntPoint>> clips = PolygonOperation.ToCPolygons (BorderHoles);
			
			List<List<IntPoint>> combination = new List<List<IntPoint>> ();
			combination.Add (subject);
			
			List<List<IntPoint>> result;
			result = PolygonOperation.Clips (combination , clips , ClipType.ctDifference , true , false);
			
			Debug.Log ("减出的数量====》" + result.Count);
		}
		
		
		if (insideHoles.Count > 0)
		{
			Debug.Log("内部有洞-----------------------------");
			
			//含有内洞的面
			triangles = PolyToTriangles.TriangulateIndex(vs1.ToArray (), insideHoles);
			
			nvs = PolyToTriangles.CombineHoles (vs , insideHoles).ToArray ();
			
		}
		else
		{
			Debug.Log("内部无洞xxxxxxxxxxxxxxxxxxxxxxxxxxx");
			nvs = vs1.ToArray ();
			triangles = PolyToTriangles.TriangulateIndex(nvs, null);
		}
		
	}
	
	//创建房间平面
	private void CreateFaceObj (List<Vector3> vs , List<List<Vector3>> subvs)
	{
		floorBounds = new List<Bounds> ();
		floorAreas = new List<float> ();
		if (subvs != null)
		{
			int nn = 0;
			foreach (List<Vector3> v in subvs)
			{
				// The room's index nn selects its staggered flag and height.
				List<Vector3> floorVectors = Utility.AddStaggeredHeight(v,isSubStaggered,subStaggeredHeight,nn);
				
				Vector3[] nxzvs1;
				int[] triangles1;
				PolygonOperation.ClipDifference (floorVectors , floorHoles , out nxzvs1 , out triangles1);
				
				Mesh newMesh = new Mesh ();
				newMesh.vertices = nxzvs1;
				newMesh.triangles = triangles1;
				newMesh.uv = GetUV (newMesh.vertices);
				
				newMesh.RecalculateBounds ();
				newMesh.RecalculateNormals ();
				
				GameObject newObj = CreateGameObject (FaceTypeName.Face_Sub + "" + nn, HomeTypeCore.ElementType.Floor, newMesh, floorMat,null,0);

				newObj.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.Wall.ToString());
				// The second assignment wins, so floors end on the Facet layer.
				newObj.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.Facet.ToString());
	
				// Room floors of open outlines are built but stay inactive.
				newObj.SetActive (isLoop);
				faceObjSubs.Add (newObj);
				
				if (faceSubObjsMat != null && faceSubObjsMat.Count > nn && faceSubObjsMat [nn] != null)
				{
					Database.commHMModifer.replaceMatsMid.Add (newObj , new List<string>(){faceSubObjsMat[nn],faceSubObjsMatMid[nn]});
				}
				else if (subvsColor != null && subvsColor.Count > nn)
				{
					// Reading .material gives the object its own material instance, so only this
					// floor changes colour.
					newObj.GetComponent<MeshRenderer> ().material.color = subvsColor[nn];
				}

				floorBounds.Add (newObj.GetComponent<MeshRenderer>().bounds);
				
				// Area is stored as a positive value, whatever the winding of the outline.
				floorAreas.Add (Mathf.Abs (GeometryLib.GetPolyArea (newMesh.vertices)));
				
				nn++;
				
			}
			
			
		}
		else
		{
			if (vs.Count > 2)
			{
				List<Vector3> floorVectors = Utility.AddStaggeredHeight(vs,staggeredHeight);

				GameObject newObj = null;

				Vector3[] nxzvs1;
				int[] triangles1;
				PolygonOperation.ClipDifference (floorVectors , floorHoles , out nxzvs1 , out triangles1);
				if (triangles1 == null)
					Debug.Log ("NullNullNullNullNullNullNull");
				else
					Debug.Log ("LengthLengthLengthLengthLength"+triangles1.Length+"::::");
				
				Mesh newMesh = new Mesh ();

				newMesh.vertices = nxzvs1;
				newMesh.triangles = triangles1;
				newMesh.uv = GetUV (newMesh.vertices);
				
				newMesh.RecalculateBounds ();
				newMesh.RecalculateNormals ();
				
				newObj = CreateGameObject (FaceTypeName.Face_Full.ToString(), HomeTypeCore.ElementType.Floor, newMesh, floorMat,null,0);
				
				newObj.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.Wall.ToString());
				
				newObj.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.Facet.ToString());

				if (faceObjMat != null)
				{
					Database.commHMModifer.replaceMatsMid.Add (newObj , new List<string>(){faceObjMat,faceObjMatMid});
				}
				
				floorBounds.Add (newObj.GetComponent<MeshRenderer>().bounds);
				
				floorAreas.Add (Mathf.Abs (GeometryLib.GetPolyArea (newMesh.vertices)));
				
				Debug.Log(newObj.name);
				foreach (Vector2 v2 in newMesh.uv)
				{
					Debug.Log ("UVUVUVUVUVUUV = " + v2.ToString ("f5"));
				}
				
				// Balcony floors are always shown. Other floors only for closed outlines.
				if (isBalcony)
				{
					newObj.SetActive (true);
				}else
				{
					newObj.SetActive (isLoop);
				}
				faceObjSubs.Add (newObj);
			}
		}
	}

    private GameObject CreateGameObject(string name, HomeTypeCore.ElementType type, Mesh mesh, Material mat, HomeTypeCore.VectorIndex[] vis, float zOffset)
    {
        // The mesh is shared by the filter and the collider, so hits on the model match what is
        // drawn. Every part starts on the Obstacle layer, and callers set Wall or Facet
        // afterwards.
        GameObject newObj = new GameObject(name, new System.Type[] { typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(Model3DController) });
        newObj.GetComponent<MeshFilter>().sharedMesh = newObj.GetComponent<MeshCollider>().sharedMesh = mesh;
        newObj.GetComponent<MeshRenderer>().sharedMaterial = mat;
        newObj.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.Obstacle.ToString());
        // A quarter turn about x maps plan (x, y, z) to Unity (x, -z, y). Plan heights stored as
        // negative z become positive y.
        newObj.transform.RotateAround(Vector3.right, Mathf.PI / 2);
        newObj.transform.parent = root.transform;
        Model3DController fc = newObj.GetComponent<Model3DController>();
        return newObj;
    }
	
	
	
	/// <summary>
	/// Callers pass the flattened copy for vertical faces and plan vertices for floors and
	/// ceilings. In both cases x and y are the two in-plane axes.
	/// </summary>
	public Vector2[] GetUV (Vector3[] vertices)
	{
		Vector2[] newVectors = new Vector2[vertices.Length];
		for (int i = 0; i < newVectors.Length; i++)
		{
			// UVs are world size over tile size. With x = 2.4 and uvW = 1.2, u = 2, so the texture
			// tiles by distance, not per face.
			newVectors [i] = new Vector2 (vertices [i].x / Database.uvW , vertices [i].y / Database.uvH);
		}
		return newVectors;
	}

	/// <summary>
	/// For example, on face 3 with circularSLen 0.157, a vertex at x = 0.471 gets u = 0 / uvW.
	/// </summary>
	public Vector2[] GetUV (Vector3[] vertices,int index)
	{
		Vector2[] newVectors = new Vector2[vertices.Length];
		for (int i = 0; i < newVectors.Length; i++)
		{
			// Each segment of a round post shifts its u by index times the segment length, so the
			// texture runs on around the column instead of restarting. Radius 0.3 with 12
			// subdivisions gives segments of about 0.157.
			newVectors [i] = new Vector2 ((vertices [i].x-index*circularSLen) / Database.uvW , vertices [i].y / Database.uvH);
		}
		return newVectors;
	}
	
	/// <summary>
	/// A segment is hidden only when the pair matches a balconyVsIndex entry in the same order.
	/// (2,1) does not match an entry (1,2).
	/// </summary>
	private bool CheckSegmentIsHide (int index0 , int index1)
	{
		if (balconyVsIndex != null)
		{
			foreach (int[] mindex in balconyVsIndex)
			{
				if (index0 == mindex [0] && index1 == mindex [1])
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Rebuilds only the one wall that gets the new hole. Balconies and posts are refused with
	/// null. The root is moved to the origin first, so each wall's world matrix equals its
	/// root-local transform while meshes are rebuilt. It is moved back to layerOffset at the end on
	/// every path, even when the hole is rejected.
	/// </summary>
	public HomeTypeCore.HoleData ModifyDoor(LoadParams lp) {
		if (isBalcony) {
			return null;
		}

		if (isPost)
		{
			return null;
		}

		// The root must sit at the origin before the wall object is looked up and meshes are
		// rebuilt.
		root.transform.position = Vector3.zero;

		//处理3d数据的代码
		string wallName = lp.wallName.Replace ("wall_outer", "wall_inner");
		
		Vector3 size = lp.size;
		Vector3 position = lp.position;
		
		// Exact child lookup. The object must exist, since wallT is used below.
		Transform wallT = root.transform.FindChild (wallName);
		int[] seg = Utility.GetSegmentIndexByWallName (wallName);
		//处理2d数据的代码
		HomeTypeCore.HoleData newHole = ReCreateHoleData (wallT , seg , lp);
		var g = new List<int[]>();
		g.Add(seg);
		// This one-segment list is passed as the only argument, so the builders skip every other
		// wall.
		List<int[]> newSeg = g;
		if (newHole != null) {
			//添加墙上特定面.移除重新生成的部分
			GameObject.DestroyImmediate (wallT.gameObject);
			// Dictionary.Add throws on a duplicate key. The wall's entry must go before
			// CreateWall_Inner adds it again for this segment; the same holds for the outer entry
			// below.
			flooringAngularLine.Remove(seg[0]);
			List<List<Vector3[]>> innerGaps = CreateWall_Inner (vs, baseLine, newSeg);
			
			// The outer face of the same segment is found by name and destroyed before it is
			// rebuilt.
			Transform t = root.transform.FindChild (wallName.Replace ("inner" , "outer"));
			outWallNormals.Remove (t.gameObject);
			GameObject.DestroyImmediate (t.gameObject);
			Debug.Log("删除"+seg[0]);
			flooringAngularLine_outer.Remove(seg[0]);
			
			List<List<Vector3[]>> outterGaps = CreateWall_Outer (vs, baseLine, newSeg);
			
			//找到 wall的footLine,删除这个平面
			 
			var wallLineName = wallName.Replace ("inner" , "footLine");
			var wallLineNameOutside = wallName.Replace ("inner" , "footLine_outside");
			
			List<Transform> ts = Utility.GetSameSubObjects (root.transform , wallLineName);
			for (int mm = 0; mm < ts.Count; mm++)
			{
				Debug.Log ("GameObject.DestroyImmediate==>" + ts [mm].gameObject);
				GameObject.DestroyImmediate (ts [mm].gameObject);
			}
			ts = Utility.GetSameSubObjects (root.transform , wallLineNameOutside);
			for (int m = 0; m < ts.Count; m++)
			{
				Debug.Log ("GameObject.DestroyImmediate==>" + ts [m].gameObject);
				GameObject.DestroyImmediate (ts [m].gameObject);
			}
			Debug.Log ("wallNamewallNamewallName====>" + wallName);
			Debug.Log ("footLineNamefootLineName====>" + wallLineNameOutside);
			// The projected lines are recomputed for every key, but CreateWallLine builds only the
			// listed segment.
			offsetFlooringAngularLine = GetOffsetFlooringAngularLine (baseLine.moreShrinkOffsetPoints);
			noOffsetFlooringAngularLine = GetOffsetFlooringAngularLine (baseLine.shrinkOffsetPoints);
			
			//只创建修改后的踢脚线
			CreateWallLine (0 , -Database.wallLineHeight , offsetFlooringAngularLine , noOffsetFlooringAngularLine , false,newSeg);
			if (!isLoop)
			{
				offsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine (baseLine.moreOffsetPoints);
				noOffsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine (baseLine.offsetPoints);
				CreateWallLine (0 , -Database.wallLineHeight , offsetFlooringAngularLine_outer , noOffsetFlooringAngularLine_outer , true,newSeg);
			}
			
			// Jamb faces of this wall are removed by name, so the rebuild does not leave
			// duplicates.
			var gaplineName = wallName.Replace ("inner" , "Gap");
			List<Transform> gaps = Utility.GetSameSubObjects (root.transform , gaplineName);
			for (int mm = 0; mm < gaps.Count; mm++)
			{
				GameObject.DestroyImmediate (gaps [mm].gameObject);
			}
			
			//重新删除生成缝隙造成的3d模型
			CreateWall_HolesLinkGaps (innerGaps , outterGaps);
			Debug.Log(seg[0]+","+seg[1]);
		}
		// Applies the material overrides queued by the rebuilt walls.
		Database.commHMModifer.StartReplace ();
		root.transform.position = layerOffset;
		return newHole;
	}

	/// <summary>
	/// Stores a new skirting height from lp in both the stored polygon with the same id and this
	/// model. The name selects the list: "outside" for outer skirting, "other" for end caps,
	/// anything else for inner skirting. The wall index is the first number read from the name.
	/// </summary>
	private void SetHeightData (LoadParams lp)
	{
		foreach (Polygon ho in Database.pd.polygons)
		{
			if (ho.id == id)
			{
				//wall_footLine2
				int[] seg = HomeTypeCore.Utility.GetNumberArray (lp.wallName);
				int wallIndex = seg [0];
				List<float> currentFoot = null;
				// "outside" is tested before "other". A name with neither falls through to the
				// inner list.
				if (lp.wallName.IndexOf ("outside") >= 0)
				{
					currentFoot = wallLineHeightsOutside;
					if (currentFoot == null)
					{
						currentFoot = new List<float> ();
						// A missing list is filled with one default entry per skirting object, so
						// wallIndex must be below lineWallObjs.Count.
						for (int i = 0; i < lineWallObjs.Count; i++)
						{
							currentFoot.Add (Database.wallLineHeight);
						}
					}
					// Heights are kept per wall index. A missing list is first filled with the
					// default, with one entry per skirting object.
					currentFoot [wallIndex] = lp.value;
				}
				else if(lp.wallName.IndexOf ("other") >= 0) {
					Debug.Log("??????????????"+wallIndex+","+lp.value);
					if (wallLineHeightsOther == null)
					{
						wallLineHeightsOther = new List<float> ();
						for (int i = 0; i < 2; i++)
						{
							wallLineHeightsOther.Add (Database.wallLineHeight);
						}
					}
					
					// The end caps have exactly two heights, one per cap.
					wallLineHeightsOther [wallIndex] = lp.value;
				}
				else
				{
					currentFoot = wallLineHeights;
					if (currentFoot == null)
					{
						currentFoot = new List<float> ();
						for (int i = 0; i < lineWallObjs.Count; i++)
						{
							currentFoot.Add (Database.wallLineHeight);
						}
					}
					currentFoot [wallIndex] = lp.value;
				}
				// The edited list is written back both to the stored polygon with the same id and
				// to this model, so the next rebuild reads the new value.
				if (lp.wallName.IndexOf ("outside") >= 0)
				{
					ho.wallLineHeightsOutside = currentFoot;
					wallLineHeightsOutside = currentFoot;
				}
				else if (lp.wallName.IndexOf ("other") >= 0)
				{
					ho.wallLineHeightsOther = wallLineHeightsOther;
				}
				else
				{
					ho.wallLineHeights = currentFoot;
					wallLineHeights = currentFoot;
				}
				break;
			}
		}
	}
	
	
	/// <summary>
	/// Returns the inner skirting height for the wall named, or the default when no per-wall list
	/// exists. It returns 0 when no stored polygon has this id.
	/// </summary>
	public float GetFootHeight(string wallName)
	{
		float val = 0;
		
		foreach (Polygon po in Database.pd.polygons)
		{
			if (po.id == id)
			{
				//wall_footLine2
				int[] seg = HomeTypeCore.Utility.GetNumberArray(wallName);
				int wallIndex = seg[0];
				val = wallLineHeights == null?Database.wallLineHeight:wallLineHeights[wallIndex];
			}
		}
		return val;
	}
	
	/// <summary>
	/// Changes one skirting height and rebuilds just that skirting. SetHeightData runs first, so
	/// CreateWallLine's per-wall lookup reads the new value. The root is moved to the origin for
	/// the rebuild and back to layerOffset at the end.
	/// </summary>
	public void ModifyFootHeight(LoadParams lp)
	{
		SetHeightData (lp);
		Debug.LogError (lp.wallName);
		root.transform.position = Vector3.zero;
		var wallLineName = lp.wallName;
		
		//处理2d数据 ,寻找当前墙对象在多边形数组中的索引
		List<Transform> wallLs;
		
		if (lp.wallName.IndexOf ("outside") >= 0)
		{
			// The skirting name is turned into the inner wall name so its segment can be parsed.
			string wallName = lp.wallName.Replace ("_wall_footLine" , "wall_inner");
			var seg = Utility.GetSegmentIndexByWallName (wallName);
			var newSeg = new List<int[]>();
			newSeg.Add(seg);
			// Only objects whose names equal this one are destroyed. The outer skirting is then
			// rebuilt for this wall only.
			wallLs = Utility.GetEqualSubObjects(root.transform , wallLineName);
			for (int mm = 0; mm < wallLs.Count; mm++)
			{
				GameObject.DestroyImmediate (wallLs [mm].gameObject);
			}
			
			offsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine (baseLine.moreOffsetPoints);
			noOffsetFlooringAngularLine_outer = GetOffsetFlooringAngularLine (baseLine.offsetPoints);
			CreateWallLine (0 , -lp.value , offsetFlooringAngularLine_outer , noOffsetFlooringAngularLine_outer , true,newSeg);
		}else if (lp.wallName.IndexOf ("other") >= 0)
		{
			// Every child whose name holds "other" is a cap; both caps are removed and rebuilt.
			wallLs = Utility.GetSameSubObjects(root.transform , "other");
			for (int i = 0; i < wallLs.Count; i++)
			{
				GameObject.DestroyImmediate (wallLs [i].gameObject);
			}
			CreateHeadEndWallLine(otherWalllineVs , otherWalllineVsSealRoof);
		}else
		{
			
			string wallName = lp.wallName.Replace ("_wall_footLine" , "wall_inner");
			var seg = Utility.GetSegmentIndexByWallName (wallName);
			var newSeg = new List<int[]>();
			newSeg.Add(seg);
			wallLs = Utility.GetEqualSubObjects(root.transform , wallLineName);
			
			for (int mm = 0; mm < wallLs.Count; mm++)
			{
				GameObject.DestroyImmediate (wallLs [mm].gameObject);
			}
			
			offsetFlooringAngularLine = GetOffsetFlooringAngularLine (baseLine.moreShrinkOffsetPoints);
			noOffsetFlooringAngularLine = GetOffsetFlooringAngularLine (baseLine.shrinkOffsetPoints);

			//只创建修改后的踢脚线
			CreateWallLine (0 , -lp.value , offsetFlooringAngularLine , noOffsetFlooringAngularLine , false,newSeg);
		}
		
		root.transform.position = layerOffset;
		Database.commHMModifer.StartReplace ();
	}
	
	//处理3d数据
	private HomeTypeCore.HoleData ReCreateHoleData (Transform wall , int[] seg, LoadParams lp)
	{
		//当前墙的大小属性
		Vector3 size = lp.size;
		//新模型的放置位置
		Vector3 position = lp.position;
		
		Matrix4x4 m = wall.localToWorldMatrix.transpose * root.transform.worldToLocalMatrix.transpose;
		
		Vector3 modelPos = m.MultiplyPoint (position);		
		// Only the plan x and y are used to place the hole. The height comes from lp.size.z as its
		// rise.
		modelPos.z = 0;
		
		float rate;
		// rate is where the foot falls between the segment's start (0) and end (1).
		Vector3 foot = GeometryLib.GetFootpoint (modelPos , vs [seg [0]] , vs [seg [1]] , out rate);
		Debug.Log("@@@@@@@  "+modelPos+","+vs[seg[0]]+","+vs[seg[1]]);
		Debug.Log(lp.position);
		Debug.Log(m);
		Debug.Log(vs[seg[0]]+","+vs[seg[1]]);
		Debug.Log(rate+","+foot);
		
		//安排检查位置是否允许
		if (AllowSetHole (foot,rate , lp.size , seg [0] , seg [1]))
		{
			HomeTypeCore.HoleData newHoleData = new HomeTypeCore.HoleData ();
			newHoleData.type = lp.holeType;
			newHoleData.doorDirction =lp.direction;
			newHoleData.index0 = seg [0];
			newHoleData.index1 = seg [1];
			newHoleData.v0 = vs[seg [0]];
			newHoleData.v1 = vs[seg [1]];
			newHoleData.rate = rate;
			// rate is where the foot falls between v0 (0) and v1 (1). With rate 0.25 on a 4 unit
			// wall, the centre is 1 unit from v0.
			newHoleData.center = Vector3.Lerp (newHoleData.v0, newHoleData.v1, newHoleData.rate);
			newHoleData.width = lp.size.x;
			newHoleData.height = lp.size.y;
			// size.x is the width, size.y the height and size.z the rise above the floor.
			newHoleData.rise = lp.size.z;

			// holeP0 and holeP1 lie half the width either side of the centre, along the wall. A
			// 0.9 wide hole gives points 0.45 each way.
			newHoleData.holeP0 = HomeTypeCore.Utility.MovePointAlongDir (newHoleData.center , newHoleData.v0 - newHoleData.v1 , newHoleData.width * 0.5f);
			newHoleData.holeP1 = HomeTypeCore.Utility.MovePointAlongDir (newHoleData.center , newHoleData.v1 - newHoleData.v0 , newHoleData.width * 0.5f);
			newHoleData.modelurl = lp.url;
			newHoleData.animType = lp.animType;
			newHoleData.setLayer = lp.objLayer;
			newHoleData.mid = lp.mid;
			newHoleData.iconMatResource = lp.iconMatResource;
			holes.Add (newHoleData);
			Debug.Log("????????>>>>>>>>>>>"+newHoleData.type+","+lp.type);
			return newHoleData;
		}
		return null;
	}
	//检查位置是否OK
	private bool AllowSetHole (Vector3 foot , float rate , Vector3 size , int index0 , int index1)
	{		
		Debug.Log("?????????????????????");
		Debug.Log(foot+","+rate+","+size+","+index0+","+index1);
		Vector3 v1 = vs[index0];
		Vector3 v2 = vs[index1];
		
		// The wall must be longer than the hole width, and the foot must lie on the segment itself
		// (rate in 0..1).
		if ((v1 -v2).magnitude <= size.x)
		{
			Debug.Log ("墙长小于门或者窗的宽度");
			return false;
		}	
		
		if (rate < 0 || rate > 1)
		{
			return false;
		}

		//找出这堵墙 上所有的洞
		List<HomeTypeCore.HoleData> holedatas = HomeTypeCore.HoleData.FindByIndex (holes, index0, index1);
		//生成所有的洞的list,每个洞在墙上是2个点
		List<Vector3[]> holedatasVecs = new List<Vector3[]> ();
		// Each existing hole contributes its two wall points.
		foreach (HomeTypeCore.HoleData holedata in holedatas)
		{
			holedatasVecs.Add (new Vector3[]{ holedata.holeP0 , holedata.holeP1});
		}
		
		List<Vector3[]> residues = new List<Vector3[]> ();
		for (int i = 0; i < holedatasVecs.Count; i++)
		{
			//左侧
			if (i == 0)
			{
				residues.Add (new Vector3[]{v1 , holedatasVecs[i][0]});
			}
			//右侧
			if (i == holedatasVecs.Count - 1)
			{
				residues.Add (new Vector3[]{holedatasVecs[i][1] , v2});
			}
			//中间
			else
			{
				residues.Add (new Vector3[]{holedatasVecs[i][1] , holedatasVecs[i+1][0]});
			}
		}
		
		Vector3[] usedPoints = null;
		// When several stretches contain the foot, the last one found is used.
		foreach (Vector3[] vs in residues)
		{
			float temp;		
			Vector3 foot1 = HomeTypeCore.GeometryLib.GetFootpoint(foot,vs[0],vs[1],out temp);			
			if (temp >= 0 && temp <= 1)
			{
				usedPoints = new Vector3[]{vs[0],vs[1]};
			}
		}
		// When the foot falls in a free stretch between existing holes, that stretch replaces the
		// full wall as the span to test. It must be at least as long as the new hole.
		if (usedPoints != null)
		{
			if ((usedPoints [0] - usedPoints [1]).magnitude < size.x)
			{
				Debug.Log ("剩余区域的长度小于门或者窗的宽度");
				return false;
			}
			v1 = usedPoints [0];
			v2 = usedPoints [1];
		}
		// The allowed span is shrunk by half the width at each end, so the whole hole fits. On a
		// free 4 unit wall with a 0.9 door, the centre must lie between 0.45 and 3.55 from v1.
		v1 = HomeTypeCore.Utility.MovePointAlongDir (v1 , v2 - v1 , size.x * 0.5f);
		v2 = HomeTypeCore.Utility.MovePointAlongDir (v2 , v1 - v2 , size.x * 0.5f);
		
		float r0;
		// r0 outside 0..1 means part of the hole would stick past an end of the span.
		HomeTypeCore.GeometryLib.GetFootpoint(foot,v1,v2,out r0);
		if (r0 < 0 || r0 > 1)
		{
			Debug.Log("选择点超出范围"+v1+","+v2+","+foot+","+r0);
			return false;
		}

		return true;
	}
	

	/// <summary>
	/// Logs each outline point and changes nothing.
	/// </summary>
	void HoleFloor()
	{
		foreach(Vector3 v  in vs)
		{
			Debug.Log("----------->>>"+v);
		}
	}
}
