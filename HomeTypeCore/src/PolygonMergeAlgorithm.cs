/*
 * Merges two polygons that share part of an edge, working on vertex lists and on segments tagged
 * with a polygon id and a vertex index. The constructor stores both polygons from Utility.CopyVs,
 * wraps each in a looping LoopData and runs AnalyzePolygon at once. Callers then read the results
 * from the public fields targetPoly, lines, dicSubs, insertID and vertexID. AnalyzePolygon finds
 * one or two collinear, overlapping segment pairs and orders their endpoints along the shared
 * line, joining two such runs into one six-point run. It then checks whether each polygon walks
 * that run forward in its own vertex order. Matching directions go to ParseEmbed and opposite ones
 * to ParseCircumscribed, and both splice vertices from one polygon into the other with
 * InsertVertexConllection. The static region at the end holds helpers that classify and group
 * vertices by an angle code.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Xml.Serialization;

namespace HomeTypeCore
{
    public class PolygonMergeAlgorithm
    {
        /// <summary>
        /// Set by ParseEmbed or ParseCircumscribed. It stays null when AnalyzePolygon returns
        /// false, because the constructor ignores that result.
        /// </summary>
        public List<Vector3> targetPoly;
		/// <summary>
		/// ParseCircumscribed fills this with run entries 1 and 2 (plus 4 for six entries).
		/// ParseEmbed fills it with the vertex polygon's reversed walk outside the run.
		/// </summary>
		public List<Vector3> lines;
        public List<Vector3[]> subs;
        /// <summary>
        /// Keyed by polygon id, each entry holding that polygon's vertex list after the chosen
        /// branch has spliced it.
        /// </summary>
        public Dictionary<int, List<Vector3>> dicSubs;

        /// <summary>
        /// insertID is the polygon that receives spliced vertices in targetPoly, and vertexID is
        /// the other polygon.
        /// </summary>
        public int insertID;
        public int vertexID;

        public int insertIndex;
        public int insertNum;
        public int targetID;

        /// <summary>
        /// seg1[0] and seg2[0] supply the two polygon ids. Both lists must be non-empty and the ids
        /// must differ, or the constructor throws when it indexes the lists or adds to the
        /// dictionaries.
        /// </summary>
        List<PolySegment> seg1;
        List<PolySegment> seg2;
        private int ID1;
        private int ID2;

        /// <summary>
        /// Holds a LoopData per polygon id, with isLoop set, for NextNode and DistanceForward
        /// around each vertex ring.
        /// </summary>
        private Dictionary<int, LoopData> lds;
        private Dictionary<int, List<Vector3>> polys;
        /// <summary>
        /// The tolerance used for every float, vector and area comparison in this class.
        /// </summary>
        private float deviation;

        public Dictionary<int, List<Vector3>> subPolys;

        public PolygonMergeAlgorithm(List<Vector3> poly1, List<PolySegment> seg1, List<Vector3> poly2, List<PolySegment> seg2, float deviation)
        {
            this.deviation = deviation;
            this.seg1 = seg1;
            ID1 = seg1[0].p0.polyIndex;
            this.seg2 = seg2;
            ID2 = seg2[0].p0.polyIndex;

            polys = new Dictionary<int, List<Vector3>>();
            polys.Add(ID1, Utility.CopyVs(poly1));
            polys.Add(ID2, Utility.CopyVs(poly2));

            lds = new Dictionary<int, LoopData>();
            LoopData ld0 = new LoopData(poly1.Count);
            ld0.isLoop = true;
            lds.Add(ID1, ld0);
            LoopData ld1 = new LoopData(poly2.Count);
            ld1.isLoop = true;
            lds.Add(ID2, ld1);

            // The whole merge runs inside the constructor. Its bool result is thrown away, so a
            // caller can only detect failure by finding targetPoly null.
            AnalyzePolygon();
        }

        #region algorithm
        public bool AnalyzePolygon()
        {
            List<VectorIndex[]> result = FindCoincidentLine(seg1, seg2);
            // Zero overlapping pairs, or more than two, return false and leave every result field
            // unset.
            if (result.Count < 1 || result.Count>2) return false;

            // A single overlap stays a four-entry run. Two overlaps become one six-entry run
            // joined at a shared end.
            VectorIndex[] lns = MergePolySegments(result);

            // Each run holds two points from each polygon. Arange touches only the first four
            // entries and may swap a coincident pair so the polygons alternate.
            lns = Arange(lns);

            // dir1 and dir2 tell whether the polygons of lns[0] and lns[1] reach their next listed
            // point through their own NextNode, that is, whether each walks the run in its forward
            // vertex order.
            bool dir1 = MeasureDirection(lns[0], lns);
            bool dir2 = MeasureDirection(lns[1], lns);

            if (dir1 == dir2)
            {
                // When both directions are backward, reversing the run makes both forward, so
                // ParseEmbed always receives a forward run.
                if (!dir1)
                {
                    List<VectorIndex> temp = new List<VectorIndex>();
                    temp.AddRange(lns);
                    temp.Reverse();
                    lns = temp.ToArray();
                }
                ParseEmbed(lns);
            }
            else
            {
                ParseCircumscribed(lns, dir1, dir2);
            }

            return true;
        }

        private List<VectorIndex[]> FindCoincidentLine(List<PolySegment> seg1, List<PolySegment> seg2)
        {
            List<VectorIndex[]> result = new List<VectorIndex[]>();
            foreach (PolySegment p1 in seg1)
            {
                foreach (PolySegment p2 in seg2)
                {
                    // If both endpoints of p2 form a near-zero triangle area with p1, then all
                    // four points lie on one line within deviation.
                    float dis1 = GeometryLib.GetTriangleArea(p1.p0.v, p1.p1.v, p2.p0.v);
                    float dis2 = GeometryLib.GetTriangleArea(p1.p0.v, p1.p1.v, p2.p1.v);
                    if (Utility.IsFloatEqual(dis1, 0, deviation) && Utility.IsFloatEqual(dis2, 0, deviation))
                    {
                        List<VectorIndex> lst = new List<VectorIndex>();
                        lst.Add(p1.p0); lst.Add(p1.p1);
                        lst.Add(p2.p0); lst.Add(p2.p1);

                        Vector3 point = p1.p0.v;
                        // The viewpoint is p1.p0 raised to z 1, which keeps it off the line when
                        // the points lie in the z = 0 plane. Seen from there, the two outermost
                        // points span the widest angle. Example: p1 (0,0)–(4,0) and p2 (1,0)–(3,0)
                        // give the ends (0,0) and (4,0) at about 76 degrees, which beats
                        // (0,0)–(3,0) at about 72 degrees.
                        point.z = 1.0f;

                        float maxAngle=float.NegativeInfinity;
                        VectorIndex max_i = null;
                        VectorIndex max_j = null;
                        for (int i = 0; i < lst.Count; i++)
                        {
                            for (int j = lst.Count - 1; j >= i; j--)
                            {
                                if (i == j) continue;
                                float ang = Vector3.Angle(lst[i].v - point, lst[j].v - point);
                                if (ang > maxAngle)
                                {
                                    maxAngle = ang;
                                    max_i = lst[i];
                                    max_j = lst[j];
                                }
                            }
                        }
                        // Ends farther apart than the two segment lengths combined mean the
                        // segments share a line but do not touch, so the pair is skipped.
                        if ((max_i.v - max_j.v).magnitude > p1.length + p2.length)
                        {
                            continue;
                        }
                        lst.Remove(max_i);
                        lst.Remove(max_j);
                        float a1 = Vector3.Angle(max_i.v - point, lst[0].v - point);
                        float a2 = Vector3.Angle(max_i.v - point, lst[1].v - point);
                        // a1 and a2 measure how far each inner point lies from max_i. Equal angles
                        // mean the inner points coincide and the segments only meet at a point, so
                        // the pair is dropped. Otherwise the run is written in line order: the
                        // near end, the nearer inner point, the other inner point, then the far
                        // end. The example above yields (0,0), (1,0), (3,0), (4,0).
                        if (!Utility.IsFloatEqual(a1, a2, deviation))
                        {
                            if (a1 < a2)
                            {
                                lst.Insert(0, max_i);
                                lst.Add(max_j);
                            }
                            else
                            {
                                lst.Insert(0, max_j);
                                lst.Add(max_i);
                            }
                            result.Add(lst.ToArray());
                        }
                    }
                }
            }
            return result;
        }

        private VectorIndex[] MergePolySegments(List<VectorIndex[]> result)
        {
            // A single run is returned as it is.
            if (result.Count == 1) return result[0];

            List<VectorIndex[]> newResult = new List<VectorIndex[]>();

            for (int i = 0; i < result.Count; i++)
            {
                for (int j = result.Count - 1; j >= i; j--)
                {
                    if (i == j) continue;
                    // Only the outer ends (entries 0 and 3) of the two runs are compared, to find
                    // where they meet. With two runs, only the pair i = 0, j = 1 is visited.
                    int[] x = new int[2] { 0, 3 };
                    int index0 = -1, index1 = -1;
                    for (int t = 0; t < x.Length; t++)
                    {
                        for (int tt = 0; tt < x.Length; tt++)
                        {
                            if (Utility.IsVector3Equal(result[i][x[t]].v, result[j][x[tt]].v, deviation))
                            {
                                index0 = x[t];
                                index1 = x[tt];
                                break;
                            }
                        }
                        if (index0 != -1) break;
                    }
                    if (index0 != -1 && index1 != -1)
                    {
                        // The end pairing decides which run goes first and which flag
                        // VectorIndex.ArrayCopy receives. When run j's end meets run i's start,
                        // run j is placed first.
                        if (index0 == 0 && index1 == 0)
                        {
                            newResult.Add(VectorIndex.ArrayCopy(result[i], true));
                            newResult.Add(VectorIndex.ArrayCopy(result[j], false));
                        }
                        else if (index0 == 0 && index1 == 3)
                        {
                            newResult.Add(VectorIndex.ArrayCopy(result[j], false));
                            newResult.Add(VectorIndex.ArrayCopy(result[i], false));
                        }
                        else if (index0 == 3 && index1 == 0)
                        {
                            newResult.Add(VectorIndex.ArrayCopy(result[i], false));
                            newResult.Add(VectorIndex.ArrayCopy(result[j], false));
                        }
                        else if (index0 == 3 && index1 == 3)
                        {
                            newResult.Add(VectorIndex.ArrayCopy(result[i], false));
                            newResult.Add(VectorIndex.ArrayCopy(result[j], true));
                        }

                    }
                }
            }

            // The joined run is all four entries of the first run plus the last two entries of the
            // second, six in total. If no ends matched, newResult is empty and indexing it throws
            // ArgumentOutOfRangeException.
            List<VectorIndex> temp = new List<VectorIndex>();
            temp.AddRange(newResult[0]);
            temp.Add(newResult[1][2]);
            temp.Add(newResult[1][3]);

            return temp.ToArray();
        }

        private bool MeasureDirection(VectorIndex mp, VectorIndex[] orderp)
        {
            int selfid = mp.polyIndex;

            // Only entries 2 and 3 are checked for another point of mp's own polygon. The method
            // returns false when no such point exists or when that point is not mp's next vertex.
            for (int i = 2; i < 4; i++)
            {
                if (mp.index != orderp[i].index && orderp[i].polyIndex == selfid)
                {
                    if (lds[selfid].NextNode(mp.index) == orderp[i].index) return true;
                }
            }
            return false;
        }

        private void ParseEmbed(VectorIndex[] result)
        {
            VectorIndex insertStart = null;
            VectorIndex insertFinal = null;
            VectorIndex vertexStart = null;
            VectorIndex vertexFinal = null;
            int lineStart, lineEnd;
            int ptStart, ptEnd;

            //set big to target
            float area0 = Mathf.Abs(GeometryLib.GetPolyArea(polys[ID1].ToArray()));
            float area1 = Mathf.Abs(GeometryLib.GetPolyArea(polys[ID2].ToArray()));
            // When result[0] does not come from the polygon with the larger absolute area,
            // coincident pairs at entries 0/1 (and 4/5 for six entries) are swapped so that the
            // larger polygon's point leads. Equal areas cause no swap.
            if ((area0 > area1)&&(result[0].polyIndex!=ID1)
                ||(area0 < area1)&&(result[0].polyIndex!=ID2))
            {
                if (Utility.IsVector3Equal(result[0].v, result[1].v, deviation))
                {
                    VectorIndex temp = result[0].Copy();
                    result[0] = result[1].Copy(); result[1] = temp;
                }
                if(result.Length==6&&Utility.IsVector3Equal(result[4].v,result[5].v,deviation))
                {
                    VectorIndex temp = result[4].Copy();
                    result[4] = result[5].Copy(); result[5] = temp;
                }
            }

            // result[0]'s polygon receives the splice. insertFinal and lineEnd come from that
            // polygon's last entry in the run, and vertexStart and vertexFinal from the other
            // polygon's first and last entries.
            insertID = result[0].polyIndex;
            vertexID = result[1].polyIndex;
            insertStart = result[0].Copy();
            insertFinal = result[FindLastPoint(result, insertID)].Copy();
            lineStart = 0;
            lineEnd = FindLastPoint(result, insertID);
            vertexStart = result[1].Copy();
            vertexFinal = result[FindLastPoint(result, vertexID)].Copy();
            ptStart = 1;
            ptEnd = FindLastPoint(result, vertexID);

            // FindBetween collects the other polygon's points that lie before the insert polygon's
            // last entry. InsertVertexConllection places them just before insertFinal and drops
            // any that coincide with insertStart or insertFinal.
            List<Vector3> between = FindBetween(result, lineStart, lineEnd, insertID);
            targetPoly = InsertVertexConllection(polys[insertID], between, insertStart.index, insertFinal.index);
            // For a six-entry run, the insert polygon's middle vertex (entry 2 or 3) is removed
            // from the result. List.Remove drops only the first exactly equal Vector3.
            if(result.Length==6)
            {
                Vector3 remove = (result[2].polyIndex == insertID) ? result[2].v : result[3].v;
                targetPoly.Remove(remove);
            }

            // Walks the vertex polygon forward from its last run point round to its first, which
            // is the part of its outline outside the run, and then reverses the walk before
            // splicing it into the insert polygon.
            lines = GetVertexConllection(vertexFinal.index, vertexStart.index, polys[vertexID], lds[vertexID]);
            lines.Reverse();

            dicSubs = new Dictionary<int, List<Vector3>>();
            List<Vector3> temps = InsertVertexConllection(polys[insertID], lines, insertStart.index, insertFinal.index);
            if(result.Length==6)
            {
                Vector3 remove = (result[2].polyIndex == insertID) ? result[2].v : result[3].v;
                temps.Remove(remove);
            }
            dicSubs.Add(insertID, temps);
            // The vertex polygon's entry is its stored list, with no changes.
            dicSubs.Add(vertexID, polys[vertexID]);
        }

        private void ParseCircumscribed(VectorIndex[] result, bool dir1, bool dir2)
        {
            VectorIndex insertStart = null;
            VectorIndex insertFinal = null;
            VectorIndex vertexStart = null;
            VectorIndex vertexFinal = null;
            int lineStart, lineEnd;
            int ptStart, ptEnd;

            // dir1 true makes lns[0]'s polygon the insert polygon. Otherwise lns[1]'s polygon
            // takes that role, and lineStart and ptStart shift to match.
            if (dir1)
            {
                insertID = (result[0].polyIndex);
                vertexID = (result[1].polyIndex);
                insertStart = result[0].Copy();
                insertFinal = result[FindLastPoint(result, insertID)].Copy();
                lineStart = 0;
                lineEnd = FindLastPoint(result, insertID);
                vertexStart = result[1].Copy();
                vertexFinal = result[FindLastPoint(result, vertexID)].Copy();
                ptStart = 1;
                ptEnd = FindLastPoint(result, vertexID);
            }
            else
            {
                insertID = (result[1].polyIndex);
                vertexID = (result[0].polyIndex);
                insertStart = result[1].Copy();
                insertFinal = result[FindLastPoint(result, insertID)].Copy();
                lineStart = 1;
                lineEnd = FindLastPoint(result, insertID);
                vertexStart = result[0].Copy();
                vertexFinal = result[FindLastPoint(result, vertexID)].Copy();
                ptStart = 0;
                ptEnd = FindLastPoint(result, vertexID);
            }

            // targetPoly receives the vertex polygon's forward walk from its first run point to
            // its last, spliced in before insertFinal.
            List<Vector3> between = GetVertexConllection(vertexStart.index, vertexFinal.index, polys[vertexID], lds[vertexID]);
            targetPoly = InsertVertexConllection(polys[insertID], between, insertStart.index, insertFinal.index);
            if(result.Length==6)
            {
                Vector3 remove = (result[2].polyIndex == insertID) ? result[2].v : result[3].v;
                targetPoly.Remove(remove);
            }

            // lines holds run entries 1 and 2, plus entry 4 when the run has six entries.
            lines = new List<Vector3>();
            lines.Add(result[1].v);
            lines.Add(result[2].v);
            if (result.Length == 6) { lines.Add(result[4].v); }
            dicSubs = new Dictionary<int, List<Vector3>>();
            // The insert polygon gets only the other polygon's run points from inside its own
            // span.
            List<Vector3> temp0 = FindBetween(result, lineStart, lineEnd, insertID);
            List<Vector3> temp1 = InsertVertexConllection(polys[insertID], temp0, insertStart.index, insertFinal.index);
            if(result.Length==6)
            {
                Vector3 remove = (result[2].polyIndex == insertID) ? result[2].v : result[3].v;
                temp1.Remove(remove);
            }
            dicSubs.Add(insertID, temp1);
            // The vertex polygon walks the line the other way, so its run points are reversed and
            // spliced in before vertexStart, with vertexFinal passed as the start.
            List<Vector3> temp2 = FindBetween(result, ptStart, ptEnd, vertexID);
            temp2.Reverse();
            List<Vector3> temp3 = InsertVertexConllection(polys[vertexID], temp2, vertexFinal.index, vertexStart.index);
            if(result.Length==6)
            {
                Vector3 remove = (result[2].polyIndex == vertexID) ? result[2].v : result[3].v;
                temp3.Remove(remove);
            }
            dicSubs.Add(vertexID, temp3);
        }

        private List<Vector3> FindBetween(VectorIndex[] result, int start, int end, int selfID)
        {
            List<Vector3> vectors = new List<Vector3>();
            // The range is half-open, from start to end - 1, and keeps only points from other
            // polygons. Example: a run A, B, A, B with selfID A, start 0 and end 2 yields only
            // entry 1.
            for (int i = start; i < end; i++)
            {
                if (result[i].polyIndex != selfID)
                {
                    vectors.Add(result[i].v);
                }
            }
            return vectors;
        }

        private int FindLastPoint(VectorIndex[] result, int polyIndex)
        {
            // Scans from the end and returns -1 when the polygon has no entry. Callers then index
            // result[-1] and throw IndexOutOfRangeException.
            for (int i = result.Length - 1; i >= 0; i--)
            {
                if (result[i].polyIndex == polyIndex)
                    return i;
            }
            return -1;
        }

        private List<Vector3> GetVertexConllection(int a, int b, List<Vector3> vs, LoopData ld)
        {
            List<Vector3> vertexs = new List<Vector3>();
            // Returns DistanceForward(a, b) + 1 vertices, from a through b inclusive, following
            // NextNode. For example, a distance of 3 from a = 4 in a six-vertex ring gives vs[4],
            // vs[5], vs[0], vs[1], provided NextNode wraps 5 to 0.
            int scale = ld.DistanceForward(a, b);
            scale += 1;
            int next = a;
            for (int i = 0; i < scale; i++)
            {
                vertexs.Add(vs[next]);
                next = ld.NextNode(next);
            }
            return vertexs;
        }

        private List<Vector3> InsertVertexConllection(List<Vector3> vs, List<Vector3> vertex, int a, int b)
        {
            List<Vector3> vs0 = Utility.CopyVs(vs);

            Vector3 start = vs0[a];
            Vector3 final = vs0[b];

            List<Vector3> vertexs = new List<Vector3>();
            for (int i = 0; i < vertex.Count; i++)
            {
                Vector3 v = vertex[i];
                // Points equal within deviation to either end vertex are skipped, so the two ends
                // are not duplicated. The value a is used only for this check.
                if (!Utility.IsVector3Equal(v, start, deviation) && !Utility.IsVector3Equal(v, final, deviation))
                {
                    vertexs.Add(v);
                }
            }

            // Inserting at index b places the points just before vertex b. When b is 0 they are
            // appended instead, which in a closed ring is the same gap between the last vertex and
            // vertex 0. Example: four vertices with a = 3 and b = 0 puts the points after vs[3].
            if (b != 0) vs0.InsertRange(b, vertexs);
            else vs0.AddRange(vertexs);

            return vs0;
        }

        private void Create(VectorIndex insertStart, VectorIndex insertFinal, VectorIndex linkStart, VectorIndex linkFinal)
        {
            int linkDis = lds[linkStart.polyIndex].DistanceForward(linkStart.index, linkFinal.index) + 1;
        }

        private VectorIndex FindByPolyID(VectorIndex p, VectorIndex[] result)
        {
            // Returns a copy of the last entry from p's polygon whose vertex index differs from
            // p's, or null if there is none.
            VectorIndex cv = null;
            foreach (VectorIndex vi in result)
            {
                if (vi.polyIndex == p.polyIndex && vi.index != p.index)
                    cv = vi.Copy();
            }
            return cv;
        }

        private VectorIndex[] Arange(VectorIndex[] result)
        {
            Vector3 first = result[0].v;
            Vector3 last = result[1].v;
            Vector3 head = result[2].v;
            Vector3 tail = result[3].v;

            if (result[0].polyIndex != result[3].polyIndex) return result;
            if (Utility.IsVector3Equal(first, last, deviation))
            {
                VectorIndex temp = result[0].Copy();
                result[0] = result[1].Copy();
                result[1] = temp;
            }
            else if (Utility.IsVector3Equal(head, tail, deviation))
            {
                VectorIndex temp = result[2].Copy();
                result[2] = result[3].Copy();
                result[3] = temp;
            }
            return result;
        }

        private List<Vector3> GetVectorList(VectorIndex[] result, VectorIndex startp, VectorIndex endp, bool reverse)
        {
            List<Vector3> vs = new List<Vector3>();

            // Walks result backward when reverse is set, otherwise forward. It starts after
            // startp's entry and stops at endp's, keeping points that come from a polygon other
            // than startp's and coincide with neither end. Nothing is kept if startp is never
            // reached.
            if (reverse)
            {
                bool b = false;
                for (int i = result.Length - 1; i >= 0; i--)
                {
                    if (result[i].polyIndex == startp.polyIndex && result[i].index == startp.index)
                    {
                        b = true;
                        continue;
                    }
                    else if (result[i].polyIndex == endp.polyIndex && result[i].index == endp.index)
                    {
                        break;
                    }
                    if (b)
                    {
                        if (result[i].polyIndex == startp.polyIndex) continue;
                        if (Utility.IsVector3Equal(result[i].v, startp.v, deviation) || Utility.IsVector3Equal(result[i].v, endp.v, deviation))
                            continue;

                        vs.Add(result[i].v);
                    }
                }
            }
            else
            {
                bool b = false;
                for (int i = 0; i < result.Length; i++)
                {
                    if (result[i].polyIndex == startp.polyIndex && result[i].index == startp.index)
                    {
                        b = true;
                        continue;
                    }
                    else if (result[i].polyIndex == endp.polyIndex && result[i].index == endp.index)
                    {
                        break;
                    }
                    if (b)
                    {
                        if (result[i].polyIndex == startp.polyIndex) continue;
                        if (Utility.IsVector3Equal(result[i].v, startp.v, deviation) || Utility.IsVector3Equal(result[i].v, endp.v, deviation))
                            continue;

                        vs.Add(result[i].v);
                    }
                }
            }
            return vs;
        }

        private List<Vector3> ClockwiseRotationList(List<Vector3> list, int n)
        {
            List<Vector3> temp = Utility.CopyVs(list);
            // Moves the last element to the front n times, so [a, b, c, d] with n = 1 becomes [d,
            // a, b, c]. An empty list with n > 0 throws.
            for (int i = 0; i < n; i++)
            {
                Vector3 v = temp[temp.Count - 1];
                temp.RemoveAt(temp.Count - 1);
                temp.Insert(0, v);
            }
            return temp;
        }
        #endregion

        #region behind complete scheme

        /// <param name="pa">polygon a</param>
        /// <param name="pb">polygon b</param>
        public static PolygonData PolygonAdd(List<Vector3> pa, List<Vector3> pb)
        {
            PolygonData polya = new PolygonData(pa, 0);
            PolygonData polyb = new PolygonData(pb, 1);

            Dictionary<Vector3/*insection point*/, SegmentInterInfo> dicPoint = 
                new Dictionary<Vector3, SegmentInterInfo>();
            
            foreach(PolySegment sa in polya.segments)
            {
                Bounds ba = Utility.SegmentToBounds(sa.p0.v, sa.p1.v);
                foreach(PolySegment sb in polyb.segments)
                {
                    Bounds bb = Utility.SegmentToBounds(sb.p0.v, sb.p1.v);
                    if (ba.Intersects(bb))
                    {
                        Vector3 a = sa.p0.v;
                        Vector3 b = sa.p1.v;
                        Vector3 c = sb.p0.v;
                        Vector3 d = sb.p1.v;
                        float cross0 = Vector3.Dot(Vector3.Cross(a - c, b - c), Vector3.Cross(d - c, b - c));
                        float cross1 = Vector3.Dot(Vector3.Cross(c - a, b - a), Vector3.Cross(b - a, d - a));

                        if(cross0>=0||cross1>=0)
                        {
                        }
                    }
                }
            }

            return null;
        }

        public static PolygonData PolyongSubtraction()
        {
            return null;
        }

        #endregion

        #region find angle positon
        private static List<VectorIndex> Find(List<VectorIndex> vis, AngleDefinition angle,
            float deviation, out int crowd)
        {
            List<VectorIndex> lst = new List<VectorIndex>();
            foreach (VectorIndex vi in vis)
            {
                bool exist = false;
                // Each flag set in angle adds one accepted value for vi.angle: Inner 360, Outter
                // 0, Border 180, Vectex -1, all within deviation. Vertices that match are copied
                // into the result.
                if ((angle & AngleDefinition.Inner) != 0)
                    exist |= Utility.IsFloatEqual(360, vi.angle, deviation);
                if ((angle & AngleDefinition.Outter) != 0)
                    exist |= Utility.IsFloatEqual(0, vi.angle, deviation);
                if ((angle & AngleDefinition.Border) != 0)
                    exist |= Utility.IsFloatEqual(180, vi.angle, deviation);
                if ((angle & AngleDefinition.Vectex) != 0)
                    exist |= Utility.IsFloatEqual(-1, vi.angle, deviation);

                if (exist)
                    lst.Add(vi.Copy());
            }

            // crowd counts runs of consecutive selected indices and is 0 when nothing is selected.
            // It grows whenever a selected index is not NextNode of the previous one. Example:
            // indices 2, 3 and 5 in a six-vertex ring give crowd 2. The last and first selections
            // are not joined across the wrap.
            crowd = 0;
            if(lst.Count>0)
            {
                LoopData ld = new LoopData(vis.Count);
                ld.isLoop = true;
                crowd = 1;
                int a = lst[0].index;
                for(int i=1;i<lst.Count;i++)
                {
                    if (lst[i].index != ld.NextNode(a))
                        crowd++;

                    a = lst[i].index;
                }
            }
            return lst;
        }

        private static void GetVertexPosition(ref List<VectorIndex> a, List<VectorIndex> b, float deviation)
        {
            foreach(VectorIndex vi in a)
            {
                // Overwrites each vertex's angle with the result of GeometryLib.IsPolygonOuterArc
                // against polygon b, which is the field that Find tests.
                vi.angle = GeometryLib.IsPolygonOuterArc
                        (vi.v, VectorIndex.GetVectorArr(b), deviation);
            }
        }

        private static void Arrange(ref List<VectorIndex> a, List<Vector3> vs)
        {
            int count = a.Count;
            LoopData ld = new LoopData(vs.Count);
            ld.isLoop = true;
            // Rotates the first entry to the back while the last entry's next vertex equals the
            // first entry's index, so a run that wraps past the ring's end starts at its
            // beginning. Example: indices 0, 1, 4, 5 in six vertices become 4, 5, 0, 1. count caps
            // the loop at a.Count + 1 rotations for a full ring, and an empty list throws.
            while (count >= 0 && ld.NextNode(a[a.Count-1].index) == a[0].index)
            {
                VectorIndex v = a[0].Copy();
                a.RemoveAt(0);
                a.Add(v);

                count--;
            }
        }

#endregion
	}
}
