// Stand-in for the Clipper 6 API (namespace ClipperLib, built with IntPoint.Z) used by this project; the work is handed on to Clipper2.
using System.Collections.Generic;
using Clipper2Lib;
using C2 = Clipper2Lib;

namespace ClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;
        public long Z;

        public IntPoint(long x, long y, long z = 0)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor }
    public enum PolyType { ptSubject, ptClip }
    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative }
    public enum JoinType { jtSquare, jtRound, jtMiter }
    public enum EndType { etClosedPolygon, etClosedLine, etOpenButt, etOpenSquare, etOpenRound }

    // Holds the result paths flattened (outer paths before their holes, then open paths), as PolyTreeToPaths gives them.
    public class PolyTree
    {
        internal List<List<IntPoint>> paths = new List<List<IntPoint>>();
    }

    // Converts to and from Clipper2 paths; zs records the Z of every input point by X and Y so that outputs can take it back.
    static class IntPaths
    {
        internal static Path64 ToPath(List<IntPoint> path, Dictionary<Point64, long> zs)
        {
            Path64 result = new Path64(path.Count);
            foreach (IntPoint p in path)
            {
                Point64 pt = new Point64(p.X, p.Y);
                // Only the first Z given for an X and Y pair is kept, so two input points at the
                // same X and Y with different Z both come back with that first Z. Clipper 6 keeps
                // each vertex's own Z.
                zs?.TryAdd(pt, p.Z);
                result.Add(pt);
            }
            return result;
        }

        internal static void AddPaths(Paths64 paths, Dictionary<Point64, long> zs, List<List<IntPoint>> into)
        {
            foreach (Path64 path in paths)
            {
                List<IntPoint> result = new List<IntPoint>(path.Count);
                foreach (Point64 pt in path)
                {
                    long z;
                    zs.TryGetValue(pt, out z);
                    result.Add(new IntPoint(pt.X, pt.Y, z));
                }
                into.Add(result);
            }
        }
    }

    public class Clipper
    {
        readonly Paths64 subjects = new Paths64();
        readonly Paths64 openSubjects = new Paths64();
        readonly Paths64 clips = new Paths64();
        readonly Dictionary<Point64, long> zs = new Dictionary<Point64, long>();

        public bool PreserveCollinear { get; set; }
        // Kept only: Clipper2 has no such switch.
        public bool StrictlySimple { get; set; }

        // Clipper2 only takes open paths as subjects, as Clipper 6 does.
        public void AddPath(List<IntPoint> path, PolyType polyType, bool closed)
        {
            Path64 p = IntPaths.ToPath(path, zs);
            (!closed ? openSubjects : polyType == PolyType.ptSubject ? subjects : clips).Add(p);
        }

        public void AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            foreach (List<IntPoint> path in paths)
            {
                AddPath(path, polyType, closed);
            }
        }

        // Clipper2 has one fill rule for both path sets; the subject's is used (the callers always pass the same two).
        Clipper64 Prepare()
        {
            Clipper64 c = new Clipper64();
            c.PreserveCollinear = PreserveCollinear;
            c.AddSubject(subjects);
            c.AddOpenSubject(openSubjects);
            c.AddClip(clips);
            return c;
        }

        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType = PolyFillType.pftEvenOdd, PolyFillType clipFillType = PolyFillType.pftEvenOdd)
        {
            Paths64 closed = new Paths64();
            Paths64 open = new Paths64();
            bool ok = Prepare().Execute((C2.ClipType)(clipType + 1), (FillRule)subjFillType, closed, open);
            solution.Clear();
            IntPaths.AddPaths(closed, zs, solution);
            IntPaths.AddPaths(open, zs, solution);
            return ok;
        }

        public bool Execute(ClipType clipType, PolyTree polytree, PolyFillType subjFillType = PolyFillType.pftEvenOdd, PolyFillType clipFillType = PolyFillType.pftEvenOdd)
        {
            PolyTree64 tree = new PolyTree64();
            Paths64 open = new Paths64();
            bool ok = Prepare().Execute((C2.ClipType)(clipType + 1), (FillRule)subjFillType, tree, open);
            polytree.paths.Clear();
            IntPaths.AddPaths(C2.Clipper.PolyTreeToPaths64(tree), zs, polytree.paths);
            IntPaths.AddPaths(open, zs, polytree.paths);
            return ok;
        }

        public static List<List<IntPoint>> PolyTreeToPaths(PolyTree polytree)
        {
            return new List<List<IntPoint>>(polytree.paths);
        }

        public static double Area(List<IntPoint> poly)
        {
            return C2.Clipper.Area(IntPaths.ToPath(poly, null));
        }

        public static bool Orientation(List<IntPoint> poly)
        {
            return C2.Clipper.IsPositive(IntPaths.ToPath(poly, null));
        }

        public static List<List<IntPoint>> SimplifyPolygon(List<IntPoint> poly, PolyFillType fillType = PolyFillType.pftEvenOdd)
        {
            Clipper c = new Clipper();
            // StrictlySimple changes nothing here, so the result can still have vertices that
            // touch. Clipper 6's strictly simple output has none.
            c.StrictlySimple = true;
            c.AddPath(poly, PolyType.ptSubject, true);
            List<List<IntPoint>> result = new List<List<IntPoint>>();
            c.Execute(ClipType.ctUnion, result, fillType, fillType);
            return result;
        }
    }

    public class ClipperOffset
    {
        static readonly C2.JoinType[] joins = { C2.JoinType.Square, C2.JoinType.Round, C2.JoinType.Miter };
        readonly C2.ClipperOffset offset;
        readonly Dictionary<Point64, long> zs = new Dictionary<Point64, long>();

        public ClipperOffset(double miterLimit = 2.0, double arcTolerance = 0.25)
        {
            offset = new C2.ClipperOffset(miterLimit, arcTolerance, false, false);
        }

        // EndType lists the same five ends in the same order in both libraries.
        public void AddPath(List<IntPoint> path, JoinType joinType, EndType endType)
        {
            offset.AddPath(IntPaths.ToPath(path, zs), joins[(int)joinType], (C2.EndType)endType);
        }

        public void Execute(ref List<List<IntPoint>> solution, double delta)
        {
            Paths64 result = new Paths64();
            offset.Execute(delta, result);
            solution.Clear();
            IntPaths.AddPaths(result, zs, solution);
        }
    }
}
