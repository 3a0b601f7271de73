// HomeTypeCore's wall offset profile of a polyline, written from what Model3D reads.
// The wall is centred on vs (x/y plan, heights along -z). vs is walked clockwise (Polygon puts rooms
// that way), so the outer side is the left of the walking direction and the room the right.
// Per vertex i (same count as vs; mitred at corners, square at the free ends of an open line):
//   offsetPoints           outer wall face: vs moved out by wallThick/2
//   moreOffsetPoints       outer skirting face: out by wallThick/2 + wallLineOffset
//   shrinkOffsetPoints     inner wall face: moved in by wallThick/2
//   moreShrinkOffsetPoints inner skirting face: in by wallThick/2 + wallLineOffset
//   ceilingOffsetPoints    cornice edge on the ceiling: in by wallThick/2 + ceilingBorder
// Per segment i -> i+1 (Count-1 of them for an open line), the wall's plan quad
//   { outer[i], outer[i+1], inner[i+1], inner[i] } at floor height (borderPolyVectors), at the layer
//   height (borderPolyVectors_H, z = -layerHeight) and at the balcony parapet height
//   (borderPolyVectors_Balcony, z = -balconyHeight).
using System.Collections.Generic;
using UnityEngine;

namespace HomeTypeCore
{
public class ProfileLine {

    public List<Vector3> offsetPoints;
    public List<Vector3> moreOffsetPoints;
    public List<Vector3> shrinkOffsetPoints;
    public List<Vector3> moreShrinkOffsetPoints;
    public List<Vector3> ceilingOffsetPoints;
    public List<Vector3[]> borderPolyVectors;
    public List<Vector3[]> borderPolyVectors_H;
    public List<Vector3[]> borderPolyVectors_Balcony;

    public ProfileLine() { 
    
    }

    public ProfileLine(List<Vector3> vs, float wallThick, float wallLineOffset, float ceilingBorder, float layerHeight, float balconyHeight, bool isLoop)
    {
        float half = wallThick * 0.5f;
        offsetPoints = Offset(vs, half, isLoop);
        moreOffsetPoints = Offset(vs, half + wallLineOffset, isLoop);
        shrinkOffsetPoints = Offset(vs, -half, isLoop);
        moreShrinkOffsetPoints = Offset(vs, -half - wallLineOffset, isLoop);
        ceilingOffsetPoints = Offset(vs, -half - ceilingBorder, isLoop);
        borderPolyVectors = new List<Vector3[]>();
        borderPolyVectors_H = new List<Vector3[]>();
        borderPolyVectors_Balcony = new List<Vector3[]>();
        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = isLoop;
        for (int i = 0; i < ld.Length; i++)
        {
            int next = ld.NextNode(i);
            if (next == -1) continue;
            Vector3[] q = { offsetPoints[i], offsetPoints[next], shrinkOffsetPoints[next], shrinkOffsetPoints[i] };
            borderPolyVectors.Add(q);
            borderPolyVectors_H.Add(Lift(q, layerHeight));
            borderPolyVectors_Balcony.Add(Lift(q, balconyHeight));
        }
    }

    static Vector3[] Lift(Vector3[] q, float height)
    {
        Vector3[] r = new Vector3[q.Length];
        for (int i = 0; i < q.Length; i++) r[i] = new Vector3(q[i].x, q[i].y, -height);
        return r;
    }

    // vs moved by dist to the left of the walking direction (negative: to the right), lines mitred.
    static List<Vector3> Offset(List<Vector3> vs, float dist, bool isLoop)
    {
        List<Vector3> r = new List<Vector3>();
        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = isLoop;
        for (int i = 0; i < vs.Count; i++)
        {
            Vector3 n0 = LeftNormal(vs, ld.PreNode(i), i);
            Vector3 n1 = LeftNormal(vs, i, ld.NextNode(i));
            if (n0 == Vector3.zero) n0 = n1;
            if (n1 == Vector3.zero) n1 = n0;
            float d = 1 + Vector3.Dot(n0, n1);
            Vector3 m = d > 1e-4f ? (n0 + n1) / d : n1;
            r.Add(vs[i] + m * dist);
        }
        return r;
    }

    static Vector3 LeftNormal(List<Vector3> vs, int a, int b)
    {
        if (a == -1 || b == -1) return Vector3.zero;
        Vector3 d = vs[b] - vs[a];
        d.z = 0;
        return new Vector3(-d.y, d.x, 0).normalized;
    }
}
}
