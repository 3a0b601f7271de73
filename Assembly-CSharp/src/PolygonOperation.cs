/*
 * Wraps an integer polygon clipping library for 2D outlines held as Vector3 lists. Float
 * coordinates are multiplied by the static scale into IntPoint paths, run through difference,
 * intersection, union or xor, and divided back. The relation between two outlines is classified
 * from how many polygons each of the four operations returns. The merge routines use that class to
 * build a combined outline, a list of sub-polygons and a shared border, first snapping nearly
 * coincident vertices and edges so the library sees exact contact. Around this sit helpers that
 * triangulate an outline minus holes, extrude edges into quads and merge meshes by offsetting
 * indices, offset vertices along angle bisectors, detect rectangles and derive dividing lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HomeTypeCore;
using PolygonClipperLib;
using Paths = System.Collections.Generic.List<PolygonClipperLib.IntPoint>;
using Paths2 = System.Collections.Generic.List<System.Collections.Generic.List<PolygonClipperLib.IntPoint>>;
using UnityEngine;

/// <summary>
/// Nearly every member is static and needs no instance. The constructor and the two DrawPolygon
/// helpers are instance members and draw onto a GLDrawLine passed in by the caller.
/// </summary>
public class PolygonOperation
{

    /// <summary>
    /// 精度（小数点后7位）
    /// </summary>
    public static int scale = 10000000;

    /// <summary>
    /// Combine compares this against distances between points that ToVPolygon produced with a scale
    /// of 1. It is therefore in the scaled integer units of IntPoint, not in the caller's float
    /// units. A clip segment counts as lying on a subject segment when both its points are closer
    /// than this to the subject segment's line.
    /// </summary>
    public static int catchLineDistance = 250;

    /// <summary>
    /// Used in Combine after a segment pair has matched, in the same integer units. A clip point
    /// closer than this to one of the subject segment's points is moved onto that point instead of
    /// onto its foot on the line.
    /// </summary>
    public static int catchPointDistance = 50;

    /// <summary>
    /// Builds fixed sample rings, runs one even-odd difference with them and draws the inputs and
    /// the result. It needs a GLDrawLine to draw on and returns nothing besides the log line.
    /// </summary>
    public PolygonOperation(GLDrawLine glDrawLine)
    {
        // Capacity 2 matches the two rings added below: an outer ring and an inner triangle.
        Paths2 subject = new Paths2(2);
        //源多边形
        subject.Add(new Paths(4));
        // Outer subject ring, spanning x 180 to 260 and y 150 to 200 in raw integer units.
        subject[0].Add(new IntPoint(180, 200)); //起点
        subject[0].Add(new IntPoint(260, 200));
        subject[0].Add(new IntPoint(260, 150));
        subject[0].Add(new IntPoint(180, 150)); //终点


        //子多边形
        subject.Add(new Paths(3));
        // This triangle lies wholly inside the outer ring, so under even-odd filling it acts as a
        // hole in the subject.
        subject[1].Add(new IntPoint(215, 160));
        subject[1].Add(new IntPoint(230, 190));
        subject[1].Add(new IntPoint(200, 190));


        Paths2 clip = new Paths2(1);
        //目标多边形
        clip.Add(new Paths(4));
        // Clip rectangle spanning x 190 to 240 and y 130 to 210. It is taller than the subject, so
        // it cuts the subject all the way across.
        clip[0].Add(new IntPoint(190, 210));
        clip[0].Add(new IntPoint(240, 210));
        clip[0].Add(new IntPoint(240, 130));
        clip[0].Add(new IntPoint(190, 130));


        //布尔运算结果
        Paths2 solution = new Paths2();
        //执行布尔运算
        Clipper c = new Clipper();
        c.AddPolygons(subject, PolyType.ptSubject);
        c.AddPolygons(clip, PolyType.ptClip);
        // Traced on these numbers: the clip covers x 190 to 240 over the full subject height and
        // contains the triangle. The difference is therefore two strips, x 180 to 190 and x 240 to
        // 260, and the log below reports 2.
        c.Execute(ClipType.ctDifference, solution, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd);


        // DrawPolygon divides each coordinate by 100, so these raw values are drawn at one
        // hundredth size. Colours tell the inputs from the result.
        DrawPolygon(subject[0], Color.red, glDrawLine);
        DrawPolygon(subject[1], Color.yellow, glDrawLine);
        DrawPolygon(clip[0], Color.white, glDrawLine);
        DrawPolygons(solution, Color.green, glDrawLine);
        Debug.Log("共个" + solution.Count + "多边形");

    }

    /// <summary>
    /// 查找顶点所在的子多边形及插入位置
    /// </summary>
    /// <param name="v"></param>
    /// <param name="subvs"></param>
    /// <returns></returns>
    public static int[] GetSubvsIndex(Vector3 v, List<List<Vector3>> subvs)
    {
        // Returns {sub-polygon index, item.p1.index} for the first ring and segment that v lies
        // on. It returns {-1, -1} when subvs is null, when subvs is empty or when no segment
        // qualifies.
        if (subvs != null)
        {
            for (int i = 0; i < subvs.Count; i++)
            {
                // The segments are rebuilt for each ring. The returned insertion position is the
                // p1.index of the matching segment.
                List<PolySegment> ps = PolySegment.GetPolySegment(subvs[i], 1);
                foreach (PolySegment item in ps)
                {
                    Vector3 dir1 = item.p0.v - v;
                    Vector3 dir2 = item.p1.v - v;
                    // v counts as lying on the segment when the normalized directions from v to
                    // its two points are opposite. The test compares Vector3.Angle with exactly
                    // 180 by float equality.
                    float angle = Vector3.Angle(dir1.normalized, dir2.normalized);
                    // The Contains check rejects a v that is already a vertex of that ring, even
                    // when the angle test passes.
                    if (angle == 180 && !subvs[i].Contains(v))
                    {
                        return new int[] { i, item.p1.index };
                    }
                }
            }
        }
        // Both entries are -1 so callers can test either one for the not-found case.
        return new int[] { -1, -1 };
    }


    /// <summary>
    /// Merges clip into sub when a segment of clip nearly lies on a segment of sub. On success it
    /// returns true, with the merged outline in subvs, the sub-polygons in subdivides and, in the
    /// outside-touching case, the separating border in clipvs. It returns false when no segment
    /// pair matches, when the clipped shapes fit none of the three handled count patterns, or when
    /// the merge algorithm in the third case yields nothing. clipdivides, t1, t2 and t3 are only
    /// ever set to null here.
    /// </summary>
    public static bool Combine(Polygon sub, Polygon clip, out List<Vector3> subvs, out List<List<Vector3>> subdivides, out List<Vector3> clipvs, out List<List<Vector3>> clipdivides, out List<List<IntPoint>> unions, out List<Vector3> t1, out List<Vector3> t2, out List<Vector3> t3)
    {
        subvs = null;
        subdivides = null;
        clipvs = null;
        clipdivides = null;
        t1 = null;
        t2 = null;
        t3 = null;
        List<IntPoint> _sub = ToCPolygon(sub.vs);
        List<IntPoint> _clip = ToCPolygon(clip.vs);
        List<IntPoint> _subvs = null;
        List<List<IntPoint>> _subdivides = null;
        List<IntPoint> _clipvs = null;
        // unions refers to sub.unions. Adding _sub changes the caller's Polygon, and this happens
        // on every call before any test, including calls that return false.
        unions = sub.unions;
        unions.Add(_sub);//包含前面所有的线       
        //需要找到重叠的线段 
        List<PolySegment> lines1 = PolySegment.GetPolySegment(ToVPolygon(_sub, 1), 1);
        List<PolySegment> lines2 = PolySegment.GetPolySegment(ToVPolygon(_clip, 1), 2);
        int count = 0;
        bool isCoincide = false;
        // Because of the break below, each subject segment snaps at most one clip segment: the
        // first that matches. A later subject segment can still snap another clip segment, or the
        // same one again.
        foreach (var item1 in lines1)
        {
            foreach (var item2 in lines2)
            {
                float factor1 = 0;
                float factor2 = 0;
                // f1 and f2 are the points GetFootpoint returns for the clip segment's p0 and p1
                // against the subject segment. factor1 and factor2 are read below, where values
                // below 0 or above 1 count as lying past the subject segment's ends.
                Vector3 f1 = HomeTypeCore.GeometryLib.GetFootpoint(item2.p0.v, item1.p0.v, item1.p1.v, out factor1);
                Vector3 f2 = HomeTypeCore.GeometryLib.GetFootpoint(item2.p1.v, item1.p0.v, item1.p1.v, out factor2);

                float d1 = Vector3.Distance(f1, item2.p0.v);
                float d2 = Vector3.Distance(f2, item2.p1.v);

                bool overlap = true;
                // Only when both factors lie past the same end is the pair rejected. For example,
                // factors -0.2 and 1.3 still overlap, and so do 0.4 and 2.0, while 1.1 and 1.4 do
                // not.
                if (factor1 < 0 && factor2 < 0 || factor1 > 1 && factor2 > 1)
                {
                    overlap = false;
                }
                // A match needs both clip points within catchLineDistance of the subject line,
                // plus the overlap above.
                if (d1 < catchLineDistance && d2 < catchLineDistance && overlap)
                {
                    Debug.Log("线段" + item2.p0.index + "," + item2.p1.index + "与" + item1.p0.index + "," + item1.p1.index + "重叠");
                    // Each clip point is moved onto the subject segment: onto item1.p0 if within
                    // catchPointDistance, else onto item1.p1 if within that distance, else onto
                    // its foot. These assignments change the VectorIndex objects held in lines2,
                    // and that is how the snapped positions reach _clip below.
                    if (Vector3.Distance(item2.p0.v, item1.p0.v) < catchPointDistance)
                    {
                        Debug.Log("a");
                        item2.p0.v = item1.p0.v;
                        count++;
                    }
                    else if (Vector3.Distance(item2.p0.v, item1.p1.v) < catchPointDistance)
                    {
                        Debug.Log("b " + item2.p0.index);
                        item2.p0.v = item1.p1.v;
                    }
                    else
                    {
                        Debug.Log("c " + item2.p0.index);
                        item2.p0.v = f1;                        
                    }

                    if (Vector3.Distance(item2.p1.v, item1.p0.v) < catchPointDistance)
                    {
                        Debug.Log("d " + item2.p1.index);
                        item2.p1.v = item1.p0.v;
                        count++;
                    }
                    else if (Vector3.Distance(item2.p1.v, item1.p1.v) < catchPointDistance)
                    {
                        Debug.Log("e " + item2.p1.index);
                        item2.p1.v = item1.p1.v;
                    }
                    else
                    {
                        Debug.Log("f " + item2.p1.index);
                        item2.p1.v = f2;
                    }
                    isCoincide = true;
                    // Leaves only the inner loop over clip segments; the outer loop continues with
                    // the next subject segment.
                    break;
                }
            }

        }

        if (isCoincide)
        {
            Debug.Log("isCoincideisCoincide");
            // _clip is rebuilt from the snapped clip segments with a scale of 1, because their
            // coordinates are already integer units. The four operations below therefore see the
            // moved vertices.
            _clip = ToCPolygon(PolySegment.GetVertixList(lines2), 1);//Clip线段的顶点增加或者减少了
            Debug.Log("修改后Clip的顶点数量 =" + _clip.Count);

            // The four results use ForceSimple and no reversal. Only inters1, unions1 and union1
            // choose the case below; diffs1 and dds1 are only logged.
            List<List<IntPoint>> inter1 = Clip(_sub, _clip, ClipType.ctIntersection, true, false);
            int inters1 = inter1.Count;
            List<List<IntPoint>> union1 = Clip(_sub, _clip, ClipType.ctUnion, true, false);
            int unions1 = union1.Count;
            Debug.Log("union[0].Count = " + union1[0].Count);
            List<List<IntPoint>> diff1 = Clip(_sub, _clip, ClipType.ctDifference, true, false);
            int diffs1 = diff1.Count;
            List<List<IntPoint>> dd1 = Clip(_sub, _clip, ClipType.ctXor, true, false);
            int dds1 = dd1.Count;

            Debug.Log(inters1 + "," + unions1 + "," + diffs1 + "," + dds1);


            // Outside contact: no intersection and a single union polygon. The union becomes the
            // outline. The sub-polygons are the caller's existing ones, or else union minus clip,
            // and then union minus sub is added. The separating border comes from
            // CreateSeparateBorder.
            if (inters1 == 0 && unions1 == 1)//边界重合
            {
                Debug.Log("并集的顶点数量=" + union1[0].Count);
                _subvs = union1[0];
                if (sub.subvs != null)
                {
                    _subdivides = ToCPolygons(sub.subvs);
                }
                else
                {
                    _subdivides = new List<List<IntPoint>>();
                    // Each difference here takes element [0] of its result and passes
                    // reverse=true, so the stored ring runs opposite to the library's default
                    // output orientation.
                    _subdivides.Add(Clip(union1[0], _clip, ClipType.ctDifference, true, true)[0]);
                }
                _subdivides.Add(Clip(union1[0], _sub, ClipType.ctDifference, true, true)[0]);
                _clipvs = CreateSeparateBorder(_sub, _clip);
            }
            else if (inters1 == 1 && unions1 == 1)//边界重合
            {
                Debug.Log("边界重合的内交状态 1,1,1,1" + Clipper.Area(inter1[0]));
                _subvs = union1[0];
                List<List<IntPoint>> poss = new List<List<IntPoint>>();
                // poss starts as _sub alone and is replaced, not extended, when the caller already
                // has sub-polygons. Only one of the two sources is cut by clip, without
                // ForceSimple, and every piece is kept. clip itself is then added as its own
                // sub-polygon.
                poss.Add(_sub);
                if (sub.subvs != null)
                {
                    poss = ToCPolygons(sub.subvs);
                }
                _subdivides = new List<List<IntPoint>>();
                foreach (List<IntPoint> item in poss)
                {
                    List<List<IntPoint>> _p = Clip(item, _clip, ClipType.ctDifference, false, true);
                    _subdivides.AddRange(_p);
                }
                _subdivides.Add(_clip);
            }
            else if (inters1 == 0 && unions1 == 2)//计算出错。。。
            {
                Debug.Log("计算出错。。。");

                PolygonMergeAlgorithm md = new PolygonMergeAlgorithm(PolySegment.GetVertixList(lines1), lines1, PolySegment.GetVertixList(lines2), lines2, Database.deviation);
                // All three merge outputs must be non-null. Otherwise _subvs stays null and the
                // method returns false.
                if (md.targetPoly != null
                    && md.lines != null
                    && md.dicSubs != null)
                {
                    // targetPoly and lines come from segments in integer units, so they are
                    // converted with a scale of 1, not with scale.
                    _subvs = ToCPolygon(md.targetPoly, 1);
                    if (sub.subvs != null)
                    {
                        _subdivides = ToCPolygons(sub.subvs);
                    }
                    else
                    {
                        _subdivides = new List<List<IntPoint>>();
                        _subdivides.Add(Clip(_subvs, _clip, ClipType.ctDifference, true, true)[0]);
                    }
                    _subdivides.Add(Clip(_subvs, _sub, ClipType.ctDifference, true, true)[0]);
                    _clipvs = ToCPolygon(md.lines, 1);
                }
            }
            // Makes shared edges carry the same vertices on both sides. First, outline vertices
            // lying inside a sub-polygon segment are inserted into that sub-polygon. Then
            // sub-polygon vertices lying inside an outline segment are inserted into the outline.
            if (_subvs != null)
            {
                if (_subdivides != null)
                {
                    for (int poly = 0; poly < _subdivides.Count; poly++)
                    {
                        List<PolySegment> ps = PolySegment.GetPolySegment(ToVPolygon(_subdivides[poly], 1), 1);
                        LoopData ld = new LoopData(_subdivides[poly].Count);
                        ld.isLoop = true;
                        // preIndex starts at 100000 so the first insertion in each sub-polygon
                        // gets no shift. preLength totals the points inserted so far into this
                        // sub-polygon.
                        int preIndex = 100000;
                        int preLength = 0;
                        // ps is built from a converted copy, so its indices keep referring to the
                        // ring as it was before any insertion. That is why later insertion
                        // positions need the shift below.
                        foreach (var item in ps)
                        {
                            List<IntPoint> points = new List<IntPoint>();
                            // Gathers outline vertices that lie inside this segment and are
                            // neither in the sub-polygon nor within 100 units of one of its
                            // vertices. They keep the outline's order.
                            foreach (var f in _subvs)
                            {
                                Vector3 dir1 = item.p0.v - IntPointToVector3(f);
                                Vector3 dir2 = item.p1.v - IntPointToVector3(f);
                                float angle = Vector3.Angle(dir1.normalized, dir2.normalized);
                                if (angle == 180 && !ContainsOrClosed(f, _subdivides[poly]))
                                {
                                    points.Add(f);//点在线段上
                                }
                            }

                            if (points.Count > 0)
                            {
                                //插入点  Insert a point
                                List<IntPoint> temp1 = new List<IntPoint>();
                                // temp1 is a trial copy with the points inserted at the same
                                // shifted position. When TriangulateIndex returns null for it, the
                                // points are reversed before the real insertion into the ring.
                                temp1.AddRange(_subdivides[poly]);
                                temp1.InsertRange(item.p1.index + (item.p1.index > preIndex ? preLength : 0), points);
                                //判断顺逆时针
                                if (PolyToTriangles.TriangulateIndex(ToVPolygon(temp1, 1f), null) == null)
                                {
                                    points.Reverse();
                                }
                                int addition = 0;
                                // Earlier insertions in this polygon pushed later indices
                                // forward by preLength, their total count. The shift applies only when the current
                                // segment comes after the previous one. For example, after 2
                                // points were inserted at index 3, an insertion meant for index 5
                                // goes to index 7.
                                if (item.p1.index > preIndex)
                                {
                                    addition = preLength;
                                }
                                _subdivides[poly].InsertRange(item.p1.index + addition, points);
                                // If a later segment's p1.index is not larger than the previous
                                // one, as for an index of 0, its points go in without a shift.
                                preIndex = item.p1.index;
                                preLength += points.Count;
                            }
                        }

                    }
                }


                if (_subdivides != null)
                {
                    for (int poly = 0; poly < _subdivides.Count; poly++)
                    {
                        // The outline segments are rebuilt from the current _subvs for every
                        // sub-polygon vertex. Their indices therefore already include points
                        // inserted for earlier vertices, which a list built once before the loop
                        // would not.
                        foreach (var item in _subdivides[poly])
                        {
                            List<PolySegment> ps = new List<PolySegment>();
                            List<Vector3> subvsTemp = ToVPolygon(_subvs, 1f);
                            int len = _subvs.Count;
                            for (int i = 0; i < len - 1; i++)
                            {
                                ps.Add(new PolySegment(new VectorIndex(subvsTemp[i], i), new VectorIndex(subvsTemp[i + 1], i + 1)));
                            }
                            // Closing segment from the last vertex back to vertex 0. Its p1.index
                            // is 0, so a point inserted on it goes to the front of the list.
                            ps.Add(new PolySegment(new VectorIndex(subvsTemp[len - 1], len - 1), new VectorIndex(subvsTemp[0], 0)));
                            foreach (var item1 in ps)
                            {
                                Vector3 dir1 = item1.p0.v - IntPointToVector3(item);
                                Vector3 dir2 = item1.p1.v - IntPointToVector3(item);
                                float angle = Vector3.Angle(dir1.normalized, dir2.normalized);
                                bool isBreak = false;
                                // The first outline segment with the vertex inside it receives the
                                // vertex at item1.p1.index, unless the vertex is already in the
                                // outline or within 100 units of one. The break then ends the
                                // segment loop, so each vertex is inserted at most once.
                                if (angle == 180 && !ContainsOrClosed(item, _subvs))
                                {
                                    _subvs.Insert(item1.p1.index, item);
                                    Debug.Log(item1.p0.index + "," + item1.p1.index + "之间插入" + item.X + "," + item.Y);
                                    isBreak = true;
                                    break;
                                }
                                if (isBreak)
                                {
                                    break;
                                }

                            }
                        }
                    }
                }


                // Everything is divided by scale here, returning to the caller's float units. z is
                // 0 for every output point.
                subvs = ToVPolygon(_subvs);
                if (_subdivides != null)
                {
                    subdivides = ToVPolygons(_subdivides);
                }
                if (_clipvs != null)
                {
                    clipvs = ToVPolygon(_clipvs);
                }
                return true;

            }
        }

        return false;
    }

    /// <summary>
    /// 判断点是否在顶点集中或与其中某点足够接近
    /// </summary>
    /// <param name="p"></param>
    /// <param name="ps"></param>
    /// <returns></returns>
    private static bool ContainsOrClosed(IntPoint p, List<IntPoint> ps)
    {
        // Exact membership is tested first, then a per-axis test: p counts as present when both
        // |dx| and |dy| are under 100 for some vertex. For example, p (1000, 2000) matches a
        // vertex at (1050, 2099) but not one at (1050, 2100).
        if (ps.Contains(p))
        {
            return true;
        }
        foreach (IntPoint item in ps)
        {
            if (Math.Abs(item.X - p.X) < 100 && Math.Abs(item.Y - p.Y) < 100)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs Calculate on the scaled outlines. If no handled relation is found and GetClosest snaps
    /// at least one clip segment onto sub, it tries once more. It returns true with the outline,
    /// sub-polygons and optional border in float units. clipdivides stays null, and t1 to t3 are
    /// whatever the last Calculate set.
    /// </summary>
    public static bool CombineXXX(Polygon sub, Polygon clip, out List<Vector3> subvs, out List<List<Vector3>> subdivides, out List<Vector3> clipvs, out List<List<Vector3>> clipdivides, out List<Vector3> t1, out List<Vector3> t2, out List<Vector3> t3)
    {
        subvs = null;
        subdivides = null;
        clipvs = null;
        clipdivides = null;
        t1 = null;
        t2 = null;
        t3 = null;
        List<IntPoint> _sub = ToCPolygon(sub.vs);
        List<IntPoint> _clip = ToCPolygon(clip.vs);
        List<IntPoint> _subvs = null;
        List<List<IntPoint>> _subdivides = null;
        List<IntPoint> _clipvs = null;
        Calculate(sub, clip, _sub, _clip, out _subvs, out _subdivides, out _clipvs, out t1, out t2, out t3);
        // _subvs is null exactly when Calculate matched neither of its two cases.
        if (_subvs == null)
        {
            // GetClosest rewrites vertices of _clip in place through ref and reports whether any
            // pair was close enough. The second Calculate runs only in that case.
            if (GetClosest(ref _sub, ref _clip))
            {
                // Logs both vertex lists as C# source text, one Add call per vertex, so a failing
                // pair can be pasted back as test data.
                List<string> str0 = new List<string>();
                foreach (var item in _sub)
                {
                    str0.Add("pps.Add(new IntPoint(" + item.X + ", " + item.Y + "));");
                }
                Debug.Log(string.Join(string.Empty, str0.ToArray()));
                str0 = new List<string>();
                foreach (var item in _clip)
                {
                    str0.Add("vvvhole..Add(new IntPoint(" + item.X + ", " + item.Y + "));");
                }
                Debug.Log(string.Join(string.Empty, str0.ToArray()));
                Calculate(sub, clip, _sub, _clip, out _subvs, out _subdivides, out _clipvs, out t1, out t2, out t3);
            }

        }
        if (_subvs != null)
        {
            subvs = ToVPolygon(_subvs);
            // Converted without a null check: both Calculate cases that set _subvs also set
            // _subdivides.
            subdivides = ToVPolygons(_subdivides);
            if (_clipvs != null)
            {
                clipvs = ToVPolygon(_clipvs);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same classification and outputs as Calculate, but with no snapping before the four
    /// operations. Any count pattern other than the two handled ones returns false, with all
    /// outputs null.
    /// </summary>
    public static bool Combine__(Polygon sub, Polygon clip, out List<Vector3> subvs, out List<List<Vector3>> subdivides, out List<Vector3> clipvs, out List<List<Vector3>> clipdivides)
    {
        subvs = null;
        subdivides = null;
        clipvs = null;
        clipdivides = null;
        List<IntPoint> _sub = ToCPolygon(sub.vs);
        List<IntPoint> _clip = ToCPolygon(clip.vs);
        List<IntPoint> _subvs = null;
        List<List<IntPoint>> _subdivides = null;
        List<IntPoint> _clipvs = null;

        // Unlike Calculate, the intersection here passes reverse=true. Only its count and area are
        // read.
        List<List<IntPoint>> inter = Clip(_sub, _clip, ClipType.ctIntersection, true, true);
        int inters = inter.Count;
        // area is the intersection area, cast to int, when exactly one intersection polygon
        // exists, and 0 otherwise. Values under 1000 in absolute size are then forced to 0, so a
        // small intersection is treated like none. For example, an intersection 0.5 by 1500 units
        // has area 750 and gives 0.
        int area = inters == 1 ? (int)Clipper.Area(inter[0]) : 0;
        area = Mathf.Abs(area) < 1000 ? 0 : area;
        List<List<IntPoint>> union = Clip(_sub, _clip, ClipType.ctUnion, true, false);
        int unions = union.Count;
        List<List<IntPoint>> diff = Clip(_sub, _clip, ClipType.ctDifference, true, false);
        int diffs = diff.Count;
        List<List<IntPoint>> dd = Clip(_sub, _clip, ClipType.ctXor, true, false);
        int dds = dd.Count;
        Debug.Log(inters + "," + unions + "," + diffs + "," + dds);
        // Outside contact here also accepts a small positive-area intersection, because area was
        // thresholded above while inters was not.
        if (area == 0 && unions == 1)//边界重合的外交状态
        {
            Debug.Log("边界重合的外交状态 0,1,1,1");
            _subvs = union[0];
            if (sub.subvs != null)
            {
                _subdivides = ToCPolygons(sub.subvs);
            }
            else
            {
                _subdivides = new List<List<IntPoint>>();
                _subdivides.Add(Clip(union[0], _clip, ClipType.ctDifference, true, true)[0]);
            }
            _subdivides.Add(Clip(union[0], _sub, ClipType.ctDifference, true, true)[0]);
            _clipvs = CreateSeparateBorder(_sub, _clip);
        }
        else if (inters == 1 && unions == 1 && diffs == 1 && dds == 1)//边界重合的内交状态
        {
            // All four counts are 1. The outline and sub-polygons are built exactly as in
            // Combine's second case.
            Debug.Log("边界重合的内交状态 1,1,1,1");
            _subvs = union[0];
            List<List<IntPoint>> poss = new List<List<IntPoint>>();
            poss.Add(_sub);
            if (sub.subvs != null)
            {
                poss = ToCPolygons(sub.subvs);
            }
            _subdivides = new List<List<IntPoint>>();
            foreach (List<IntPoint> item in poss)
            {
                List<List<IntPoint>> _p = Clip(item, _clip, ClipType.ctDifference, false, true);
                _subdivides.AddRange(_p);
            }
            _subdivides.Add(_clip);
        }
        else
        {
            // On this path GetClosest only changes the local copies and logs. The method returns
            // false either way.
            if (GetClosest(ref _sub, ref _clip))
            {
                Debug.Log("OOOOOOOOOOKKKKKKKK");
            }
            return false;
        }
        subvs = ToVPolygon(_subvs);
        subdivides = ToVPolygons(_subdivides);
        if (_clipvs != null)
        {
            clipvs = ToVPolygon(_clipvs);
        }
        return true;
    }

    /// <summary>
    /// Shared builder for CombineXXX. It fills _subvs, _subdivides and _clipvs for the
    /// outside-contact and all-ones count patterns, and leaves them null otherwise.
    /// </summary>
    private static void Calculate(Polygon sub, Polygon clip, List<IntPoint> _sub, List<IntPoint> _clip, out List<IntPoint> _subvs, out List<List<IntPoint>> _subdivides, out List<IntPoint> _clipvs, out List<Vector3> t1, out List<Vector3> t2, out List<Vector3> t3)
    {
        _subvs = null;
        _subdivides = null;
        _clipvs = null;
        t1 = null;
        t2 = null;
        t3 = null;
        List<List<IntPoint>> inter = Clip(_sub, _clip, ClipType.ctIntersection, true, false);
        int inters = inter.Count;
        int area = inters == 1 ? (int)Clipper.Area(inter[0]) : 0;
        area = Mathf.Abs(area) < 1000 ? 0 : area;
        List<List<IntPoint>> union = Clip(_sub, _clip, ClipType.ctUnion, true, false);
        int unions = union.Count;

        List<List<IntPoint>> diff = Clip(_sub, _clip, ClipType.ctDifference, true, false);
        int diffs = diff.Count;
        List<List<IntPoint>> dd = Clip(_sub, _clip, ClipType.ctXor, true, false);
        int dds = dd.Count;



        // A two-part union fails both cases below, so t1, t2 and (when the intersection is single)
        // t3 are filled only on calls that produce no outline. They expose the unmatched shapes in
        // float units.
        if (unions == 2)
        {
            t1 = ToVPolygon(union[0]);
            t2 = ToVPolygon(union[1]);
            if (inters == 1)
            {
                t3 = ToVPolygon(inter[0]);
            }
        }
        Debug.Log(inters + "," + area + "," + unions);
        // Same area threshold and case split as in Combine__, but the intersection here is not
        // reversed.
        if (area == 0 && unions == 1)//边界重合的外交状态
        {
            Debug.Log("边界重合的外交状态 0,1,1,1");
            _subvs = union[0];
            if (sub.subvs != null)
            {
                _subdivides = ToCPolygons(sub.subvs);
            }
            else
            {
                _subdivides = new List<List<IntPoint>>();
                _subdivides.Add(Clip(union[0], _clip, ClipType.ctDifference, true, true)[0]);
            }
            _subdivides.Add(Clip(union[0], _sub, ClipType.ctDifference, true, true)[0]);
            _clipvs = CreateSeparateBorder(_sub, _clip);
        }
        else if (inters == 1 && unions == 1 && diffs == 1 && dds == 1)//边界重合的内交状态
        {
            Debug.Log("边界重合的内交状态 1,1,1,1");
            _subvs = union[0];
            List<List<IntPoint>> poss = new List<List<IntPoint>>();
            poss.Add(_sub);
            if (sub.subvs != null)
            {
                poss = ToCPolygons(sub.subvs);
            }
            _subdivides = new List<List<IntPoint>>();
            foreach (List<IntPoint> item in poss)
            {
                List<List<IntPoint>> _p = Clip(item, _clip, ClipType.ctDifference, false, true);
                _subdivides.AddRange(_p);
            }
            _subdivides.Add(_clip);
        }
    }

    /// <summary>
    /// 查找接近重合的边
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <returns></returns>
    private static bool GetClosest(ref List<IntPoint> p1, ref List<IntPoint> p2)
    {

        // Both outlines are turned into segments with a scale of 1, so distances are in integer
        // units. Every matching segment pair is snapped, not just the first per subject segment as
        // in Combine.
        List<PolySegment> seg1 = PolySegment.GetPolySegment(ToVPolygon(p1, 1), 1);
        List<PolySegment> seg2 = PolySegment.GetPolySegment(ToVPolygon(p2, 1), 2);
        bool find = false;
        foreach (var item1 in seg1)
        {
            foreach (var item2 in seg2)
            {
                float factor1 = 0;
                float factor2 = 0;
                Vector3 f1 = HomeTypeCore.GeometryLib.GetFootpoint(item2.p0.v, item1.p0.v, item1.p1.v, out factor1);
                Vector3 f2 = HomeTypeCore.GeometryLib.GetFootpoint(item2.p1.v, item1.p0.v, item1.p1.v, out factor2);

                float d1 = Vector3.Distance(f1, item2.p0.v);
                float d2 = Vector3.Distance(f2, item2.p1.v);

                bool overlap = true;
                if (factor1 < 0 && factor2 < 0 || factor1 > 1 && factor2 > 1)
                {
                    overlap = false;
                }
                // A pair matches when both clip points lie within 200 units of the subject line
                // and their factors are not both past the same end. The snap overwrites entries of
                // p2 at the VectorIndex indices. Because p2 is passed by ref, the caller's list
                // changes. seg2 still holds the old positions for later pairs.
                if (d1 < 200 && d2 < 200 && overlap)
                {
                    Debug.Log(factor1 + "," + factor2);
                    Debug.Log("OK...." + item1.p0.index + "," + item1.p1.index + "," + item2.p0.index + "," + item2.p1.index);
                    Debug.Log("修改前" + p2[item2.p0.index].X + "," + p2[item2.p0.index].Y + "," + p2[item2.p1.index].X + "," + p2[item2.p1.index].Y);
                    // Unlike Combine, the choice of target is made from the foot, not from the
                    // clip point. The foot is replaced by item1.p0 or item1.p1 when within 50 of
                    // it, and coordinates are truncated to int.
                    float range = 50;
                    if (Vector3.Distance(f1, item1.p0.v) < range)
                    {
                        p2[item2.p0.index] = new IntPoint((int)item1.p0.v.x, (int)item1.p0.v.y);
                    }
                    else if (Vector3.Distance(f1, item1.p1.v) < range)
                    {
                        p2[item2.p0.index] = new IntPoint((int)item1.p1.v.x, (int)item1.p1.v.y);
                    }
                    else
                    {
                        p2[item2.p0.index] = new IntPoint((int)f1.x, (int)f1.y);
                    }
                    if (Vector3.Distance(f2, item1.p0.v) < range)
                    {
                        p2[item2.p1.index] = new IntPoint((int)item1.p0.v.x, (int)item1.p0.v.y);
                    }
                    else if (Vector3.Distance(f2, item1.p1.v) < range)
                    {
                        p2[item2.p1.index] = new IntPoint((int)item1.p1.v.x, (int)item1.p1.v.y);
                    }
                    else
                    {
                        p2[item2.p1.index] = new IntPoint((int)f2.x, (int)f2.y);
                    }
                    Debug.Log("修改后" + p2[item2.p0.index].X + "," + p2[item2.p0.index].Y + "," + p2[item2.p1.index].X + "," + p2[item2.p1.index].Y);
                    find = true;
                }
            }
        }
        // True when at least one pair was snapped.
        return find;
    }

    /// <summary>
    /// 创建分离边界
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <returns></returns>
    private static List<IntPoint> CreateSeparateBorder(List<IntPoint> p1, List<IntPoint> p2)
    {
        // Builds the border as an open chain that follows p1 along its coincident segments. The
        // chain's two end vertices are then replaced by the points where the coincident stretch
        // begins and ends.
        List<IntPoint> _p = new List<IntPoint>();
        List<PolySegment> seg1 = PolySegment.GetPolySegment(ToVPolygon(p1, 1), 1);
        List<PolySegment> seg2 = PolySegment.GetPolySegment(ToVPolygon(p2, 1), 2);
        // Each entry holds the two p1 segment points followed by the two p2 segment points,
        // rotated so runs along p1 are contiguous. An empty list makes segs[0] throw.
        List<VectorIndex[]> segs = FindCoincidentLine(seg1, seg2);


        int start = segs[0][0].index;
        int end = segs[segs.Count - 1][1].index;
        Debug.Log("从" + start + "到" + end);


        LoopData ld = new LoopData(p1.Count);
        ld.isLoop = true;
        int index = segs[0][0].index;
        // segs.Count coincident segments span segs.Count + 1 vertices of p1. For example, when
        // NextNode steps by one, two matches starting at vertex 3 copy vertices 3, 4 and 5.
        for (int i = 0; i < segs.Count + 1; i++)
        {
            _p.Add(new IntPoint(p1[index].X, p1[index].Y));
            index = ld.NextNode(index);
        }
        // SortSegments orders the four points of a match along its p1 segment. Element [1] of the
        // first match and element [2] of the last match are the middle points of their sorted
        // sets, and they replace the chain's ends.
        VectorIndex[] v1 = SortSegments(segs[0]);
        _p[0] = new IntPoint((int)v1[1].v.x, (int)v1[1].v.y);

        VectorIndex[] v2 = SortSegments(segs[segs.Count - 1]);
        _p[_p.Count - 1] = new IntPoint((int)v2[2].v.x, (int)v2[2].v.y);

        return _p;
    }


    /// <summary>
    /// 查找重合边界顶点
    /// </summary>
    /// <param name="cp1"></param>
    /// <param name="cp2"></param>
    public static List<Vector3> GetCoincidenceBoundary(List<IntPoint> cp1, List<IntPoint> cp2)
    {
        // Keeps the vertices of the longer list that also appear, with exactly equal X and Y, in
        // the shorter list. They stay in the longer list's order and are returned in float units.
        List<IntPoint> _p = new List<IntPoint>();
        // With equal counts the ternary picks cp2 as the longer list. A repeated vertex in the
        // longer list is kept once per repeat, because the inner break only stops the search for
        // that one vertex.
        List<IntPoint> longP = cp1.Count > cp2.Count ? cp1 : cp2;
        List<IntPoint> shortP = longP == cp1 ? cp2 : cp1;
        for (int i = 0; i < longP.Count; i++)
        {
            for (int j = 0; j < shortP.Count; j++)
            {
                if (longP[i].X == shortP[j].X)
                {
                    if (longP[i].Y == shortP[j].Y)
                    {
                        _p.Add(longP[i]);
                        break;
                    }
                }
            }
        }
        Debug.Log("重合边界顶点 = " + _p.Count);
        return ToVPolygon(_p);
    }

    /// <summary>
    /// 查找两多边形的新边
    /// </summary>
    /// <param name="seg1"></param>
    /// <param name="seg2"></param>
    private static List<VectorIndex[]> FindCoincidentLine__(List<PolySegment> seg1, List<PolySegment> seg2)
    {
        // Triangle-area variant of the coincidence test. A clip segment qualifies when both
        // triangles it forms with the subject segment pass IsFloatEqual against 0 with a deviation
        // of 5000. Unlike FindCoincidentLine, it does not rotate its result, and it orders the two
        // middle points itself.
        float deviation = 5000;
        List<VectorIndex[]> result = new List<VectorIndex[]>();

        foreach (var item1 in seg1)
        {
            foreach (var item2 in seg2)
            {
                float area1 = HomeTypeCore.GeometryLib.GetTriangleArea(item1.p0.v, item1.p1.v, item2.p0.v);
                float area2 = HomeTypeCore.GeometryLib.GetTriangleArea(item1.p0.v, item1.p1.v, item2.p1.v);
                if (HomeTypeCore.Utility.IsFloatEqual(area1, 0, deviation) && HomeTypeCore.Utility.IsFloatEqual(area2, 0, deviation))
                {
                    List<VectorIndex> vis = new List<VectorIndex>();
                    vis.Add(item1.p0);
                    vis.Add(item1.p1);
                    vis.Add(item2.p0);
                    vis.Add(item2.p1);

                    Vector3 temp = item1.p0.v;
                    temp.z = 1;

                    // Same extreme-pair search as FindCoincidentLine: the pair of the four points
                    // seen at the widest angle from a viewpoint one unit above item1.p0 on z.
                    float max = float.NegativeInfinity;
                    VectorIndex st = null;
                    VectorIndex ed = null;
                    for (int i = 0; i < vis.Count; i++)
                    {
                        for (int j = vis.Count - 1; j >= i; j--)
                        {
                            if (i == j)
                            {
                                continue;
                            }
                            float angle = Vector3.Angle(vis[i].v - temp, vis[j].v - temp);
                            if (angle > max)
                            {
                                max = angle;
                                st = vis[i];
                                ed = vis[j];
                            }
                        }
                    }


                    // Extremes at least as far apart as the two segment lengths added mean the
                    // segments at most touch end to end, so the pair is skipped.
                    if ((st.v - ed.v).magnitude >= item1.length + item2.length)//分离或者连接，但不重合
                    {
                        Debug.Log("分离");
                        continue;
                    }
                    //0是起点，4是终点
                    vis.Remove(st);
                    vis.Remove(ed);

                    // The two inner points are ordered by their angle from st. When the two angles
                    // are equal within the deviation, the pair is dropped and nothing is added.
                    float angle1 = Vector3.Angle(st.v - temp, vis[0].v - temp);
                    float angle2 = Vector3.Angle(st.v - temp, vis[1].v - temp);
                    if (!HomeTypeCore.Utility.IsFloatEqual(angle1, angle2, deviation))//可能重合，可能分离，也可能连接
                    {
                        if (angle1 < angle2)
                        {
                            vis.Insert(0, st);
                            vis.Add(ed);
                        }
                        else
                        {
                            vis.Insert(0, ed);
                            vis.Add(st);
                        }
                        result.Add(vis.ToArray());
                    }
                    else
                    {
                        Debug.Log("中间两点位置相同");
                    }

                }
            }
        }

        return result;
    }

    /// <summary>
    /// 查找第一条距离最近的线
    /// </summary>
    /// <param name="seg1"></param>
    /// <param name="seg2"></param>
    private static bool FindClosetLine(List<PolySegment> seg1, List<PolySegment> seg2)
    {

        // Runs the same 200-unit proximity and overlap test as GetClosest but only logs the
        // matches. It changes nothing and returns false in every case.
        foreach (var item1 in seg1)
        {
            foreach (var item2 in seg2)
            {
                float factor1 = 0;
                float factor2 = 0;
                Vector3 f1 = HomeTypeCore.GeometryLib.GetFootpoint(item2.p0.v, item1.p0.v, item1.p1.v, out factor1);
                Vector3 f2 = HomeTypeCore.GeometryLib.GetFootpoint(item2.p1.v, item1.p0.v, item1.p1.v, out factor2);
                float d1 = Vector3.Distance(f1, item2.p0.v);
                float d2 = Vector3.Distance(f2, item2.p1.v);

                bool overlap = true;
                if (factor1 < 0 && factor2 < 0 || factor1 > 1 && factor2 > 1)
                {
                    overlap = false;
                }
                if (d1 < 200 && d2 < 200 && overlap)
                {
                    Debug.Log(factor1 + "," + factor2);
                    Debug.Log("OK...." + item1.p0.index + "," + item1.p1.index + "," + item2.p0.index + "," + item2.p1.index);
                }

            }
        }
        return false;
    }


    /// <summary>
    /// 查找两多边形的重合线段
    /// </summary>
    /// <param name="seg1"></param>
    /// <param name="seg2"></param>
    private static List<VectorIndex[]> FindCoincidentLine(List<PolySegment> seg1, List<PolySegment> seg2)
    {
        // deviation is the distance within which both feet count as lying on the line.
        float deviation = 5000;//极小数的判等常量
        List<VectorIndex[]> result = new List<VectorIndex[]>();
        // For each subject and clip segment pair whose clip points lie within deviation of the
        // subject line and whose lengths overlap, stores the four points. They are stored in the
        // order subject p0, subject p1, clip p0, clip p1.
        foreach (var item1 in seg1)
        {
            foreach (var item2 in seg2)
            {
                float factor1 = 0;
                float factor2 = 0;
                // f1 and f2 are compared against the original clip points for their distance from
                // the subject line. factor1 and factor2 are not read in this method.
                Vector3 f1 = HomeTypeCore.GeometryLib.GetFootpoint(item2.p0.v, item1.p0.v, item1.p1.v, out factor1);
                Vector3 f2 = HomeTypeCore.GeometryLib.GetFootpoint(item2.p1.v, item1.p0.v, item1.p1.v, out factor2);

                float d1 = Vector3.Distance(f1, item2.p0.v);
                float d2 = Vector3.Distance(f2, item2.p1.v);

                bool overlap = true;
                // Distances must be below deviation, so only nearly collinear endpoints qualify. The
                // overlap flag is always true at this point.
                if (d1 < deviation && d2 < deviation && overlap)
                {
                    List<VectorIndex> vis = new List<VectorIndex>();
                    vis.Add(item1.p0);
                    vis.Add(item1.p1);
                    vis.Add(item2.p0);
                    vis.Add(item2.p1);
                    // The viewpoint sits one unit above item1.p0 on z, off the plane of the
                    // points, so no direction from it is zero. For points on one line, a wider
                    // stretch seen from a point off that line subtends a larger angle, so the
                    // widest pair is the two extremes.
                    Vector3 temp = item1.p0.v;
                    temp.z = 1;

                    float max = float.NegativeInfinity;
                    VectorIndex st = null;
                    VectorIndex ed = null;
                    for (int i = 0; i < vis.Count; i++)
                    {
                        for (int j = vis.Count - 1; j >= i; j--)
                        {
                            if (i == j)
                            {
                                continue;
                            }
                            float angle = Vector3.Angle(vis[i].v - temp, vis[j].v - temp);
                            if (angle > max)
                            {
                                max = angle;
                                st = vis[i];
                                ed = vis[j];
                            }
                        }
                    }

                    // For example, segments of length 3 and 2 whose extremes are 5 apart meet end
                    // to end and are skipped. If the extremes are 4 apart, the segments overlap by
                    // 1 and are kept.
                    if ((st.v - ed.v).magnitude >= item1.length + item2.length)//分离或者连接，但不重合
                    {
                        Debug.Log("分离或者连接，但不重合");
                        continue;
                    }
                    Debug.Log((st.v - ed.v).magnitude + ">=" + (item1.length + item2.length));
                    Debug.Log(item1.p0.index + "," + item1.p1.index + "与" + item2.p0.index + "," + item2.p1.index + "重叠");
                    result.Add(vis.ToArray());
                }
            }
        }
        // Rotates result so matches on consecutive subject segments sit together. start becomes
        // the index after the last place where the next entry's subject p0 index is not NextNode
        // of the current one. For example, with matches at 0, 1 and 5, NextNode(0) = 1 and
        // NextNode(1) = 2: the break at 1 sets start = 2 and the order becomes 5, 0, 1.
        LoopData ld = new LoopData(seg1.Count);
        ld.isLoop = true;
        int start = 0;
        for (int i = 0; i < result.Count - 1; i++)
        {
            int next = ld.NextNode(result[i][0].index);
            if (next != result[i + 1][0].index)
            {
                start = i + 1;
            }
        }
        Debug.Log("断开位置：" + start);
        for (int i = 0; i < start; i++)
        {
            result.Add(result[i]);
        }
        for (int i = 0; i < start; i++)
        {
            result.RemoveAt(0);
        }
        return result;
    }

    private static List<VectorIndex[]> FindCoincidentLine________(List<PolySegment> seg1, List<PolySegment> seg2)
    {
        // Earlier copy of the triangle-area variant. It combines the extreme-pair test of
        // FindCoincidentLine with the same rotation of the result.
        float deviation = 5000;
        List<VectorIndex[]> result = new List<VectorIndex[]>();

        foreach (var item1 in seg1)
        {
            foreach (var item2 in seg2)
            {
                float area1 = HomeTypeCore.GeometryLib.GetTriangleArea(item1.p0.v, item1.p1.v, item2.p0.v);
                float area2 = HomeTypeCore.GeometryLib.GetTriangleArea(item1.p0.v, item1.p1.v, item2.p1.v);
                if (HomeTypeCore.Utility.IsFloatEqual(area1, 0, deviation) && HomeTypeCore.Utility.IsFloatEqual(area2, 0, deviation))
                {
                    List<VectorIndex> vis = new List<VectorIndex>();
                    vis.Add(item1.p0);
                    vis.Add(item1.p1);
                    vis.Add(item2.p0);
                    vis.Add(item2.p1);

                    Vector3 temp = item1.p0.v;
                    temp.z = 1;

                    float max = float.NegativeInfinity;
                    VectorIndex st = null;
                    VectorIndex ed = null;
                    for (int i = 0; i < vis.Count; i++)
                    {
                        for (int j = vis.Count - 1; j >= i; j--)
                        {
                            if (i == j)
                            {
                                continue;
                            }
                            float angle = Vector3.Angle(vis[i].v - temp, vis[j].v - temp);
                            if (angle > max)
                            {
                                max = angle;
                                st = vis[i];
                                ed = vis[j];
                            }
                        }
                    }
                    if ((st.v - ed.v).magnitude >= item1.length + item2.length)//分离或者连接，但不重合
                    {
                        Debug.Log("分离或者连接，但不重合");
                        continue;
                    }
                    Debug.Log((st.v - ed.v).magnitude + ">=" + (item1.length + item2.length));
                    Debug.Log(item1.p0.index + "," + item1.p1.index + "与" + item2.p0.index + "," + item2.p1.index + "重叠");
                    result.Add(vis.ToArray());

                }
            }
        }
        LoopData ld = new LoopData(seg1.Count);
        ld.isLoop = true;
        int start = 0;
        for (int i = 0; i < result.Count - 1; i++)
        {
            int next = ld.NextNode(result[i][0].index);
            if (next != result[i + 1][0].index)
            {
                start = i + 1;
            }
        }
        Debug.Log("断开位置：" + start);
        for (int i = 0; i < start; i++)
        {
            result.Add(result[i]);
        }
        for (int i = 0; i < start; i++)
        {
            result.RemoveAt(0);
        }


        return result;
    }


    /// <summary>
    /// 线段排序，按照表示的是从起点到终点
    /// </summary>
    /// <param name="vis"></param>
    /// <returns></returns>
    private static VectorIndex[] SortSegments(VectorIndex[] vis)
    {
        // Orders one match along its subject segment. vis[3] goes in front when its GetFootpoint
        // factor is below 0 and after vis[0] otherwise. vis[2] goes last when its factor is above
        // 1 and at position 2 otherwise. For example, factors 0.8 for vis[2] and 0.2 for vis[3]
        // give vis[0], vis[3], vis[2], vis[1].
        List<VectorIndex> vs = new List<VectorIndex>();
        vs.Add(vis[0].Copy());
        vs.Add(vis[1].Copy());
        float value1 = 0;
        float value2 = 0;
        HomeTypeCore.GeometryLib.GetFootpoint(vis[2].v, vis[0].v, vis[1].v, out value1);
        HomeTypeCore.GeometryLib.GetFootpoint(vis[3].v, vis[0].v, vis[1].v, out value2);
        if (value2 < 0)
        {
            vs.Insert(0, vis[3].Copy());
        }
        else
        {
            vs.Insert(1, vis[3].Copy());
        }
        if (value1 > 1)
        {
            vs.Add(vis[2].Copy());
        }
        else
        {
            vs.Insert(2, vis[2].Copy());
        }

        return vs.ToArray();
    }

    private static VectorIndex[] MergePolySegments(List<VectorIndex[]> result)
    {
        // A single match is returned unchanged, and no matches give an empty array. Otherwise each
        // pair of matches whose point 0 or point 3 coincide within 5000 is added to pls in an
        // order chosen by the ends that met, with ArrayCopy's flag set for one array in the 0-0
        // and 3-3 cases.
        if (result.Count == 1)
        {
            return result[0];
        }
        float deviation = 5000;
        List<VectorIndex[]> pls = new List<VectorIndex[]>();
        for (int i = 0; i < result.Count; i++)
        {
            for (int j = result.Count - 1; j >= i; j--)
            {
                if (i == j)
                {
                    continue;
                }
                //[0] 和 [3]比较，如果a[0]和b[0]不等，则a[0] 和 b[3]比较
                int[] indexes = new int[] { 0, 3 };
                // Index 0 is tried before 3 on both sides, so when several ends coincide, 0-0 wins
                // over 0-3, which wins over 3-0.
                int x = -1;
                int y = -1;
                for (int a = 0; a < indexes.Length; a++)
                {
                    for (int b = 0; b < indexes.Length; b++)
                    {
                        if (HomeTypeCore.Utility.IsVector3Equal(result[i][indexes[a]].v, result[j][indexes[b]].v, deviation))
                        {
                            x = indexes[a];
                            y = indexes[b];
                            break;
                        }
                    }
                    if (x != -1)
                    {
                        break;
                    }
                }
                if (x != -1 && y != -1)
                {
                    if (x == 0 && y == 0)
                    {
                        pls.Add(VectorIndex.ArrayCopy(result[i], true));//把a[0]和a[1]切换位置.
                        pls.Add(VectorIndex.ArrayCopy(result[j], false));
                    }
                    else if (x == 0 && y == 3)
                    {
                        pls.Add(VectorIndex.ArrayCopy(result[j], false));
                        pls.Add(VectorIndex.ArrayCopy(result[i], false));
                    }
                    else if (x == 3 && y == 0)
                    {
                        pls.Add(VectorIndex.ArrayCopy(result[i], false));
                        pls.Add(VectorIndex.ArrayCopy(result[j], false));
                    }
                    else if (x == 3 && y == 3)
                    {
                        pls.Add(VectorIndex.ArrayCopy(result[i], false));
                        pls.Add(VectorIndex.ArrayCopy(result[j], true));
                    }
                }
            }
        }

        // Only the first two arrays in pls are joined: all of pls[0], then elements 2 and 3 of
        // pls[1]. Any further pairs in pls are ignored.
        List<VectorIndex> str = new List<VectorIndex>();
        if (pls.Count > 0)
        {
            str.AddRange(pls[0]);
            str.Add(pls[1][2]);//线段3的第五个点
            str.Add(pls[1][3]);
        }
        foreach (var item in str)
        {
            Debug.Log(item.polyIndex + "," + item.index);
        }

        return str.ToArray();
    }



    /// <summary>
    /// 两个多边形的布尔运算
    /// </summary>
    /// <param name="subjecter"></param>
    /// <param name="cliper"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static List<List<IntPoint>> Clip(List<IntPoint> subjecter, List<IntPoint> cliper, ClipType type, bool simple, bool reverse)
    {
        // Uses even-odd filling for both inputs.
        return Clip(subjecter, cliper, type, simple, reverse, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd);
    }


    /// <summary>
    /// Runs one boolean operation on a single subject ring and a single clip ring. simple sets
    /// ForceSimple and reverse sets ReverseSolution. The method returns the solution paths,
    /// possibly empty, or null when Execute reports failure.
    /// </summary>
    public static List<List<IntPoint>> Clip(List<IntPoint> subjecter, List<IntPoint> cliper, ClipType type, bool simple, bool reverse, PolyFillType p1, PolyFillType p2)
    {
        Paths2 solution = new Paths2();
        Clipper c = new Clipper();
        c.ForceSimple = simple;
        c.ReverseSolution = reverse;
        //把subjecter转化成Paths2()
        List<List<IntPoint>> subject = new List<List<IntPoint>>();
        subject.Add(subjecter);
        c.AddPolygons(subject, PolyType.ptSubject);
        List<List<IntPoint>> clip = new List<List<IntPoint>>();
        clip.Add(cliper);
        c.AddPolygons(clip, PolyType.ptClip);
        // The return value of Execute decides between returning the solution and returning null.
        bool success = c.Execute(type, solution, p1, p2);
        if (success)
        {
            c = null;
            return solution;
        }
        c = null;
        return null;
    }

    /// <summary>
    /// 多组多边形的布尔运算
    /// </summary>
    /// <param name="subjecter"></param>
    /// <param name="cliper"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static List<List<IntPoint>> Clips(List<List<IntPoint>> subjecter, List<List<IntPoint>> cliper, ClipType type, bool simple, bool reverse)
    {
        // Takes several rings per side. Execute runs with the library's default fill types, and
        // its return value is not checked, so the solution list is returned in every case.
        Paths2 solution = new Paths2();
        Clipper c = new Clipper();
        c.ForceSimple = simple;
        c.ReverseSolution = reverse;
        c.AddPolygons(subjecter, PolyType.ptSubject);
        c.AddPolygons(cliper, PolyType.ptClip);
        // No fill types are passed here, unlike the single-ring overload, which uses even-odd
        // filling.
        c.Execute(type, solution);
        return solution;
    }

    /// <summary>
    /// 两个多边形（Vector3顶点）的布尔运算
    /// </summary>
    /// <param name="subjecter"></param>
    /// <param name="cliper"></param>
    /// <param name="type"></param>
    /// <param name="simple"></param>
    /// <returns></returns>
    public static List<List<Vector3>> Clip(List<Vector3> subjecter, List<Vector3> cliper, ClipType type, bool simple)
    {
        // Float overload: scales both rings by scale, runs the operation with even-odd filling and
        // divides the results back. ReverseSolution is left unset.
        List<IntPoint> _subjecter = ToCPolygon(subjecter);
        List<IntPoint> _cliper = ToCPolygon(cliper);
        Paths2 solution = new Paths2();
        Clipper c = new Clipper();
        if (simple)
        {
            c.ForceSimple = true;
        }
        List<List<IntPoint>> subject = new List<List<IntPoint>>();
        subject.Add(_subjecter);
        c.AddPolygons(subject, PolyType.ptSubject);
        List<List<IntPoint>> clip = new List<List<IntPoint>>();
        clip.Add(_cliper);
        c.AddPolygons(clip, PolyType.ptClip);
        c.Execute(type, solution, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd);
        return ToVPolygons(solution);
    }

    /// <summary>
    /// 多组多边形（Vector3顶点）的布尔运算
    /// </summary>
    /// <param name="subjecter"></param>
    /// <param name="cliper"></param>
    /// <param name="type"></param>
    /// <param name="simple"></param>
    /// <returns></returns>
    public static List<List<Vector3>> Clips(List<List<Vector3>> subjecter, List<List<Vector3>> cliper, ClipType type, bool simple)
    {
        Paths2 _subjecter = ToCPolygons(subjecter);
        Paths2 _cliper = ToCPolygons(cliper);
        Paths2 solution = new Paths2();
        Clipper c = new Clipper();
        // ForceSimple is set to true whatever simple says, unlike the single-ring float overload.
        c.ForceSimple = true;
        c.AddPolygons(_subjecter, PolyType.ptSubject);
        c.AddPolygons(_cliper, PolyType.ptClip);
        c.Execute(type, solution, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd);
        return ToVPolygons(solution);
    }

    /// <summary>
    /// 把自己的结构转化成布尔运算的Paths数据类型
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static Paths ToCPolygon(List<Vector3> p, int scale)
    {
        Paths lp = new Paths(p.Count);
        foreach (Vector3 item in p)
        {
            // Multiplies by the given scale and truncates toward zero through the long cast. For
            // example, scale 1 turns (12.7, -3.9) into (12, -3).
            lp.Add(new IntPoint((long)(item.x * scale), (long)(item.y * scale)));
        }
        return lp;
    }

    public static Paths ToCPolygon(List<Vector3> p)
    {
        Paths lp = new Paths(p.Count);
        foreach (Vector3 item in p)
        {
            // Uses the static scale, so (2.5, -0.25) becomes (25000000, -2500000). Detail finer
            // than one part in scale is truncated away, and z is dropped.
            lp.Add(new IntPoint((long)(item.x * scale), (long)(item.y * scale)));
        }
        return lp;
    }

    public static Paths ToCPolygon(Vector3[] p)
    {
        // Copies the array into a list and scales it like the list overload.
        List<Vector3> vs = new List<Vector3>();
        vs.AddRange(p);
        return ToCPolygon(vs);
    }

    /// <summary>
    /// 把自己的结构转化成布尔运算的Paths2数据类型
    /// </summary>
    /// <param name="ps"></param>
    /// <returns></returns>
    public static Paths2 ToCPolygons(List<List<Vector3>> ps)
    {
        // Converts each ring in turn with the static scale, keeping the ring order.
        Paths2 tps = new Paths2(ps.Count);
        foreach (List<Vector3> item in ps)
        {
            tps.Add(ToCPolygon(item));
        }
        return tps;
    }

    public static Paths2 ToCPolygons(List<Vector3[]> ps)
    {
        // Array rings are copied into lists first, then handled like the list overload.
        List<List<Vector3>> temp = new List<List<Vector3>>();
        foreach (Vector3[] item1 in ps)
        {
            List<Vector3> t = new List<Vector3>();
            foreach (Vector3 item2 in item1)
            {
                t.Add(item2);
            }
            temp.Add(t);
        }
        return ToCPolygons(temp);
    }

    /// <summary>
    /// 把参与布尔运算的Paths数据类型，转化成自己的数据结构
    /// </summary>
    /// <param name="cp"></param>
    /// <returns></returns>
    public static List<Vector3> ToVPolygon(List<IntPoint> cp, float scale)
    {
        List<Vector3> sl = new List<Vector3>(cp.Count);
        foreach (IntPoint item in cp)
        {
            // Divides by the given scale. A scale of 1 keeps the integer values, which is how the
            // segment matching code measures in integer units. z is always 0.
            sl.Add(new Vector3(item.X, item.Y, 0) / scale);
        }
        return sl;
    }

    public static List<Vector3> ToVPolygon(List<IntPoint> cp)
    {
        List<Vector3> sl = new List<Vector3>(cp.Count);
        foreach (IntPoint item in cp)
        {
            // Inverse of ToCPolygon with the static scale. z is always 0, so any height of the
            // original points is lost in a round trip.
            sl.Add(new Vector3(item.X, item.Y, 0) / PolygonOperation.scale);
        }
        return sl;
    }

    /// <summary>
    /// 把参与布尔运算的Paths2数据类型，转化成自己的数据结构
    /// </summary>
    /// <param name="cps"></param>
    /// <returns></returns>        
    public static List<List<Vector3>> ToVPolygons(List<List<IntPoint>> cps)
    {
        List<List<Vector3>> ps = new List<List<Vector3>>(cps.Count);
        foreach (List<IntPoint> item in cps)
        {
            ps.Add(ToVPolygon(item));
        }
        return ps;
    }


    public static List<Vector3> Specification(List<Vector3> vs)
    {
        // Both overloads delegate rounding to Utility.
        return Utility.RoundingVectorList(vs);
    }

    public static Vector3 Specification(Vector3 v)
    {
        return Utility.RoundingVector3(v);
    }

    //-------------------------------------------------给工具台调用的-----------------------------

    /// <summary>
    /// Intpoint转Vector3
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static Vector3 IntPointToVector3(IntPoint p)
    {
        // No division by scale: the result stays in integer units, matching points converted with
        // ToVPolygon at a scale of 1.
        return new Vector3(p.X, p.Y, 0);
    }

    /// <summary>
    /// 画闭合线段，给工具台调用的
    /// </summary>
    /// <param name="p"></param>
    /// <param name="color"></param>
    /// <param name="glDrawLine"></param>
    private void DrawPolygon(Paths p, Color color, GLDrawLine glDrawLine)
    {
        List<Vector3> temp = new List<Vector3>();
        foreach (IntPoint item in p)
        {
            // Divides by a fixed 100, independent of scale, before handing the ring to GLDrawLine.
            temp.Add(new Vector3(item.X, item.Y, 0) / 100);
        }
        glDrawLine.SetPolygon(temp, color);
    }

    private void DrawPolygons(Paths2 ps, Color color, GLDrawLine glDrawLine)
    {
        foreach (Paths item in ps)
        {
            DrawPolygon(item, color, glDrawLine);
        }
    }
    /// <summary>
    /// 计算洞口对墙体位置影响
    /// </summary>
    /// <param name="vs"></param>
    /// <param name="hole"></param>
    /// <returns></returns>             
    public static HoleState GetHoleState(List<Vector3> vs, List<Vector3> hole)
    {
        // Tests every hole vertex against vs with IsPolygonOuterArc. A result equal to 360 within
        // Database.deviation sets isOutside, and any other result sets isInside.
        bool isOutside = false;
        bool isInside = false;
        foreach (var item1 in hole)
        {
            float area = HomeTypeCore.GeometryLib.IsPolygonOuterArc(item1, vs.ToArray(), Database.deviation);
            bool isIn = HomeTypeCore.Utility.IsFloatEqual(area, 360, Database.deviation);
            if (isIn)
            {
                isOutside = true;
            }
            else
            {
                isInside = true;
            }
            Debug.Log(area + "== 360 :" + isIn);
        }

        // Only isOutside set returns Inside, and only isInside set returns Outside. A mix of both,
        // or an empty hole that sets neither, returns Border.
        if (isOutside && !isInside)
        {
            return HoleState.Inside;
        }
        else if (!isOutside && isInside)
        {
            return HoleState.Outside;
        }
        return HoleState.Border;
    }

    public static HoleState GetHoleState(List<Vector3> vs, Vector3[] hole)
    {
        // Copies the array into a list and defers to the list overload.
        List<Vector3> temp = new List<Vector3>();
        temp.AddRange(hole);
        return GetHoleState(vs, temp);
    }

    /// <summary>
    /// Subtracts the sub-polygons from vs with non-zero filling and triangulates the result into
    /// one vertex array and one index array. The first solution path is the main polygon. A later
    /// path that intersects it is used as one of its holes, and a later path with no intersection
    /// is triangulated as a separate piece.
    /// </summary>
    public static void ClipDifference(List<Vector3> vs, List<Vector3[]> subs, out Vector3[] nvs, out int[] triangles)
    {
        // A null or empty list of sub-polygons skips clipping: vs is triangulated as it is, with
        // no holes.
        if (subs == null || subs.Count == 0)
        {
            nvs = vs.ToArray();
            triangles = PolyToTriangles.TriangulateIndex(nvs, null);
            return;
        }
        Utility.PrintVector(vs);
        Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
        foreach (var item in subs)
        {
            Utility.PrintVector(item);
        }
        // The z of vs[0] is applied to every output vertex by ModifyZ, since the clipping drops z.
        float b = vs[0].z;    //随便取一个z值                                
        Debug.Log("随便取一个z值==" + b);

        Paths2 solution = new Paths2();
        Clipper c = new Clipper();
        c.ForceSimple = true;

        c.AddPolygon(ToCPolygon(vs), PolyType.ptSubject);
        c.AddPolygons(ToCPolygons(subs), PolyType.ptClip);

        c.Execute(ClipType.ctDifference, solution, PolyFillType.pftNonZero, PolyFillType.pftNonZero);

        Debug.Log("solutionsolutionsolution===" + solution.Count);
        foreach (var item in solution)
        {
            Utility.PrintVector(ToVPolygon(item));
        }
        //这里就是过滤掉无效的多边形，保留有效的，啊
        List<int> noHoles = new List<int>();
        // Starts at 1. Each later path is intersected with path 0 in a separate Clipper, and an
        // empty intersection puts its index in noHoles, marking it as a separate piece rather than
        // a hole.
        for (int i = 1; i < solution.Count; i++)
        {

            #region
            Paths2 temPaths2 = new Paths2();
            Clipper temClipper = new Clipper();
            temClipper.ForceSimple = true;
            temClipper.AddPolygon(solution[0], PolyType.ptSubject);//判断是否相交
            temClipper.AddPolygon(solution[i], PolyType.ptClip);
            temClipper.Execute(ClipType.ctIntersection, temPaths2);
            Debug.Log("有没交集？？？？？？？" + temPaths2.Count);
            if (temPaths2.Count > 0)
            {
                Utility.PrintVector(ToVPolygon(temPaths2[0]));
            }
            if (temPaths2.Count == 0)
            {
                noHoles.Add(i);
            }
            #endregion
        }

        // pss1 holds path 0 followed by the separate pieces. The paths left out of pss1 become the
        // holes list below.
        List<List<Vector3>> pss = ToVPolygons(solution);
        List<List<Vector3>> pss1 = new List<List<Vector3>>();
        pss1.Add(pss[0]);
        for (int i = 1; i < pss.Count; i++)
        {
            Debug.Log("noHoles.Contains(" + i + ")" + (noHoles.Contains(i)));
            if (noHoles.Contains(i))
            {
                pss1.Add(pss[i]);
            }
        }

        {
            Debug.Log("有几个Polty？？？==" + pss1.Count);
            List<Vector3[]> hole = new List<Vector3[]>();
            for (int i = 1; i < pss.Count; i++)
            {
                if (!noHoles.Contains(i))
                {
                    Vector3[] p = pss[i].ToArray();
                    hole.Add(p);
                }
            }
            foreach (var item in hole)
            {
                Utility.PrintVector(item);
            }

            List<int> trian = new List<int>();
            List<Vector3> vvv = new List<Vector3>();

            // change is the running vertex offset for index shifting. For example, if the first
            // part adds 7 vertices, index 0 of the second part becomes 7.
            int change = 0;//偏移量
            foreach (var item in pss1)
            {
                Debug.Log("RRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRR");
                // Holes belong to the first polygon only; the other pieces are triangulated
                // without holes.
                List<Vector3[]> itemHoles = item == pss1[0] ? hole : new List<Vector3[]>();
                int[] part = PolyToTriangles.TriangulateIndex(item.ToArray(), itemHoles);
                // change advances by the length of the vertex list that CombineHoles returns,
                // which includes hole vertices, not by item.Count.
                Vector3[] part1 = ModifyZ(PolyToTriangles.CombineHoles(item, itemHoles).ToArray(), b);
                for (int i = 0; i < part.Length; i++)
                {
                    part[i] += change;
                }
                change += part1.Length;
                trian.AddRange(part);
                vvv.AddRange(part1);
            }

            triangles = trian.ToArray();
            nvs = vvv.ToArray();
        }

        Debug.Log("triangles==================" + triangles.Length / 3);
        foreach (var item in triangles)
        {
            Debug.Log(item);
        }
        Debug.Log("nvs==================" + nvs.Length);
        Utility.PrintVector(nvs);
    }

    private static Vector3[] ModifyZ(Vector3[] nvs, float z)
    {
        // Writes z into the array in place and returns the same array. A z of 0 leaves the
        // vertices unchanged.
        if (z != 0)
        {
            for (int i = 0; i < nvs.Length; i++)
            {
                Vector3 v = nvs[i];
                v.z = z;
                nvs[i] = v;
            }
        }
        return nvs;
    }

    #region 旧的包含布尔运算和两个结构的
    /// <summary>
    /// 实现布尔运算
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <param name="del"></param>
    /// <param name="clipvs"></param>
    /// <param name="subvs"></param>
    /// <param name="subdivides"></param>
    /// <returns></returns>
    public static bool PolygonsCalculateXXX(Polygon source, Polygon target, out Polygon del, out List<Vector3> clipvs, out List<Vector3> subvs, out List<List<Vector3>> subdivides, CameraDesignController controller)
    {
        // Only the logged areas and the comparison below read source.area and target.area.
        Debug.Log(source.area + "," + target.area);
        Polygon He;  //两者中面积较小的
        Polygon Hi;  //两者中面积较大的

        // With equal absolute areas, source goes to He.
        if (Mathf.Abs(source.area) > Mathf.Abs(target.area))
        {
            He = Polygon.CopyData(target);
            Hi = Polygon.CopyData(source);

        }
        else
        {
            He = Polygon.CopyData(source);
            Hi = Polygon.CopyData(target);
        }
        // He's vertices are snapped onto Hi's segments before classification, so contact that is
        // off by less than 0.1 counts as contact.
        He.vs = HasAdjoin(He.vs, Hi.vs);
        #region 一些参数
        #region return 大量结果
        del = null;
        clipvs = null;
        subvs = null;
        subdivides = null;
        #endregion
        List<List<List<IntPoint>>> solutions;
        // Only _t1 chooses the branch; _t2, with the roles swapped, is only logged.
        PolyPositionState _t1 = GetPolysRelation(He, Hi, out solutions);
        List<List<List<IntPoint>>> _solutions;
        PolyPositionState _t2 = GetPolysRelation(Hi, He, out _solutions);
        Debug.LogError(_t1 + "," + _t2);
        #endregion
        #region 不同关系

        if (_t1 == PolyPositionState.OutsideAdjoin)
        {
            #region
            Debug.Log("外部边线接触");
            #region
            Polygon smallwall;
            Polygon bigwall;
            // When He has no sub-polygons, the larger Hi is treated as bigwall. Otherwise He,
            // which has sub-polygons, is treated as bigwall.
            if (He.subvs == null)
            {
                bigwall = Hi;
                smallwall = He;
            }
            else
            {
                bigwall = He;
                smallwall = Hi;
            }
            #endregion
            // solutions follows GetPolysRelation's order (difference, intersection, union, xor),
            // so solutions[2][0] is the first union path. It is combined with bigwall's vertices
            // through InsertPoints.
            subvs = SegmentOperation.InsertPoints(ToVPolygon(solutions[2][0]), bigwall.vs);
            #region // temp记录clipvs
            List<Vector3> temp = new List<Vector3>();
            SegmentOperation sop = new SegmentOperation();
            sop.AddSegment(bigwall.vs, SegmentType.Subject);//大墙
            sop.AddSegment(smallwall.vs, SegmentType.Clip);//小墙
            sop.Execute(SegmentClipType.ctIntersection, temp);
            if (temp.Count > 0)  //除去重合线段中间那天“刀缝”
            {
                clipvs = temp;
            }
            #endregion
            subdivides = new List<List<Vector3>>();
            // clipvs is still null here when the segment intersection found nothing, and it is
            // passed to InsertPoints in that state.
            if (bigwall.subvs == null)
            {
                subdivides.Add(SegmentOperation.InsertPoints(bigwall.vs, clipvs));
            }
            else
            {
                foreach (List<Vector3> item in bigwall.subvs)
                {
                    subdivides.Add(SegmentOperation.InsertPoints(item, clipvs));
                }
            }
            subdivides.Add(SegmentOperation.InsertPoints(smallwall.vs, clipvs));
            #endregion
            return true;
        }
        else if (_t1 == PolyPositionState.OutsideSeparate)
        {
            Debug.Log("分离");
        }
        else if (_t1 == PolyPositionState.Overlapping)
        {
            Debug.Log("重叠");
        }
        else if (_t1 == PolyPositionState.InsideAdjoin)
        {
            Debug.Log("内部接触");
            // Inside contact: the outline is Hi with He's vertices inserted. The sub-polygons are
            // the pieces of Hi, or of each of its sub-polygons, left after removing He, followed
            // by He itself.
            subvs = SegmentOperation.InsertPoints(Hi.vs, He.vs);
            subdivides = new List<List<Vector3>>();
            if (Hi.subvs == null)
            {
                List<List<Vector3>> _p = PolyMinus(Hi.vs, He.vs);
                subdivides.Add(SegmentOperation.InsertPoints(_p[0], subvs));
                subdivides.Add(SegmentOperation.InsertPoints(He.vs, subvs));
            }
            else
            {
                #region 
                List<List<Vector3>> spp = new List<List<Vector3>>();
                for (int i = 0; i < Hi.subvs.Count; i++)
                {
                    // Hi.subvs[i] is reversed in place before the difference.
                    Hi.subvs[i].Reverse();
                    List<List<Vector3>> _p = PolyMinus(Hi.subvs[i], He.vs);
                    for (int j = 0; j < _p.Count; j++)
                    {
                        _p[j] = SegmentOperation.InsertPoints(_p[j], subvs);
                    }
                    spp.AddRange(_p);
                }
                spp.Add(SegmentOperation.InsertPoints(He.vs, subvs));
                subdivides = spp;
                #endregion
            }
            return true;
        }
        else if (_t1 == PolyPositionState.InsideSeparate)
        {
            Debug.Log("内部分离");
        }
        #endregion







        return false;
    }

    /// <summary>
    /// 实现布尔运算 ，带孔信息的布尔运算
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <param name="del"></param>
    /// <param name="clipvs"></param>
    /// <param name="subvs"></param>
    /// <param name="subdivides"></param>
    /// <returns></returns>
    public static bool PolygonsCalculateYYY(Polygon source, Polygon target, out Polygon del, out List<Vector3> clipvs, out List<Vector3> subvs, out List<List<Vector3>> subdivides, CameraDesignController controller)
    {
        // Works on Utility.CopyVectorList copies of both vertex lists and snaps the source copy
        // onto the target. Classification comes from PL_Polygon on the ClipperLib types, with
        // target always in the outer role whatever the areas are.
        List<Vector3> _sourcevs = Utility.CopyVectorList(source.vs);
        List<Vector3> _targetvs = Utility.CopyVectorList(target.vs);
        _sourcevs = HasAdjoin(_sourcevs, _targetvs);
        #region 一些参数
        #region return 大量结果
        del = null;
        clipvs = null;
        subvs = null;
        subdivides = null;
        #endregion
        List<List<List<ClipperLib.IntPoint>>> solutions;
        // Only OutsideAdjoin and InsideAdjoin produce results; the other relations only log and
        // return false.
        PolyPositionState _t1 = PL_Polygon.GetPolysRelation(_sourcevs, _targetvs, out solutions);

        #endregion
        #region 不同关系

        if (_t1 == PolyPositionState.OutsideAdjoin)
        {
            #region
            Debug.Log("外部边线接触");
            // The first union path from PL_Polygon is turned into float points, and target's
            // vertices are inserted into it.
            subvs = SegmentOperation.InsertPoints(PL_Polygon.ConvertToFloatPointList(solutions[2][0]), _targetvs);
            #region // temp记录clipvs
            List<Vector3> temp = new List<Vector3>();
            SegmentOperation sop = new SegmentOperation();
            sop.AddSegment(_targetvs, SegmentType.Subject);//大墙
            sop.AddSegment(_sourcevs, SegmentType.Clip);//小墙
            sop.Execute(SegmentClipType.ctIntersection, temp);
            if (temp.Count > 0)  //除去重合线段中间那天“刀缝”
            {
                clipvs = temp;
            }
            #endregion
            subdivides = new List<List<Vector3>>();
            if (target.subvs == null)
            {
                subdivides.Add(SegmentOperation.InsertPoints(_targetvs, clipvs));
            }
            else
            {
                foreach (List<Vector3> item in target.subvs)
                {
                    subdivides.Add(SegmentOperation.InsertPoints(item, clipvs));
                }
            }
            subdivides.Add(SegmentOperation.InsertPoints(_sourcevs, clipvs));
            #endregion
            return true;
        }
        else if (_t1 == PolyPositionState.OutsideSeparate)
        {
            Debug.Log("分离");
        }
        else if (_t1 == PolyPositionState.Overlapping)
        {
            Debug.Log("重叠");
        }
        else if (_t1 == PolyPositionState.InsideAdjoin)
        {
            Debug.Log("内部接触");
            // The inside-contact branch matches the one in PolygonsCalculateXXX, but uses target
            // and the snapped source directly and computes differences through
            // PL_Polygon.CommCliperSingle.
            subvs = SegmentOperation.InsertPoints(_targetvs, _sourcevs);
            List<ClipperLib.IntPoint> _tp = PL_Polygon.ConvertToIntPointList(target.vs);
            List<ClipperLib.IntPoint> _hp = PL_Polygon.ConvertToIntPointList(_sourcevs);
            subdivides = new List<List<Vector3>>();
            if (target.subvs == null)
            {
                #region ok 先把这里提取出来               
                List<List<Vector3>> _p = PL_Polygon.CommCliperSingle(_tp, _hp, ClipperLib.ClipType.ctDifference, false);
                subdivides.Add(SegmentOperation.InsertPoints(_p[0], subvs));
                subdivides.Add(SegmentOperation.InsertPoints(_sourcevs, subvs));
                #endregion
            }
            else
            {
                #region 
                List<List<Vector3>> spp = new List<List<Vector3>>();
                for (int i = 0; i < target.subvs.Count; i++)
                {
                    // target.subvs[i] belongs to the caller's Polygon and is reversed in place, so
                    // a second call sees it flipped back.
                    target.subvs[i].Reverse();
                    _tp = PL_Polygon.ConvertToIntPointList(target.subvs[i]);
                    List<List<Vector3>> _p = PL_Polygon.CommCliperSingle(_tp, _hp, ClipperLib.ClipType.ctDifference, false);
                    for (int j = 0; j < _p.Count; j++)
                    {
                        _p[j] = SegmentOperation.InsertPoints(_p[j], subvs);
                    }
                    spp.AddRange(_p);
                }
                spp.Add(SegmentOperation.InsertPoints(_sourcevs, subvs));
                subdivides = spp;
                #endregion
            }
            return true;
        }
        else if (_t1 == PolyPositionState.InsideSeparate)
        {
            Debug.Log("内部分离");
        }
        #endregion







        return false;
    }

    /// <summary>
    /// 实现布尔运算
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <param name="del"></param>
    /// <param name="clipvs"></param>
    /// <param name="subvs"></param>
    /// <param name="subdivides"></param>
    /// <returns></returns>
    public static bool PolygonsCalculateZZZ(Polygon source, Polygon target, out Polygon del, out List<Vector3> clipvs, out List<Vector3> subvs, out List<List<Vector3>> subdivides, CameraDesignController controller)
    {
        // Same flow as PolygonsCalculateYYY except for how the shared border is found in the
        // outside-contact case.
        List<Vector3> _sourcevs = Utility.CopyVectorList(source.vs);
        List<Vector3> _targetvs = Utility.CopyVectorList(target.vs);
        _sourcevs = HasAdjoin(_sourcevs, _targetvs);
        #region 一些参数
        #region return 大量结果
        del = null;
        clipvs = null;
        subvs = null;
        subdivides = null;
        #endregion
        List<List<List<ClipperLib.IntPoint>>> solutions;
        PolyPositionState _t1 = PL_Polygon.GetPolysRelation(_sourcevs, _targetvs, out solutions);

        #endregion
        #region 不同关系

        if (_t1 == PolyPositionState.OutsideAdjoin)
        {
            #region
            Debug.Log("外部边线接触");
            subvs = SegmentOperation.InsertPoints(PL_Polygon.ConvertToFloatPointList(solutions[2][0]), _targetvs);
            // The shared border comes from PL_Polygon.GetCommonBoundary rather than from a segment
            // intersection.
            clipvs = PL_Polygon.GetCommonBoundary(_sourcevs, _targetvs, _t1);
            subdivides = new List<List<Vector3>>();
            if (target.subvs == null)
            {
                subdivides.Add(SegmentOperation.InsertPoints(_targetvs, clipvs));
            }
            else
            {
                foreach (List<Vector3> item in target.subvs)
                {
                    subdivides.Add(SegmentOperation.InsertPoints(item, clipvs));
                }
            }
            subdivides.Add(SegmentOperation.InsertPoints(_sourcevs, clipvs));
            #endregion
            return true;
        }
        else if (_t1 == PolyPositionState.OutsideSeparate)
        {
            Debug.Log("分离");
        }
        else if (_t1 == PolyPositionState.Overlapping)
        {
            Debug.Log("重叠");
        }
        else if (_t1 == PolyPositionState.InsideAdjoin)
        {
            Debug.Log("内部接触");
            // Same inside-contact handling as PolygonsCalculateYYY, including the in-place
            // reversal of target.subvs entries.
            subvs = SegmentOperation.InsertPoints(_targetvs, _sourcevs);
            List<ClipperLib.IntPoint> _tp = PL_Polygon.ConvertToIntPointList(target.vs);
            List<ClipperLib.IntPoint> _hp = PL_Polygon.ConvertToIntPointList(_sourcevs);
            subdivides = new List<List<Vector3>>();
            if (target.subvs == null)
            {
                #region ok 先把这里提取出来               
                List<List<Vector3>> _p = PL_Polygon.CommCliperSingle(_tp, _hp, ClipperLib.ClipType.ctDifference, false);
                subdivides.Add(SegmentOperation.InsertPoints(_p[0], subvs));
                subdivides.Add(SegmentOperation.InsertPoints(_sourcevs, subvs));
                #endregion
            }
            else
            {
                #region 
                List<List<Vector3>> spp = new List<List<Vector3>>();
                for (int i = 0; i < target.subvs.Count; i++)
                {
                    target.subvs[i].Reverse();
                    _tp = PL_Polygon.ConvertToIntPointList(target.subvs[i]);
                    List<List<Vector3>> _p = PL_Polygon.CommCliperSingle(_tp, _hp, ClipperLib.ClipType.ctDifference, false);
                    for (int j = 0; j < _p.Count; j++)
                    {
                        _p[j] = SegmentOperation.InsertPoints(_p[j], subvs);
                    }
                    spp.AddRange(_p);
                }
                spp.Add(SegmentOperation.InsertPoints(_sourcevs, subvs));
                subdivides = spp;
                #endregion
            }
            return true;
        }
        else if (_t1 == PolyPositionState.InsideSeparate)
        {
            Debug.Log("内部分离");
        }
        #endregion
        return false;
    }
    #endregion
    /// <summary>
    /// 实现布尔运算
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <param name="del"></param>
    /// <param name="clipvs"></param>
    /// <param name="subvs"></param>
    /// <param name="subdivides"></param>
    /// <param name="controller"></param>
    /// <returns></returns>
    public static bool PolygonsCalculate(Polygon source, Polygon target, out Polygon del, out List<Vector3> clipvs, out List<Vector3> subvs, out List<List<Vector3>> subdivides, CameraDesignController controller)
    {
        // Snaps source onto target and classifies the pair with PL_Polygon. It then gets the
        // common border and hands only the two contact relations to their handlers. Every other
        // relation returns false, with the outputs read from a fresh PolygonResult.
        List<Vector3> _sourcevs = HasAdjoin(source.vs, target.vs);
        #region 一些参数
        List<List<List<ClipperLib.IntPoint>>> solutions;
        PolyPositionState _t1 = PL_Polygon.GetPolysRelation(_sourcevs, target.vs, out solutions);
        // The border is computed for every relation. A null border makes either handler return
        // false.
        List<Vector3> temclipvs = PL_Polygon.GetCommonBoundary(_sourcevs, target.vs, _t1);
        #endregion
        bool isMerge = false;
        #region 不同关系处理分支 5.21update       
        PolygonResult result = new PolygonResult();

        // The handlers' out parameters replace result, so the outputs below come from whichever
        // branch ran.
        switch (_t1)
        {
            case PolyPositionState.OutsideAdjoin:
                isMerge = OnOutsideAdjoin(_sourcevs, target, solutions, temclipvs, out result);
                break;
            case PolyPositionState.InsideAdjoin:
                isMerge = OnInsideAdjoin(_sourcevs, target, solutions, temclipvs, out result);
                break;
        }
        // del is read from the result, but neither handler assigns it in the code shown.
        del = result.del;
        clipvs = result.clipvs;
        subvs = result.subvs;
        subdivides = result.subdivides;

        #endregion
        return isMerge;
    }


    /// <summary>
    /// 内部接触
    /// </summary>
    /// <param name="sourcevs"></param>
    /// <param name="target"></param>
    /// <param name="solutions">目标多边形和源多边形交集、差集、异或等集合</param>
    /// <param name="temclipvs"></param>
    /// <param name="presult"></param>
    /// <returns></returns>
    private static bool OnInsideAdjoin(List<Vector3> sourcevs, Polygon target, List<List<List<ClipperLib.IntPoint>>> solutions, List<Vector3> temclipvs, out PolygonResult presult)
    {
        Debug.LogError("@@@@@@@");
        presult = new PolygonResult();
        Debug.LogError("*********" + (temclipvs != null));

        // Without a common border, the method returns false and presult keeps its initial values.
        if (temclipvs != null)
        {
            #region
            // The outline is target with the source vertices inserted. Inside contact produces no
            // separate border.
            presult.clipvs = null;
            presult.subvs = SegmentOperation.InsertPoints(target.vs, sourcevs);
            List<ClipperLib.IntPoint> _tp = PL_Polygon.ConvertToIntPointList(target.vs);
            List<ClipperLib.IntPoint> _hp = PL_Polygon.ConvertToIntPointList(sourcevs);
            presult.subdivides = new List<List<Vector3>>();
            if (target.subvs == null)
            {
                // With no existing sub-polygons, target minus source must give exactly one piece.
                // Otherwise subdivides stays empty while the method still returns true.
                List<List<Vector3>> _p = PL_Polygon.CommCliperSingle(_tp, _hp, ClipperLib.ClipType.ctDifference, PL_Polygon.mirror);
                Debug.LogError("$$$$$$$$$" + _p.Count);
                if (_p.Count == 1)
                {
                    presult.subdivides.Add(SegmentOperation.InsertPoints(_p[0], presult.subvs));
                    presult.subdivides.Add(SegmentOperation.InsertPoints(sourcevs, presult.subvs));
                }
            }
            else
            {
                List<List<Vector3>> spp = new List<List<Vector3>>();
                for (int i = 0; i < target.subvs.Count; i++)
                {

                    // Each existing sub-polygon is cut by source; unlike the older variants, it is
                    // not reversed first.
                    _tp = PL_Polygon.ConvertToIntPointList(target.subvs[i]);
                    List<List<Vector3>> _p = PL_Polygon.CommCliperSingle(_tp, _hp, ClipperLib.ClipType.ctDifference, PL_Polygon.mirror);
                    for (int j = 0; j < _p.Count; j++)
                    {
                        _p[j] = SegmentOperation.InsertPoints(_p[j], presult.subvs);
                    }
                    spp.AddRange(_p);
                }
                spp.Add(SegmentOperation.InsertPoints(sourcevs, presult.subvs));
                presult.subdivides = spp;
            }

            //如果闭合多边形有重合的端点，这里修改Vector3，P5---->P0
            for (int j = 0; j < presult.subdivides.Count; j++)
            {
                presult.subdivides[j] = Utility.AdjustVector(presult.subdivides[j], presult.subvs);
            }


            // After adjusting every sub-polygon against the outline, each later sub-polygon is
            // adjusted against every earlier one. k runs down from the last to j + 1, so later
            // rings take their points from earlier rings.
            for (int j = 0; j < presult.subdivides.Count; j++)
            {
                for (int k = presult.subdivides.Count - 1; k >= j; k--)
                {
                    if (j == k)
                    {
                        continue;
                    }
                    //如果闭合多边形有重合的端点，这里修改Vector3，P5---->P0
                    presult.subdivides[k] = Utility.AdjustVector(presult.subdivides[k], presult.subdivides[j]);
                }
            }




            #endregion

            return true;
        }
        return false;


    }
    /// <summary>
    /// 外部接触
    /// </summary>
    /// <param name="sourcevs"></param>
    /// <param name="target"></param>
    /// <param name="solutions">目标多边形和源多边形交集、差集、异或等集合</param>
    /// <param name="temclipvs"></param>
    /// <param name="presult"></param>
    /// <returns></returns>
    private static bool OnOutsideAdjoin(List<Vector3> sourcevs, Polygon target, List<List<List<ClipperLib.IntPoint>>> solutions, List<Vector3> temclipvs, out PolygonResult presult)
    {
        presult = new PolygonResult();
        if (temclipvs != null)
        {
            #region
            // The outline is the first union path in float units.
            presult.subvs = PL_Polygon.ConvertToFloatPointList(solutions[2][0]);

            presult.clipvs = temclipvs;//这个temclipvs是没有target除掉重合部分的分离多边形，直接用就OK了
            presult.subdivides = new List<List<Vector3>>();
            // The border's points are inserted into target, or into each of target's sub-polygons,
            // and then into the source. The source always ends up last in subdivides.
            if (target.subvs == null)
            {
                presult.subdivides.Add(SegmentOperation.InsertPoints(target.vs, presult.clipvs));
            }
            else
            {
                foreach (List<Vector3> item in target.subvs)
                {
                    presult.subdivides.Add(SegmentOperation.InsertPoints(item, presult.clipvs));
                }
            }
            presult.subdivides.Add(SegmentOperation.InsertPoints(sourcevs, presult.clipvs));
            #endregion
            return true;


        }
        return false;
    }

    /// <summary>
    /// 靠墙走无公共边的边线，新
    /// </summary>
    /// <param name="outsidevs"></param>
    /// <param name="clipervs"></param>
    /// <returns></returns>
    public static List<Vector3> GetNoCommEdges(List<Vector3> outsidevs, List<Vector3> clipervs)
    {
        // Segments of both lists are keyed by Utility.LineToMd5. A segment of clipervs counts as
        // shared when outsidevs has the same key. flagList records 1 for shared and 0 for
        // unshared, in the dictionary's enumeration order.
        Dictionary<string, Vector3[]> vsS = Utility.LineToMd5(outsidevs);
        Dictionary<string, Vector3[]> vsC = Utility.LineToMd5(clipervs);
        #region
        List<Vector3[]> vsCList = new List<Vector3[]>();
        List<int> flagList = new List<int>();
        //clipervs遍历每段线
        foreach (KeyValuePair<string, Vector3[]> kvp in vsC)
        {
            vsCList.Add(kvp.Value);
            // vsCList and flagList are filled side by side, so index i in one matches index i in
            // the other.
            if (vsS.ContainsKey(kvp.Key))
            {
                Debug.LogError("Y");
                flagList.Add(1);
            }
            else
            {
                Debug.LogError("N");
                flagList.Add(0);
            }
        }
        List<Vector3> resultList = new List<Vector3>();
        // When the first and last edges are both unshared, the unshared run wraps around the
        // start. It is rebuilt from the edge after the last shared one, continuing through the
        // edge before the first shared one. When no edge is shared, the else branch takes every
        // edge.
        if (flagList[0] == 0 && flagList[flagList.Count - 1] == 0 && flagList.Contains(1))
        {
            // For example, flags 0,1,1,0,0 give firstIndex 1 and lastIndex 2. The result takes the
            // start points of segments 3, 4 and 0, then the end point of segment 0.
            int firstIndex = flagList.IndexOf(1);
            int lastIndex = flagList.LastIndexOf(1);
            for (int i = lastIndex + 1; i < vsCList.Count; i++)
            {
                resultList.Add(vsCList[i][0]);
            }
            for (int i = 0; i < firstIndex; i++)
            {
                resultList.Add(vsCList[i][0]);
            }
            resultList.Add(vsCList[firstIndex - 1][1]);
        }
        else
        {
            // Otherwise the run from the first to the last unshared segment is taken, including
            // any shared segments between them. For example, flags 1,0,0,1 give the start points
            // of segments 1 and 2 and then the end point of segment 2.
            int firstIndex = flagList.IndexOf(0);
            int lastIndex = flagList.LastIndexOf(0);
            Debug.LogError(firstIndex + "," + lastIndex);
            for (int i = firstIndex; i < lastIndex + 1; i++)
            {
                resultList.Add(vsCList[i][0]);
            }
            resultList.Add(vsCList[lastIndex][1]);
        }
        #endregion
        Debug.LogError(resultList.Count);
        // op, _p and _v are looked up here, but the result list is not changed after this point.
        LoopData ld = new LoopData(outsidevs.Count);
        ld.isLoop = true;
        Vector3 op = resultList[0];
        int _p = ld.NextNode(outsidevs.IndexOf(op));
        Vector3 _v = outsidevs[_p];
        if (resultList.IndexOf(_v) >= 0)
        {
        }
        foreach (KeyValuePair<string, Vector3[]> kvp in vsC)
        {
        }
        // Returns the point chain, or null when it is empty.
        if (resultList.Count > 0)
        {
            return resultList;
        }
        return null;
    }


    #region unity3d打包新代码


    /// <summary>
    /// 获取两多边形的相对位置
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <param name="solutions"></param>
    /// <returns></returns>
    public static PolyPositionState GetPolysRelation(List<Vector3> source, List<Vector3> target, out List<List<List<IntPoint>>> solutions)
    {
        // Scales copies of both outlines, then runs difference, intersection, union and xor in
        // that order. Each solution and its path count is recorded, so callers read the union as
        // solutions[2].
        List<IntPoint> _source = ToCPolygon(Utility.CopyVectorList(source));//深复制
        List<IntPoint> _target = ToCPolygon(Utility.CopyVectorList(target));//深复制
        //Intersection 交集 Union 并集 Difference 差集 Xor

        ClipType[] types = { ClipType.ctDifference, ClipType.ctIntersection, ClipType.ctUnion, ClipType.ctXor };
        solutions = new List<List<List<IntPoint>>>();
        List<int> _solutions = new List<int>();
        double sarea = Math.Abs(Clipper.Area(_source));
        double tarea = Math.Abs(Clipper.Area(_target));
        foreach (var type in types)
        {
            // CommClip adds its second argument as the subject, so in both branches the outline
            // with the larger absolute area is the subject. With equal areas, target is the
            // subject.
            List<List<IntPoint>> _s = sarea > tarea ? CommClip(_target, _source, type) : CommClip(_source, _target, type);

            _solutions.Add(_s.Count);
            solutions.Add(_s);
        }
        // The four counts are joined as text in the order difference, intersection, union, xor.
        // For example, 1011 means one difference piece, no intersection, one union polygon and one
        // xor piece, which maps to OutsideAdjoin. Any code not listed, including codes with a
        // count of 10 or more, stays Empty.
        string so1022 = _solutions[0].ToString() + _solutions[1].ToString() + _solutions[2].ToString() + _solutions[3].ToString();
        Debug.LogError(so1022);
        PolyPositionState _ppState = PolyPositionState.Empty;
        switch (so1022)
        {
            case "1022":
                _ppState = PolyPositionState.OutsideSeparate;
                break;
            case "1011":
                _ppState = PolyPositionState.OutsideAdjoin;
                break;
            case "2112":
                _ppState = PolyPositionState.InsideSeparate;
                break;
            case "1111":
                _ppState = PolyPositionState.InsideAdjoin;
                break;
            case "1112":
                _ppState = PolyPositionState.Overlapping;
                break;
        }
        return _ppState;
    }



    #endregion

    /// <summary>
    /// 获取两多边形的相对位置
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <param name="solutions"></param>
    /// <returns></returns>
    private static PolyPositionState GetPolysRelation(Polygon source, Polygon target, out List<List<List<IntPoint>>> solutions)
    {
        // Forwards the two Polygons' vertex lists to the list overload.
        List<IntPoint> _source = ToCPolygon(source.vs);
        List<IntPoint> _target = ToCPolygon(target.vs);
        return GetPolysRelation(source.vs, target.vs, out solutions);
    }

    private static List<List<IntPoint>> CommClip(List<IntPoint> _source, List<IntPoint> _target, ClipType type)
    {
        // A fresh Clipper with ForceSimple runs the operation using the library's default fill
        // types. Clear releases its inputs before the solution is returned.
        List<List<IntPoint>> solution = new List<List<IntPoint>>();
        PolyFillType[] ptypye = { PolyFillType.pftEvenOdd, PolyFillType.pftNegative, PolyFillType.pftNonZero, PolyFillType.pftPositive };
        Clipper c = new Clipper();

        c = new Clipper();
        c.ForceSimple = true;
        // _target is added as the subject and _source as the clip, the reverse of the parameter
        // order.
        c.AddPolygon(_target, PolyType.ptSubject);
        c.AddPolygon(_source, PolyType.ptClip);
        c.Execute(type, solution);
        c.Clear();
        return solution;
    }



    /// <summary>
    /// 把源顶点吸附到目标多边形的边线上
    /// </summary>
    /// <param name="sourceVs"></param>
    /// <param name="targetVs"></param>
    /// <returns></returns>
    private static List<Vector3> HasAdjoin(List<Vector3> sourceVs, List<Vector3> targetVs)
    {
        // Returns a new list in which each source vertex may be moved onto target. For each target
        // segment in turn, a vertex within 0.1 of its GetFootpoint result moves there, and then a
        // vertex within 0.1 of either segment end moves to that end. Moves build up across
        // segments, so the last segment that applies decides.
        List<Vector3> sVs = new List<Vector3>();
        float b = 0.1f;
        #region 

        LoopData ld = new LoopData(targetVs.Count);
        ld.isLoop = true;
        for (int i = 0; i < sourceVs.Count; i++)
        {
            Vector3 p00 = sourceVs[i];
            for (int j = 0; j < ld.Length; j++)
            {
                Vector3 p0 = targetVs[j];
                Vector3 p1 = targetVs[ld.NextNode(j)];
                Vector3 pt = HomeTypeCore.GeometryLib.GetFootpoint(p00, p0, p1);//pt垂足
                Vector3 _t0 = p00;
                // The foot test runs first and the end tests after it, so a vertex near a corner
                // ends on the corner, not on the line.
                if (Vector3.Distance(pt, p00) < b)//匹配垂足和源顶点//b =0.1f
                {
                    p00 = pt;
                }
                if (Vector3.Distance(p00, p0) < b)//匹配垂足和目标线段的起点
                {
                    p00 = p0;
                }
                if (Vector3.Distance(p00, p1) < b)//匹配垂足和目标线段的终点
                {
                    p00 = p1;
                }
                if (_t0 != p00)
                {
                    Debug.Log(" 修改" + _t0.ToString("f4") + "为" + p00.ToString("f4"));
                }
            }
            sVs.Add(p00);
        }
        Debug.Log("---------" + sVs.Count);
        #endregion
        return sVs;
    }

    /// <summary>
    /// 求两多边形的差集
    /// </summary>
    /// <param name="s"></param>
    /// <param name="p"></param>
    public static List<List<Vector3>> PolyMinus(List<Vector3> s, List<Vector3> p)
    {
        // Runs all four operations with ForceSimple on scaled copies. Only the difference, s minus
        // p, is returned in float units; the other results are only logged.
        List<IntPoint> _s = ToCPolygon(Utility.CopyVectorList(s));
        List<IntPoint> _p = ToCPolygon(Utility.CopyVectorList(p));
        List<List<List<IntPoint>>> solution;
        ClipType[] types = { ClipType.ctDifference, ClipType.ctIntersection, ClipType.ctUnion, ClipType.ctXor };
        solution = new List<List<List<IntPoint>>>();
        List<int> _solution = new List<int>();
        foreach (var type in types)
        {
            List<List<IntPoint>> _sp = new List<List<IntPoint>>();
            Clipper c = new Clipper();
            c.ForceSimple = true;
            c.AddPolygon(_s, PolyType.ptSubject);
            c.AddPolygon(_p, PolyType.ptClip);
            c.Execute(type, _sp);
            _solution.Add(_sp.Count);
            solution.Add(_sp);
        }
        Debug.Log(_solution[0] + "," + _solution[1] + "," + _solution[2] + "," + _solution[3]);
        Debug.Log("Difference===" + solution[0].Count);
        return ToVPolygons(solution[0]);
    }

    #region balcony new
    /// <summary>
    /// Builds a closed outline for the shape in vs and returns it reordered to start at the last
    /// vertex shared with a neighbouring polygon. It may first add one closing corner chosen for
    /// larger area, then subtracts overlapping neighbours and re-inserts the original vertices.
    /// balconyVS receives the outline before the reordering, and the return value is null when the
    /// reordering throws.
    /// </summary>
    public static List<Vector3> AddBalconyPoints(int curid, List<Vector3> vs, List<Polygon> polys, out List<Vector3> balconyVS)
    {
        List<Vector3> _vs = Utility.CopyVectorList(vs);
        #region
        // Half-length of the horizontal and vertical lines drawn through the first and last
        // vertices to find a closing corner.
        float size = 1000;
        if (_vs.Count > 2)
        {
            Vector3 ov6_ = _vs[0];
            Vector3 end = _vs[vs.Count - 1];
            // r22 lies where the horizontal line through the first vertex meets the vertical line
            // through the last vertex. r32 lies where the vertical line through the first vertex
            // meets the horizontal line through the last. For example, first (0,0) and last (4,3)
            // give r22 = (4,0) and r32 = (0,3).
            Vector2[] v21 = { new Vector2(-size, ov6_.y), new Vector2(size, ov6_.y) };
            Vector2[] v22 = { new Vector2(ov6_.x, -size), new Vector2(ov6_.x, size) };
            Vector2[] v52 = { new Vector2(-size, end.y), new Vector2(size, end.y) };
            Vector2[] v62 = { new Vector2(end.x, -size), new Vector2(end.x, size) };

            Vector3 r22 = new Vector3();
            int code1 = HomeTypeCore.GeometryLib.GetIntersection(v21[0], v21[1], v62[0], v62[1], ref r22);
            Vector3 r32 = new Vector3();
            int code2 = HomeTypeCore.GeometryLib.GetIntersection(v22[0], v22[1], v52[0], v52[1], ref r32);

            Debug.Log(code1 + "," + code2);
            float are22 = 0;
            float are23 = 0;
            List<Vector3> _vs1 = Utility.CopyVectorList(vs);
            List<Vector3> _vs2 = Utility.CopyVectorList(vs);
            if (code1 == 1)
            {
                _vs1 = Utility.AddPoint(vs, r22);
                are22 = Mathf.Abs(HomeTypeCore.GeometryLib.GetPolyArea(_vs1.ToArray()));
            }
            if (code2 == 1)
            {
                _vs2 = Utility.AddPoint(vs, r32);
                are23 = Mathf.Abs(HomeTypeCore.GeometryLib.GetPolyArea(_vs2.ToArray()));
            }
            Debug.Log("找出最大面积 :::: " + are22 + "," + are23);
            // The candidate with the larger absolute area replaces _vs. When both areas are equal,
            // or no intersection code was 1, _vs stays the plain copy of vs.
            if (are22 > are23 && are22 != 0)
            {
                _vs = _vs1;
            }
            else if (are23 > are22 && are23 != 0)
            {
                _vs = _vs2;
            }
        }
        #endregion

        #region 矩形与不相干的多边型相交点，方法1
        foreach (var item in polys)
        {
            #region
            // Both loops use the same filter: skip the current polygon, balconies, posts and
            // polygons that are not closed.
            if (curid == item.id)
            {
                continue;
            }
            if (item.isBalcony)
            {
                continue;
            }
            if (item.isPost)
            {
                continue;
            }
            if (!item.isLoop)
            {
                continue;
            }
            #endregion
            List<List<List<IntPoint>>> solutions;
            // item.vs is passed as source and _vs as target. Only the Overlapping code triggers a
            // subtraction, and each subtraction keeps only the first difference piece.
            PolyPositionState _ppState = GetPolysRelation(item.vs, _vs, out solutions);
            Debug.LogError(item.vs.Count + "," + _vs.Count);
            if (_ppState == PolyPositionState.Overlapping)
            {
                // The balcony minus the room is taken directly, whichever of the two is larger.
                _vs = PolyMinus(_vs, item.vs)[0];
            }
        }
        Debug.LogError("减掉后的顶点：：：" + _vs.Count);
        Utility.PrintVector(_vs);
        #endregion

        #region 补充顶点
        _vs = SegmentOperation.InsertPoints(_vs, vs);//补充vs的顶点
        balconyVS = Utility.CopyVectorList(_vs);
        Debug.Log("插值后的顶点：：：" + balconyVS.Count);
        Utility.PrintVector(balconyVS);
        #endregion


        #region 矩形与不相干的多边型相交点，方法3
        // The points where _vs meets each remaining polygon, as found by SegmentOperation, are
        // collected into one list.
        List<Vector3> solution = new List<Vector3>();
        foreach (var item in polys)
        {
            #region
            if (curid == item.id)
            {
                continue;
            }
            if (item.isBalcony)
            {
                continue;
            }
            if (item.isPost)
            {
                continue;
            }
            if (!item.isLoop)
            {
                continue;
            }
            #endregion
            List<Vector3> temp = new List<Vector3>();
            SegmentOperation sp = new SegmentOperation();
            sp.AddSegment(_vs, SegmentType.Subject);
            sp.AddSegment(item.vs, SegmentType.Clip);
            sp.Execute(SegmentClipType.ctIntersection, temp);
            solution.AddRange(temp);
        }
        Debug.Log("sSolution====>" + solution);
        Debug.Log("简化Float后的顶点：：：" + solution.Count);
        Utility.PrintVector(solution);
        #endregion

        #region 矩形与不相干的多边型相交点，方法4 - 纠正索引
        // vin holds the distinct positions in _vs, found by Utility.IndexOf, of those shared
        // points, in the order they were found.
        List<int> vin = new List<int>(); //顶点在vs中的索引
        foreach (var item in solution)
        {
            int index = Utility.IndexOf(_vs, item);
            if (index != -1 && !vin.Contains(index))
            {
                vin.Add(index);
                Debug.Log("index == " + index + ",Vector" + item);
            }
        }
        #endregion

        #region
        List<Vector3> result = new List<Vector3>();//拼成闭合的顶点
        try
        {
            LoopData ld = new LoopData(_vs.Count);
            ld.isLoop = true;
            // PreNode followed by the first NextNode in the loop brings the walk back to vin's
            // last entry, so that vertex is visited first. An empty vin makes vin[vin.Count - 1]
            // throw, and the catch turns that into a null result.
            int start = ld.PreNode(vin[vin.Count - 1]);
            #region 计算出偏移量，如果是0的话，索引就是从0开始的
            List<int> offset = new List<int>();
            // The walk takes _vs.Count - vin.Count + 2 steps and adds each vertex at most once.
            // For example, 8 vertices and 3 shared points give 7 steps.
            for (int i = 0; i < _vs.Count - vin.Count + 2; i++)
            {
                start = ld.NextNode(start);
                Debug.Log("Node===========" + start);
                offset.Add(start);
                if (Utility.IndexOf(result, _vs[start]) == -1)//排除重复现象
                {
                    result.Add(_vs[start]);
                }
            }

            #region 这是个弥补的补救措施
            // When the walk did not start at index 0 and its first and last visited indices differ
            // by 1, result is rotated so the vertex from index 0 comes first. For example, offsets
            // 5, 6, 7, 0, 1, 2, 3, 4 put index 0 at position 3, and the rotation starts there.
            if (offset[0] != 0 && Mathf.Abs(offset[0] - offset[offset.Count - 1]) == 1)
            {
                //它和索引的差异，就是在于要找到索引=0 的点在什么地方
                List<Vector3> result2 = new List<Vector3>();
                Debug.Log("################# 索引错位索引错位索引错位");
                int zeroPos = offset.IndexOf(0);
                Debug.Log("zeroPos = " + zeroPos);
                result2.AddRange(result.GetRange(zeroPos, result.Count - zeroPos));
                result2.AddRange(result.GetRange(0, zeroPos));
                result = result2;
                Debug.Log("----------------------");
            }
            #endregion
            Debug.Log("纠正索引后的顶点：：：" + result.Count);
            Utility.PrintVector(result);
            #endregion
        }
        catch
        {
            result = null;
            Debug.LogError("Error!");
        }
        #endregion
        return result;
    }

    /// <summary>
    /// 以多边型顶点形式挤出 mask为顶点索引名单，是否要挤出的名单
    /// </summary>
    /// <param name="p"></param>
    /// <param name="rise"></param>
    /// <param name="resultv"></param>
    /// <param name="resultt"></param>
    public static void ExtrudePoly(Vector3[] p, float rise, List<int> mask, out Vector3[] resultv, out int[] resultt)
    {
        #region 闭合处理
        // Each segment from i to the vertex after it is extruded into a quad, unless i is listed
        // in mask. The quads are then merged one by one into a single mesh.
        LoopData ld = new LoopData(p.Length);
        ld.isLoop = true;
        #endregion
        List<Vector3[]> vs = new List<Vector3[]>();
        List<int[]> ts = new List<int[]>();
        for (int i = 0; i < p.Length; i++)//墙线处理
        {
            if (mask != null && mask.Contains(i))
            {
                continue;
            }

            Vector3 p0 = p[i];
            Vector3 p1 = p[ld.NextNode(i)];
            Vector3[] tv;
            int[] tt;
            ExtrudeLine(p0, p1, rise, out tv, out tt);
            vs.Add(tv);
            ts.Add(tt);
        }

        // The first extruded quad seeds the result, and each later quad is appended with its
        // indices shifted.
        resultv = vs[0];
        resultt = ts[0];
        for (int i = 1; i < vs.Count; i++)
        {
            Vector3[] newv;
            int[] newt;
            Merge(resultv, resultt, vs[i], ts[i], out newv, out newt);
            resultv = newv;
            resultt = newt;
        }
    }

    /// <summary>
    /// Makes a quad from a to b raised by rise along Vector3.forward. The vertices are a, b, b
    /// raised and a raised, and the triangles 0-2-1 and 0-3-2 set which side faces out. For
    /// example, a = (0,0,0), b = (1,0,0) and rise 2 give (0,0,0), (1,0,0), (1,0,2) and (0,0,2).
    /// </summary>
    public static void ExtrudeLine(Vector3 a, Vector3 b, float rise, out Vector3[] v, out int[] t)
    {
        List<Vector3> vs = new List<Vector3>();
        vs.Add(a);
        vs.Add(b);
        vs.Add(b + Vector3.forward * rise);
        vs.Add(a + Vector3.forward * rise);
        v = vs.ToArray();
        t = new int[] { 0, 2, 1, 0, 3, 2 };//生成两个三角形  注意 正反面
    }

    /// <summary>
    /// Appends the second mesh to the first: vertices are concatenated, and every index taken from
    /// t2 is shifted by v1.Length.
    /// </summary>
    public static void Merge(
            Vector3[] v1, int[] t1,
            Vector3[] v2, int[] t2,
            out Vector3[] v, out int[] t)
    {
        List<Vector3> vs = new List<Vector3>();
        vs.AddRange(v1);
        vs.AddRange(v2);

        List<int> ts = new List<int>();
        ts.AddRange(t1);
        ts.AddRange(t2);
        // For example, a v1 of 4 vertices turns t2's 0, 2, 1 into 4, 6, 5.
        int len = v1.Length;
        for (int i = t1.Length; i < ts.Count; i++)
        {
            ts[i] += len;
        }

        v = vs.ToArray();
        t = ts.ToArray();
    }

    /// <summary>
    /// Same as Merge, with the UV arrays concatenated as well.
    /// </summary>
    public static void MergeUV(
            Vector3[] v1, int[] t1, Vector2[] uv1,
            Vector3[] v2, int[] t2, Vector2[] uv2,
            out Vector3[] v, out int[] t, out Vector2[] uv)
    {
        List<Vector3> vs = new List<Vector3>();
        List<int> ts = new List<int>();
        List<Vector2> uvs = new List<Vector2>();
        // Any exception while concatenating is swallowed, and whatever was added before it is
        // returned.
        try
        {
            vs.AddRange(v1);
            vs.AddRange(v2);

            ts.AddRange(t1);
            ts.AddRange(t2);

            uvs.AddRange(uv1);
            uvs.AddRange(uv2);



            int len = v1.Length;
            for (int i = t1.Length; i < ts.Count; i++)
            {
                ts[i] += len;
            }
        }
        catch { }

        v = vs.ToArray();
        t = ts.ToArray();
        uv = uvs.ToArray();
    }
    #endregion
    /// <summary>
    /// 获取多边形的缩放的顶点
    /// </summary>
    /// <param name="vs"></param>
    /// <param name="isLoop"></param>
    /// <param name="dis"></param>
    /// <param name="angularBisectors_in"></param>
    /// <param name="angularBisectors_out"></param>
    public static void GetPolyZoom(List<Vector3> vs, bool isLoop, float dis, out List<Vector3> angularBisectors_in, out List<Vector3> angularBisectors_out)
    {
        // Forwards to GetAngularBisectors, matching the outputs by position: ang_out goes to
        // angularBisectors_out and ang_in to angularBisectors_in.
        List<Vector3> directions = new List<Vector3>();
        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = isLoop;
        GetAngularBisectors(vs, isLoop, dis, out angularBisectors_out, out angularBisectors_in);
    }

    /// <summary>
    /// For each vertex, places one point on each side along the bisector of the normals of its two
    /// neighbouring segments. The distance is chosen so each point lies dis away from the line of
    /// the following segment.
    /// </summary>
    public static void GetAngularBisectors(List<Vector3> vs, bool isLoop, float dis, out List<Vector3> ang_out, out List<Vector3> ang_in)
    {
        ang_out = new List<Vector3>();
        ang_in = new List<Vector3>();
        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = isLoop;
        for (int i = 0; i < vs.Count; i++)
        {
            Vector3 p1 = vs[i];
            Vector3 p0 = Vector3.zero;
            Vector3 p2 = Vector3.zero;
            int j = ld.PreNode(i);
            int k = ld.NextNode(i);
            // With both neighbours, the real vertices are used. At an open end, the missing
            // neighbour is mirrored through p1, which makes the two segments collinear there.
            if (j >= 0 && k >= 0)
            {
                p0 = vs[j];
                p2 = vs[k];
            }
            else if (j >= 0)
            {//如果不是闭合的，头部
                p0 = vs[j];
                p2 = p1 * 2 - p0;
            }
            else if (k >= 0)
            {//如果不是闭合的，尾部
                p2 = vs[k];
                p0 = p1 * 2 - p2;
            }
            // Crossing a segment direction with -Vector3.forward gives its in-plane normal; for a
            // segment running along +x, it points along +y. v2 is placed on the side of d1 + d2,
            // and v1 is its mirror through p1.
            Vector3 d1 = Vector3.Cross(p1 - p0, -Vector3.forward).normalized;
            Vector3 d2 = Vector3.Cross(p2 - p1, -Vector3.forward).normalized;
            Vector3 v2 = (d1 + d2).normalized * dis + p1;//橙色辅助线的外端点，注意，v2是外层辅助线
            Vector3 v1 = p1 * 2 - v2;//橙色辅助线的内端点，v1是内层辅助线
            // value is the angle between the bisector and the next segment, so len = dis /
            // sin(value) keeps the point dis from that segment's line. For example, at a
            // right-angle corner value is 45 and len is about 1.414 times dis.
            float value = Vector3.Angle(v1 - p1, p2 - p1);
            float len = dis / Mathf.Sin(value * Mathf.Deg2Rad);
            v1 = HomeTypeCore.Utility.MovePointAlongDir(p1, v1 - p1, len);
            v2 = HomeTypeCore.Utility.MovePointAlongDir(p1, v2 - p1, len);
            Debug.LogError(value + "," + Mathf.Sin(value) + "," + len);
            ang_out.Add(v2);
            ang_in.Add(v1);
        }
    }
    #region 矩形
    /// <summary>
    /// 是否为矩形
    /// </summary>
    public void IsRectangle(List<Vector3> vs)
    {
    }


    /// <summary>
    /// Tests the vertices of the object's MeshFilter mesh and maps the four corners to world space
    /// with localToWorldMatrix. It returns null without a MeshFilter or when the mesh is not a
    /// rectangle.
    /// </summary>
    public static Vector3[] IsRectangle(GameObject obj)
    {
        MeshFilter mf = obj.GetComponent<MeshFilter>();

        if (mf != null)
        {
            Vector3[] vs = IsRectangle(mf.mesh.vertices);
            if (vs != null)
            {
                Matrix4x4 m = obj.transform.localToWorldMatrix;
                for (int i = 0; i < vs.Length; i++)
                {
                    vs[i] = m.MultiplyPoint(vs[i]);
                }
                return vs;
            }
        }
        return null;
    }
    /// <summary>
    /// After removing straight-angle vertices, exactly four must remain, and every corner angle
    /// must round to 90. For example, 89.6 rounds to 90 and passes, while 89.4 does not.
    /// </summary>
    public static Vector3[] IsRectangle(Vector3[] vs)
    {
        #region
        Vector3[] p = DeleteInLinePoint(vs);
        bool isRectangle = true;
        if (p.Length == 4)
        {
            LoopData ld = new LoopData(p.Length);
            ld.isLoop = true;
            #region 常规操作
            for (int i = 0; i < p.Length; i++)
            {
                int pre = ld.PreNode(i);
                int next = ld.NextNode(i);
                #region 角度
                // The angle at each corner is measured between its previous and next vertices, as
                // given by the looped LoopData.
                float angle = Vector3.Angle(p[pre] - p[i], p[next] - p[i]);
                Debug.LogError("angle=" + angle.ToString("f5"));
                angle = Mathf.RoundToInt(angle);
                if (angle != 90)
                {
                    Debug.LogError("不是矩形");
                    isRectangle = false;
                    break;
                }
                #endregion
            }
            #endregion
        }
        else
        {
            return null;
        }

        #endregion
        if (isRectangle)
        {
            return p;
        }
        return null;
    }

    private static Vector3[] DeleteInLinePoint(Vector3[] vs)
    {
        #region
        // Vertices whose neighbours lie in exactly opposite directions, an angle equal to 180, are
        // collected first and removed afterwards. Every angle test therefore uses the original
        // neighbours.
        List<Vector3> vsClone = Utility.CopyVectorList(vs);
        List<Vector3> del = new List<Vector3>();
        LoopData ld = new LoopData(vs.Length);
        ld.isLoop = true;

        for (int i = 0; i < vsClone.Count; i++)
        {
            int pre = ld.PreNode(i);
            int next = ld.NextNode(i);
            #region 角度
            float angle = Vector3.Angle(vsClone[pre] - vsClone[i], vsClone[next] - vsClone[i]);
            if (angle == 180)
            {
                del.Add(vsClone[i]);
            }
            #endregion
        }
        foreach (var item in del)
        {
            vsClone.Remove(item);
        }

        #endregion
        return vsClone.ToArray();
    }
    #endregion 矩形

    #region 解析出与其他多边形的分割线,新
    /// <summary>
    /// 解析出与其他多边形的分割线
    /// </summary>
    /// <param name="outline"></param>
    /// <param name="subvs"></param>
    /// <returns></returns>
    public static List<List<Vector3>> GetDivideLines(List<Vector3> outline, List<List<Vector3>> subvs)
    {
        // Null input, or an empty sub-polygon list, returns null.
        if (outline == null || subvs == null || subvs.Count == 0)
        {
            return null;
        }
        // For each sub-polygon, the outline minus it gives pieces. Each piece yields one polyline
        // built from Utility.GetInterpolate points, so the result can hold more lines than there
        // are sub-polygons.
        List<Vector3> outinline = Utility.GetInterpolate(outline);
        List<List<Vector3>> result = new List<List<Vector3>>();
        foreach (var item in subvs)
        {
            List<List<Vector3>> lists = PolyMinus(outline, item);
            Debug.LogError("====" + lists.Count);
            foreach (var item1 in lists)
            {
                List<Vector3> subinline = Utility.GetInterpolate(item1);//子多边形的插值点
                List<Vector3> removeList = Utility.RemoveList(subinline, outinline);//删除重叠部分形成分割线，并在两极添加延长线                          
                LoopData ld = new LoopData(subinline.Count);
                ld.isLoop = true;
                // The run that RemoveList returns is widened by the interpolated point before its
                // first element and after its last element. RemoveInterpolate then strips the
                // interpolation points.
                int index1 = subinline.IndexOf(removeList[0]);
                removeList.Insert(0, subinline[ld.PreNode(index1)]);
                int index2 = subinline.IndexOf(removeList[removeList.Count - 1]);
                removeList.Add(subinline[ld.NextNode(index2)]);
                removeList = Utility.RemoveInterpolate(removeList);//去除插值点
                result.Add(removeList);
            }
        }
        return result;


    }
    /// <summary>
    /// Single-polygon version: only the first sub-polygon and the first difference piece are used.
    /// It returns null when the polygon has no sub-polygons.
    /// </summary>
    public static List<Vector3> GetDivideLines(Polygon p)
    {
        if (p.subvs == null || p.subvs.Count == 0)
        {
            return null;
        }
        List<Vector3> outinline = Utility.GetInterpolate(p.vs);
        List<List<Vector3>> lists = PolyMinus(p.vs, p.subvs[0]);//获取第一个子多边形
        Debug.LogError(lists.Count);
        List<Vector3> subinline = Utility.GetInterpolate(lists[0]);//子多边形的插值点
        List<Vector3> removeList = Utility.RemoveList(subinline, outinline);//删除重叠部分形成分割线，并在两极添加延长线                          
        LoopData ld = new LoopData(subinline.Count);
        ld.isLoop = true;
        int index1 = subinline.IndexOf(removeList[0]);
        removeList.Insert(0, subinline[ld.PreNode(index1)]);
        int index2 = subinline.IndexOf(removeList[removeList.Count - 1]);
        removeList.Add(subinline[ld.NextNode(index2)]);
        removeList = Utility.RemoveInterpolate(removeList);//去除插值点
        return removeList;
    }
    #endregion

    /// <summary>
    /// 获取两个多边形的直接的重叠直线
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <returns></returns>
    public static List<Vector3> GetBorderTwoPolygon(List<Vector3> p1, List<Vector3> p2)
    {
        // Classifies the larger-area outline against the smaller, in both role orders. Only an
        // OutsideAdjoin result from the first order goes on; _t2 is only logged.
        float _size1 = Mathf.Abs(HomeTypeCore.GeometryLib.GetPolyArea(p1.ToArray()));
        float _size2 = Mathf.Abs(HomeTypeCore.GeometryLib.GetPolyArea(p2.ToArray()));

        List<Vector3> _op = p1;
        List<Vector3> _ed = p2;
        if (_size1 < _size2)
        {
            _op = p2;
            _ed = p1;
        };
        List<List<List<IntPoint>>> solutions1;
        PolyPositionState _t1 = GetPolysRelation(_op, _ed, out solutions1);
        List<List<List<IntPoint>>> solutions2;
        PolyPositionState _t2 = GetPolysRelation(_ed, _op, out solutions2);

        Debug.LogError(_t1 + "," + _t2);
        // The shared segments come from SegmentOperation's intersection of p1 and p2 in their
        // original order, not the area-sorted order. The method returns null when none are found.
        if (_t1 == PolyPositionState.OutsideAdjoin)
        {
            List<Vector3> temp = new List<Vector3>();
            SegmentOperation sop = new SegmentOperation();
            sop.AddSegment(p1, SegmentType.Subject);//大墙
            sop.AddSegment(p2, SegmentType.Clip);//小墙
            sop.Execute(SegmentClipType.ctIntersection, temp);
            if (temp.Count > 0) //除去重合线段中间那天“刀缝”
            {
                return temp;
            }
        }
        else
        {
            Debug.LogError("No");
        }

        return null;
    }
}
