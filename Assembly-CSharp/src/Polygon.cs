/*
 * Keeps one editable floor-plan shape as data and regenerates its Unity objects from it. The data
 * is an ordered point list vs, optional sub-room loops, balcony data, doors and windows, stairs,
 * labels and posts. Editing methods change the lists and then call ReBuild, which destroys the
 * generated objects, bakes any root transform into the points, fixes the winding of closed shapes
 * and redraws everything. It then refreshes centre of gravity, area, lights, measures and the
 * load-parameter record in Database. Drawing goes through the PL_PolygonDraw made only by the
 * six-argument constructor, and SetParams should run before the first rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Polygon
{
	/// <summary>
	/// 绘制多边形类
	/// </summary>
    PL_PolygonDraw draw;
    /// <summary>
    /// 自定义数据
    /// </summary>
    public List<HomeTypeCore.PolySegment> polySegment;
    /// <summary>
    /// 外围点集
    /// </summary>
    public WholePolygon w_vs;
    /// <summary>
    /// 顶点集
    /// </summary>
    public List<Vector3> vs;
    /// <summary>
    /// 初始化数据
    /// </summary>
    private List<Vector3> zeroVS;
    /// <summary>
    /// 房间集
    /// </summary>
    public List<List<Vector3>> subvs;
    /// <summary>
    /// 房间颜色集
    /// </summary>
    public List<Color> subvsColor;
    /// <summary>
    /// 连接墙
    /// </summary>
    public List<String> divideWalls;
    /// <summary>
    /// Identifier set in the constructor from a hash of a new GUID. Other polygons list their
    /// divide walls by this string in divideWalls and find them with Utility.GetPolygonByMd5, so
    /// Copy gives each copy a fresh one.
    /// </summary>
    public String md5;
    /// <summary>
    /// 并集
    /// </summary>
    public List<List<PolygonClipperLib.IntPoint>> unions;
    /// <summary>
    /// 阳台墙体集合
    /// </summary>
    public List<int[]> balconyVsIndex;
    /// <summary>
    /// 阳台房间默认值
    /// </summary>
    public List<Vector3> balconyFaceVS;
    /// <summary>
    /// 内墙分割线
    /// </summary>
    public List<List<Vector3>> divideLines;
    /// <summary>
    /// 连接点
    /// </summary>
    public List<int> LinkPolys;
    /// <summary>
    /// 连接线
    /// </summary>
    public List<int> LinkLines;
    /// <summary>
    /// 材质
    /// </summary>
    public String faceObjMat;
    /// <summary>
    /// Material names, with Mid-suffixed counterparts below. Copy assigns these list references
    /// straight to the copy, so changing an element in one polygon's list also changes it in the
    /// copy.
    /// </summary>
    public String balconyfaceObjMat;
    public List<String> faceSubObjsMat;
    public List<String> wallInnerObjsMat;
    public List<String> wallOutterObjsMat;
    public List<String> wallLineObjsMat;
    public List<String> wallLineOutsideObjsMat;
    public List<String> wallLineOtherObjsMat;
    public String faceObjMatMid;
    public String balconyfaceObjMatMid;
    public List<String> faceSubObjsMatMid;
    public List<String> wallInnerObjsMatMid;
    public List<String> wallOutterObjsMatMid;
    public List<String> wallLineObjsMatMid;
    public List<String> wallLineOutsideObjsMatMid;
    public List<String> wallLineOtherObjsMatMid;
    /// <summary>
    /// Wall heights per line. Like the material lists, Copy shares these lists with the copy by
    /// reference instead of duplicating them.
    /// </summary>
    public List<float> wallLineHeights;
    public List<float> wallLineHeightsOutside;
    public List<float> wallLineHeightsOther;
    /// <summary>
    /// 默认灯光
    /// </summary>
    public string defaultLight = string.Empty;
    /// <summary>
    /// 是否闭合
    /// </summary>
    public bool isLoop;
    /// <summary>
    /// 是否是阳台
    /// </summary>
    public bool isBalcony;
    /// <summary>
    /// 重心
    /// </summary>
    public Vector3 gc;
    /// <summary>
    /// 面积
    /// </summary>
    public float area;
    /// <summary>
    /// 中心点是否在内部
    /// </summary>
    public bool gcInOut;
    /// <summary>
    /// 面对象的Mesh
    /// </summary>
    public Mesh meshFace;
    /// <summary>
    /// Mesh法线
    /// </summary>
    public Vector3 meshNormal;
    /// <summary>
    /// 辅助线
    /// </summary>
    public HomeTypeCore.GLDrawLine glDrawLine;
    /// <summary>
    /// 辅助线(灰色)
    /// </summary>
    public HomeTypeCore.GLDrawLine measureGL;
    /// <summary>
    /// 标注
    /// </summary>
    public PolygonMeasureObject pm;
    /// <summary>
    /// 门窗
    /// </summary>
    public List<HomeTypeCore.HoleData> holes;
    /// <summary>
    /// Written only by ReBuild__, from GetConvexClosurePackage(vs). There, the index order of its
    /// first two entries decides whether vs is reversed.
    /// </summary>
    public List<HomeTypeCore.VectorIndex> convex;
    /// <summary>
    /// 该对象的ID
    /// </summary>
    public int id;
    /// <summary>
    /// 所属的根物体ID
    /// </summary>
    public int rootId;
    /// <summary>
    /// 公共边
    /// </summary>
    public List<HomeTypeCore.Segment> commBorders;
    
    /// <summary>
    /// 标记的文本
    /// </summary>
    public tk2dTextMesh measureValueText;
    /// <summary>
    /// 角度
    /// </summary>
    public tk2dTextMesh measureValueTextAngle;
    /// <summary>
    /// 为创建的标记的父物体
    /// </summary>
    public GameObject measureContainer;
    /// <summary>
    /// 主摄像机
    /// </summary>
    public Camera camera;
    /// <summary>
    /// 灯光信息
    /// </summary>
    public List<Vector3> lightPos;
    /// <summary>
    /// Kept parallel to lightPos and lightID. ReBuild recreates all three lists and appends one
    /// entry to each per lit room, so position i in each list describes the same light.
    /// </summary>
    public List<Quaternion> lightRotation;
    public List<string> lightID;
    /// <summary>
    /// 新增，所该图形是在哪一个层次
    /// </summary>
    public int buildLayer;
    /// <summary>
    /// z轴方向的厚度
    /// </summary>
    public float layerHeight;
    /// <summary>
    /// 是否是错层
    /// </summary>
    public bool isStaggered;
    /// <summary>
    /// 错层高度
    /// </summary>
    public float staggeredHeight;
    /// <summary>
    /// 子多边形是否错层
    /// </summary>
    public List<bool> isSubStaggered;
    /// <summary>
    /// 子多边形错层高度
    /// </summary>
    public List<float> subStaggeredHeight;
    /// <summary>
    /// 错层材质
    /// </summary>
    private Material staggeredMaterial;
    /// <summary>
    /// Both staggered materials are loaded by path in the six-argument constructor. Resources.Load
    /// returns null for a missing asset, which leaves the field null.
    /// </summary>
    private Material staggeredMaterial2;
    /// <summary>
    /// 一根墙里面的体
    /// </summary>
    public List<List<Vector3>> divideWallsVs;
    public List<DivideWalls> dwDatas;
    /// <summary>
    /// 单墙信息
    /// </summary>
    public SingleWallInfo swi;

    public List<Vector3[]> floorHoles;
    public List<Vector3[]> ceilingHoles;
    /// <summary>
    /// 楼梯数据
    /// </summary>
    public List<HomeTypeCore.StairsData> stairsData;
    /// <summary>
    /// Objects drawn for stairsData, in the same order. ClearAllGameObjects destroys and empties
    /// this list on every rebuild, and RecordHold and HoleSelectObject carry a selection across a
    /// rebuild by position in this list.
    /// </summary>
    public List<GameObject> stairsObjs;
    /// <summary>
    /// 标签数据
    /// </summary>
    public List<HomeTypeCore.LabelData> labelData;
    /// <summary>
    /// Label objects built by CreateLabelObj, destroyed and recreated with each rebuild like
    /// stairsObjs.
    /// </summary>
    public List<GameObject> labelObjs;
    /// <summary>
    /// 柱子数据
    /// </summary>
    public List<HomeTypeCore.PostData> postData;
    /// <summary>
    /// Post objects from both CreatePostObj overloads, destroyed and emptied by
    /// ClearAllGameObjects.
    /// </summary>
    public List<GameObject> postObjs;
    /// <summary>
    /// 是否是柱子
    /// </summary>
    public bool isPost;
    /// <summary>
    /// Used when isPost is set: ReBuildPost redraws this polygon solely from pd.postVs through
    /// CreatePostObj(). Copy duplicates it field by field.
    /// </summary>
    public HomeTypeCore.PostData pd;
    /// <summary>
    /// Created with this polygon in the six-argument constructor. At the end of each ReBuild, its
    /// Modity call takes Database.pd.modelAndMatsLoadParam, and the returned value replaces it.
    /// </summary>
    private ModelLoadParamModify mlpm;
    /// <summary>
    /// 当前选择的obj创建的name
    /// </summary>
    string curSelectObjName;
    /// <summary>
    /// 保留楼梯临时选择的标记
    /// </summary>
    int holdArrIndex;
    /// <summary>
    /// 偏差
    /// </summary>
    private float deviation;
    /// <summary>
    /// 图形选择的颜色
    /// </summary>
    private Color[] csNormal;
    private Color[] csSelect;
    /// <summary>
    /// 选择面向上移动的距离
    /// </summary>
    private float selectZoffset;
    /// <summary>
    /// 墙体厚度
    /// </summary>
    private float homeWallThick;
    /// <summary>
    /// 层高
    /// </summary>
    private float homeHeight;
    private float[] elementZorder;
    /// <summary>
    /// Bare instance of the kind CopyData returns. No drawer, id or lists are set, so it holds data
    /// only and must not be rebuilt or asked for GetRoot, both of which read draw.
    /// </summary>
    public Polygon()
    {
    }

    /// <summary>
    /// Wraps the caller's list directly, so edits through vs also change that list. As with the
    /// empty constructor, draw stays unset.
    /// </summary>
    public Polygon(List<Vector3> vs)
    {
        this.vs = vs;
    }

    public Polygon(Camera camera, tk2dTextMesh measureValueText, tk2dTextMesh measureValueTextAngle, GameObject measureContainer, string defautLight, int bLayer)
    {
        //	单个图形的绘制类
        draw = new PL_PolygonDraw(this);
        // Must come after the drawer is created, because GetRoot reads draw.root. The id is the
        // root's instance ID; CreateGameObject copies it into each ElementController.rootID, and
        // ReBuildColor and ReBuildPosition compare against it.
        id = GetRoot.GetInstanceID();
        this.camera = camera;
        this.measureValueText = measureValueText;
        this.measureValueTextAngle = measureValueTextAngle;
        this.measureContainer = measureContainer;
        this.buildLayer = bLayer;
        defaultLight = defautLight;
        glDrawLine = new HomeTypeCore.GLDrawLine();
        glDrawLine.zOffset = -0.8f;

        measureGL = new HomeTypeCore.GLDrawLine();
        pm = new PolygonMeasureObject(this.measureGL, this);
        vs = new List<Vector3>();
        holes = new List<HomeTypeCore.HoleData>();
        balconyVsIndex = new List<int[]>();
        subvsColor = new List<Color>();
        divideWalls = new List<string>();
        // A fresh GUID hashed per instance gives each polygon its own md5 for divideWalls lookups.
        md5 = HomeTypeCore.Utility.MD5Encrypt(Guid.NewGuid().ToString());
        unions = new List<List<PolygonClipperLib.IntPoint>>();
        mlpm = new ModelLoadParamModify(this);
        stairsData = new List<HomeTypeCore.StairsData>();
        stairsObjs = new List<GameObject>();
        labelObjs = new List<GameObject>();
        postObjs = new List<GameObject>();
        isSubStaggered = new List<bool>();
        subStaggeredHeight = new List<float>();
        Debug.Log("divideWalls=" + divideWalls);

        // Loaded by Resources path; a missing asset leaves null through the as cast.
        staggeredMaterial = Resources.Load("Materials/staggered") as Material;
        staggeredMaterial2 = Resources.Load("Materials/staggered2") as Material;
    }

    /// <summary>
    /// 是否多边形本身有错误
    /// </summary>
    public bool IsError
    {
        // Reads from the drawer, so it needs an instance made by the six-argument constructor.
        get { return draw.IsError; }
    }

    /// <summary>
    /// Find out the index by obj
    /// </summary>
    /// <returns>The subobj index.</returns>
    /// <param name="obj">Object.</param>
    public int FindSubObjIndex(GameObject obj)
    {
        return -1;
    }

    public GameObject GetRoot
    {
        // Root object owned by the drawer. CreateGameObject parents every element object to it,
        // ReBuild reads its transform matrix, and ClearAllGameObjects(true) destroys it.
        get { return draw.root; }
    }

    public int vsLen
    {
        get { return vs.Count; }
    }

    /// <summary>
    /// Sets the parameters after create new polyogn
    /// </summary>
    /// <param name="deviation">Deviation.误差</param>
    /// <param name="selectZoffset">S置选择状态下沿着z轴移动的位</param>
    /// <param name="homeWallThick">墙厚</param>
    /// <param name="homeHeight">层高</param>
    /// <param name="csNormal">普通状态的颜色</param>
    /// <param name="csSelect">选择状态的颜色</param>
    public void SetParams(float deviation, float selectZoffset, float homeWallThick, float homeHeight, Color[] csNormal, Color[] csSelect, float[] elementZorder)
    {
        // These values are read later: deviation by ReBuild's centre-of-gravity test,
        // selectZoffset by ReBuildPosition and homeWallThick by CreateDoorByDoorDirction.
        this.deviation = deviation;
        this.selectZoffset = selectZoffset;
        this.homeWallThick = homeWallThick;
        this.homeHeight = homeHeight;
        this.csNormal = csNormal;
        this.csSelect = csSelect;
        this.elementZorder = elementZorder;
    }

    /// <summary>
    /// 增加一个点
    /// </summary>
    /// <param name="v">点</param>
    public void Add(Vector3 v)
    {
        // Appends and draws the point at once; from the second point on, it also draws the segment
        // back to the previous point. E.g. the third Add draws Point_2 and Line_1_2. The closing
        // edge back to index 0 appears only when ReBuild runs with isLoop set.
        vs.Add(v);
        
        CreatePointObj(vs.Count - 1);
        if (vs.Count > 1)
            CreateSegmentObj(vs.Count - 2, vs.Count - 1);
    }

    /// <summary>
    /// Ends the sets
    /// </summary>
    public void PointEnd()
    {
        // Marks the shape closed before rebuilding, so ReBuild draws the closing segment and the
        // face and may reverse vs to its normal winding.
        isLoop = true;
        ReBuild(null, HomeTypeCore.ElementType.None);
    }

    /// <summary>
    /// Creates the point object.
    /// </summary>
    /// <param name="index">Index.</param>
    private void CreatePointObj(int index)
    {
        // Balcony points are named with a balcony_ tag, e.g. Point_balcony_3. The single
        // VectorIndex pairs the position with its index, so the drawn object knows which vertex it
        // stands for.
        string isBalcnonyTag = string.Empty;
        if (isBalcony)
            isBalcnonyTag = "balcony_";

        string point_name = "Point_" + isBalcnonyTag + index;
        HomeTypeCore.VectorIndex[] vis = new HomeTypeCore.VectorIndex[1] { new HomeTypeCore.VectorIndex(vs[index], index) };

        draw.DrawPoint(point_name, vs[index], vis);
    }

    /// <summary>
    /// Creates the segment obj.
    /// </summary>
    /// <param name="index0">Index0.</param>
    /// <param name="index1">Index1.</param>
    private void CreateSegmentObj(int index0, int index1)
    {
        // Tag priority: a pair listed in balconyVsIndex is named with hide_ even on a balcony,
        // e.g. Line_hide_2_3. Other balcony segments get Line_balcony_2_3, and all remaining
        // segments get Line_2_3.
        string hideTag = string.Empty;
        if (isBalcony)
        {
            hideTag = "balcony_";
        }
        if (CheckSegmentIsHide(index0, index1) != null)
        {
            hideTag = "hide_";
        }

        string seg_name = "Line_" + hideTag + index0 + "_" + index1;
        HomeTypeCore.VectorIndex[] vis = new HomeTypeCore.VectorIndex[2] {
            new HomeTypeCore.VectorIndex(vs[index0], index0),
            new HomeTypeCore.VectorIndex(vs[index1], index1)
        };

        draw.DrawLine("Line_" + hideTag + index0 + "_" + index1, vs[index0], vs[index1], vis);
    }

    /// <summary>
    /// Returns the stored array itself, so SetHideSegment can remove that exact entry. The match is
    /// order-sensitive: a lookup of (3,2) does not find a stored {2,3}.
    /// </summary>
    private int[] CheckSegmentIsHide(int index0, int index1)
    {
        if (balconyVsIndex != null)
        {
            foreach (int[] arr in balconyVsIndex)
            {
                if (index0 == arr[0] && index1 == arr[1])
                    return arr;
            }
        }
        return null;
    }

    /// <summary>
    /// Sets the hide segment.
    /// </summary>
    /// <param name="index0">Index0.</param>
    /// <param name="index1">Index1.</param>
    public void SetHideSegment(int index0, int index1)
    {
        // Toggles the pair: calling it twice with the same indices first adds and then removes the
        // entry. Segment names change only when the next rebuild calls CreateSegmentObj.
        int[] indexs = new int[2] { index0, index1 };

        int[] ret = CheckSegmentIsHide(index0, index1);

        if (ret != null)
        {
            balconyVsIndex.Remove(ret);
        }
        else
        {
            balconyVsIndex.Add(indexs);
        }
    }

    /// <summary>
    /// 创建子图案
    /// </summary>
    private void CreateSubFaceObj(List<List<Vector3>> subs)
    {
        // Walks subvs and draws and numbers only loops that triangulate to at least one index.
        // With three loops where the second yields nothing, the faces are face_subvs_0 and
        // face_subvs_1, and the number passed to the drawer no longer equals the loop's position
        // in subvs.
        int indexCount = 0;
        foreach (List<Vector3> list in subvs)
        {
            var ee = PolyToTriangles.TriangulateIndex(list.ToArray(), null);
            if (ee != null && ee.Length > 0)
            {
                string name = "face_subvs_" + indexCount;
                draw.DrawSubFace(name, list, indexCount);

                indexCount++;
            }
        }
    }

    /// <summary>
    /// Creates the face object
    /// </summary>
    private void CreateFaceObj(List<Vector3> vs)
    {
        // Triangulation here only decides whether to draw. When TriangulateIndex returns null or
        // an empty array, no face object is made.
        var ss = PolyToTriangles.TriangulateIndex(vs.ToArray(), null);
        if(ss != null && ss.Length > 0)
        {
            draw.DrawFace("face_", vs);
        }
    }

    /// <summary>
    /// Same test as CreateFaceObj, drawn under the face_balcony name from the given balcony points.
    /// </summary>
    private void CreateBalconyFaceObj(List<Vector3> vs)
    {
        var ss = PolyToTriangles.TriangulateIndex(vs.ToArray(), null);
        if (ss != null && ss.Length > 0)
        {
            draw.DrawFace("face_balcony", vs);
        }
    }
    public void CreateDoorByDoorDirction(HomeTypeCore.HoleData hd, Vector3 v0, Vector3 v1, out Vector3[] vertices,out int[] triangles,
                                         out Vector2[] uvs)
    {
        // Builds a four-vertex door-swing quad on the edge v0→v1. The centre is at fraction
        // hd.rate along the edge, e.g. rate 0.25 on (0,0)→(4,0) gives (1,0). The ends are then
        // moved half of hd.width from that centre in each direction along the edge.
        Vector3 dir = v1 - v0;
        Debug.Log("dirdirdir==" + dir);
        // Perpendicular to the edge in the plan: Cross(-forward, dir) for dir (1,0,0) gives
        // (0,-1,0).
        Vector3 wallDir = Vector3.Cross(-Vector3.forward, dir).normalized;
        Vector3 rateP = Vector3.Lerp(v0, v1, hd.rate);
        Debug.LogError("中间位置" + rateP);
        v0 = HomeTypeCore.Utility.MovePointAlongDir(rateP, -dir, hd.width * 0.5f);
        v1 = HomeTypeCore.Utility.MovePointAlongDir(rateP, dir, hd.width * 0.5f);
        HomeTypeCore.Quads q = HomeTypeCore.Quads.ParseQuads(v0, v1);

        float wallThick = homeWallThick;

        // Distance used to push one long side of the quad off the edge: 1 minus the wall
        // thickness, e.g. 0.8 for a thickness of 0.2.
        float rr = 1 - wallThick;
        // IN moves the v0/v3 pair along wallDir. Any other direction moves the v1/v2 pair along
        // -wallDir, so the quad lies on the opposite side of the edge.
        if((hd.doorDirction & HomeTypeCore.DoorDirction.IN) == HomeTypeCore.DoorDirction.IN)
        {
            Debug.Log("表示门向里开");
            q.v0 = HomeTypeCore.Utility.MovePointAlongDir(q.v0, wallDir, rr);
            q.v3 = HomeTypeCore.Utility.MovePointAlongDir(q.v3, wallDir, rr);
        }
        else
        {
            Debug.Log("表示门向里开");
            q.v1 = HomeTypeCore.Utility.MovePointAlongDir(q.v1, -wallDir, rr);
            q.v2 = HomeTypeCore.Utility.MovePointAlongDir(q.v2, -wallDir, rr);
        }

        vertices = new Vector3[] { q.v0, q.v1, q.v2, q.v3 };
        triangles = PolyToTriangles.TriangulateIndex(
                               vertices, null);
        // Each IN/OUT with LEFT/RIGHT combination rotates the same four UV corners round the quad,
        // so the texture's hinge side follows the door. A direction matching none of the four
        // leaves every UV at (0,0), the array's default.
        uvs = new Vector2[4];
        if ((hd.doorDirction & HomeTypeCore.DoorDirction.IN) == HomeTypeCore.DoorDirction.IN
            && (hd.doorDirction & HomeTypeCore.DoorDirction.LEFT) == HomeTypeCore.DoorDirction.LEFT)
        {
            Debug.Log("表示门轴在左边,并且向内");
            uvs[0] = new Vector2(0, 0);
            uvs[1] = new Vector2(0, 1);
            uvs[2] = new Vector2(1, 1);
            uvs[3] = new Vector2(1, 0);
        }
        else if ((hd.doorDirction & HomeTypeCore.DoorDirction.OUT) == HomeTypeCore.DoorDirction.OUT
           && (hd.doorDirction & HomeTypeCore.DoorDirction.LEFT) == HomeTypeCore.DoorDirction.LEFT)
        {
            Debug.Log("表示门轴在左边,并且向外");
            uvs[2] = new Vector2(0, 0);
            uvs[3] = new Vector2(0, 1);
            uvs[0] = new Vector2(1, 1);
            uvs[1] = new Vector2(1, 0);
        }
        else if ((hd.doorDirction & HomeTypeCore.DoorDirction.IN) == HomeTypeCore.DoorDirction.IN
            && (hd.doorDirction & HomeTypeCore.DoorDirction.RIGHT) == HomeTypeCore.DoorDirction.RIGHT)
        {
            Debug.Log("表示门轴在右边,并且向内");
            uvs[3] = new Vector2(0, 0);
            uvs[2] = new Vector2(0, 1);
            uvs[1] = new Vector2(1, 1);
            uvs[0] = new Vector2(1, 0);
        }
        else if ((hd.doorDirction & HomeTypeCore.DoorDirction.OUT) == HomeTypeCore.DoorDirction.OUT
           && (hd.doorDirction & HomeTypeCore.DoorDirction.RIGHT) == HomeTypeCore.DoorDirction.RIGHT)
        {
            Debug.Log("表示门轴在右边,并且向外");
            uvs[1] = new Vector2(0, 0);
            uvs[0] = new Vector2(0, 1);
            uvs[3] = new Vector2(1, 1);
            uvs[2] = new Vector2(1, 0);
        }
    }

    /// <summary>
    /// Draws with the door_ prefix. hd must already hold current center, holeP0 and holeP1 values;
    /// ReBuild and CreateDoorData compute these before calling.
    /// </summary>
    private void CreateDoorObj(HomeTypeCore.HoleData hd, Vector3 v0, Vector3 v1)
    {
        string pre = "door_";
        draw.DrawHoleObj(pre,hd,HomeTypeCore.ElementType.Door);
    }

    /// <summary>
    /// Window counterpart of CreateDoorObj, using the Window_ prefix and the same precondition on
    /// hd.
    /// </summary>
    private void CreateWindowObj(HomeTypeCore.HoleData hd, Vector3 v0, Vector3 v1)
    {
        string pre = "Window_";
        draw.DrawHoleObj(pre, hd, HomeTypeCore.ElementType.Window);
    }

    /// <summary>
    /// 重新创建
    /// 数据的改变
    /// </summary>
    public void ReBuild__(HomeTypeCore.VectorIndex[] changed, HomeTypeCore.ElementType type)
    {
        // Reduced rebuild: clears objects, orders vs by the hull indices and draws only the
        // outline face, with no points, segments or attachments.
        ClearAllGameObjects();
        convex = HomeTypeCore.GeometryLib.GetConvexClosurePackage(vs);
        // Needs at least two hull entries. vs is reversed in place when the first entry's index is
        // below the second's, e.g. indices 0 then 2.
        if((convex[0].index - convex[1].index) < 0)
        {
            Debug.Log("反转排序");
            vs.Reverse();
        }

        //	多边形面
        if (isLoop)
            CreateFaceObj(vs);
    }

    public void ReBuildPost(HomeTypeCore.VectorIndex[] changed, HomeTypeCore.ElementType holdSelectType)
    {
        // Sub-room points are matched while vs still holds the old position that ChangeSubvs
        // compares with, and only then is vs overwritten. The Vector2 cast drops z, so edited
        // points end up at z 0.
        if(changed != null)
        {
            foreach (HomeTypeCore.VectorIndex v in changed)
            {
                ChangeSubvs(vs[v.index], (Vector2)v.v);
                vs[v.index] = (Vector2)v.v;
            }
        }
        // Posts redraw only the single mesh from pd; no points, segments, faces or holes are built
        // for them.
        ClearAllGameObjects();
        

        CreatePostObj();
    }

    /// <summary>
    /// Shorthand overloads: no vertex changes, common-border check on, no polygon list for divide
    /// walls and no held selection.
    /// </summary>
    public void ReBuild()
    {
        ReBuild(null, HomeTypeCore.ElementType.None);
    }
    public void ReBuild(HomeTypeCore.VectorIndex[] changed, HomeTypeCore.ElementType type)
    {
        ReBuild(changed, type, true, null);
    }
    public void ReBuild(HomeTypeCore.VectorIndex[] changed, HomeTypeCore.ElementType type, bool checkCommBorders,List<Polygon> polygons)
    {
        ReBuild(changed, type, checkCommBorders, polygons, HomeTypeCore.ElementType.None, 0);
    }

    /// <summary>
    /// 表示图形改变
    /// </summary>
    /// <param name="changed"></param>
    public void ReBuild(HomeTypeCore.VectorIndex[] changed, HomeTypeCore.ElementType type, bool checkCommBorders,
                        List<Polygon> polygons,HomeTypeCore.ElementType holdSelectType,int holdId)
    {
        // Posts take their own path and skip all the outline work below.
        if (isPost)
        {
            ReBuildPost(changed, holdSelectType);
            return;
        }
        // Copy of the positions before this rebuild. The balcony step below matches against it to
        // carry moved corners into balconyFaceVS.
        List<Vector3> oldvs = Utility.CopyVectorList(vs);
        // A root transform other than identity is baked into the stored coordinates, each result
        // passed through PolygonOperation.Specification. ClearAllGameObjects then drops the old
        // objects, and new ones are built from the updated data.
        Matrix4x4 localToWorldMat = GetRoot.transform.localToWorldMatrix;
        if (localToWorldMat != Matrix4x4.identity)
        {
            List<Vector3> old = HomeTypeCore.Utility.CopyVs(vs);
            for (int i = 0; i < vs.Count; i++)
            {
                vs[i] = PolygonOperation.Specification(localToWorldMat.MultiplyPoint(vs[i]));
            }
            // The sub-rooms and linked divide walls get the same full root transform as the
            // outline, so rotation and scale are carried over to them as well.
            if (subvs != null)
            {
                foreach (List<Vector3> v3s in subvs)
                {
                    for (int i = 0; i < v3s.Count; i++)
                        v3s[i] = PolygonOperation.Specification(localToWorldMat.MultiplyPoint(v3s[i]));
                }
            }

            // Divide walls named in divideWalls are looked up by md5 in polygons, moved with this
            // polygon's matrix and rebuilt with defaults. Names with no match are skipped.
            foreach (string md5 in divideWalls)
            {
                Polygon poly = Utility.GetPolygonByMd5(polygons, md5);
                if (poly != null)
                {
                    for (int i = 0; i < poly.vs.Count; i++)
                        poly.vs[i] = PolygonOperation.Specification(localToWorldMat.MultiplyPoint(poly.vs[i]));
                    poly.ReBuild(null, HomeTypeCore.ElementType.None);
                }
            }
        }
        // Balcony face points take the same matrix but go through a Vector2 cast, so their z
        // becomes 0.
        if(localToWorldMat != Matrix4x4.identity && balconyFaceVS != null)
        {
            for(int i = 0; i < balconyFaceVS.Count; i++)
            {
                Debug.Log("奇怪");
                balconyFaceVS[i] = (Vector2)localToWorldMat.MultiplyPoint(balconyFaceVS[i]);
            }
        }
        
        // Edits are applied after the transform bake, so each changed entry's v is taken as a
        // final position. Sub-room points are updated first because ChangeSubvs finds them by the
        // old vs value.
        if (changed != null)
        {
            foreach (HomeTypeCore.VectorIndex v in changed)
            {
                ChangeSubvs(vs[v.index], (Vector2)v.v);
                vs[v.index] = (Vector2)v.v;
            }
        }

        // Carries balcony corners along with the outline: for each old outline point, the first
        // balcony point within 0.01 takes the new position at the same index. E.g. if vs[2] moved
        // from (3,0) to (3,1), a balcony point at (3,0.005) becomes (3,1). The index pairing holds
        // because vs is not reordered until after this step.
        if(balconyFaceVS != null)
        {
            for (int i = 0; i < oldvs.Count; i++)
            {
                for(int c = 0; c < balconyFaceVS.Count; c++)
                {
                    Debug.Log("修改阳台面的顶点" + (balconyFaceVS[c] - oldvs[i]).magnitude);
                    if ((balconyFaceVS[c] - oldvs[i]).magnitude < 0.01f)
                    {
                        balconyFaceVS[c] = vs[i];
                        break;
                    }
                }
            }
        }

        // The held stair's position in stairsObjs is recorded now, before ClearAllGameObjects
        // destroys the objects whose instance IDs it is matched by.
        RecordHold(holdSelectType,holdId);
        ClearAllGameObjects();
        // Closed shapes are brought to one winding by reversing vs whenever GetPolyOrientation
        // returns true. Holes are re-found further down by position, not by index.
        if (isLoop && PL_Polygon.GetPolyOrientation(vs))
            vs.Reverse();

        // Point i is drawn together with the segment from i-1, so n points give n points and n-1
        // segments here.
        for (int i = 0; i < vs.Count; i++)
        {
            CreatePointObj(i);
            if (i > 0)
                CreateSegmentObj(i - 1, i);
        }

        // The closing segment is added only for closed shapes with more than two points.
        if (isLoop && vs.Count > 2)
        {
            CreateSegmentObj(vs.Count - 1, 0);
        }


        // Face choice: sub-rooms when subvs has entries; otherwise the outline when closed.
        // Failing both, a balcony whose subvs is null gets balconyFaceVS, provided it has at least
        // three points.
        if (subvs != null && subvs.Count > 0)
            CreateSubFaceObj(subvs);
        else if (isLoop)
            CreateFaceObj(vs);
        else if(isBalcony && subvs == null && balconyFaceVS != null && balconyFaceVS.Count > 2)
        {
            CreateBalconyFaceObj(balconyFaceVS);
        }
            
        // Balconies get no doors or windows. Each hole's stored end points are looked up in vs by
        // position; a found index replaces the stored one, and a miss keeps the old index. End
        // points, center and hole edges are then recomputed from rate and width, e.g. rate 0.5 on
        // a 4-unit edge puts center 2 units from v0.
        if (holes != null && !isBalcony)
        {
            foreach (HomeTypeCore.HoleData data in holes)
            {
                int index0 = Utility.AboutIndexOf(vs, data.v0);
                int index1 = Utility.AboutIndexOf(vs, data.v1);
                if (index0 >= 0)
                    data.index0 = index0;
                if (index1 >= 0)
                    data.index1 = index1;
                Debug.Log("刷新门窗数据=" + data.index0 + "," + index0);
                data.v0 = vs[data.index0];
                data.v1 = vs[data.index1];
                data.center = Vector3.Lerp(data.v0, data.v1, data.rate);
                // holeP0 lies half the width from center toward v0, and holeP1 the same distance
                // toward v1.
                data.holeP0 = HomeTypeCore.Utility.MovePointAlongDir(data.center, (data.v0 - data.v1), data.width * 0.5f);
                data.holeP1 = HomeTypeCore.Utility.MovePointAlongDir(data.center, (data.v1 - data.v0), data.width * 0.5f);
                if (data.type == HomeTypeCore.HoleType.Door)
                {
                    CreateDoorObj(data, data.v0, data.v1);
                }
                else if (data.type == HomeTypeCore.HoleType.Window)
                {
                    CreateWindowObj(data, data.v0, data.v1);
                }
            }
        }
        // Stair footprints are recomputed from floorRect. Its centre takes the root matrix, and
        // the corners are laid out min-min, min-max, max-max, max-min. When rectRotation is not 0,
        // the corners are rotated by it about the rectangle's centre.
        if (stairsData != null && !isBalcony)
        {
            foreach (HomeTypeCore.StairsData sd in stairsData)
            {
                Debug.Log("刷新楼梯数据");
                if (localToWorldMat != Matrix4x4.identity)
                {
                    sd.floorRect.center = localToWorldMat.MultiplyPoint(sd.floorRect.center);
                }
                Rect rect = sd.floorRect;
                Vector3[] floorPos = new Vector3[4];
                floorPos[0] = new Vector3(rect.xMin, rect.yMin, 0);
                floorPos[1] = new Vector3(rect.xMin, rect.yMax, 0);
                floorPos[2] = new Vector3(rect.xMax, rect.yMax, 0);
                floorPos[3] = new Vector3(rect.xMax, rect.yMin, 0);
                if (sd.rectRotation != 0)
                {
                    floorPos = HomeTypeCore.Utility.RotateVS(floorPos, sd.rectRotation, rect.center);
                }

                Debug.Log("------------------------------------------------------------");
                Utility.PrintVector(sd.floorHole);

                sd.floorHole = floorPos;
                sd.ceilingHole = floorPos;

                // worldCenter is the midpoint of corners 0 and 3, turned 90 degrees about the x
                // axis. E.g. an unrotated rect from (0,2) to (2,4) gives midpoint (1,2,0), which
                // becomes (1,0,2).
                Quaternion rotation = Quaternion.AngleAxis(90, Vector3.right);
                sd.worldCenter = rotation * ((floorPos[0] + floorPos[3]) / 2);

                sd.worldRotation = Quaternion.identity;
                CreateStairsObj(sd);
            }
        }

        // Label positions take the root matrix, and each label is redrawn, which also gives it a
        // new objId.
        if (labelData != null && !isPost)
        {
            foreach (HomeTypeCore.LabelData ld in labelData)
            {
                if (localToWorldMat != Matrix4x4.identity)
                {
                    ld.position = localToWorldMat.MultiplyPoint(ld.position);
                }
                CreateLabelObj(ld);
            }
        }
        // Attached posts are handled like stairs: the footprint centre takes the root matrix, and
        // CreatePostObj rebuilds the mesh from floorRect.
        if(postData != null)
        {
            foreach (HomeTypeCore.PostData pd in postData)
            {
                if (localToWorldMat != Matrix4x4.identity)
                {
                    pd.floorRect.center = localToWorldMat.MultiplyPoint(pd.floorRect.center);
                }
                CreatePostObj(pd);
            }
        }

        //计算体心
        gc = HomeTypeCore.GeometryLib.GetPolyCentreOfGravity(vs.ToArray());
        // gcInOut is true when IsPolygonOuterArc for the centre of gravity equals 0 within
        // deviation, the tolerance from SetParams.
        float outsideArc = HomeTypeCore.GeometryLib.IsPolygonOuterArc(gc, vs.ToArray(), deviation);
        gcInOut = HomeTypeCore.Utility.IsFloatEqual(outsideArc, 0, deviation) ? true : false;

        // Only closed shapes and balconies get an area; open lines get 0.
        if (isLoop || isBalcony)
            area = PL_Polygon.GetArea(vs);
        else
            area = 0;

        //灯光位置
        lightPos = new List<Vector3>();
        // When the shape is closed and a default light is set, a light goes at the centre of
        // gravity of each sub-room, or of the outline when subvs is null. Its z is set to minus
        // the height of buildLayer, and the result is turned 90 degrees about x. E.g. centre (2,3)
        // at layer height 3 gives (2,3,-3), stored as (2,3,3). An empty subvs list gives no
        // lights.
        lightRotation = new List<Quaternion>();
        lightID = new List<string>();

        if (isLoop && defaultLight != string.Empty)
        {
            List<List<Vector3>> subsLightPos = new List<List<Vector3>>();
            if (subvs != null)
                subsLightPos = subvs;
            else
                subsLightPos.Add(vs);
            foreach (List<Vector3> lightVs in subsLightPos)
            {
                Vector3 pos = HomeTypeCore.GeometryLib.GetPolyCentreOfGravity(lightVs.ToArray());
                pos.z = -Database.layerHeights[buildLayer];

                Quaternion rotation = Quaternion.AngleAxis(90, Vector3.right);

                lightPos.Add(rotation * pos);
                lightRotation.Add(Quaternion.Euler(0, 180, 180));
                lightID.Add("light");
            }
        }

        //自定义数据
        polySegment = HomeTypeCore.PolySegment.GetPolySegment(vs, id);

        //重新计算公共边
        if (checkCommBorders && !isBalcony && isLoop && !isPost)
            camera.GetComponent<CameraDesignController>().GetCommBorders(this);
        //	重画标记
        ShowAllMeasure(Database.showMeasure, Database.curBuildLayer);

        //计算面积辅助显示
        camera.GetComponent<CameraDesignController>().GetAllArea();

        // Before this line, common borders are recomputed only when checkCommBorders is set and
        // the shape is closed and is neither a balcony nor a post. Measures are then redrawn for
        // the current layer and total area refreshed. Finally, the load-parameter record in
        // Database is replaced with mlpm's result.
        Database.pd.modelAndMatsLoadParam = mlpm.Modity(Database.pd.modelAndMatsLoadParam);
        Debug.Log(Database.pd.modelAndMatsLoadParam);
        Debug.Log("**************" + balconyVsIndex.Count);
         // Re-selection runs last, so it points at the stair object created in this rebuild.
         if (holdSelectType != HomeTypeCore.ElementType.None)
                        HoleSelectObject(holdSelectType);
    }

    /// <summary>
    /// 保留选择对象
    /// </summary>
    /// <param name="holdSelectType">Hold select type.</param>
    private void HoleSelectObject(HomeTypeCore.ElementType holdSelectType)
    {
        // Only stairs are re-selected; a value of -1 means there is nothing to re-select.
        // holdArrIndex was found in the old stairsObjs and is used as an index into the new one.
        // The match holds while both lists follow stairsData order.
        Debug.Log(holdArrIndex);
        switch (holdSelectType)
        {
            case HomeTypeCore.ElementType.Stairs:
                if (holdArrIndex != -1)
                {
                    CameraDesignController.selected = new SelectedElement(stairsObjs[holdArrIndex], null, this, HomeTypeCore.ElementType.Stairs,
                                                                           stairsObjs[holdArrIndex].GetInstanceID(), 0);
                    camera.GetComponent<CameraDesignController>().ReBuildColorAndPosition();
                }
                break;
        }
    }


    private void ReSetBalconyHideBorder()
    {
    }
    /// <summary>
    /// 根据rootID来改变对象颜色
    /// </summary>
    /// <param name="rootID">Root I.</param>
    /// <param name="obj">Object.</param>
    /// <param name="type">Type.</param>
    public void ReBuildColor(int rootID, GameObject obj, HomeTypeCore.ElementType type, HomeTypeCore.VectorIndex[] vis)
    {
        // Every polygon resets its colours; only the one whose id equals rootID then highlights
        // obj. Calling this on all polygons therefore leaves at most that one highlighted.
        draw.ResetColor();
        if (id == rootID)
        {
            draw.SetColor(obj, type, vis);
        }
    }

    /// <summary>
    /// 初始化颜色
    /// </summary>
    /// <param name="c0">C0.</param>
    /// <param name="c1">C1.</param>
    /// <param name="c2">C2.</param>
    /// <param name="c3">C3.</param>
    /// <param name="c5">C5.</param>
    /// <param name="c6">C6.</param>
    /// <param name="c7">C7.</param>
    /// <param name="c8">C8.</param>
    private void ResetColor(Color c0, Color c1, Color c2, Color c3, Color c5, Color c6, Color c7, Color c8)
    {
    }

    /// <summary>
    /// 根据rootID来改变对象位置
    /// </summary>
    /// <param name="rootID">Root I.</param>
    /// <param name="obj">Object.</param>
    /// <param name="type">Type.</param>
    public void ReBuildPosition(int rootID, GameObject obj, HomeTypeCore.ElementType type)
    {
        // Lifts obj by selectZoffset along z only when this polygon owns the selection and the
        // type is a point, line, door, window or face. Other types, such as stairs, are not moved.
        ResetPosition();
        //选择根物体，但不是我
        if (rootID != id)
            return;
        //选择了当前的子物体
        if (type == HomeTypeCore.ElementType.Point || type == HomeTypeCore.ElementType.Line ||
            type == HomeTypeCore.ElementType.Door || type == HomeTypeCore.ElementType.Window)
        {
            obj.transform.position += Vector3.forward * selectZoffset;
        }

        if (type == HomeTypeCore.ElementType.Face)
        {
            obj.transform.position += Vector3.forward * selectZoffset;
        }
    }

    /// <summary>
    /// 前初始化位置
    /// </summary>
    private void ResetPosition()
    {
    }

    /// <summary>
    /// 显示线的标注
    /// </summary>
    /// <param name="showMeasure">标注显示</param>
    public void ShowAllMeasure(bool showMeasure,int layer)
    {
        // pm.Clear is called in every case. The measure is drawn only when showMeasure is on, the
        // shape is not a post, and layer equals buildLayer.
        pm.Clear();
        if (showMeasure && !isPost && layer == buildLayer)
            pm.MeasureLineLength(HomeTypeCore.PolygonMeasure.CreateMeasureData(vs, isLoop), vs, isLoop);
    }

    public void ShowFaceMeasure(Vector3 oldp, Vector3 newp, Vector3 horizon)
    {
        // The three points form a closed chain horizon, oldp, newp. Lengths for entries 0 and 1
        // are shown, with the angle at point 1 (oldp) between points 0 and 2.
        pm.Clear();
        List<Vector3> ccc = new List<Vector3>();
        ccc.Add(horizon);
        ccc.Add(oldp);
        ccc.Add(newp);
        List<Vector3[]> aaa = HomeTypeCore.PolygonMeasure.CreateMeasureData(ccc, true);
        Color lineColor = Database.measureLineColor;
        pm.MeasureLineLength(aaa, 0, lineColor);
        pm.MeasureLineLength(aaa, 1, lineColor);
        pm.MeasureLineAngle(ccc, 1, 0, 2, lineColor);
    }

    public void ShowLineMeasure(int s0, int s1, int ipre, int inext, Vector3 m0, Vector3 m1)
    {
        // Shows a segment being dragged. The segment s0–s1 is measured from the current vs.
        // Neighbour edges and corner angles come from a copy in which s0 and s1 are replaced by m0
        // and m1. A neighbour of -1, meaning an open end, skips that side.
        pm.Clear();
        List<Vector3[]> meas = HomeTypeCore.PolygonMeasure.CreateMeasureData(vs, isLoop);

        List<Vector3> cc = new List<Vector3>();
        cc.AddRange(vs);
        cc[s0] = m0;
        cc[s1] = m1;
        List<Vector3[]> mm = HomeTypeCore.PolygonMeasure.CreateMeasureData(cc, isLoop);

        Color lineColor = Database.measureLineColor;
        pm.MeasureLineLength(meas, s0, lineColor);

        if (ipre != -1)
        {
            pm.MeasureLineLength(mm, ipre, lineColor);
            pm.MeasureLineAngle(cc, s0, ipre, s1, lineColor);
        }
        if (inext != -1)
        {
            pm.MeasureLineLength(mm, s1, lineColor);
            pm.MeasureLineAngle(cc, s1, inext, s0, lineColor);
        }
    }

    public void ShowPointMeasure(int i0, int ipre, int inext, Vector3 move)
    {
        // Shows a vertex being dragged; the copy has i0 replaced by move. The incoming edge is
        // entry ipre and the outgoing edge is entry i0. The angle at i0 is shown only when both
        // neighbours exist.
        pm.Clear();
        List<Vector3[]> meas = HomeTypeCore.PolygonMeasure.CreateMeasureData(vs, isLoop);

        List<Vector3> cc = new List<Vector3>();
        cc.AddRange(vs);
        cc[i0] = move;
        List<Vector3[]> mm = HomeTypeCore.PolygonMeasure.CreateMeasureData(cc, isLoop);
        Color lineColor = Database.measureLineColor;

        if (ipre != -1)
        {
            pm.MeasureLineLength(mm, ipre, lineColor);
        }
        if (inext != -1)
        {
            pm.MeasureLineLength(mm, i0, lineColor);
        }
        if (ipre != -1 && inext != -1)
        {
            pm.MeasureLineAngle(cc, i0, ipre, inext, lineColor);
        }
    }

    /// <summary>
    /// 显示门窗标注
    /// </summary>
    /// <param name="foot">Foot.</param>
    public void ShowHoleMeasure(Vector3 foot, Vector3 v0, Vector3 v1)
    {
        // Measures the open chain v0, foot, v1, giving the two distances from the foot point to
        // the ends of the edge.
        List<Vector3> data = new List<Vector3>();
        data.Add(v0);
        data.Add(foot);
        data.Add(v1);
        pm.Clear();
        pm.MeasureLineLength(HomeTypeCore.PolygonMeasure.CreateMeasureData(data, false), data, false);
    }

    /// <summary>
    /// Rebuilds the hole.
    /// </summary>
    /// <param name="id">Identifier.ID</param>
    /// <param name="rate">Rate.门窗位置比例</param>
    /// <param name="index0">Index0.门窗所在的边的顶点索引</param>
    /// <param name="index1">Index1.</param>
    public void ReBuildHole(int id, float rate, int index0, int index1)
    {
        // Updates the first hole with this id; an unknown id changes nothing, yet the polygon is
        // still rebuilt. ReBuild then looks up the hole's stored v0 and v1 in vs again and
        // replaces index0 and index1 with any indices it finds.
        foreach (HomeTypeCore.HoleData hd in holes)
        {
            if (hd.id == id)
            {
                hd.rate = rate;
                hd.index0 = index0;
                hd.index1 = index1;
                break;
            }
        }

        ReBuild(null, HomeTypeCore.ElementType.None);
    }

    public void ReBuildStairs(int id, Vector3 pos, float angle)
    {
        ReBuildStairs(id, pos, angle, HomeTypeCore.ElementType.None, 0);
    }
    /// <summary>
    /// 在点击完成后
    /// </summary>
    /// <param name="id">Identifier.楼梯对象id</param>
    /// <param name="pos">Position.新的位置</param>
    /// <param name="angle">Angle.新的角度</param>
    public void ReBuildStairs(int id, Vector3 pos, float angle, HomeTypeCore.ElementType holdSelectType, int holdId)
    {
        // pos is an offset added to the rectangle centre, and angle is added to rectRotation; a
        // zero value leaves that part unchanged. The rebuild recreates the stair object and its
        // objId, skips common borders and carries the held selection.
        foreach (HomeTypeCore.StairsData sd in stairsData)
        {
            if (sd.objId == id)
            {
                if (pos != Vector3.zero)
                {
                    // E.g. a centre of (1,1) with pos (0.5,0) becomes (1.5,1); the rect keeps its
                    // size.
                    Vector3 center = (Vector3)sd.floorRect.center + pos;
                    sd.floorRect.center = center;
                }
                if (angle != 0 )
                {
                    sd.rectRotation += angle;
                }
                break;
            }
        }

        ReBuild(null, HomeTypeCore.ElementType.None, false, null, holdSelectType, holdId);
    }

    /// <summary>
    /// Rebuilds the label.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="pos">Position.</param>
    public void ReBuildLabel(int id, Vector3 pos)
    {
        // pos is added to the matched label's position as an offset, not set as a new position.
        // The rebuild skips common borders.
        foreach (HomeTypeCore.LabelData ld in labelData)
        {
            if (ld.objId == id)
            {
                ld.position += pos;
                Debug.Log("================" + ld.position);
                break;
            }
        }
        ReBuild(null, HomeTypeCore.ElementType.None, false, null);
    }

    /// <summary>
    /// 保留选择对象
    /// </summary>
    /// <param name="holdSelectType">Hold select type.</param>
    /// <param name="holdId">Hold identifier.</param>
    public void RecordHold(HomeTypeCore.ElementType holdSelectType, int holdId)
    {
        // Starts at -1, so a type other than Stairs, or an id not among the current stair objects,
        // leaves nothing to re-select.
        holdArrIndex = -1;
        int i;
        switch (holdSelectType)
        {
            case HomeTypeCore.ElementType.Stairs:
                if (stairsObjs != null)
                {
                    for (i = 0; i < stairsObjs.Count; i++)
                    {
                        if (stairsObjs[i].GetInstanceID() == holdId)
                        {
                            holdArrIndex = i;
                            break;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Clears all game objects.
    /// </summary>
    public void ClearAllGameObjects()
    {
        // DestroyImmediate removes the objects within this call, so none of the old ones remain
        // when the rebuild creates new ones.
        draw.Clear();

        foreach (GameObject go in stairsObjs)
        {
            UnityEngine.Object.DestroyImmediate(go);
        }
        stairsObjs.Clear();

        foreach (GameObject go in labelObjs)
        {
            UnityEngine.Object.DestroyImmediate(go);
        }
        labelObjs.Clear();

        foreach (GameObject go in postObjs)
        {
            UnityEngine.Object.DestroyImmediate(go);
        }
        postObjs.Clear();
    }

    public void ClearAllGameObjects(bool containRoot)
    {
        ClearAllGameObjects();
        // Destroying the root leaves GetRoot returning a destroyed object, so pass true only when
        // discarding the polygon.
        if (containRoot)
            UnityEngine.Object.DestroyImmediate(GetRoot);
        pm.Clear();
    }

    #region 对各个操作的适应处理

    public void RemovePoint(int index, out int subvsIndex, out int subvsElementIndex)
    {
        // Holes on the removed vertex are dropped while the indices still refer to the old vs. The
        // first sub-room list containing an exactly equal point loses it, and its position is
        // returned so AddPoint can put it back. A return of -1 and -1 means no sub-room held it.
        List<int> indexs = new List<int>();
        indexs.Add(index);
        RemoveHole(indexs);

        subvsIndex = -1;
        subvsElementIndex = -1;
        if (subvs != null)
        {
            for (int i = 0; i < subvs.Count; i++)
            {
                int indexss = subvs[i].IndexOf(vs[index]);
                if (indexss >= 0)
                {
                    subvs[i].Remove(vs[index]);
                    subvsIndex = i;
                    subvsElementIndex = indexss;
                    break;
                }
            }
        }

        vs.RemoveAt(index);
        ReBuild(null, HomeTypeCore.ElementType.None);
    }
    /// <summary>
    /// 插入一个点
    /// </summary>
    /// <param name="v">插入的点</param>
    /// <param name="index0">在该点之前的点</param>
    /// <param name="index1">在该点之后的点</param>
    public void AddPoint(Vector3 v, int index0, int index1, int subvsIndex, int subvsElementIndex)
    {
        // Inserting at index1 puts v just before the old vs[index1]. E.g. inserting on edge 2–3
        // gives v index 3 and moves the old point 3 to 4.
        vs.Insert(index1, v);
        // Hole indices are shifted and split after the list has grown, since ReAdjustDoorWindowPos
        // sizes its LoopData from the new count.
        ReAdjustDoorWindowPos(index1, v, "insert");
        Debug.Log("???????????????????????");
        AddSubvsPoint(subvsIndex, subvsElementIndex, v);

        ReBuild(null, HomeTypeCore.ElementType.None);
    }

    public void AddSubvsPoint(int subvsIndex, int subvsElementIndex, Vector3 v)
    {
        // A -1 in either index, as RemovePoint reports when no sub-room held the point, means
        // nothing is restored. A subvsIndex at or beyond the sub-room count is also ignored.
        if (subvsIndex != -1 && subvsElementIndex != -1)
        {
            if (subvs != null && subvs.Count > subvsIndex)
                subvs[subvsIndex].Insert(subvsElementIndex, v);
        }
    }

    public void AdjustHoleByInsertPoints(int insertPos, int num)
    {
        Debug.Log("@@@@@@@@@@" + insertPos + "," + num + "," + holes.Count + (insertPos == -1 || num == 0 || holes == null));
        // Shifts holes whose index1 lies beyond insertPos by num. E.g. with insertPos 3 and num 2,
        // a hole on 5–6 becomes 7–8, while one on 2–3 is unchanged. Nothing is redrawn.
        if (insertPos == -1 || num == 0 || holes.Count == 0)
            return;
        HomeTypeCore.LoopData aa = new HomeTypeCore.LoopData(vs.Count);
        aa.isLoop = isLoop;
        Debug.Log("@@@@@@@@@@??????????????" + holes.Count);
        foreach (HomeTypeCore.HoleData hd in holes)
        {
            Debug.Log("####" + hd.index1 + "," + insertPos);
            if (hd.index1 > insertPos)
            {
                Debug.Log("修改Hole索引" + hd.index1);
                hd.index0 += num;
                hd.index1 += num;
            }
        }
    }


    public void AddPoints(Vector3[] vvs, int index0, int index1)
    {
        // Inserts all points in order straight after index0, so vvs[0] lands at index0 + 1.
        // Nothing is redrawn, and holes are not adjusted.
        for (int i = 0; i < vvs.Length; i++)
            vs.Insert(index0 + 1 + i, vvs[i]);
    }

    public void AddLine(Vector3 v0, Vector3 v1, int index0, int index1)
    {
        // v0 goes in at index0, then v1 at index1 in the list already grown by the first insert.
        // Each AddPoint call runs its own rebuild.
        Debug.Log(index0 + "," + index1);
        AddPoint(v0, index0 - 1, index0, -1, -1);
        AddPoint(v1, index0, index1, -1, -1);
    }

    /// <summary>
    /// 调整门窗
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="p">P.</param>
    /// <param name="type">Type.</param>
    private void ReAdjustDoorWindowPos(int index, Vector3 p, string type)
    {
        // Runs after vs has grown, so the LoopData covers the new count; GetInsertIndex maps each
        // hole's old indices onto it.
        HomeTypeCore.LoopData ld = new HomeTypeCore.LoopData(vs.Count);
        if (type == "insert")
        {
            ld.Insert(index);
            foreach (HomeTypeCore.HoleData hole in holes)
            {
                hole.index0 = ld.GetInsertIndex(hole.index0);
                hole.index1 = ld.GetInsertIndex(hole.index1);
                // A distance of 2 means the new point landed inside the hole's edge, so the hole
                // moves to the half holding its centre. If the new point's fraction along the old
                // edge exceeds the hole's rate, the hole keeps index0 and ends at the new point;
                // otherwise it starts there. E.g. edge (0,0)→(4,0), rate 0.5, new point (3,0):
                // fraction 0.75, so the hole ends at the new point.
                if (ld.DistanceForward(hole.index0, hole.index1) == 2)
                {
                    float rate = (p - hole.v0).magnitude / (hole.v1 - hole.v0).magnitude;
                    if (rate > hole.rate)
                    {
                        hole.index1--;

                    }
                    else
                    {
                        hole.index0++;
                    }
                    // Rate is recomputed on the shorter edge from the unchanged centre; for the
                    // example above it is 2 / 3 ≈ 0.667.
                    hole.rate = (vs[hole.index0] - hole.center).magnitude / (vs[hole.index0] - vs[hole.index1]).magnitude;
                }
            }
        }
        else if (type == "delete")
        {

        }
    }
    #endregion

    /// <summary>
    /// 改变线长
    /// </summary>
    /// <returns>The seg length.</returns>
    /// <param name="vis">Vis.</param>
    /// <param name="len">Len.</param>
    /// <param name="type">0是两边 1表示沿着顺时针方向 2表示逆时针方向</param>
    public HomeTypeCore.VectorIndex[] ChangeSegLength(HomeTypeCore.VectorIndex[] vis, float len, int type)
    {
        // Sets the length of segment vis[0]→vis[1] to len by moving its ends along the unit
        // direction. Type 1 moves only the first end, type 2 only the second, and other values
        // split the difference. The new positions are written into the caller's vis array.
        Vector3 dir = vs[vis[1].index] - vs[vis[0].index];
        float diff = len - dir.magnitude;
        dir.Normalize();

        Debug.Log(len + "," + dir.magnitude + "," + diff);

        HomeTypeCore.VectorIndex[] bak = new HomeTypeCore.VectorIndex[vis.Length];
        bak[0] = vis[0].Copy();
        bak[1] = vis[1].Copy();

        // Returns copies of the first two entries taken before the change. Returns null, with no
        // rebuild, when the length already matches within 0.0001.
        if (Mathf.Abs(diff) > 0.0001f)
        {
            if (type == 1)
            {
                vis[0].v = HomeTypeCore.Utility.MovePointAlongDir(vs[vis[0].index], -dir, diff);
            }
            else if (type == 2)
            {
                vis[1].v = HomeTypeCore.Utility.MovePointAlongDir(vs[vis[1].index], dir, diff);
            }
            else
            {
                // E.g. a 4-unit segment set to 5 with type 0 moves each end 0.5 outward.
                diff /= 2;
                vis[0].v = HomeTypeCore.Utility.MovePointAlongDir(vs[vis[0].index], -dir, diff);
                vis[1].v = HomeTypeCore.Utility.MovePointAlongDir(vs[vis[1].index], dir, diff);
            }
            ReBuild(vis, HomeTypeCore.ElementType.None);
            return bak;
        }
        else
            return null;

    }

    /// <summary>
    /// Removes the stairs.根据id删除楼梯
    /// </summary>
    /// <param name="objId">Object identifier.</param>
    public void RemoveStairs(int objId)
    {
        // Removes the first stair with this objId. The rebuild runs even when none matches and
        // gives every remaining stair a new objId.
        HomeTypeCore.StairsData rr = null;
        foreach (HomeTypeCore.StairsData sd in stairsData)
        {
            if (sd.objId == objId)
            {
                rr = sd;
                break;
            }
        }
        if (rr != null)
            stairsData.Remove(rr);
        ReBuild(null, HomeTypeCore.ElementType.None, false, null);
    }

    /// <summary>
    /// Removes the erea.根据标签id删除标签
    /// </summary>
    /// <param name="objId">Object identifier.</param>
    public void RemoveLabel(int objId)
    {
        // Same as RemoveStairs, for labels: the first match is removed, then the polygon is
        // rebuilt without the common-border check.
        HomeTypeCore.LabelData remove = null;
        Debug.Log("##" + objId);
        foreach (HomeTypeCore.LabelData ld in labelData)
        {
            if (ld.objId == objId)
            {
                remove = ld;
                break;
            }
        }
        if (remove != null)
            labelData.Remove(remove);
        ReBuild(null, HomeTypeCore.ElementType.None, false, null);
    }

    public void RemoveLine(int index0, int index1)
    {
        // Holes on either end are dropped first; vs is then replaced by a new list without both
        // points.
        List<int> index = new List<int>();
        index.Add(index0);
        index.Add(index1);
        RemoveHole(index);

        List<Vector3> cc = new List<Vector3>();
        for (int i = 0; i < vs.Count; i++)
        {
            if (i != index0 && i != index1)
                cc.Add(vs[i]);
        }
        vs = cc;

        ReBuild(null, HomeTypeCore.ElementType.None);
    }

    private void RemoveHole(List<int> indexs)
    {
        //删除门窗点
        if (holes != null)
        {
            // Matches are collected and removed afterwards, since removing inside the index loop
            // would skip the entry after each removal.
            List<HomeTypeCore.HoleData> deleteHole = new List<HomeTypeCore.HoleData>();
            for (int i = 0; i < holes.Count; i++)
            {
                if (indexs.Contains(holes[i].index0) || indexs.Contains(holes[i].index1))
                {
                    deleteHole.Add(holes[i]);
                }
            }
            foreach (HomeTypeCore.HoleData hh in deleteHole)
            {
                holes.Remove(hh);
            }
        }
    }

    public void RemoveDoorWindow(int id)
    {
        if (holes != null)
        {
            // Every hole with this id is removed, then the polygon is rebuilt. When holes is null,
            // nothing happens.
            List<HomeTypeCore.HoleData> deleteHole = new List<HomeTypeCore.HoleData>();
            foreach (HomeTypeCore.HoleData hd in holes)
            {
                if (hd.id == id)
                    deleteHole.Add(hd);
            }

            foreach (HomeTypeCore.HoleData hh in deleteHole)
            {
                holes.Remove(hh);
            }
            ReBuild(null, HomeTypeCore.ElementType.None);
        }
    }

    public void RemoveAllDoorWindow()
    {
        // Empties the list without a rebuild, so drawn doors and windows remain until the next
        // ReBuild.
        holes.Clear();
    }

    /// <summary>
    /// 创建物体
    /// </summary>
    /// <returns>The game object.</returns>
    /// <param name="name">Name.</param>
    /// <param name="type">Type.</param>
    /// <param name="mesh">Mesh.</param>
    /// <param name="mat">Material.</param>
    /// <param name="vis">Vis.</param>
    /// <param name="zOffset">偏z轴</param>
    private GameObject CreateGameObject(string name, HomeTypeCore.ElementType type,
                                        Mesh mesh, Material mat, HomeTypeCore.VectorIndex[] vis, float zOffset)
    {
        // The collider shares the render mesh. The ElementController is filled with this polygon,
        // the type, the vertex indices and rootID = id, which selection code compares against.
        GameObject go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(ElementController));
        go.GetComponent<MeshFilter>().sharedMesh = go.GetComponent<MeshCollider>().sharedMesh = mesh;

        go.GetComponent<MeshRenderer>().sharedMaterial = mat;
        go.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.InvisibleCollider.ToString());
        // zOffset is applied before parenting. Assigning transform.parent keeps the world
        // position, so the offset is along world z.
        go.transform.position += Vector3.forward * zOffset;
        go.transform.parent = GetRoot.transform;

        ElementController ec = go.GetComponent<ElementController>();
        ec.polyController = this;
        ec.type = type;
        ec.camera = camera;
        ec.vis = vis;
        ec.rootID = id;

        return go;
    }
    
    private Vector2[] GetUV(Vector3[] vertices)
    {
        // Maps x and y to fractions of the screen size, e.g. x 960 on a 1920-wide screen gives u
        // 0.5.
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        Vector2[] uv = new Vector2[vertices.Length];
        for (int i = 0; i < uv.Length; i++)
        {
            uv[i] = new Vector2(vertices[i].x / screenWidth, vertices[i].y / screenHeight);
        }
        return uv;
    }

    /// <summary>
    /// Gets the next index.
    /// </summary>
    /// <returns>The next index.</returns>
    /// <param name="cur">Current.</param>
    public int GetNextIndex(int cur)
    {
        // Past the last vertex, wraps to 0 for closed shapes and returns -1 for open ones. With 5
        // points, the next of 4 is 0 when closed and -1 when open.
        return (cur + 1 > vs.Count - 1) ? (isLoop ? 0 : -1) : cur + 1;
    }

    /// <summary>
    /// 获取前一个
    /// </summary>
    /// <returns>The pre index.</returns>
    /// <param name="cur">Current.</param>
    public int GetPreIndex(int cur)
    {
        // Before index 0, wraps to the last index when closed and returns -1 when open. With 5
        // points, the previous of 0 is 4 or -1.
        return (cur - 1 < 0) ? (isLoop ? vs.Count - 1 : -1) : cur - 1;
    }

    /// <summary>
    /// 添加门窗
    /// </summary>
    public HomeTypeCore.HoleData CreateDoorData(float rate, int index0, int index1, HomeTypeCore.DoorDirction dir, HomeTypeCore.DoorWindowProperty dwp)
    {
        // Builds the door from dwp, including its direction, and draws it right away without a
        // rebuild. The next ReBuild re-derives its positions and recreates its object.
        HomeTypeCore.HoleData door = new HomeTypeCore.HoleData();
        door.rate = rate;
        door.index0 = index0;
        door.index1 = index1;
        door.width = dwp.width;
        door.height = dwp.height;
        door.rise = dwp.rise;
        door.doorDirction = dwp.dirction;
        door.type = HomeTypeCore.HoleType.Door;
        door.v0 = vs[door.index0];
        door.v1 = vs[door.index1];
        // The centre is at fraction rate along vs[index0]→vs[index1], e.g. rate 0.25 on
        // (0,0)→(4,0) gives (1,0). holeP0 and holeP1 lie half the width either side of it along
        // the edge.
        door.center = Vector3.Lerp(door.v0, door.v1, rate);
        door.holeP0 = HomeTypeCore.Utility.MovePointAlongDir(door.center, (door.v0 - door.v1), door.width * 0.5f);
        door.holeP1 = HomeTypeCore.Utility.MovePointAlongDir(door.center, (door.v1 - door.v0), door.width * 0.5f);
        door.modelurl = dwp.modelurl;
        door.mid = dwp.mid;
        door.maturls = dwp.maturls;
        door.mnames = dwp.mnames;
        door.animType = dwp.animType;
        door.setLayer = dwp.setLayer;
        door.iconMatResource = dwp.iconMatResource;

        holes.Add(door);
        CreateDoorObj(door, door.v0, door.v1);

        return door;
    }

    /// <summary>
    /// Creates the window data.
    /// </summary>
    /// <returns>The window data.</returns>
    /// <param name="rate">Rate.</param>
    /// <param name="index0">Index0.</param>
    /// <param name="index1">Index1.</param>
    /// <param name="dir">Dir.</param>
    public HomeTypeCore.HoleData CreateWindowData(float rate, int index0, int index1, HomeTypeCore.DoorDirction dir, HomeTypeCore.DoorWindowProperty dwp)
    {
        // Window counterpart of CreateDoorData: the same fields come from dwp, but the hole is
        // typed Window and drawn with the Window_ prefix.
        HomeTypeCore.HoleData window = new HomeTypeCore.HoleData();
        window.rate = rate;
        window.index0 = index0;
        window.index1 = index1;
        window.width = dwp.width;
        window.height = dwp.height;
        window.rise = dwp.rise;
        window.doorDirction = dwp.dirction;
        window.type = HomeTypeCore.HoleType.Window;
        window.v0 = vs[window.index0];
        window.v1 = vs[window.index1];
        window.center = Vector3.Lerp(window.v0, window.v1, rate);
        window.holeP0 = HomeTypeCore.Utility.MovePointAlongDir(window.center, (window.v0 - window.v1), window.width * 0.5f);
        window.holeP1 = HomeTypeCore.Utility.MovePointAlongDir(window.center, (window.v1 - window.v0), window.width * 0.5f);
        window.modelurl = dwp.modelurl;
        window.mid = dwp.mid;
        window.maturls = dwp.maturls;
        window.mnames = dwp.mnames;
        window.animType = dwp.animType;
        window.setLayer = dwp.setLayer;
        window.iconMatResource = dwp.iconMatResource;

        holes.Add(window);
        CreateWindowObj(window, window.v0, window.v1);

        return window;
    }

    /// <summary>
    /// Creates the stairs data.
    /// </summary>
    /// <param name="rect">Rect.</param>
    public void CreateStairsData(Rect rect, HomeTypeCore.DoorWindowProperty dwp)
    {
        if (stairsData == null)
            stairsData = new List<HomeTypeCore.StairsData>();
        // Corners are in min-min, min-max, max-max, max-min order, the same order ReBuild uses.
        // The UV corners in CreateStairsObj therefore line up either way.
        Vector3[] floorPos = new Vector3[4];
        floorPos[0] = new Vector3(rect.xMin, rect.yMin, 0);
        floorPos[1] = new Vector3(rect.xMin, rect.yMax, 0);
        floorPos[2] = new Vector3(rect.xMax, rect.yMax, 0);
        floorPos[3] = new Vector3(rect.xMax, rect.yMin, 0);

        HomeTypeCore.StairsData sd = new HomeTypeCore.StairsData();
        sd.floorRect = rect;
        // Floor and ceiling holes share one array, so changing an element of one changes the
        // other.
        sd.floorHole = floorPos;
        sd.ceilingHole = floorPos;
        sd.iconMatResource = dwp.iconMatResource;

        // Unsuffixed dwp values describe the step, suffix 2 the base and suffix 3 the fence.
        sd.stepMid = dwp.mid;
        sd.stepWidth = dwp.width;
        sd.stepHeight = dwp.height;
        sd.stepLength = dwp.length;
        sd.stepRise = dwp.rise;
        sd.stepModelurl = dwp.modelurl;

        sd.baseMid = dwp.mid2;
        sd.baseWidth = dwp.width2;
        sd.baseHeight = dwp.height2;
        sd.baseLength = dwp.length2;
        sd.baseRise = dwp.rise2;
        sd.baseModelurl = dwp.modelurl2;

        sd.fenceMid = dwp.mid3;
        sd.fenceWidth = dwp.width3;
        sd.fenceHeight = dwp.height3;
        sd.fenceLength = dwp.length3;
        sd.fenceRise = dwp.rise3;
        sd.fenceModelurl = dwp.modelurl3;

        sd.tilingNum = dwp.tilingNum;

        sd.setLayer = HomeTypeCore.LayerName.Stairs;

        // worldCenter is computed as in ReBuild: the midpoint of corners 0 and 3, turned 90
        // degrees about x.
        Quaternion rotation = Quaternion.AngleAxis(90, Vector3.right);
        sd.worldCenter = rotation * ((floorPos[0] + floorPos[3]) / 2);
        sd.worldRotation = Quaternion.identity;

        stairsData.Add(sd);

        CreateStairsObj(sd);
    }

    /// <summary>
    /// 创建楼梯
    /// </summary>
    /// <param name="sd">Sd.</param>
    private void CreateStairsObj(HomeTypeCore.StairsData sd)
    {
        // Quad over the four floorHole corners, with UVs in the same corner order, so the icon
        // material fills the footprint.
        Mesh mesh = new Mesh();
        mesh.vertices = new Vector3[] { sd.floorHole[0], sd.floorHole[1], sd.floorHole[2], sd.floorHole[3] };
        mesh.triangles = PolyToTriangles.TriangulateIndex(
                               mesh.vertices, null);
        Vector2[] uvs = new Vector2[4];
        uvs[0] = new Vector2(0, 0);
        uvs[1] = new Vector2(0, 1);
        uvs[2] = new Vector2(1, 1);
        uvs[3] = new Vector2(1, 0);
        mesh.uv = uvs;

        GameObject go = CreateGameObject("Stairs_" + id,
                                                HomeTypeCore.ElementType.Stairs, 
                                                mesh,
                                                Resources.Load(sd.iconMatResource) as Material, 
                                                null, 
                                                0);

        // objId is the new object's instance ID and changes every time the stair is redrawn. IDs
        // held from before a rebuild no longer match.
        sd.objId = go.GetInstanceID();
        stairsObjs.Add(go);
        ElementController ec = go.GetComponent<ElementController>();
        ec.sd = sd;
    }

    /// <summary>
    /// 添加区域
    /// </summary>
    /// <param name="mouse">Mouse.位置</param>
    /// <param name="mid">Mid.类型</param>
    public void CreateLabelData(Vector3 mouse, string mid, int faceId)
    {
        if (labelData == null)
            labelData = new List<HomeTypeCore.LabelData>();
        HomeTypeCore.LabelData ld = new HomeTypeCore.LabelData();
        ld.associateFaceId = faceId;
        // mid must parse as an int, or int.Parse throws a FormatException; it also names the
        // material as Materials/Label_ plus mid. The size is fixed at 0.845 by 0.806.
        ld.id = int.Parse(mid);
        ld.size = new Vector2(0.845f, 0.806f);
        ld.position = mouse;
        ld.iconMatResource = "Materials/Label_" + mid;

        labelData.Add(ld);

        CreateLabelObj(ld);
        Debug.Log(mouse);
    }

    /// <summary>
    /// 创建标签
    /// </summary>
    /// <param name="ld">Ld.</param>
    private void CreateLabelObj(HomeTypeCore.LabelData ld)
    {
        Mesh mesh = new Mesh();
        // Vertices come from SpreadCubeFromPoint, using position and size; the UV array supplies
        // four corners.
        mesh.vertices = Utility.SpreadCubeFromPoint(ld.position, ld.size);
        mesh.triangles = PolyToTriangles.TriangulateIndex(mesh.vertices, null);
        Vector2[] uvs = new Vector2[4] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
        mesh.uv = uvs;

        Debug.Log("&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&OK");
        GameObject go = CreateGameObject("Label_" + id,
                                            HomeTypeCore.ElementType.Label,
                                            mesh,
                                            Resources.Load(ld.iconMatResource) as Material, 
                                            null,
                                            0);

        ld.objId = go.GetInstanceID();
        labelObjs.Add(go);
        ElementController ec = go.GetComponent<ElementController>();
        ec.ld = ld;
    }

    public void OnShowLabel(bool value)
    {
        // Only toggles the active state. A later rebuild creates fresh objects, which start
        // active.
        foreach (GameObject go in labelObjs)
        {
            go.SetActive(value);
        }
    }

    public void CreatePostData(HomeTypeCore.DoorWindowProperty dwp)
    {
        // Dispatches on dwp.postType; any type other than these two creates nothing.
        if(dwp.postType == HomeTypeCore.PostType.Rectangle)
        {
            CreatePostData_Rectangle(dwp);

        }else if(dwp.postType == HomeTypeCore.PostType.Circular)
        {
            CreatePostData_Circular(dwp);
        }
    }
    public void CreatePostData_Rectangle(HomeTypeCore.DoorWindowProperty dwp)
    {
        if (postData == null)
            postData = new List<HomeTypeCore.PostData>();
        
        HomeTypeCore.PostData pd = new HomeTypeCore.PostData();
        pd.floorRect = dwp.drawRect;
        pd.width = dwp.width;
        pd.height = dwp.height;
        pd.length = dwp.length;
        pd.rise = dwp.rise;
        // worldCenter is the drawn rect's centre as is, without the 90-degree turn used for
        // stairs.
        pd.worldCenter = dwp.drawRect.center;
        pd.worldRotation = Quaternion.identity;
        pd.iconMatResource = dwp.iconMatResource;
        pd.url = dwp.modelurl;

        Debug.Log("创建柱子数据创建柱子数据创建柱子数据" + pd.iconMatResource);
        postData.Add(pd);
        CreatePostObj(pd);
    }

    public void CreatePostData_Circular(HomeTypeCore.DoorWindowProperty dwp)
    {

    }
    /// <summary>
    /// 创建柱子对象
    /// </summary>
    /// <param name="pd">Pd.</param>
    private void CreatePostObj(HomeTypeCore.PostData pd)
    {
        // The footprint is rebuilt from floorRect on each call, so moving floorRect.center in
        // ReBuild moves the mesh.
        Rect rect = pd.floorRect;
        Vector3[] floorPos = new Vector3[4];
        floorPos[0] = new Vector3(rect.xMin, rect.yMin, 0);
        floorPos[1] = new Vector3(rect.xMin, rect.yMax, 0);
        floorPos[2] = new Vector3(rect.xMax, rect.yMax, 0);
        floorPos[3] = new Vector3(rect.xMax, rect.yMin, 0);

        Vector2[] uvs = new Vector2[4];
        uvs[0] = new Vector2(0, 0);
        uvs[1] = new Vector2(0, 1);
        uvs[2] = new Vector2(1, 1);
        uvs[3] = new Vector2(1, 0);

        Mesh mesh = new Mesh();
        mesh.vertices = new Vector3[] { floorPos[0], floorPos[1], floorPos[2], floorPos[3]};
        mesh.triangles = PolyToTriangles.TriangulateIndex(
                               mesh.vertices, null);
        mesh.uv = uvs;
        GameObject go = CreateGameObject("Post_" + id, 
                                          HomeTypeCore.ElementType.Post, 
                                          mesh,                               
                                          Resources.Load(pd.iconMatResource) as Material, null,
                                          0);

        // objId changes with each redraw, as it does for stairs.
        pd.objId = go.GetInstanceID();
        postObjs.Add(go);
        ElementController ec = go.GetComponent<ElementController>();
        ec.pd = pd;
    }
    /// <summary>
    /// 创建柱子
    /// </summary>
    private void CreatePostObjWWW()
    {
        if(pd.postType == HomeTypeCore.PostType.Rectangle)
        {
        }
    }
    /// <summary>
    /// 创建柱子矩形
    /// </summary>
    private void CreatePostObj()
    {
        // Meshes pd.postVs for a polygon that is itself a post. Unity needs the uv array to match
        // the vertex count, so postVs is expected to hold four points.
        Vector2[] uvs = new Vector2[4];
        uvs[0] = new Vector2(0, 0);
        uvs[1] = new Vector2(0, 1);
        uvs[2] = new Vector2(1, 1);
        uvs[3] = new Vector2(1, 0);

        Mesh mesh = new Mesh();
        mesh.vertices = pd.postVs.ToArray();
        mesh.triangles = PolyToTriangles.TriangulateIndex(mesh.vertices, null);
        mesh.uv = uvs;
        GameObject go = CreateGameObject("Post_" + id,
                                          HomeTypeCore.ElementType.Post,
                                          mesh,
                                          Resources.Load(pd.iconMatResource) as Material, null,
                                          0);

        pd.objId = go.GetInstanceID();
        postObjs.Add(go);
        ElementController ec = go.GetComponent<ElementController>();
        ec.pd = pd;
    }
    public void DeleteSubvs()
    {
        if (subvs == null)
            return;
        // Sub-rooms are dropped when their point counts no longer add up to the outline's, e.g.
        // rooms of 4 and 3 points against a 6-point outline. Only counts are compared, not
        // positions.
        int sum = 0;
        foreach (List<Vector3> v3s in subvs)
        {
            sum += v3s.Count;
        }
        Debug.Log(sum + "," + vsLen);
        if (sum != vsLen)
        {
            subvs = null;
        }
    }

    public void ChangeSubvs(Vector3 offset)
    {
        if (subvs == null)
            return;
        // Moves every sub-room point by offset; vs is not moved here.
        foreach (List<Vector3> v3s in subvs)
        {
            for (int i = 0; i < v3s.Count; i++)
                v3s[i] += offset;
        }
    }

    public void ChangeDivideWalls(Vector3 offset)
    {
        // Moves this polygon's own points by offset and rebuilds; sub-rooms are not moved.
        for (int i = 0; i < vs.Count; i++)
        {
            vs[i] += offset;
        }
        ReBuild(null, HomeTypeCore.ElementType.None);
    }

    public void ChangeSubvs(Vector3 from, Vector3 to)
    {
        if (subvs == null)
            return;
        // In each sub-room, only the first point within 0.01 of from is moved. A corner shared by
        // two rooms therefore moves in both.
        foreach (List<Vector3> v3s in subvs)
        {
            for (int i = 0; i < v3s.Count; i++)
            {
                if ((v3s[i] - from).magnitude < 0.01f)
                {
                    v3s[i] = to;
                    break;
                }
            }
        }
    }
    public void Changeb(Vector3 from, Vector3 to)
    {
    }

    public void CreateCommBorder()
    {

    }

    public int IsSxtremePoint(HomeTypeCore.VectorIndex[] vis)
    {
        // For open shapes, reports whether vis[0] is the first vertex (-1) or the last (1); closed
        // shapes and inner vertices give 0. A one-point open shape gives -1, because index 0 is
        // checked first.
        if (isLoop)
            return 0;
        if (vis[0].index == 0)
            return -1;
        if (vis[0].index == vsLen - 1)
            return 1;
        return 0;
    }

    #region 多边形连接
    /// <summary>
    /// Polys the points.
    /// </summary>
    /// <param name="polyPoints">Polys.</param>
    /// <param name="overPoints">重合点</param>
    public static void CombinePolys(Dictionary<Polygon, int[]> polyPoints, Vector3[] overPoints)
    {
        // Splices the contained polygon into the container. Its vs is rotated left in place to
        // start at its matched index [1], e.g. A B C D E with index 2 becomes C D E A B. These
        // points are then inserted after the container's matched index [0]. Neither polygon is
        // rebuilt.
        Polygon[] pp = IsContain(polyPoints, overPoints);
        if (pp != null)
        {
            //进行对pp2上的线添加到pp1上
            List<Vector3> fro = pp[1].vs;
            List<Vector3> pp2Add = fro.GetRange(0, polyPoints[pp[1]][1]);
            fro.AddRange(pp2Add);
            fro.RemoveRange(0, polyPoints[pp[1]][1]);
            pp[0].AddPoints(fro.ToArray(), polyPoints[pp[0]][0], polyPoints[pp[0]][1]);
        }
    }
    public static Polygon[] IsContain(Dictionary<Polygon, int[]> polyPoints, Vector3[] overPoints)
    {
        // Uses the first two keys in the dictionary's enumeration order and needs at least two.
        // The polygon whose matched pair equals overPoints in order is returned second, as the
        // contained one; Vector3 == allows Unity's small tolerance. Returns null when neither
        // matches.
        List<Polygon> polys = new List<Polygon>();
        foreach (Polygon pp in polyPoints.Keys)
        {
            polys.Add(pp);
        }
        Vector3 p0v0 = polys[0].vs[polyPoints[polys[0]][0]];
        Vector3 p0v1 = polys[0].vs[polyPoints[polys[0]][1]];

        Vector3 p1v0 = polys[1].vs[polyPoints[polys[1]][0]];
        Vector3 p1v1 = polys[1].vs[polyPoints[polys[1]][1]];
        if (p0v0 == overPoints[0] && p0v1 == overPoints[1])
        {
            Debug.Log(polys[1].id + "包含" + polys[0].id);
            //p1属于大多边形，p0属于小多边形
            return new Polygon[] { polys[1], polys[0] };
        }
        else if (p1v0 == overPoints[0] && p1v1 == overPoints[1])
        {
            Debug.Log(polys[0].id + "包含" + polys[1].id);
            //p0属于大多边形，p1属于小多边形
            return new Polygon[] { polys[0], polys[1] };
        }
        else
            Debug.Log("A,B交集");
        return null;
    }

    /// <summary>
    /// 根据id查找到polygon
    /// </summary>
    /// <returns>The by I.</returns>
    /// <param name="polys">Polys.</param>
    /// <param name="id">Identifier.</param>
    public static Polygon FindByID(List<Polygon> polys, int id)
    {
        // Linear search returning the first match, or null.
        foreach (Polygon p in polys)
        {
            if (p.id == id)
                return p;
        }
        return null;
    }
    #endregion

    public void SetStartPoint(int start, bool isLoop)
    {
        // Copies vs.Count points starting at start, taking each next index from LoopData.NextNode
        // with its loop flag set. The list is thus rotated to begin at start, whatever isLoop
        // says.
        this.isLoop = isLoop;
        Debug.Log(start);
        HomeTypeCore.LoopData ld = new HomeTypeCore.LoopData(vs.Count);
        ld.isLoop = true;
        List<Vector3> vs1 = new List<Vector3>();
        int index = start;
        for (int i = 0; i < vs.Count; i++)
        {
            vs1.Add(vs[index]);
            index = ld.NextNode(index);
        }
        vs = vs1;

        ReBuild(null, HomeTypeCore.ElementType.None);
    }

    /// <summary>
    /// Creates the A B icon
    /// </summary>
    /// <returns>The A B icon.</returns>
    /// <param name="m">M</param>
    private GameObject CreateABIcon(Material m)
    {
        // Unit quad centred on the origin; it is later scaled to a quarter, lifted 0.1 along z and
        // parented to the root.
        List<Vector3> obj = new List<Vector3>()
        {
            new Vector3(-0.5f,-0.5f,0),
            new Vector3(-0.5f,0.5f,0),
            new Vector3(0.5f,0.5f,0),
            new Vector3(0.5f,-0.5f,0)
        };
        List<Vector2> uvs = new List<Vector2>()
        {
            new Vector2(0,0),
            new Vector2(0,1),
            new Vector2(1,1),
            new Vector2(1,0),
        };
        Mesh mesh = new Mesh();
        mesh.vertices = obj.ToArray();
        mesh.triangles = PolyToTriangles.TriangulateIndex(mesh.vertices, null);
        mesh.uv = uvs.ToArray();

        GameObject go = CreateGameObject("icon_", HomeTypeCore.ElementType.Face, mesh, m, null, 0.1f);
        go.transform.localScale = Vector3.one * 0.25f;
        // Destroy takes effect at the end of the frame, so the collider and controller still exist
        // when this method returns. The icon starts inactive.
        UnityEngine.Object.Destroy(go.GetComponent<MeshCollider>());
        UnityEngine.Object.Destroy(go.GetComponent<ElementController>());
        go.SetActive(false);
        return go;
    }

    public void SetVisibility(int layer)
    {
        // The root is active only on the polygon's own layer.
        if (layer == buildLayer)
        {
            GetRoot.SetActive(true);
        }
        else
        {
            GetRoot.SetActive(false);
        }
    }
    /// <summary>
    /// 通过多边形的点创建图像
    /// </summary>
    /// <param name="p">P.</param>
    public static Polygon CopyData(Polygon p)
    {
        // Copies only vs and subvs into a bare instance without a drawer, so the result is data
        // that cannot be rebuilt.
        Polygon pp = new Polygon();
        pp.vs = Utility.CopyVectorList(p.vs);
        if (p.subvs != null)
        {
            pp.subvs = Utility.CopyVectorList(p.subvs);
        }
        return pp;
    }

    public static Polygon Copy(Polygon p)
    {
        // The copy is rebuilt at once and placed one layer above the source.
        return Copy(p, true, true);
    }

    public static Polygon Copy(Polygon p, bool create, bool autoLayerPlus)
    {
        // The constructor is given the next layer either way, and no default light. buildLayer and
        // defaultLight are overwritten further down, so autoLayerPlus decides the final layer. The
        // home height comes from the source layer.
        Polygon pp = new Polygon(p.camera, p.measureValueText, p.measureValueTextAngle,
                                 p.measureContainer, string.Empty, p.buildLayer + 1);
        pp.SetParams(Database.deviation, Database.selectZoffset, Database.homeWallThick,
                     Database.layerHeights[p.buildLayer], Database.polyNormalColors, Database.polySelectColors,
                     Database.elementZorder);

        // Points, sub-rooms, balcony indices, labels, stairs and holes are copied into new
        // objects. Material names, wall heights, staggered lists and divideWallsVs further down
        // are shared by reference.
        pp.vs = new List<Vector3>();
        foreach (Vector3 v in p.vs)
        {
            pp.vs.Add(new Vector3(v.x, v.y, v.z));
        }

        if (p.subvs != null)
        {
            pp.subvs = new List<List<Vector3>>();
            foreach (List<Vector3> l in p.subvs)
            {
                pp.subvs.Add(new List<Vector3>());
                foreach (Vector3 v in l)
                {
                    pp.subvs[pp.subvs.Count - 1].Add(new Vector3(v.x, v.y, v.z));
                }
            }
        }

        if (p.balconyFaceVS != null)
        {
            pp.balconyFaceVS = Utility.CopyVectorList(p.balconyFaceVS);
        }
        if (p.subvsColor != null)
        {
            pp.subvsColor = new List<Color>();
            foreach (Color c in p.subvsColor)
            {
                pp.subvsColor.Add(c);
            }
        }
        // The copy gets its own md5; its divideWalls is the empty list the constructor made.
        pp.md5 = HomeTypeCore.Utility.MD5Encrypt(Guid.NewGuid().ToString());

        foreach (string md5 in p.divideWalls)
        {
        }
        pp.isLoop = p.isLoop;
        pp.isBalcony = p.isBalcony;
        pp.isPost = p.isPost;
        // Post data is copied field by field, including objId, which keeps the source object's
        // instance ID until a rebuild assigns a new one.
        if (p.pd != null)
        {
            pp.pd = new HomeTypeCore.PostData();
            pp.pd.floorRect = p.pd.floorRect;
            pp.pd.height = p.pd.height;
            pp.pd.iconMatResource = p.pd.iconMatResource;
            pp.pd.length = p.pd.length;
            pp.pd.mid = p.pd.mid;
            pp.pd.modelurl = p.pd.modelurl;
            pp.pd.objId = p.pd.objId;
            pp.pd.postVs = Utility.CopyVectorList(p.pd.postVs);
            pp.pd.rectRotation = p.pd.rectRotation;
            pp.pd.rise = p.pd.rise;
            pp.pd.setLayer = p.pd.setLayer;
            pp.pd.url = p.pd.url;
            pp.pd.width = p.pd.width;
            pp.pd.worldCenter = p.pd.worldCenter;
            pp.pd.worldRotation = p.pd.worldRotation;
            pp.pd.postType = p.pd.postType;
            pp.pd.radius = p.pd.radius;
        }

        if (p.balconyVsIndex != null)
        {
            pp.balconyVsIndex = new List<int[]>();
            foreach (int[] arr in p.balconyVsIndex)
            {
                pp.balconyVsIndex.Add(new int[arr.Length]);
                for (int i = 0; i < arr.Length; i++)
                {
                    pp.balconyVsIndex[pp.balconyVsIndex.Count - 1][i] = arr[i];
                }
            }
        }

        // Labels copy icon, id, position and size. objId is set on the next rebuild, and
        // associateFaceId is not copied.
        if (p.labelData != null)
        {
            pp.labelData = new List<HomeTypeCore.LabelData>();
            foreach (HomeTypeCore.LabelData ld in p.labelData)
            {
                HomeTypeCore.LabelData l = new HomeTypeCore.LabelData();
                l.iconMatResource = ld.iconMatResource;
                l.id = ld.id;
                l.position = ld.position;
                l.size = ld.size;
                pp.labelData.Add(l);
            }
        }

        if (p.stairsData != null)
        {
            Debug.Log("Copy 楼梯");
            pp.stairsData = HomeTypeCore.StairsData.CopyList(p.stairsData);
        }

        // Holes keep the source indices, which still fit because pp.vs has the same order.
        if (p.holes != null)
        {
            pp.holes = new List<HomeTypeCore.HoleData>();
            foreach (HomeTypeCore.HoleData hd in p.holes)
            {
                HomeTypeCore.HoleData h = new HomeTypeCore.HoleData();
                h.animType = hd.animType;
                h.center = hd.center;
                h.doorDirction = hd.doorDirction;
                h.height = hd.height;
                h.holeP0 = hd.holeP0;
                h.holeP1 = hd.holeP1;
                h.iconMatResource = hd.iconMatResource;
                h.setLayer = hd.setLayer;
                h.mnames = hd.mnames;
                h.maturls = hd.maturls;
                h.modelurl = hd.modelurl;
                h.q = hd.q;
                h.quad = hd.quad;
                h.rate = hd.rate;
                h.type = hd.type;
                h.v0 = hd.v0;
                h.v1 = hd.v1;
                h.width = hd.width;
                h.worldCenter = hd.worldCenter;
                h.worldRotation = hd.worldRotation;
                h.index0 = hd.index0;
                h.index1 = hd.index1;
                h.mid = hd.mid;
                h.rise = hd.rise;
                Debug.Log("rrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrr " + h.rise);
                pp.holes.Add(h);
            }
        }

        pp.defaultLight = p.defaultLight;
        pp.faceObjMat = p.faceObjMat;
        pp.faceSubObjsMat = p.faceSubObjsMat;
        pp.balconyfaceObjMat = p.balconyfaceObjMat;
        pp.wallInnerObjsMat = p.wallInnerObjsMat;
        pp.wallOutterObjsMat = p.wallOutterObjsMat;
        pp.wallLineObjsMat = p.wallLineObjsMat;
        pp.wallLineOutsideObjsMat = p.wallLineOutsideObjsMat;
        pp.wallLineOtherObjsMat = p.wallLineOtherObjsMat;
        pp.wallLineHeights = p.wallLineHeights;
        pp.wallLineHeightsOutside = p.wallLineHeightsOutside;
        pp.wallLineHeightsOther = p.wallLineHeightsOther;
        // With autoLayerPlus false the copy keeps the source layer, overriding the constructor's
        // +1.
        pp.buildLayer = p.buildLayer + (autoLayerPlus ? 1 : 0);
        pp.layerHeight = Database.defaultLayerHeight;
        pp.faceObjMatMid = p.faceObjMatMid;
        pp.faceSubObjsMatMid = p.faceSubObjsMatMid;
        pp.balconyfaceObjMatMid = p.balconyfaceObjMatMid;
        pp.wallInnerObjsMatMid = p.wallInnerObjsMatMid;
        pp.wallOutterObjsMatMid = p.wallOutterObjsMatMid;
        pp.wallLineObjsMatMid = p.wallLineObjsMatMid;
        pp.wallLineOutsideObjsMatMid = p.wallLineOutsideObjsMatMid;
        pp.wallLineOtherObjsMatMid = p.wallLineOtherObjsMatMid;
        pp.isStaggered = p.isStaggered;
        pp.staggeredHeight = p.staggeredHeight;
        pp.isSubStaggered = p.isSubStaggered;
        pp.subStaggeredHeight = p.subStaggeredHeight;
        pp.divideWallsVs = p.divideWallsVs;
        // Flags the user's data as unsaved.
        Database.userInfo.isSaved = false;
        // With create false, the copy has data but no drawn objects until ReBuild is called.
        if (create)
        {
            pp.ReBuild(null, HomeTypeCore.ElementType.None, false, null);
        }
        return pp;
    }

    /// <summary>
    /// Deletes the holes when change.
    /// </summary>
    /// <param name="newvs">Newvs.</param>
    public void DeleteHolesWhenChange(List<Vector3> newvs)
    {
        // Keeps a hole only when both stored end points are found in newvs at neighbouring
        // positions, counting wrap-around. That edge must also be at least as long as the hole,
        // measured from holeP0 to holeP1. E.g. a 1.2-wide hole on an edge shortened to 1.0 is
        // removed. newvs is only read.
        HomeTypeCore.LoopData data = new HomeTypeCore.LoopData(newvs.Count);
        data.isLoop = true;

        List<HomeTypeCore.HoleData> removeList = new List<HomeTypeCore.HoleData>();
        foreach (HomeTypeCore.HoleData hd in holes)
        {
            int index0 = Utility.AboutIndexOf(newvs, hd.v0);
            int index1 = Utility.AboutIndexOf(newvs, hd.v1);
            if (index0 >= 0 && index1 >= 0)
            {
                int pre = data.PreNode(index0);
                int next = data.NextNode(index0);
                if (index1 == pre || index1 == next)
                {
                    float segLength2 = Vector3.Magnitude(newvs[index0] - newvs[index1]);
                    float segLength = Vector3.Magnitude(hd.holeP0 - hd.holeP1);
                    if ((segLength > segLength2))
                    {
                        removeList.Add(hd);
                    }
                }else
                {
                    removeList.Add(hd);
                }
            }
            else
            {
                removeList.Add(hd);
            }
        }
        foreach (HomeTypeCore.HoleData data1 in removeList)
        {
            Debug.LogError("Delete==");
            holes.Remove(data1);
        }
    }

    public void AnalyseVS(List<Polygon> polys)
    {
        // Groups outline points by the sub-rooms that Utility.isInSub finds them in, keyed by
        // exact Vector3 value; subvs must not be null.
        Dictionary<Vector3, List<int>> vss = new Dictionary<Vector3, List<int>>();
        for (int i = 0; i < vs.Count; i++)
        {
            for (int j = 0; j < subvs.Count; j++)
            {
                bool isIn = Utility.isInSub(vs[i], subvs[j]);
                if (isIn)
                {
                    Debug.LogError(vs[i] + "在" + j + "上");
                    if (vss.ContainsKey(vs[i]))
                    {
                        vss[vs[i]].Add(j);
                    }else
                    {
                        List<int> l = new List<int>();
                        l.Add(j);
                        vss.Add(vs[i], l);
                    }
                }
            }
        }

        List<Vector3> ll = new List<Vector3>();//用来存储顶点
        foreach(KeyValuePair<Vector3,List<int>> data in vss)
        {
            ll.Add(data.Key);
        }

        // Only points found in at least one sub-room survive. They are taken in dictionary key
        // order and treated as a closed loop.
        List<Vector3> newvsss = new List<Vector3>();
        HomeTypeCore.LoopData lllll = new HomeTypeCore.LoopData(ll.Count);
        lllll.isLoop = true;
        for (int i = 0; i < ll.Count; i++)
        {
            int pre = lllll.PreNode(i);
            int next = lllll.NextNode(i);
            // A point in exactly two rooms is split into two copies at the same x and y. One copy
            // takes the z of the previous point's first room, the other the z of the next point's
            // first room; all other points take their first room's z. E.g. P in room 0 at z 0, Q
            // in rooms 0 and 1, R in room 1 at z 0.5: Q becomes Q at z 0, then Q at z 0.5.
            if(vss[ll[i]].Count == 2)
            {
                float zotherPre = subvs[vss[ll[pre]][0]][0].z;
                float zotherNext = subvs[vss[ll[next]][0]][0].z;
                Vector3 p0 = ll[i];
                Vector3 p1 = ll[i];
                p0.z = zotherPre;
                p1.z = zotherNext;
                newvsss.Add(p0);
                newvsss.Add(p1);
            }else
            {
                Vector3 p0 = ll[i];
                p0.z = subvs[vss[ll[i]][0]][0].z;
                newvsss.Add(p0);
            }
        }

        // vs is replaced before the divide walls are marked.
        vs = Utility.CopyVectorList(newvsss);

        SetSingleWallDifference(polys);
    }

    /// <summary>
    /// 如果这条边是独立的
    /// </summary>
    void SetSingleWallDifference(List<Polygon> polys)
    {
        // Each open divide-wall polygon found by md5 gets a new SingleWallInfo with leftLandline 0
        // and rightLandline 0.6. Closed walls and unknown names are left as they are.
        foreach(string md5 in divideWalls)
        {
            Polygon pp = Utility.GetPolygonByMd5(polys, md5);
            if (pp != null)
            {
                if (!pp.isLoop)
                {
                    Debug.LogError("Has..................");
                    pp.swi = new SingleWallInfo();
                    pp.swi.leftLandline = 0;
                    pp.swi.rightLandline = 0.6f;
                }
            }
        }
    }
}
