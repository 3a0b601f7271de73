using System;
using UnityEngine;

public class GeometryLib
{
    public GeometryLib()
    {

    }

    /// <summary>
    /// 计算两个向量的方向
    /// </summary>
    public static int GetVectorDirection(Vector3 p, Vector3 q)
    {
        // Only the z of the cross product is used, so this treats the vectors as lying in the XY
        // plane: 1 for counter-clockwise from p to q, -1 for clockwise, 0 for parallel.
        Vector3 k = Vector3.Cross(p, q);
        if (k.z > 0)
            return 1;
        else if (k.z < 0)
            return -1;
        return 0;
    }

    public static int GetTurningDirection(Vector3 v1, Vector3 v2, Vector3 v3)
    {
        return 0;
    }

    // 在坐标dir方向上移动p，长度为len
    public static Vector3 MovePointAlongDir(Vector3 p, Vector3 dir, float len)
    {
        // A zero dir stays zero after Normalize, so p is returned unchanged.
        dir.Normalize();
        dir *= len;
        return dir + p;
    }

}
