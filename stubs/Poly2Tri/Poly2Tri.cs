// Stand-in for the Poly2Tri API used by PolyToTriangles.cs; the work is handed on to NetTopologySuite's ConstrainedDelaunayTriangulator.
using System.Collections.Generic;
using NetTopologySuite.Triangulate.Polygon;
using NTS = NetTopologySuite.Geometries;

namespace Poly2Tri
{
    public class TriangulationPoint
    {
        public double X;
        public double Y;

        public TriangulationPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public float Xf { get { return (float)X; } }
        public float Yf { get { return (float)Y; } }
    }

    public class PolygonPoint : TriangulationPoint
    {
        public PolygonPoint(double x, double y) : base(x, y)
        {
        }
    }

    public class DelaunayTriangle
    {
        public readonly TriangulationPoint[] Points;

        internal DelaunayTriangle(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
        {
            Points = new TriangulationPoint[] { a, b, c };
        }
    }

    public class Polygon
    {
        internal readonly IList<PolygonPoint> points;
        internal readonly List<Polygon> holes = new List<Polygon>();

        public Polygon(IList<PolygonPoint> points)
        {
            // No count is checked, whereas Poly2Tri's Polygon throws when given fewer than three
            // points.
            this.points = points;
        }

        public IList<DelaunayTriangle> Triangles { get; internal set; }

        public void AddHole(Polygon poly)
        {
            holes.Add(poly);
        }
    }

    public static class P2T
    {
        static NTS.LinearRing Ring(Polygon p, NTS.GeometryFactory factory, Dictionary<(double, double), TriangulationPoint> byXY)
        {
            List<NTS.Coordinate> cs = new List<NTS.Coordinate>();
            foreach (PolygonPoint pt in p.points)
            {
                byXY.TryAdd((pt.X, pt.Y), pt);
                cs.Add(new NTS.Coordinate(pt.X, pt.Y));
            }
            if (!cs[0].Equals2D(cs[cs.Count - 1]))
            {
                cs.Add(cs[0].Copy());
            }
            return factory.CreateLinearRing(cs.ToArray());
        }

        // Triangles come out counter-clockwise, their corners being the input point objects found by X and Y.
        public static void Triangulate(Polygon p)
        {
            NTS.GeometryFactory factory = new NTS.GeometryFactory();
            Dictionary<(double, double), TriangulationPoint> byXY = new Dictionary<(double, double), TriangulationPoint>();
            NTS.LinearRing shell = Ring(p, factory, byXY);
            NTS.LinearRing[] holes = p.holes.ConvertAll(h => Ring(h, factory, byXY)).ToArray();
            NTS.Polygon area = factory.CreatePolygon(shell, holes);
            NTS.Geometry tris = ConstrainedDelaunayTriangulator.Triangulate(area);
            List<DelaunayTriangle> result = new List<DelaunayTriangle>();
            for (int i = 0; i < tris.NumGeometries; i++)
            {
                NTS.Geometry tri = tris.GetGeometryN(i);
                if (!area.Contains(tri.Centroid))
                {
                    continue;
                }
                NTS.Coordinate[] cs = tri.Coordinates;
                TriangulationPoint[] t = new TriangulationPoint[3];
                for (int j = 0; j < 3; j++)
                {
                    NTS.Coordinate c = cs[j];
                    t[j] = byXY.TryGetValue((c.X, c.Y), out TriangulationPoint found) ? found : new TriangulationPoint(c.X, c.Y);
                }
                bool ccw = (t[1].X - t[0].X) * (t[2].Y - t[0].Y) - (t[1].Y - t[0].Y) * (t[2].X - t[0].X) > 0;
                result.Add(ccw ? new DelaunayTriangle(t[0], t[1], t[2]) : new DelaunayTriangle(t[0], t[2], t[1]));
            }
            p.Triangles = result;
        }
    }
}
