/*
 * Exercises the geometry core on axis-aligned rectangles built by Square: merging one room outline
 * into another's wall, offsetting a wall outline to its faces, and the GeometryLib primitives
 * (foot point, signed areas, segment intersection, triangulation with an opening). Results are
 * checked by point counts, exact coordinates, or absolute areas to three decimal places.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;

public class HomeTypeCoreTests
{
    internal static List<Vector3> Square(float x0, float y0, float x1, float y1)
    {
        // Corners run (x0,y0), (x0,y1), (x1,y1), (x1,y0) at z = 0; for Square(0,0,4,4) this
        // winding gives GetPolyArea -16, as GeometryRules asserts, so callers that need a positive
        // area take Mathf.Abs.
        return new List<Vector3> { new Vector3(x0, y0, 0), new Vector3(x0, y1, 0), new Vector3(x1, y1, 0), new Vector3(x1, y0, 0) };
    }

    [Fact]
    public void MergesASmallRoomIntoTheWallOfABigOne()
    {
        // The big room is 4x4 (area 16); the small one spans x 4..6 and y 1..3 (area 4) and shares
        // the line x = 4 with the big room's wall, so the merge is expected to give 16 + 4 = 20
        // over 8 corners.
        List<Vector3> big = Square(0, 0, 4, 4), small = Square(4, 1, 6, 3);
        PolygonMergeAlgorithm pma = new PolygonMergeAlgorithm(big, PolySegment.GetPolySegment(big, 0), small, PolySegment.GetPolySegment(small, 1), 5000f);
        Assert.Equal(8, pma.targetPoly.Count);
        Assert.Equal(20f, Mathf.Abs(GeometryLib.GetPolyArea(pma.targetPoly.ToArray())), 3);
    }

    [Fact]
    public void ProfileLineOffsetsTheWallToBothFaces()
    {
        ProfileLine pl = new ProfileLine(Square(0, 0, 4, 4), 0.2f, 0.05f, 0.3f, 2.8f, 1.1f, true);
        // The expected outer and inner points sit 0.1 either side of corner (0,0), and the ceiling
        // point is at 0.4 on both axes.
        Assert.Equal(new Vector3(-0.1f, -0.1f, 0), pl.offsetPoints[0]);
        Assert.Equal(new Vector3(0.1f, 0.1f, 0), pl.shrinkOffsetPoints[0]);
        Assert.Equal(new Vector3(0.4f, 0.4f, 0), pl.ceilingOffsetPoints[0]);
        Assert.Equal(4, pl.borderPolyVectors.Count);
        // The first height border point is expected at z = -2.8, the negative of the 2.8 argument.
        Assert.Equal(-2.8f, pl.borderPolyVectors_H[0][0].z, 4);
        // With the last argument false, the same four corners give three border entries instead of
        // four.
        Assert.Equal(3, new ProfileLine(Square(0, 0, 4, 4), 0.2f, 0.05f, 0.3f, 2.8f, 1.1f, false).borderPolyVectors.Count);
    }

    [Fact]
    public void GeometryRules()
    {
        float f;
        // The foot of (2,3) on the segment (0,0)-(4,0) drops straight down to (2,0).
        Assert.Equal(new Vector3(2, 0, 0), GeometryLib.GetFootpoint(new Vector3(2, 3, 0), Vector3.zero, new Vector3(4, 0, 0), out f));
        Assert.Equal(-16f, GeometryLib.GetPolyArea(Square(0, 0, 4, 4).ToArray()), 3);
        Assert.Equal(2f, GeometryLib.GetTriangleArea(Vector3.zero, new Vector3(2, 0, 0), new Vector3(0, 2, 0)), 3);

        Vector3 cross = Vector3.zero;
        // The diagonals of the 2x2 square cross at their midpoint, so the result is 1 and cross is
        // set to (1,1).
        Assert.Equal(1, GeometryLib.GetIntersection(new Vector3(0, 0, 0), new Vector3(2, 2, 0), new Vector3(0, 2, 0), new Vector3(2, 0, 0), ref cross));
        Assert.Equal(new Vector3(1, 1, 0), cross);
        // The lines y = x and x + y = 4 would meet at (2,2), beyond the end of the first segment
        // at (1,1), so the result is 0.
        Assert.Equal(0, GeometryLib.GetIntersection(new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 4, 0), new Vector3(4, 0, 0), ref cross));
        // Two parallel horizontal segments give -1.
        Assert.Equal(-1, GeometryLib.GetIntersection(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0), ref cross));

        // A wall face with a window: the triangles cover the wall less the opening.
        List<Vector3> wall = Square(0, 0, 4, 3);
        wall.AddRange(Square(1, 1, 2, 2));
        Vector3[] vs = wall.ToArray();
        int[] tris = GeometryLib.AnalyzeTriangle(vs, 5000f);
        float area = 0;
        for (int i = 0; i < tris.Length; i += 3) area += Mathf.Abs(GeometryLib.GetTriangleArea(vs[tris[i]], vs[tris[i + 1]], vs[tris[i + 2]]));
        // The 4x3 wall has area 12 and the 1x1 opening takes 1 away, so the triangles must sum to
        // 11; summing absolute areas makes each triangle's winding irrelevant.
        Assert.Equal(11f, area, 3);
    }
}
