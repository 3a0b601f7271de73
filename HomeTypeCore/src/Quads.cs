/*
 * Builds four-corner outlines, either as a band of a given width centered on a segment or as the
 * corners of an axis-aligned Rect at z 0.
 */
using UnityEngine;

namespace HomeTypeCore
{
    /// <summary>
    /// Quadrilateral like Square
    /// </summary>
    public class Quads
    {
        public Vector3 v0;
        public Vector3 v1;
        public Vector3 v2;
        public Vector3 v3;
        public float width;

        public static Quads ParseQuads(Vector3 v0, Vector3 v1, float width)
        {
            Quads result = new Quads();
            result.width = width;
            // Vector3.Cross(dir, -forward) gives a vector perpendicular to both dir and the z
            // axis. v0 and v1 are offset half the width to either side of the start point along
            // it, and v3 and v2 are those two moved the segment length along dir, so v0, v1, v2,
            // v3 run around the band.
            float r = width * 0.5f;
            Vector3 dir = (v1 - v0);
            float dis = dir.magnitude;
            Vector3 left = Vector3.Cross(dir, -Vector3.forward);
            result.v0 = Utility.MovePointAlongDir(v0, -left, r);
            result.v1 = Utility.MovePointAlongDir(v0, left, r);
            result.v2 = Utility.MovePointAlongDir(result.v1, dir, dis);
            result.v3 = Utility.MovePointAlongDir(result.v0, dir, dis);
            return result;
        }

        public static Quads ParseQuads(Vector3 v0, Vector3 v1)
        {
            // Uses a default width of 0.2.
            return ParseQuads(v0, v1, 0.2f);
        }

        public static Quads ParseQuads(Vector3 v0, Vector3 v1, float width, float z)
        {
            // Both ends are flattened to the given z before the band is built.
            v0.z = z;
            v1.z = z;
            return ParseQuads(v0, v1, width);
        }

        public static Quads ParseQuads(Rect rect)
        {
            Quads quads = new Quads();
            // width stays 0 here, and the corners run xMin/yMin, xMax/yMin, xMax/yMax, xMin/yMax.
            quads.v0 = new Vector3(rect.xMin, rect.yMin, 0);
            quads.v1 = new Vector3(rect.xMax, rect.yMin, 0);
            quads.v2 = new Vector3(rect.xMax, rect.yMax, 0);
            quads.v3 = new Vector3(rect.xMin, rect.yMax, 0);
            return quads;
        }
    }
}
