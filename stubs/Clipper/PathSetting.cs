// Stand-in for the company's PathSetting addition to ClipperLib: one path with the role, openness and fill rule that PL_Polygon.CommCliper hands to Clipper.
using System.Collections.Generic;

namespace ClipperLib
{
    public class PathSetting
    {
        public List<List<IntPoint>> paths;
        public PolyType polyType;
        public bool closed;
        public PolyFillType fillType = PolyFillType.pftEvenOdd;

        public static PathSetting SetSubject(List<IntPoint> path, bool closed)
        {
            return new PathSetting { paths = new List<List<IntPoint>> { path }, polyType = PolyType.ptSubject, closed = closed };
        }

        public static PathSetting SetCliper(List<IntPoint> path, bool closed)
        {
            return new PathSetting { paths = new List<List<IntPoint>> { path }, polyType = PolyType.ptClip, closed = closed };
        }
    }
}
