/*
 * Builds floor meshes for one home model under a shared root object. DrawFloor subtracts the hole
 * polygons from the floor outline with PolygonOperation.ClipDifference and turns the result into a
 * mesh object. That object gets planar UVs, the floor material loaded in the constructor, a
 * collider and a controller, and sits on the Model3DMesh layer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using HomeTypeCore;

//3D模型绘制
public class PL_ModelDraw
{
    public GameObject root;//总的棵节点
    public int id;//id
    string floorMatName = "Materials/3D/FloorMaterial";
    Material floorMat;
    Material innerWallMat;
    Material outerWallMat;
    Material ceilingMat;

    /// <param name="mdole3d"></param>
    /// <param name="polyid">测试用，生成牡丹地面需要多边形ID</param>
    public PL_ModelDraw(Model3D mdole3d,int polyid)
    {
        root = new GameObject("HomeRoot_" + polyid);
        this.id = polyid;
        // Resources.Load gives null if no asset is at this path, and the as cast keeps it null.
        floorMat = Resources.Load(floorMatName) as Material;
    }
    /// <summary>
    /// 创建网格对象(地板)
    /// </summary>
    GameObject CreateMeshObject(string name, Vector3[] nvs, int[] ts, Material mat)
    {
        Mesh mesh = new Mesh();
        mesh.vertices = nvs;
        mesh.triangles = ts;
        // UVs are derived from the vertices just assigned, so this must follow that assignment.
        mesh.uv = GetUV(mesh.vertices);
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        //新建物体
        GameObject obj = new GameObject(name, new Type[] { typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(Model3DController) });
        //赋值mesh
        obj.GetComponent<MeshFilter>().sharedMesh = obj.GetComponent<MeshCollider>().sharedMesh = mesh;
        //赋值材质
        obj.GetComponent<MeshRenderer>().sharedMaterial = mat;
        //设置网格物体所在层
        obj.layer = LayerMask.NameToLayer(LayerName.Model3DMesh.ToString());
        // Turns a quarter turn (PI/2 radians) about the x axis, so geometry drawn in the XY plane
        // lies in the XZ plane.
        obj.transform.RotateAround(Vector3.right, Mathf.PI / 2);
        obj.transform.parent = root.transform;
        //脚本
        Model3DController con = obj.GetComponent<Model3DController>();
        return obj;
    }
    /// <summary>
    /// 获取材质贴图UV
    /// </summary>
    public Vector2[] GetUV(Vector3[] vertices)
    {
        var uv = new Vector2[vertices.Length];
        for (int i = 0; i < uv.Length; ++i)
        {
            // Planar mapping that ignores z: a vertex at x = 2 * uvW gets u = 2, so the texture
            // tiles twice across it.
            uv[i] = new Vector2(vertices[i].x / Database.uvW, vertices[i].y / Database.uvH);
        }
        return uv;
    }

    #region 地板
    /// <summary>
    /// 生成地板
    /// </summary>
    public void DrawFloor(string name, List<Vector3> floor, List<Vector3[]> floorHoles)
    {
        Vector3[] outVertices; int[] triangles;
        PolygonOperation.ClipDifference(floor, floorHoles, out outVertices, out triangles);
        // A mesh is built only when the clip returned both arrays.
        if (outVertices != null && triangles != null)
        {
            CreateMeshObject(name, outVertices, triangles, floorMat);
        }
    }
    #endregion
}
