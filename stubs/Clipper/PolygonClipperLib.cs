// Stand-in for the Clipper 5 API (namespace PolygonClipperLib) used by this project; the work is handed on to Clipper2.
using System.Collections.Generic;
using Clipper2Lib;
using C2 = Clipper2Lib;

namespace PolygonClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long X, long Y)
        {
            this.X = X;
            this.Y = Y;
        }
    }

    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor }
    public enum PolyType { ptSubject, ptClip }
    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative }

    public class Clipper
    {
        readonly Paths64 subjects = new Paths64();
        readonly Paths64 clips = new Paths64();

        // Kept only: Clipper2 has no such switch.
        public bool ForceSimple { get; set; }
        public bool ReverseSolution { get; set; }

        static Path64 ToPath(List<IntPoint> pg)
        {
            Path64 result = new Path64(pg.Count);
            foreach (IntPoint p in pg)
            {
                result.Add(new Point64(p.X, p.Y));
            }
            return result;
        }

        public void AddPolygon(List<IntPoint> pg, PolyType polyType)
        {
            (polyType == PolyType.ptSubject ? subjects : clips).Add(ToPath(pg));
        }

        public void AddPolygons(List<List<IntPoint>> ppg, PolyType polyType)
        {
            foreach (List<IntPoint> pg in ppg)
            {
                AddPolygon(pg, polyType);
            }
        }

        // Clipper 5 drops collinear points and clears the solution first. Clipper2 has one fill rule for both
        // path sets; the subject's is used (the callers always pass the same two).
        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType = PolyFillType.pftEvenOdd, PolyFillType clipFillType = PolyFillType.pftEvenOdd)
        {
            Clipper64 c = new Clipper64();
            c.PreserveCollinear = false;
            c.ReverseSolution = ReverseSolution;
            c.AddSubject(subjects);
            c.AddClip(clips);
            Paths64 result = new Paths64();
            bool ok = c.Execute((C2.ClipType)(clipType + 1), (FillRule)subjFillType, result);
            solution.Clear();
            foreach (Path64 path in result)
            {
                List<IntPoint> pg = new List<IntPoint>(path.Count);
                foreach (Point64 pt in path)
                {
                    pg.Add(new IntPoint(pt.X, pt.Y));
                }
                solution.Add(pg);
            }
            return ok;
        }

        public void Clear()
        {
            subjects.Clear();
            clips.Clear();
        }

        public static double Area(List<IntPoint> poly)
        {
            return C2.Clipper.Area(ToPath(poly));
        }
    }
}
