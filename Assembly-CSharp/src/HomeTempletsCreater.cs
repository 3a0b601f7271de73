/*
 * Builds preset room outlines on a 4 m base and shows the chosen one as a flat mesh. Init, run
 * lazily by the first CreateMesh, fills templets with the outlines, creates one ProfileLine per
 * outline from Database wall settings, and caches the MeshFilter and MeshRenderer. CreateMesh then
 * replaces the mesh and records bounds. GetVector returns the chosen outline's points and needs a
 * prior CreateMesh, because it reads the key stored in cur.
 */
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;

public class HomeTempletsCreater : MonoBehaviour
{

    // 编辑器模板
    public Dictionary<string, List<Vector3>> templets;
    // 编辑器模板边界
    public Bounds bounds;
    private Dictionary<string, ProfileLine> profilelines;

    #region 模板绘制参数
    private string cur;			// 记录当前样式：默认值为为下一次创建值
    private MeshFilter mf;			// 渲染Mesh组件
    private MeshRenderer mr;		// 渲染MeshRender组件

    // 基础边长尺寸4m
    float len = 4f;
    #endregion

    void Init()
    {
        templets = new Dictionary<string, List<Vector3>>();
        List<Vector3> lv3;

        float halflen = len * 0.5f;
        // With len 4, these are 2, about 1.33 and about 2.67.
        float onethree = len * 1 / 3;
        float twothree = len * 2 / 3;

        lv3 = new List<Vector3>();
        lv3.Add(new Vector3(0, 0, 0));
        lv3.Add(new Vector3(0, len, 0));
        lv3.Add(new Vector3(len, len, 0));
        lv3.Add(new Vector3(len, 0, 0));
        templets.Add(("Home11"), lv3);


        // This is an L-shape: the 4 by 4 square with the corner x 2..4, y 2..4 cut away.
        lv3 = new List<Vector3>();
        lv3.Add(new Vector3(0, 0, 0));
        lv3.Add(new Vector3(0, len, 0));
        lv3.Add(new Vector3(halflen, len, 0));
        lv3.Add(new Vector3(halflen, halflen, 0));
        lv3.Add(new Vector3(len, halflen, 0));
        lv3.Add(new Vector3(len, 0, 0));
        templets.Add(("Home12"), lv3);

        // The area centroid is (5/3, 5/3, 0), combining an 8 m² strip centred at (2, 1) with a 4
        // m² block centred at (1, 3). The next three keys come from Utility.RotateVS with 90, 180
        // and 270 about this point.
        Vector3 point = HomeTypeCore.GeometryLib.GetPolyCentreOfGravity(lv3.ToArray());
        templets.Add(("Home13"), HomeTypeCore.Utility.RotateVS(lv3, 90, point));
        templets.Add(("Home21"), HomeTypeCore.Utility.RotateVS(lv3, 180, point));
        templets.Add(("Home22"), HomeTypeCore.Utility.RotateVS(lv3, 270, point));




        // This is a 4 by 8/3 base with a 4/3-wide tab on the middle of its top edge, reaching y 4.
        lv3 = new List<Vector3>();
        lv3.Add(new Vector3(0, 0, 0));
        lv3.Add(new Vector3(0, twothree, 0));
        lv3.Add(new Vector3(onethree, twothree, 0));
        lv3.Add(new Vector3(onethree, len, 0));
        lv3.Add(new Vector3(twothree, len, 0));
        lv3.Add(new Vector3(twothree, twothree, 0));
        lv3.Add(new Vector3(len, twothree, 0));
        lv3.Add(new Vector3(len, 0, 0));
        templets.Add(("Home23"), lv3);

        // The centroid is (2, about 1.62), combining the 32/3 m² base with the 16/9 m² tab.
        point = HomeTypeCore.GeometryLib.GetPolyCentreOfGravity(lv3.ToArray());
        templets.Add(("Home31"), HomeTypeCore.Utility.RotateVS(lv3, 90, point));
        templets.Add(("Home32"), HomeTypeCore.Utility.RotateVS(lv3, 180, point));
        templets.Add(("Home33"), HomeTypeCore.Utility.RotateVS(lv3, 270, point));
        mf = GetComponent<MeshFilter>();
        mr = GetComponent<MeshRenderer>();

        profilelines = new Dictionary<string, ProfileLine>();
        foreach (KeyValuePair<string, List<Vector3>> value in templets)
        {
            profilelines.Add(value.Key, new ProfileLine(value.Value, Database.homeWallThick, Database.wallLineOffset, Database.ceilingBorder, Database.defaultLayerHeight, Database.homeBalconyHeight, true));
        }



    }

    // 根据已有模板样式和模板参数创建模板平面墙
    public void CreateMesh(string key)
    {
        // cur starts null, so the first call always builds; repeating the last key does nothing.
        if (cur == key)
        {
            return;
        }
        cur = key;

        if (mf == null)
        {
            Init();
        }
        Debug.Log("mf==>" + mf);
        // Frees the previous mesh before the new one is assigned.
        DestroyImmediate(mf.sharedMesh);
        transform.position = Vector3.zero;
        Mesh mesh = new Mesh();

        // 创建顶点
        mesh.vertices = templets[key].ToArray();

        List<int> tris = new List<int>();
        // AnalyzeTriangle returns clockwise index triples over these vertices.
        tris.AddRange(HomeTypeCore.GeometryLib.AnalyzeTriangle(mesh.vertices, Database.deviation));
        mesh.triangles = tris.ToArray();
        // UVs scale by the 4 m base, so a vertex at (2, 4) maps to (0.5, 1).
        mesh.uv = GetUV(mesh.vertices, len, len);
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        mf.sharedMesh = mesh;
        // This is read after the mesh is assigned, so bounds covers the new outline.
        bounds = renderer.bounds;
    }

    public List<Vector3> GetVector()
    {
        List<Vector3> re = new List<Vector3>();
        foreach (Vector3 v in templets[cur])
        {
            // Adding position follows any move made since CreateMesh, and z is then forced to 0.
            Vector3 n = v + transform.position;
            n.z = 0;
            re.Add(n);
        }
        return re;
    }

    /// <summary>
    /// 得到纹理坐标
    /// </summary>
    Vector2[] GetUV(Vector3[] vertices, float w, float h)
    {
        Vector2[] uv = new Vector2[vertices.Length];
        for (int i = 0; i < uv.Length; i++)
        {
            uv[i] = new Vector2(vertices[i].x / w, vertices[i].y / h);
        }
        return uv;
    }

    Texture2D DrawTexture(List<Vector3> vs, int w, int h)
    {
        // Returns a blank w by h ARGB32 texture without mipmaps.
        Texture2D t2d = new Texture2D(w, h, TextureFormat.ARGB32, false);
        t2d.Apply();

        return t2d;
    }
}
