// HomeTypeCore's plane-geometry helpers, written from their callers. Plan points lie in the x/y plane
// (z is depth, heights run along -z); GetFootpoint and the "Space" methods work in any plane.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HomeTypeCore
{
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

    // Foot of the perpendicular from p on the line a-b; f is its parameter (0 at a, 1 at b, outside 0..1 beyond them).
    public static Vector3 GetFootpoint(Vector3 p, Vector3 a, Vector3 b, out float f)
    {
        Vector3 ab = b - a;
        float len2 = Vector3.Dot(ab, ab);
        f = len2 > 0 ? Vector3.Dot(p - a, ab) / len2 : 0;
        return a + ab * f;
    }

    public static Vector3 GetFootpoint(Vector3 p, Vector3 a, Vector3 b)
    {
        float f;
        return GetFootpoint(p, a, b, out f);
    }

    // Signed x/y area: positive when a, b, c turn counter-clockwise, 0 when they are collinear.
    public static float GetTriangleArea(Vector3 a, Vector3 b, Vector3 c)
    {
        return ((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) * 0.5f;
    }

    // Signed shoelace area in x/y, positive for a counter-clockwise outline.
    public static float GetPolyArea(Vector3[] vs)
    {
        double s = 0;
        for (int i = 0; i < vs.Length; i++)
        {
            Vector3 a = vs[i], b = vs[(i + 1) % vs.Length];
            s += (double)a.x * b.y - (double)b.x * a.y;
        }
        return (float)(s * 0.5);
    }

    // Area centroid of the x/y outline; z is the mean z. A zero-area outline gives the mean point.
    public static Vector3 GetPolyCentreOfGravity(Vector3[] vs)
    {
        double a = 0, cx = 0, cy = 0;
        Vector3 mean = Mean(vs);
        for (int i = 0; i < vs.Length; i++)
        {
            Vector3 p = vs[i] - mean, q = vs[(i + 1) % vs.Length] - mean;
            double c = (double)p.x * q.y - (double)q.x * p.y;
            a += c;
            cx += (p.x + q.x) * c;
            cy += (p.y + q.y) * c;
        }
        if (Math.Abs(a) < 1e-12) return mean;
        return new Vector3(mean.x + (float)(cx / (3 * a)), mean.y + (float)(cy / (3 * a)), mean.z);
    }

    // Area centroid of a planar outline lying in any plane (fan of triangles weighted along its normal).
    public static Vector3 GetSpacePolyCenterOfGravity(Vector3[] vs)
    {
        Vector3 mean = Mean(vs);
        Vector3 n = Normal(vs).normalized;
        float a = 0;
        Vector3 c = Vector3.zero;
        for (int i = 1; i + 1 < vs.Length; i++)
        {
            float t = Vector3.Dot(Vector3.Cross(vs[i] - vs[0], vs[i + 1] - vs[0]), n) * 0.5f;
            a += t;
            c += (vs[0] + vs[i] + vs[i + 1]) * (t / 3);
        }
        return Mathf.Abs(a) < 1e-9f ? mean : c / a;
    }

    public static float GetSpacePolyArea(Vector3[] vertices, int[] triangles)
    {
        float a = 0;
        for (int i = 0; i + 2 < triangles.Length; i += 3)
        {
            Vector3 p = vertices[triangles[i]];
            a += Vector3.Cross(vertices[triangles[i + 1]] - p, vertices[triangles[i + 2]] - p).magnitude * 0.5f;
        }
        return a;
    }

    // Segments a0-a1 and b0-b1 in x/y. Returns 1 when they meet within both (ends included),
    // 0 when the lines cross outside a segment, -1 when they are parallel or collinear (cross untouched).
    // cross gets the crossing of the lines, its z taken along a0-a1.
    public static int GetIntersection(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1, ref Vector3 cross)
    {
        double dax = a1.x - a0.x, day = a1.y - a0.y, dbx = b1.x - b0.x, dby = b1.y - b0.y;
        double den = dax * dby - day * dbx;
        double scale = Math.Sqrt(dax * dax + day * day) * Math.Sqrt(dbx * dbx + dby * dby);
        if (Math.Abs(den) <= 1e-9 * scale || scale == 0) return -1;
        double ex = b0.x - a0.x, ey = b0.y - a0.y;
        double t = (ex * dby - ey * dbx) / den;
        double u = (ex * day - ey * dax) / den;
        cross = new Vector3((float)(a0.x + t * dax), (float)(a0.y + t * day), (float)(a0.z + t * (a1.z - a0.z)));
        const double e = 1e-6;
        return (t >= -e && t <= 1 + e && u >= -e && u <= 1 + e) ? 1 : 0;
    }

    public static int GetIntersection(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1, ref Vector3 cross)
    {
        return GetIntersection((Vector3)a0, (Vector3)a1, (Vector3)b0, (Vector3)b1, ref cross);
    }

    // Where p lies against the x/y polygon: -1 on a vertex, 180 on an edge, else the angle (degrees)
    // the polygon winds around p: 360 inside, 0 outside. Tolerance is 1/deviation, as in Utility.IsFloatEqual.
    public static float IsPolygonOuterArc(Vector3 p, Vector3[] poly, float deviation)
    {
        float eps = 1 / deviation;
        int n = poly.Length;
        for (int i = 0; i < n; i++)
        {
            if (new Vector2(poly[i].x - p.x, poly[i].y - p.y).magnitude < eps) return -1;
        }
        double sum = 0;
        for (int i = 0; i < n; i++)
        {
            Vector3 a = poly[i], b = poly[(i + 1) % n];
            if (DistToSegment2(p, a, b) < eps) return 180;
            double ax = a.x - p.x, ay = a.y - p.y, bx = b.x - p.x, by = b.y - p.y;
            sum += Math.Atan2(ax * by - ay * bx, ax * bx + ay * by);
        }
        return (float)(Math.Abs(Math.Round(sum / (2 * Math.PI))) * 360);
    }

    // Convex hull of the x/y points, counter-clockwise from the lowest point (lowest y, then x);
    // each entry keeps the point's index in vs. Collinear points on the hull are left out.
    public static List<VectorIndex> GetConvexClosurePackage(List<Vector3> vs)
    {
        List<VectorIndex> pts = new List<VectorIndex>();
        for (int i = 0; i < vs.Count; i++) pts.Add(new VectorIndex(vs[i], i));
        pts.Sort((a, b) => a.v.x != b.v.x ? a.v.x.CompareTo(b.v.x) : a.v.y.CompareTo(b.v.y));
        List<VectorIndex> hull = new List<VectorIndex>();
        for (int pass = 0; pass < 2; pass++)
        {
            int start = hull.Count;
            for (int k = 0; k < pts.Count; k++)
            {
                VectorIndex p = pts[pass == 0 ? k : pts.Count - 1 - k];
                while (hull.Count >= start + 2 && GetTriangleArea(hull[hull.Count - 2].v, hull[hull.Count - 1].v, p.v) <= 0)
                    hull.RemoveAt(hull.Count - 1);
                hull.Add(p);
            }
            hull.RemoveAt(hull.Count - 1);
        }
        if (hull.Count == 0) return hull;
        int low = 0;
        for (int i = 1; i < hull.Count; i++)
        {
            Vector3 a = hull[i].v, b = hull[low].v;
            if (a.y < b.y || (a.y == b.y && a.x < b.x)) low = i;
        }
        List<VectorIndex> ret = hull.GetRange(low, hull.Count - low);
        ret.AddRange(hull.GetRange(0, low));
        return ret;
    }

    // Lays a planar face (a wall, a skirting board, a cornice...) into the x/y plane for triangulating
    // and UVs: y is the height along the face (heights run along -z), x runs along the face, z is 0.
    // The result is always clockwise, so the clockwise triangles of PolyToTriangles/AnalyzeTriangle
    // face the way the input order faces (its Newell normal); reversing the input flips the face.
    public static List<Vector3> ChangePlane_XX(List<Vector3> vs)
    {
        Vector3 n = Normal(vs).normalized;
        Vector3 up = -Vector3.forward;
        Vector3 v = up - n * Vector3.Dot(up, n);
        if (v.sqrMagnitude < 1e-8f) v = Vector3.up;
        v.Normalize();
        Vector3 u = Vector3.Cross(v, n);
        if (u.sqrMagnitude < 1e-8f) u = Vector3.right;
        List<Vector3> ret = new List<Vector3>();
        foreach (Vector3 p in vs) ret.Add(new Vector3(Vector3.Dot(p, u), Vector3.Dot(p, v), 0));
        if (GetPolyArea(ret.ToArray()) > 0)
        {
            for (int i = 0; i < ret.Count; i++) ret[i] = new Vector3(-ret[i].x, ret[i].y, 0);
        }
        return ret;
    }

    // Triangulates an x/y outline by ear clipping; returns indices into vs, three per triangle,
    // each triangle clockwise (like PolyToTriangles.TriangulateIndex). Points closer than
    // 1/deviation count as equal.
    // Wall faces come as their 4 corners followed by their openings (Model3D.CreateWall_*): when more
    // than 4 points are given and every later point lies inside or on the first 4, each run of 4 points
    // strictly inside is cut out as a hole (window), and the other points stay in the outline in order
    // (door notches that start on the outline's edge).
    public static int[] AnalyzeTriangle(Vector3[] vs, float deviation)
    {
        double eps = 1.0 / deviation;
        int n = vs.Length;
        List<int> outer = new List<int>();
        List<List<int>> holes = new List<List<int>>();
        bool openings = n > 4;
        Vector3[] quad = n > 4 ? new Vector3[] { vs[0], vs[1], vs[2], vs[3] } : null;
        for (int k = 4; k < n && openings; k++)
        {
            openings = InsideOrOn(vs[k], quad, eps) >= 0;
        }
        if (!openings)
        {
            for (int k = 0; k < n; k++) outer.Add(k);
        }
        else
        {
            outer.AddRange(new int[] { 0, 1, 2, 3 });
            List<int> run = new List<int>();
            for (int k = 4; k <= n; k++)
            {
                if (k < n && InsideOrOn(vs[k], quad, eps) > 0)
                {
                    run.Add(k);
                    continue;
                }
                while (run.Count >= 4)
                {
                    holes.Add(run.GetRange(0, 4));
                    run.RemoveRange(0, 4);
                }
                outer.AddRange(run);
                run.Clear();
                if (k < n) outer.Add(k);
            }
        }
        return EarClip(vs, outer, holes, eps);
    }

    static int[] EarClip(Vector3[] vs, List<int> outer, List<List<int>> holes, double eps)
    {
        List<int> tris = new List<int>();
        List<int> ring = Clean(vs, outer, eps);
        if (ring.Count < 3) return tris.ToArray();
        if (Area(vs, ring) < 0) ring.Reverse();
        List<List<int>> hs = new List<List<int>>();
        foreach (List<int> h in holes)
        {
            List<int> c = Clean(vs, h, eps);
            if (c.Count < 3) continue;
            if (Area(vs, c) > 0) c.Reverse();
            hs.Add(c);
        }
        // Bridges each hole, rightmost first, to a vertex of the ring it can see.
        hs.Sort((a, b) => MaxX(vs, b).CompareTo(MaxX(vs, a)));
        for (int h = 0; h < hs.Count; h++)
        {
            List<int> hole = hs[h];
            int m = 0;
            for (int i = 1; i < hole.Count; i++) if (vs[hole[i]].x > vs[hole[m]].x) m = i;
            Vector3 pm = vs[hole[m]];
            int best = -1;
            float bestD = float.MaxValue;
            for (int i = 0; i < ring.Count; i++)
            {
                Vector3 pv = vs[ring[i]];
                float d = (pv - pm).sqrMagnitude;
                if (d >= bestD || !InCone(vs, ring, i, pm)) continue;
                bool free = true;
                for (int g = h; g < hs.Count && free; g++) free = !Blocks(vs, hs[g], pv, pm, eps);
                if (free && !Blocks(vs, ring, pv, pm, eps))
                {
                    best = i;
                    bestD = d;
                }
            }
            if (best < 0) continue;
            List<int> splice = new List<int>();
            for (int i = 0; i <= hole.Count; i++) splice.Add(hole[(m + i) % hole.Count]);
            splice.Add(ring[best]);
            ring.InsertRange(best + 1, splice);
        }
        while (ring.Count > 3)
        {
            int ear = -1;
            int cnt = ring.Count;
            for (int i = 0; i < cnt && ear < 0; i++)
            {
                int a = ring[(i + cnt - 1) % cnt], b = ring[i], c = ring[(i + 1) % cnt];
                if (Cross(vs[a], vs[b], vs[c]) <= eps * ((vs[b] - vs[a]).magnitude + (vs[c] - vs[b]).magnitude)) continue;
                bool empty = true;
                for (int j = 0; j < cnt && empty; j++)
                {
                    Vector3 p = vs[ring[j]];
                    if (Same(p, vs[a], eps) || Same(p, vs[b], eps) || Same(p, vs[c], eps)) continue;
                    empty = !InTriangle(p, vs[a], vs[b], vs[c], eps);
                }
                if (empty) ear = i;
            }
            if (ear < 0)
            {
                // Nothing clean is left (a degenerate rest): drop the flattest vertex instead.
                double min = double.MaxValue;
                for (int i = 0; i < cnt; i++)
                {
                    double x = Math.Abs(Cross(vs[ring[(i + cnt - 1) % cnt]], vs[ring[i]], vs[ring[(i + 1) % cnt]]));
                    if (x < min) { min = x; ear = i; }
                }
                if (min > eps) AddTri(tris, ring[(ear + cnt - 1) % cnt], ring[ear], ring[(ear + 1) % cnt]);
            }
            else
            {
                AddTri(tris, ring[(ear + cnt - 1) % cnt], ring[ear], ring[(ear + 1) % cnt]);
            }
            ring.RemoveAt(ear);
        }
        if (ring.Count == 3 && Cross(vs[ring[0]], vs[ring[1]], vs[ring[2]]) > 0) AddTri(tris, ring[0], ring[1], ring[2]);
        return tris.ToArray();
    }

    // Counter-clockwise a, b, c written clockwise.
    static void AddTri(List<int> tris, int a, int b, int c)
    {
        tris.Add(a);
        tris.Add(c);
        tris.Add(b);
    }

    // Drops repeated points and vertices where the outline runs straight on or turns straight back.
    static List<int> Clean(Vector3[] vs, List<int> idx, double eps)
    {
        List<int> r = new List<int>(idx);
        bool changed = true;
        while (changed && r.Count >= 3)
        {
            changed = false;
            for (int i = 0; i < r.Count && r.Count >= 3; i++)
            {
                Vector3 a = vs[r[(i + r.Count - 1) % r.Count]], b = vs[r[i]], c = vs[r[(i + 1) % r.Count]];
                double len = (b - a).magnitude + (c - b).magnitude;
                if (Same(a, b, eps) || Math.Abs(Cross(a, b, c)) <= eps * len)
                {
                    r.RemoveAt(i);
                    changed = true;
                    i--;
                }
            }
        }
        return r;
    }

    static bool InCone(Vector3[] vs, List<int> ring, int i, Vector3 p)
    {
        int cnt = ring.Count;
        Vector3 a = vs[ring[(i + cnt - 1) % cnt]], b = vs[ring[i]], c = vs[ring[(i + 1) % cnt]];
        if (Cross(a, b, c) >= 0) return Cross(b, c, p) >= 0 && Cross(a, b, p) >= 0;
        return Cross(b, c, p) >= 0 || Cross(a, b, p) >= 0;
    }

    // True when segment p-q touches an edge of the ring other than at p or q.
    static bool Blocks(Vector3[] vs, List<int> ring, Vector3 p, Vector3 q, double eps)
    {
        for (int i = 0; i < ring.Count; i++)
        {
            Vector3 a = vs[ring[i]], b = vs[ring[(i + 1) % ring.Count]];
            bool ap = Same(a, p, eps) || Same(a, q, eps), bp = Same(b, p, eps) || Same(b, q, eps);
            if (ap && bp) continue;
            if (ap || bp)
            {
                Vector3 other = ap ? b : a;
                if (DistToSegment2(other, p, q) < eps) return true;
                continue;
            }
            double d1 = Cross(p, q, a), d2 = Cross(p, q, b), d3 = Cross(a, b, p), d4 = Cross(a, b, q);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0))) return true;
            if (DistToSegment2(a, p, q) < eps || DistToSegment2(b, p, q) < eps) return true;
        }
        return false;
    }

    static bool InTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c, double eps)
    {
        double s = Math.Max((b - a).magnitude, Math.Max((c - b).magnitude, (a - c).magnitude)) * eps;
        return Cross(a, b, p) >= -s && Cross(b, c, p) >= -s && Cross(c, a, p) >= -s;
    }

    // 1 strictly inside the x/y polygon, 0 on its edge, -1 outside.
    static int InsideOrOn(Vector3 p, Vector3[] poly, double eps)
    {
        bool inside = false;
        for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
        {
            if (DistToSegment2(p, poly[j], poly[i]) < eps) return 0;
            if ((poly[i].y > p.y) != (poly[j].y > p.y)
                && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                inside = !inside;
        }
        return inside ? 1 : -1;
    }

    static double DistToSegment2(Vector3 p, Vector3 a, Vector3 b)
    {
        double abx = b.x - a.x, aby = b.y - a.y, apx = p.x - a.x, apy = p.y - a.y;
        double l2 = abx * abx + aby * aby;
        double t = l2 > 0 ? Math.Max(0, Math.Min(1, (apx * abx + apy * aby) / l2)) : 0;
        double dx = apx - t * abx, dy = apy - t * aby;
        return Math.Sqrt(dx * dx + dy * dy);
    }

    // Twice the signed x/y area of a, b, c (positive counter-clockwise).
    static double Cross(Vector3 a, Vector3 b, Vector3 c)
    {
        return ((double)b.x - a.x) * ((double)c.y - a.y) - ((double)b.y - a.y) * ((double)c.x - a.x);
    }

    static bool Same(Vector3 a, Vector3 b, double eps)
    {
        double dx = a.x - b.x, dy = a.y - b.y;
        return dx * dx + dy * dy < eps * eps;
    }

    static double Area(Vector3[] vs, List<int> ring)
    {
        double s = 0;
        for (int i = 0; i < ring.Count; i++)
        {
            Vector3 a = vs[ring[i]], b = vs[ring[(i + 1) % ring.Count]];
            s += (double)a.x * b.y - (double)b.x * a.y;
        }
        return s * 0.5;
    }

    static float MaxX(Vector3[] vs, List<int> ring)
    {
        float m = float.MinValue;
        foreach (int i in ring) m = Mathf.Max(m, vs[i].x);
        return m;
    }

    static Vector3 Mean(IList<Vector3> vs)
    {
        Vector3 s = Vector3.zero;
        foreach (Vector3 v in vs) s += v;
        return vs.Count > 0 ? s / vs.Count : s;
    }

    // Newell normal: the sum of the edge cross products, the face's front side as Unity winds it.
    static Vector3 Normal(IList<Vector3> vs)
    {
        Vector3 n = Vector3.zero;
        Vector3 o = Mean(vs);
        for (int i = 0; i < vs.Count; i++) n += Vector3.Cross(vs[i] - o, vs[(i + 1) % vs.Count] - o);
        return n;
    }
}
}
