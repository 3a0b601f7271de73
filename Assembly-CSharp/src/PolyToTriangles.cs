/*
 * Triangulates a flat outline with optional holes through the Poly2Tri library, using only the x
 * and y of each point. Calculate builds a Poly2Tri polygon, adds each hole and triangulates it.
 * Triangulate returns the triangle corners as positions, while TriangulateIndex maps each corner
 * back to its index in the outline followed by the holes, giving a mesh index array. Both return
 * null when triangulation throws.
 */
using UnityEngine;
using System.Collections.Generic;
using Poly2Tri;

public class PolyToTriangles{

    public PolyToTriangles()
    {

    }

    public static List<Vector3> Triangulate(List<Vector3> vs, List<List<Vector3>> holes)
    {
        try
        {
            Poly2Tri.Polygon p = Calculate(vs,holes);
            return GetTriangles(p);
        }
        catch
        {
            // Any exception during triangulation gives null instead of being passed on.
            return null;
        }
    }

    public static int[] TriangulateIndex(List<Vector3> vs, List<List<Vector3>> holes)
    {
        try
        {
            Poly2Tri.Polygon p = Calculate(vs, holes);
            return GetTrianglesIndex(p,vs,holes);
        }
        catch(System.Exception e)
        {
            Debug.Log("返回Null 返回Null 返回Null 返回Null 返回Null " + e.ToString());
            return null;
        }
    }

    public static int[] TriangulateIndex(Vector3[] vs, List<Vector3[]> holes)
    {
        List<Vector3> l1 = new List<Vector3>();
        l1.AddRange(vs);
        // Null holes stay null, so Calculate adds no holes.
        List<List<Vector3>> l2 = null;
        if (holes != null)
        {
            l2 = new List<List<Vector3>>();
            foreach (var h in holes)
            {
                List<Vector3> l = new List<Vector3>();
                l.AddRange(h);
                l2.Add(l);
            }
        }

        return TriangulateIndex(l1, l2);
    }

    static Poly2Tri.Polygon Calculate(List<Vector3> vs, List<List<Vector3>> holes)
    {
        Poly2Tri.Polygon rel = GetPolygon(vs);
        if (holes != null)
        {
            foreach(List<Vector3> h in holes)
            {
                rel.AddHole(GetPolygon(h));
            }
        }
        P2T.Triangulate(rel);

        return rel;
    }

    static List<PolygonPoint> GetPoints(List<Vector3> vs)
    {
        List<PolygonPoint> points = new List<PolygonPoint>();

        foreach (Vector3 v in vs)
        {
            // z is dropped, so the points are treated as lying in the XY plane.
            points.Add(new PolygonPoint(v.x, v.y));
        }
        return points;

    }

    static Poly2Tri.Polygon GetPolygon(List<Vector3> vs)
    {
        Poly2Tri.Polygon rel = new Poly2Tri.Polygon(GetPoints(vs));
        return rel;
    }

    static List<Vector3> GetTriangles(Poly2Tri.Polygon poly)
    {
        List<Vector3> rel = new List<Vector3>();
        for (int i = 0; i < poly.Triangles.Count; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                // Three corners per triangle, each with z set to 0.
                rel.Add(new Vector3(
                    poly.Triangles[i].Points[j].Xf,
                    poly.Triangles[i].Points[j].Yf,0));
            }
        }

        return rel;
    }

    public static List<Vector3> CombineHoles(List<Vector3> vs, List<Vector3[]> holes)
    {
        List<List<Vector3>> l2 = null;
        if (holes != null)
        {
            l2 = new List<List<Vector3>>();
            foreach (var h in holes)
            {
                List<Vector3> l = new List<Vector3>();
                l.AddRange(h);
                l2.Add(l);
            }
        }

        return CombineHoles(vs, l2);
    }

    /// <summary>
    /// Adds the outline first, then the holes in order, so a 4-point outline and a 3-point hole
    /// give indices 0-3 for the outline and 4-6 for the hole.
    /// </summary>
    public static List<Vector3> CombineHoles(List<Vector3> vs, List<List<Vector3>> holes)
    {
        List<Vector3> rel = new List<Vector3>();
        rel.AddRange(vs);
        if (holes != null)
        {
            foreach (List<Vector3> h in holes)
            {
                rel.AddRange(h);
            }
        }

        return rel;
    }

    static int[] GetTrianglesIndex(Poly2Tri.Polygon poly, List<Vector3> vs, List<List<Vector3>> holes)
    {
        List<Vector3> cgs = CombineHoles(vs, holes);
        List<int> rel = new List<int>();
        for (int i = 0; i < poly.Triangles.Count; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                TriangulationPoint v = poly.Triangles[i].Points[j];

                for (int k = 0; k < cgs.Count; k++)
                {
                    // Matches by exact coordinates, since the Poly2Tri points were built from
                    // these same values. The first equal point wins, so duplicate coordinates
                    // share the lower index, and a corner with no exact match adds no index.
                    if (v.X == cgs[k].x)
                    {
                        if (v.Y == cgs[k].y)
                        {
                            rel.Add(k);
                            break;
                        }
                    }
                }
            }
        }

        // Reversing the flat list flips each triangle's winding and also reverses the triangle
        // order: [0,1,2, 2,3,0] becomes [0,3,2, 2,1,0].
        rel.Reverse();
        return rel.ToArray();
    }

    static int[] GetTrianglesIndex(List<Vector3> triangles, List<Vector3> poly)
    {
        List<int> rel = new List<int>();

        foreach (Vector3 v in triangles)
        {
            rel.Add(FindIndex(v, poly));
        }
        rel.Reverse();
        return rel.ToArray();
    }

    static int FindIndex(Vector3 v, List<Vector3> vs)
    {
        int rel = -1;
        for (int i = 0; i < vs.Count; i++)
        {
            // Counts a point as matching within a distance of 0.01, and returns -1 when no point
            // is that close.
            if ((v - vs[i]).magnitude < 0.01f)
            {
                rel = i;
                return i;
            }
        }
        Debug.Log("@@@@@@@@@@ERROR ");
        return rel;
    }

}
