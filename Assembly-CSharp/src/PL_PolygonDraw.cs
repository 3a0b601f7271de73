/*
 * Builds and recolors the Unity scene objects that show one polygon in a 2D plan view: points as
 * 12-sided discs, segments, hole icons and line icons as quads from PL_Polygon.GetOutlineFromLine,
 * and faces as triangulated meshes. Each draw method goes through CreateMeshObject, which
 * triangulates the vertices, adds a MeshCollider and an ElementController, and moves the object
 * along z. SetCommParams then parents the object under root and fills its controller with the
 * owning Polygon, the camera and the root id. Created objects are kept in per-kind lists so Clear
 * can destroy them, SetColor can tint them on hover, and ResetColor can restore them.
 */
using UnityEngine;
using System.Collections.Generic;

using HomeTypeCore;

public class PL_PolygonDraw
{
    

    /// <summary>
    /// Disc outline of radius pointRadius centred on the origin, built in the constructor;
    /// DrawPoint moves it to each point with Offset.
    /// </summary>
    private List<Vector3> pointVertices = new List<Vector3>();

    /// <summary>
    /// Resources paths, loaded once in the constructor into the matching Material fields below.
    /// </summary>
    private string pointMatName = "Materials/2D/PointMaterial";
    private string lineMatName = "Materials/2D/LineMaterial";
    private string hideLineMatName = "Materials/2D/HideLineMaterial";
    private string faceMatName = "Materials/2D/FaceMaterial";
    private string balconyLineName = "Materials/2D/BalconyLineMaterial";
    private string balconyFaceName = "Materials/2D/BalconyFaceMaterial";
    private string aName = "Materials/2D/aMaterial";
    private string bName = "Materials/2D/bMaterial";
    private string sName = "Materials/2D/sMaterial";

    private Material pointMat;
    private Material lineMat;
    private Material hideLineMat;
    private Material faceMat;
    private Material balconyLineMat;
    private Material balconyFaceMat;
    private Material aMat;
    private Material bMat;
    private Material sMat;

    /// <summary>
    /// Width of segment and window quads; SetHolePoistion also subtracts it from a door's width.
    /// </summary>
    private float lineWidth = 0.1f;
    private float pointRadius = 0.1f;
   
    /// <summary>
    /// CreateMeshObject adds each value along Vector3.forward: faces sit at 0.1, lines at 0.05,
    /// points and holes at 0, and line icons at -5.
    /// </summary>
    private float lineZ = 0.05f;
    private float pointZ = 0;
    private float faceZ = 0.1f;
    private float holeZ = 0;
    private float lineIconZ = -5f;
  

    

    /// <summary>
    /// Random color per sub-face index, cached so later DrawSubFace calls with the same index reuse
    /// it.
    /// </summary>
    private Dictionary<int, Color> subColor;

    public GameObject root;
    public int id;
    /// <summary>
    /// Palettes from Database; csNormal uses indexes 0–2 (plain) and 5–7 (balcony); csSelect uses
    /// 0, 1, 2, 5 and 8.
    /// </summary>
    private Color[] csNormal;
    private Color[] csSelect;

    private Camera camera;
    private Polygon controller;

    private List<GameObject> pointObjs;
    private List<GameObject> segmentObjs;
    private List<GameObject> faceObjs;
    private List<GameObject> holeObjs;
    private List<GameObject> iconObjs;

    public PL_PolygonDraw(Polygon p)
    {
        // The loop counts i down from 11 to 0, so the angle decreases and the disc is traced
        // clockwise. For example, i = 3 gives angle π/2 and the point (0, 0.1).
        float pr = pointRadius;
        int pn = 12;
        pointVertices = new List<Vector3>();
        for (int i = pn - 1; i >= 0; i--)
        {
            float angle = Mathf.PI * 2 / pn * i;
            float px = Mathf.Cos(angle) * pr;
            float py = Mathf.Sin(angle) * pr;
            pointVertices.Add(new Vector3(px, py, 0));
        }

        pointMat = Resources.Load(pointMatName) as Material;
        lineMat = Resources.Load(lineMatName) as Material;
        hideLineMat = Resources.Load(hideLineMatName) as Material;
        faceMat = Resources.Load(faceMatName) as Material;
        balconyFaceMat = Resources.Load(balconyFaceName) as Material;
        balconyLineMat = Resources.Load(balconyLineName) as Material;
        aMat = Resources.Load(aName) as Material;
        bMat = Resources.Load(bName) as Material;
        sMat = Resources.Load(sName) as Material;

        subColor = new Dictionary<int, Color>();

        csNormal = Database.polyNormalColors;
        csSelect = Database.polySelectColors;

        root = new GameObject();

        // Stored in every element's ElementController as rootID, and used in the root's name.
        id = root.GetInstanceID();
        root.name = "Polygon_" + id;

        // Needs a CameraDesignController in the scene; if there is none, the "as" cast gives null
        // and reading .camera throws.
        camera = (Object.FindObjectOfType(typeof(CameraDesignController)) as CameraDesignController).camera;

        this.controller = p;

        pointObjs = new List<GameObject>();
        segmentObjs = new List<GameObject>();
        faceObjs = new List<GameObject>();
        holeObjs = new List<GameObject>(); 
        iconObjs = new List<GameObject>();
    }
    /// <summary>
    /// Adds v to each entry of the list from Utility.CopyVectorList and returns that list;
    /// DrawPoint uses it to place the disc template at a point.
    /// </summary>
    List<Vector3> Offset(List<Vector3> vs, Vector3 v)
    {
        List<Vector3> offset = Utility.CopyVectorList(vs);
        for (int i = 0; i < vs.Count; i++)
        {
            offset[i] += v;
        }
        return offset;
    }

    GameObject CreateMeshObject(string name, Vector3[] vertices, Material mat, float z)
    {
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        // Triangles come from the vertex order as given; the UVs from GetUV are replaced later for
        // holes and icons.
        mesh.triangles = PolyToTriangles.TriangulateIndex(mesh.vertices, null);
        mesh.uv = GetUV(mesh.vertices);

        GameObject obj = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(ElementController)); //创建一个gameObject对象		
        // Collider and filter share one mesh, so picking matches the drawn shape.
        obj.GetComponent<MeshFilter>().sharedMesh = obj.GetComponent<MeshCollider>().sharedMesh = mesh;
        obj.GetComponent<MeshRenderer>().sharedMaterial = mat;
        obj.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.PolygonChild.ToString());
        // A new GameObject starts at the origin, so this only sets its z offset; the vertices keep
        // their own coordinates.
        obj.transform.position += Vector3.forward * z;

        ElementController ec = obj.GetComponent<ElementController>();
        return obj;
    }

    /// <summary>
    /// Divides x by Screen.width and y by Screen.height. For example, vertex (192, 108) on a
    /// 1920×1080 screen maps to (0.1, 0.1).
    /// </summary>
    Vector2[] GetUV(Vector3[] vertices)
    {
        float w = Screen.width;
        float h = Screen.height;

        Vector2[] uv = new Vector2[vertices.Length];
        for (int i = 0; i < uv.Length; i++)
        {
            uv[i] = new Vector2(vertices[i].x / w, vertices[i].y / h);
        }
        return uv;
    }
    /// <summary>
    /// Must run after CreateMeshObject, since it needs the ElementController. Parenting under root
    /// means Clear's transform reset applies to every element.
    /// </summary>
    void SetCommParams(GameObject obj, ElementType type, VectorIndex[] vis, Vector3 vertice, Vector3[] facevs)
    {
        obj.transform.parent = root.transform;
        ElementController ec = obj.GetComponent<ElementController>();
        ec.vis = vis;
        ec.vertice = vertice;
        ec.polyController = this.controller;
        ec.type = type;
        ec.camera = this.camera;
        ec.rootID = id;
        ec.facevs = facevs;
    }
    //clear scene objects
    public void Clear()
    {
        ClearObjList(this.pointObjs);
        ClearObjList(this.segmentObjs);
        ClearObjList(this.faceObjs);
        ClearObjList(holeObjs);
        ClearObjList(iconObjs);
        // Only the children are destroyed; root stays and is reset so it can be reused for the
        // next draw.
        root.transform.position = Vector3.zero;
        root.transform.rotation = Quaternion.identity;
    }

    void ClearObjList(List<GameObject> list)
    {
        foreach (GameObject obj in list)
        {
            // DestroyImmediate removes the objects before the list is emptied, so the same list
            // can be refilled straight away.
            GameObject.DestroyImmediate(obj);
        }
        list.Clear();
    }

    /// <summary>
    /// Moves one long side of the door's quad sideways, across the wall direction v0→v1. With the
    /// left flag, corners 0 and 1 move by +offset; otherwise corners 2 and 3 move by −offset. For
    /// example, width 0.9 and lineWidth 0.1 give a move of 0.8. It relies on the outline having
    /// four corners, ordered by ReOrderOutline.
    /// </summary>
    void SetHolePoistion(List<Vector3> outline, HoleData hd)
    {
        Vector3 dir = hd.v1 - hd.v0;
        Vector3 vector = Vector3.Cross(-Vector3.forward, dir).normalized;
        float offset = hd.width - this.lineWidth;
        if ((hd.doorDirction & DoorDirction.left) == DoorDirction.left)
        {
            outline[0] = HomeTypeCore.Utility.MovePointAlongDir(outline[0], vector, offset);
            outline[1] = HomeTypeCore.Utility.MovePointAlongDir(outline[1], vector, offset);
        }
        else
        {
            outline[2] = HomeTypeCore.Utility.MovePointAlongDir(outline[2], vector, -offset);
            outline[3] = HomeTypeCore.Utility.MovePointAlongDir(outline[3], vector, -offset);
        }
    }

    /// <summary>
    /// Maps the full 0..1 texture onto the four corners, rotated or mirrored according to
    /// GetDirAxis, so the icon texture follows the door direction flags. It needs exactly indexes
    /// 0–3.
    /// </summary>
    void SetHoleUV(GameObject obj, HoleData hd)
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        Vector2[] uv = mesh.uv;

        switch (GetDirAxis(hd))
        {
            case HoleDirAxis.innerRight:
                uv[3] = Vector2.zero;
                uv[2] = Vector2.right;
                uv[1] = Vector2.one;
                uv[0] = Vector2.up;
                break;
            case HoleDirAxis.innerLeft:
                uv[2] = Vector2.zero;
                uv[3] = Vector2.right;
                uv[0] = Vector2.one;
                uv[1] = Vector2.up;
                break;
            case HoleDirAxis.OutterLeft:
                uv[0] = Vector2.zero;
                uv[1] = Vector2.right;
                uv[2] = Vector2.one;
                uv[3] = Vector2.up;
                break;
            case HoleDirAxis.OutterRight:
                uv[1] = Vector2.zero;
                uv[0] = Vector2.right;
                uv[3] = Vector2.one;
                uv[2] = Vector2.up;
                break;
        }
        mesh.uv = uv;
    }

    /// <summary>
    /// Checks run in order: outter+left gives innerLeft, outter+right gives OutterLeft, inner+left
    /// gives innerRight, and anything else (for example inner+right, or no flags) gives
    /// OutterRight. If outter is set with both left and right, left wins.
    /// </summary>
    private HoleDirAxis GetDirAxis(HoleData hd)
    {
        HoleDirAxis axis = HoleDirAxis.OutterRight;
        if ((hd.doorDirction & DoorDirction.outter) == DoorDirction.outter && (hd.doorDirction & DoorDirction.left) == DoorDirction.left)
        {
            axis = HoleDirAxis.innerLeft;
        }
        else if ((hd.doorDirction & DoorDirction.outter) == DoorDirction.outter && (hd.doorDirction & DoorDirction.right) == DoorDirction.right)
        {
            axis = HoleDirAxis.OutterLeft;
        }
        else if ((hd.doorDirction & DoorDirction.inner) == DoorDirction.inner && (hd.doorDirction & DoorDirction.left) == DoorDirction.left)
        {
            axis = HoleDirAxis.innerRight;
        }
        return axis;
    }
    /// <summary>
    /// GetDirAxis never returns Empty.
    /// </summary>
    enum HoleDirAxis
    {
        Empty,
        innerLeft,
        innerRight,
        OutterLeft,
        OutterRight
    }
    /// <summary>
    /// Outlining one point with width pointRadius gives a small quad; SetIconUV assumes it has four
    /// vertices. Icons are kept in iconObjs so ResetColor removes them.
    /// </summary>
    void CreateLineIcon(string name, Vector3 pos, Material mat)
    {
        float pr = this.pointRadius;
        List<Vector3> pList = new List<Vector3>();
        pList.Add(pos);
        List<List<Vector3>> vList = PL_Polygon.GetOutlineFromLine(pList, pr);
        GameObject obj = CreateMeshObject(name, vList[0].ToArray(), mat, lineIconZ);
        this.iconObjs.Add(obj);
        SetIconUV(obj);
        SetCommParams(obj, ElementType.Empty, null, pos, null);
    }
    void SetIconUV(GameObject obj)
    {
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        Vector2[] uv = mesh.uv;
        uv[0] = Vector2.one;
        uv[1] = Vector2.up;
        uv[2] = Vector2.zero;
        uv[3] = Vector2.right;
        mesh.uv = uv;
    }

    /// <summary>
    /// set a list objects's color
    /// </summary>
    /// <param name="list">objects list</param>
    /// <param name="color">Color</param>
    void SetColor(List<GameObject> list, Color color)
    {
        // A null list is ignored. Unity's renderer.material gives each object its own material
        // instance, so the tint does not change the shared material.
        if (list == null) return;
        foreach (GameObject obj in list)
        {
            obj.renderer.material.color = color;
        }
    }
    public void DrawPoint(string name, Vector3 v, VectorIndex[] vis)
    {
        GameObject pointObj = CreateMeshObject(name, Offset(this.pointVertices, v).ToArray(), pointMat, pointZ);
        this.pointObjs.Add(pointObj);
        SetCommParams(pointObj, ElementType.Point, vis, v, null);
    }
    public void DrawLine(string name, Vector3 s, Vector3 e, VectorIndex[] vis)
    {
        Material mat = lineMat;
        // "hide" is checked after "balcony", so a name containing both gets hideLineMat.
        if (name.IndexOf("balcony") >= 0)
        {
            mat = balconyLineMat;
        }
        if (name.IndexOf("hide") >= 0)
        {
            mat = hideLineMat;
        }
        List<Vector3> line = new List<Vector3>();
        line.Add(s);
        line.Add(e);
        List<List<Vector3>> list1 = PL_Polygon.GetOutlineFromLine(line, this.lineWidth);
        GameObject lineObj1 = CreateMeshObject(name, list1[0].ToArray(), mat, lineZ);
        this.segmentObjs.Add(lineObj1);
        SetCommParams(lineObj1, ElementType.Segment, vis, Vector3.zero,null);
    }

    //draw face
    public void DrawFace(string name,List<Vector3> vs)
    {
        Material mat = this.faceMat;
        if (name.IndexOf("balcony") >= 0)
        {
            mat = balconyFaceMat;
        }
        GameObject obj = CreateMeshObject(name, vs.ToArray(), mat, faceZ);
        this.faceObjs.Add(obj);
        // The face's vertex array is stored on the controller as facevs.
        SetCommParams(obj, ElementType.Face, null, Vector3.zero, vs.ToArray());
    }

    //draw sub face
    public void DrawSubFace(string name,List<Vector3> vs, int index)
    {
        GameObject obj = CreateMeshObject(name, vs.ToArray(), this.faceMat, faceZ);
        // The first sub-face drawn for an index picks that index's color.
        if (!subColor.ContainsKey(index))
        {
            subColor.Add(index, HomeTypeCore.Utility.RandomColor());
        }
        obj.renderer.material.color = subColor[index];

        this.faceObjs.Add(obj);
        SetCommParams(obj, ElementType.Face, null, Vector3.zero, vs.ToArray());
    }

    //draw hole object
    public void DrawHoleObj(string name, HoleData hd, ElementType type)
    {
        float w = hd.width;
        // Windows are drawn as thin quads of lineWidth; doors use the full hd.width.
        if (type == ElementType.Window)
        {
            w = this.lineWidth;
        }
        List<Vector3> line = new List<Vector3>();
        line.Add(hd.holeP0);
        line.Add(hd.holeP1);

        List<List<Vector3>> list1 = PL_Polygon.GetOutlineFromLine(line, w);

        // Reordering relative to holeP1 gives SetHolePoistion and SetHoleUV a consistent corner
        // order.
        PL_Polygon.ReOrderOutline(list1[0], hd.holeP1);
        if (type == ElementType.Door)
        {
            SetHolePoistion(list1[0], hd);
        }

        // The material is loaded on every call from the resource path in the hole data.
        Material mat = Resources.Load(hd.iconMatResource) as Material;
        GameObject obj = CreateMeshObject(name, list1[0].ToArray(), mat, holeZ);

        SetHoleUV(obj, hd);
        this.holeObjs.Add(obj);
        SetCommParams(obj, type, null, Vector3.zero, null);

        // Set before ec.hd is assigned, so the element's hole data carries the object's instance
        // id.
        hd.id = obj.GetInstanceID();

        ElementController ec = obj.GetComponent<ElementController>();
        ec.hd = hd;
        
    }

    //set specie object's color if hovering
    public void SetColor(GameObject obj, ElementType type, VectorIndex[] vis)
    {
        // A point tints only itself. A segment also creates icons A and B at vis[0] and vis[1], so
        // vis needs at least two entries. A face tints every point, segment and face of this
        // polygon. Other types change nothing. Hovering a segment again adds more icons until
        // ResetColor runs.
        switch (type)
        {
            case ElementType.Point:
                obj.renderer.material.color = csSelect[0];
                break;
            case ElementType.Segment:

                CreateLineIcon("A", vis[0].v, aMat);
                CreateLineIcon("B", vis[1].v, bMat);

                if (obj.name.IndexOf("balcony") >= 0)
                {
                    obj.renderer.material.color = csSelect[5];
                }
                else if (obj.name.IndexOf("hide") >= 0)
                {
                    obj.renderer.material.color = csSelect[8];
                }
                else
                {
                    obj.renderer.material.color = csSelect[1];
                }
                break;
            case ElementType.Face:
                SetColor(this.pointObjs, csSelect[0]);
                SetColor(this.segmentObjs, csSelect[1]);
                SetColor(this.faceObjs, csSelect[2]);
                break;
        }
    }


    //reset color
    public void ResetColor()
    {
        // Balcony polygons use palette entries 5–7, others 0–2. Hole objects are not recoloured,
        // and icons made by hovering are destroyed.
        if (this.controller.isBalcony)
        {
            SetColor(this.pointObjs, csNormal[5]);
            SetColor(this.segmentObjs, csNormal[6]);
            SetColor(this.faceObjs, csNormal[7]);
        }
        else
        {
            SetColor(this.pointObjs, csNormal[0]);
            SetColor(this.segmentObjs, csNormal[1]);
            SetColor(this.faceObjs, csNormal[2]);
        }
        ClearObjList(iconObjs);
    }

    public bool IsError
    {
        get
        {
            // True whenever no face has been drawn, including right after Clear.
            return this.faceObjs.Count == 0;
        }
    }
}
