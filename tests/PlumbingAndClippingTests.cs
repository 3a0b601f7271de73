/*
 * Checks floor triangulation around a hole and polygon clipping through both clipper libraries,
 * comparing the summed absolute areas of the output with worked values.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;

public class PlumbingAndClippingTests
{
    /// <summary>
    /// Summing absolute areas makes the total independent of how each output polygon winds.
    /// </summary>
    static float Area(List<List<Vector3>> polys)
    {
        float a = 0;
        foreach (List<Vector3> p in polys) a += Mathf.Abs(GeometryLib.GetPolyArea(p.ToArray()));
        return a;
    }

    [Fact]
    public void TriangulatesAFloorWithAHole()
    {
        List<Vector3> floor = HomeTypeCoreTests.Square(0, 0, 10, 10);
        List<List<Vector3>> holes = new List<List<Vector3>> { HomeTypeCoreTests.Square(3, 3, 6, 6) };
        List<Vector3> tris = PolyToTriangles.Triangulate(floor, holes);
        float area = 0;
        for (int i = 0; i < tris.Count; i += 3) area += Mathf.Abs(GeometryLib.GetTriangleArea(tris[i], tris[i + 1], tris[i + 2]));
        // The 10x10 floor has area 100 and the 3x3 hole takes 9 away, so the triangles must sum to
        // 91.
        Assert.Equal(91f, area, 2);
    }

    [Fact]
    public void ClipsRoomsThroughBothClipperVersions()
    {
        // The two 4x4 squares overlap in the 2x2 square from (2,2) to (4,4), so their intersection
        // has area 4 and a minus b has area 16 - 4 = 12.
        List<Vector3> a = HomeTypeCoreTests.Square(0, 0, 4, 4), b = HomeTypeCoreTests.Square(2, 2, 6, 6);
        // PolygonOperation goes through PolygonClipperLib (the Clipper 5 calls).
        Assert.Equal(4f, Area(PolygonOperation.Clip(a, b, PolygonClipperLib.ClipType.ctIntersection, true)), 3);
        // PL_Polygon goes through ClipperLib (the Clipper 6 calls).
        Assert.Equal(12f, Area(PL_Polygon.CommCliperSingle(a, b, ClipperLib.ClipType.ctDifference, false)), 3);
        // GetArea may be signed, so the area is compared as an absolute value against 16.
        Assert.Equal(16f, Mathf.Abs(PL_Polygon.GetArea(a)), 3);
    }
}
