/*
 * Finds collinear overlapping edges between two polygons and builds new vertex lists from them.
 * Decompose is the entry point. FindCoincideSegments pairs every edge of one polygon with every
 * edge of the other and keeps the pairs that share length. GetCoincideDriction then labels each
 * pair as running the same way (embed) or opposite ways (tangent), and the matching Parse method
 * rebuilds the lists using GetSuperpositionPoints and MergePolySegments. Nothing is kept between
 * calls: results leave only through out parameters, and each VectorIndex.index is used to index
 * the vertex list of the polygon it came from.
 */
using HomeTypeCore;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plain data holder with two public float fields and no behaviour of its own.
/// </summary>
public class SingleWallInfo
{
    //左侧支线
    public float leftLandline;
    //右侧支线
    public float rightLandline;
}

public class PolygonAlgorithm
{
    public PolygonAlgorithm()
    {
    }

    // 分析多边形重合线段
    public static void AnalyzePolygon(List<Vector3> poly1, List<PolySegment> seg1, int id1
        , List<Vector3> poly2, List<PolySegment> seg2, int id2)
    {
        var result = FindCoincidentLine(seg1, seg2);
        // No pairs at all, or more than two, end the analysis before MergeSegments is reached.
        if (result == null || result.Count > 2)
        {
            return;
        }
        MergeSegments(result);
    }

    // 寻找重合线段
    public static List<PolySegment[]> FindCoincidentLine(List<PolySegment> seg1, List<PolySegment> seg2)
    {
        var result = new List<PolySegment[]>();
        foreach (var item1 in seg1)
        {
            foreach (var item2 in seg2)
            {
                // Both triangle areas near zero means both endpoints of item2 lie on the infinite
                // line through item1, within Database.deviation; this alone does not show that the
                // two segments overlap.
                var a = GeometryLib.GetTriangleArea(item1.p0.v, item1.p1.v, item2.p0.v);
                var b = GeometryLib.GetTriangleArea(item1.p0.v, item1.p1.v, item2.p1.v);

                if (HomeTypeCore.Utility.IsFloatEqual(a, 0, Database.deviation) && HomeTypeCore.Utility.IsFloatEqual(b, 0, Database.deviation))
                {
                    Debug.Log("相等" + item1.p0.index + "," + item1.p1.index + "," + item2.p0.index + "," + item2.p1.index);
                }
            }
        }
        return null;
    }

    // 合并线段
    public static List<VectorIndex[]> MergeSegments(List<PolySegment[]> result)
    {
        return null;
    }

    // 判断是否为多边形
    public bool isPolygon(List<Vector3> vs)
    {
        return false;
    }

    // 寻找线段覆盖量
    public static List<PolySegment[]>  FindCoincideSegments(List<PolySegment> a, List<PolySegment> b)
    {
        Debug.Log(a.Count+","+b.Count);
        var result = new List<PolySegment[]>();
        foreach (var a_item in a)
        {
            foreach (var b_item in b)
            {
                // Zero area for both triangles puts b_item's endpoints on a_item's line;
                // truncating at the scale of Database.deviation first lets tiny nonzero areas
                // compare equal to 0 exactly.
                var a1 = GeometryLib.GetTriangleArea(a_item.p0.v, a_item.p1.v, b_item.p0.v);
                var a2 = GeometryLib.GetTriangleArea(a_item.p0.v, a_item.p1.v, b_item.p1.v);

                a1 = (int)(a1 * Database.deviation) / Database.deviation;
                a2 = (int)(a2 * Database.deviation) / Database.deviation;
                if (a1 == 0 && a2 == 0)
                {
                    var result_temp = new List<VectorIndex>();
                    result_temp.Add(a_item.p0);
                    result_temp.Add(a_item.p1);
                    result_temp.Add(b_item.p0);
                    result_temp.Add(b_item.p1);
                    // The viewpoint is a.p0 with z set to 1; for vertices in the z = 0 plane it
                    // sits one unit off the line, so the angle between two points seen from it
                    // measures how far apart they lie along the line.
                    Vector3 center = a_item.p0.v;
                    center.z = 1;
                    var max = float.NegativeInfinity;
                    VectorIndex max_a = null;
                    VectorIndex max_b = null;
                    // Visits each unordered pair of the four endpoints once, because j stops at i
                    // + 1, and keeps the widest angle: the span of the union of both segments.
                    for (int i = 0; i < result_temp.Count; i++)
                    {
                        for (int j = result_temp.Count - 1; j >= i; j--)
                        {
                            if (i == j)
                            {
                                continue;
                            }
                            var tt = Vector3.Angle(result_temp[i].v - center, result_temp[j].v - center);
                            if (tt > max)
                            {
                                max = tt;
                                max_a = result_temp[i];
                                max_b = result_temp[j];
                            }
                        }
                    }
                    //转向判断
                    var angle1 = Vector3.Angle(a_item.p0.v - center, a_item.p1.v - center);
                    var angle2 = Vector3.Angle(b_item.p0.v - center, b_item.p1.v - center);
                    // Spans add exactly for segments that only touch end to end and exceed the sum
                    // for disjoint ones, so the union is narrower than angle1 + angle2 only when
                    // they share length. Example at z = 0: a (0,0,0)-(2,0,0), b (1,0,0)-(3,0,0),
                    // center (0,0,1) give angle1 ≈ 63.43, angle2 ≈ 26.57 and union ≈ 71.57 < 90,
                    // so the pair is kept.
                    var temp_angle = angle1 + angle2;
                    // Both values are truncated at the same scale as the areas before the strict <
                    // test, so equal spans, as for touching segments, are not kept.
                    max = (int)(max * Database.deviation) / Database.deviation;
                    temp_angle = (int)(temp_angle * Database.deviation) / Database.deviation;
                    if (max< temp_angle)
                    {
                        result.Add(new PolySegment[] { a_item, b_item });
                    }
                }
            }
        }

        
        // Decompose tests for null, not for an empty list, to learn that no overlap exists.
        if (result.Count>0)
        {
            return result;
        }
        return null;
    }

    //获取线段方向,是否重叠
    public bool GetCoincideDriction(PolySegment a,PolySegment b)
    {
        // Under 90 degrees the two edges run the same way along their shared line; 90 or more
        // counts as opposite.
        var angle = Vector3.Angle(a.p1.v - a.p0.v, b.p1.v - b.p0.v);
        if (angle < 90)
        {
            return true;
        }
        return false;
    }

    //包埋或者相切中移除重合点
    public void Decompose(List<Vector3> vsa, List<Vector3> vsb, int ida, int idb, List<PolySegment> sa, List<PolySegment> sb
        , out List<Vector3> target, out List<Vector3> line, out List<List<Vector3>> subs,out int insertPos,out int num)
    {
        // Every out value gets its empty default first, so each early return below leaves target,
        // line and subs null, insertPos -1 and num 0.
        target = null;
        line = null;
        subs = null;
        insertPos = -1;
        num = 0;
        var result = FindCoincideSegments(sa, sb);
        //没有重合的线段
        if (result == null)
        {
            return;
        }

        //判断是否全部为包埋或者为相切
        var temp = GetCoincideDriction(result[0][0], result[0][1]);//为真则是包埋，为假则是相切
        // A mix of same-direction and opposite-direction pairs is rejected, because each Parse
        // method handles only one kind.
        foreach (var item in result)
        {
            if (GetCoincideDriction(item[0],item[1])!=temp)
            {
                return;
            }
        }

        if (temp)
        {
            // Only one or two overlapping pairs are handled in either branch; more than two
            // returns with the defaults.
            if (result.Count>2)
            {
                return;
            }
            ParseEmbed(vsa, vsb, ida, idb, result, out target, out line, out subs,out insertPos,out num);
        }
        else
        {
            //分解为单个部分
            if (result.Count > 2)
            {
                return;
            }
            ParseCircumscribed(vsa, vsb, ida, idb, result, out target, out line, out subs, out insertPos, out num);
        }
        
    }

    //对相切的处理
    private void ParseCircumscribed(List<Vector3> vsa, List<Vector3> vsb, int ida, int idb, List<PolySegment[]> result
        , out List<Vector3> target, out List<Vector3> line, out List<List<Vector3>> subs, out int insertPos, out int num)
    {
        target = null;
        line = null;
        subs = null;
        insertPos = -1;
        num = 0;
        // One shared edge: B's vertices outside the shared stretch are spliced into a copy of A.
        if (result.Count==1)
        {
            // temp holds the four endpoints ordered along A's edge; its two inner entries bound
            // the shared stretch and become line below.
            var temp = GetSuperpositionPoints(result[0][0], result[0][1]);
            // c and d are ends of A's edge and a and b of B's, because Decompose passes sa first
            // and every pair is stored as { edge of A, edge of B }.
            var c = result[0][0].p0;
            var d = result[0][0].p1;
            Debug.Log("插入位置：" + c.index + "," + d.index);
            var a = result[0][1].p0;
            var b = result[0][1].p1;
            //得到环多边形的片段
            var loop = new LoopData(vsb.Count);
            loop.isLoop = true;
            //获取需要添加的顶点的个数
            var num_temp = loop.DistanceForward(b.index, a.index);
            //添加的点
            var newV = new List<Vector3>();
            //遍历环获取要添加的点
            var index = b.index;
            // Starting at b, the loop visits num_temp + 1 positions of B's ring, so with num_temp
            // as the forward step count from b to a, both ends are included.
            for (int j = 0; j < num_temp + 1; j++)
            {
                // Vertices at the same position as A's edge ends are skipped because A's copy
                // already holds them; Unity's Vector3 == compares with a small tolerance.
                if (vsb[index]!= c.v&& vsb[index] != d.v)
                {
                    Debug.Log(vsb[index]);
                    newV.Add(vsb[index]);
                }
                index = loop.NextNode(index);
            }
            Debug.Log("插入顶点的数量" + newV.Count);
            //添加的点
            target = new List<Vector3>();
            target = HomeTypeCore.Utility.CopyVs(vsa);
            // Insertion at d.index places the new vertices just before A's vertex d.
            target.InsertRange(d.index, newV);
            Debug.Log("插入后Poly的顶点的数量" + target.Count);

            //相交线
            line = new List<Vector3>();
            line.Add(temp[1].v);
            line.Add(temp[2].v);

            //环补齐线
            subs = new List<List<Vector3>>();
            subs.Add(HomeTypeCore.Utility.CopyVs(vsa));
            subs.Add(HomeTypeCore.Utility.CopyVs(vsb));

            // The caller can find the added slice of target as num vertices starting at insertPos.
            insertPos = d.index;
            num = newV.Count;
        }
        else if (result.Count == 2)
        {
            // Two shared edges: MergePolySegments chains them into one four-point path, and
            // center1 is the vertex index where the two edges meet.
            var center1 = -1;
            var center2 = -1;
            var re = MergePolySegments(result,out center1,out center2);
            if (re==null)
            {
                return;
            }
            //调整顺序交由多边形A处理
            if (re[0].polyIndex==ida)
            {
                //获取所有多边形A的顶点的环状表示
                var a = new LoopData(vsa.Count);
                a.isLoop = true;
                //获取多边形A距离插入位置前一个是否是交点部分
                if (a.NextNode(re[0].index) != center1)
                {
                    // Reached when the vertex after re[0] in its own polygon is not center1;
                    // reversing the path lets the other end lead.
                    var aa = new List<VectorIndex>();
                    aa.AddRange(re);
                    aa.Reverse();
                    re = aa.ToArray();
                }
            }
            else
            {
                //获取所有多边形B的顶点的环状表示
                var a = new LoopData(vsb.Count);
                a.isLoop = true;
                //获取多边形B距离插入位置前一个是否是交点部分
                if (a.NextNode(re[0].index) != center1)
                {
                    var aa = new List<VectorIndex>();
                    aa.AddRange(re);
                    aa.Reverse();
                    re = aa.ToArray();
                }
            }
            foreach (var item in re)
            {
                Debug.Log(item.polyIndex + "," + item.v);
            }
            Debug.Log(re[0].index + "," + center1);
            List<Vector3> orign_line = null;
            // The polygon owning re[0] becomes target, and the other polygon supplies the vertices
            // to splice in.
            if (re[0].polyIndex==ida)
            {
                target = HomeTypeCore.Utility.CopyVs(vsa);
                orign_line = HomeTypeCore.Utility.CopyVs(vsb);
            }
            else
            {
                target = HomeTypeCore.Utility.CopyVs(vsb);
                orign_line = HomeTypeCore.Utility.CopyVs(vsa);
            }
            // c and d are the ends of the path, and a_ and b its inner points; a_ and b index into
            // orign_line, so they must come from the other polygon.
            var c = re[0];
            var d = re[3];
            Debug.Log("插入位置：" + c.index + "," + d.index);
            var a_ = re[1];
            var b = re[2];
            Debug.Log("连接点：" + a_.index + "," + b.index);
            //得到环多边形的片段
            var loop = new LoopData(orign_line.Count);
            loop.isLoop = true;
            //获取需要添加的顶点的个数
            var num_temp = loop.DistanceForward(a_.index, b.index);
            //添加的点
            var newV = new List<Vector3>();
            //遍历环获取要添加的点
            var index = a_.index;
            // Walks the other polygon from a_ forward to b, keeping vertices that do not match c
            // or d in position.
            for (int j = 0; j < num_temp + 1; j++)
            {
                if (orign_line[index] != c.v && orign_line[index] != d.v)
                {
                    newV.Add(orign_line[index]);
                }
                index = loop.NextNode(index);
            }
            Debug.Log("插入顶点的数量" + newV.Count);
            LoopData l = new LoopData(target.Count);
            l.isLoop = true;
            // The vertex after c in target, the one compared with center1 above, is removed and
            // its slot becomes the insertion point. Example: if NextNode(2) is 3, target[3] is
            // dropped and newV starts at index 3.
            var last_c = l.NextNode(c.index);
            target.RemoveAt(last_c);
            // This changes the VectorIndex object that re[3] refers to, so insertPos reports the
            // slot where the splice begins.
            d.index = last_c;
            target.InsertRange(d.index, newV);
            Debug.Log("插入后Poly的顶点的数量" + target.Count);

            //相交线
            LoopData la = new LoopData(orign_line.Count);
            la.isLoop = true;
            line = new List<Vector3>();
            // line is the rest of the other polygon, walked from b forward back to a_, with both
            // ends included.
            num_temp = loop.DistanceForward(b.index, a_.index);
            index = b.index;
            for (int j = 0; j < num_temp + 1; j++)
            {
                line.Add(orign_line[index]);
                index = loop.NextNode(index);
            }

            //环补齐线
            subs = new List<List<Vector3>>();
            subs.Add(HomeTypeCore.Utility.CopyVs(vsa));
            subs.Add(HomeTypeCore.Utility.CopyVs(vsb));

            insertPos = d.index;
            num = newV.Count;
        }
    }

    //对包埋的处理
    private void ParseEmbed(List<Vector3> vsa, List<Vector3> vsb, int ida,int idb, List<PolySegment[]> result,
        out List<Vector3> target, out List<Vector3> line, out List<List<Vector3>> subs, out int insertPos, out int num)
    {
        target = null;
        line = null;
        subs = null;
        insertPos = -1;
        num = 0;
        // 判断面积大小
        if (result.Count==1)
        {
            // temp is ordered as in the tangent case; the polygon with the larger area becomes the
            // host for the insertion.
            var temp = GetSuperpositionPoints(result[0][0], result[0][1]);
            Debug.Log("vsa的顶点" + vsa.Count);
            Debug.Log("面积 " + GeometryLib.GetPolyArea(vsa.ToArray()) + "," + GeometryLib.GetPolyArea(vsb.ToArray()));
            var areaSorce = 0;
            // Mathf.Abs makes the comparison independent of the sign GetPolyArea returns; on a tie
            // idb is chosen.
            if (Mathf.Abs(GeometryLib.GetPolyArea(vsa.ToArray()))> Mathf.Abs(GeometryLib.GetPolyArea(vsb.ToArray())))
            {
                areaSorce = ida;
            }
            else
            {
                areaSorce = idb;
            }
            var c = temp[0];
            var d = temp[3];
            var a = temp[1];
            var b = temp[2];
            // Roles are picked so that c and d belong to the larger polygon. If temp[0] is from
            // it, the outer points 0 and 3 become c and d; otherwise the inner points 1 and 2 do,
            // and the outer ones become a and b.
            if (areaSorce == ida)
            {
                if (temp[0].polyIndex == ida)
                {
                    c = temp[0];
                    d = temp[3];
                    a = temp[1];
                    b = temp[2];
                }
                else
                {
                    c = temp[1];
                    d = temp[2];
                    a = temp[0];
                    b = temp[3];
                }
            }
            else if (areaSorce == idb)
            {
                if (temp[0].polyIndex == idb)
                {
                    c = temp[0];
                    d = temp[3];
                    a = temp[1];
                    b = temp[2];
                }
                else
                {
                    c = temp[1];
                    d = temp[2];
                    a = temp[0];
                    b = temp[3];
                }
            }

            // Both inner points must come from one polygon, meaning that polygon's shared edge
            // lies within the other's; otherwise the method returns with target still null.
            if (temp[1].polyIndex!=temp[2].polyIndex)
            {
                return;
            }
            //面积大的为插入的多边形
            List<Vector3> orign_line = null;
            if (areaSorce == ida)
            {
                target = HomeTypeCore.Utility.CopyVs(vsa);
                orign_line = HomeTypeCore.Utility.CopyVs(vsb);
            }
            else
            {
                target = HomeTypeCore.Utility.CopyVs(vsb);
                orign_line = HomeTypeCore.Utility.CopyVs(vsa);
            }
            Debug.Log("最大面积 " + areaSorce);
            Debug.Log("插入位置：" + c.index + "," + d.index);
            Debug.Log("连接点：" + a.index + "," + b.index);
            //得到环多边形的片段
            var loop = new LoopData(orign_line.Count);
            loop.isLoop = true;
            //获取需要添加的顶点的个数
            var num_temp = loop.DistanceForward(b.index, a.index);
            //相交线
            line = new List<Vector3>();
            // line collects the smaller polygon's ring from b forward to a, with both ends
            // included.
            var index = b.index;
            for (int j = 0; j < num_temp+1 ; j++)
            {
                line.Add(orign_line[index]);
                index = loop.NextNode(index);
            }
            foreach (var item in line)
            {
                Debug.Log(item);
            }
            subs = new List<List<Vector3>>();
            //添加的补齐线
            var temp_line = HomeTypeCore.Utility.CopyVs(target);
            var newV = new List<Vector3>();
            index = b.index;
            for (int j = 0; j < num_temp + 1; j++)
            {
                // The walk is the same as for line but drops points equal to c or d; it is then
                // reversed, so these vertices enter the larger polygon in the opposite ring order.
                if (orign_line[index] != c.v && orign_line[index] != d.v)
                {
                    newV.Add(orign_line[index]);
                }
                index = loop.NextNode(index);
            }
            newV.Reverse();
            Debug.Log(newV.Count);
            // The splice starts at d.index, before the larger polygon's vertex d.
            temp_line.InsertRange(d.index, newV);
            // Which entry comes first in subs depends on the polygon temp[0] came from, not on
            // which polygon is larger.
            if (temp[0].polyIndex == ida)
            {
                subs.Add(temp_line);
                subs.Add(HomeTypeCore.Utility.CopyVs(line));
            }
            else
            {
                subs.Add(HomeTypeCore.Utility.CopyVs(line));
                subs.Add(temp_line);
            }
        }
        else if (result.Count == 2)
        {
            var center1 = -1;
            var center2 = -1;
            // A null path means the two pairs could not be chained, and the defaults are returned.
            var re = MergePolySegments(result, out center1, out center2);
            if (re==null)
            {
                return;
            }
            Debug.Log("vsa的顶点" + vsa.Count);
            Debug.Log("面积 " + GeometryLib.GetPolyArea(vsa.ToArray()) + "," + GeometryLib.GetPolyArea(vsb.ToArray()));
            var areaSorce = 0;
            if (Mathf.Abs(GeometryLib.GetPolyArea(vsa.ToArray())) > Mathf.Abs(GeometryLib.GetPolyArea(vsb.ToArray())))
            {
                areaSorce = ida;
            }
            else
            {
                areaSorce = idb;
            }
            var c = re[0];
            var d = re[3];
            var a = re[1];
            var b = re[2];
            //计算插入位置
            List<Vector3> orign_line = null;
            if (areaSorce == ida)
            {
                if (re[0].polyIndex == ida)
                {
                    c = re[0];
                    d = re[3];
                    a = re[1];
                    b = re[2];
                }
                else
                {
                    c = re[1];
                    d = re[2];
                    a = re[0];
                    b = re[3];
                }
                // orign_line refers to the caller's smaller list itself, not a copy; it is copied
                // only when added to subs.
                orign_line = vsb;
            }
            else if (areaSorce == idb)
            {
                if (re[0].polyIndex == idb)
                {
                    c = re[0];
                    d = re[3];
                    a = re[1];
                    b = re[2];
                }
                else
                {
                    c = re[1];
                    d = re[2];
                    a = re[0];
                    b = re[3];
                }
                orign_line = vsa;
            }
            // As in the single-pair branch, the inner path points must share one polygon or
            // nothing is produced.
            if (re[1].polyIndex != re[2].polyIndex)
            {
                return;
            }
            //插入的补齐线
            List<Vector3> polys_ = null;
            //面积大的为插入的多边形
            if (areaSorce == ida)
            {
                target = HomeTypeCore.Utility.CopyVs(vsa);
                polys_ = HomeTypeCore.Utility.CopyVs(vsb);
            }
            else
            {
                target = HomeTypeCore.Utility.CopyVs(vsb);
                polys_ = HomeTypeCore.Utility.CopyVs(vsa);
            }
            Debug.Log("最大面积 " + areaSorce);
            Debug.Log("插入位置：" + c.index + "," + d.index);
            Debug.Log("连接点：" + a.index + "," + b.index);
            //得到环多边形的片段
            var loop = new LoopData(polys_.Count);
            loop.isLoop = true;
            //获取需要添加的顶点的个数
            var num_temp = loop.DistanceForward(b.index, a.index);
            //相交线
            line = new List<Vector3>();
            var index = b.index;
            for (int j = 0; j < num_temp+1; j++)
            {
                line.Add(polys_[index]);
                index = loop.NextNode(index);
            }
            foreach (var item in line)
            {
                Debug.Log(item);
            }
            subs = new List<List<Vector3>>();
            //更改数据
            var temp = HomeTypeCore.Utility.CopyVs(target);
            LoopData ss = new LoopData(temp.Count);
            ss.isLoop = true;
            // The vertex after c in the larger polygon is removed and its slot is the insertion
            // point. Example: if NextNode(4) is 5, temp[5] is dropped and newV starts at 5;
            // insertPos and num record this.
            var x1_ = ss.NextNode(c.index);
            temp.RemoveAt(x1_);
            d.index = x1_;
            //添加的补齐线
            var newV = new List<Vector3>();
            index = b.index;
            for (int j = 0; j < num_temp + 1; j++)
            {
                if (polys_[index] != c.v && polys_[index] != d.v)
                {
                    newV.Add(polys_[index]);
                }
                index = loop.NextNode(index);
            }
            // The reversal makes the smaller polygon's vertices run against the larger polygon's
            // ring order once inserted.
            newV.Reverse();
            Debug.Log(newV.Count);
            insertPos = d.index;
            num = newV.Count;
            temp.InsertRange(d.index, newV);
            // subs order follows the polygon of re[0]: the edited list comes first when re[0] came
            // from ida.
            if (re[0].polyIndex == ida)
            {
                subs.Add(temp);
                subs.Add(HomeTypeCore.Utility.CopyVs(orign_line));
            }
            else
            {
                subs.Add(HomeTypeCore.Utility.CopyVs(orign_line));
                subs.Add(temp);
            }
        }
        return;
    }
    
    //合并两个线段 返回两线段的重叠点集 返回值为4，第一个为插入点的顶点，第二个为与插入点相连的顶点，第三个与插入点相对的顶点,第四个:插入点
    //返回值为空，则表示不能合并
    private VectorIndex[] MergePolySegments(List<PolySegment[]> result,out int centerA,out int centerB)
    {
        // result holds exactly the two overlap pairs, each stored as { edge of A, edge of B }.
        centerA = centerB = -1;
        //判断两种是否相连
        var isconnect_1 = PolySegment.IsConnect(result[0][0], result[1][0]);
        var isconnect_2= PolySegment.IsConnect(result[0][1],result[1][1]);
        //不存在首尾相连
        if (isconnect_1 == null || isconnect_2 == null)
        {
            return null;
        }
        //根据顺序调整点
        var point1 = GetSuperpositionPoints(result[0][0], result[0][1]);
        var point2 = GetSuperpositionPoints(result[1][0], result[1][1]);
        // When the two ordered quads start with vertices of different polygons, the quad whose
        // first two and last two points coincide has those pairs swapped, which changes which
        // polygon's vertex leads.
        if (point1[0].polyIndex!=point2[0].polyIndex)
        {
            //针对首部与尾部重合点的调整
            //0调整0重叠部分
            if (point1[0].v==point1[1].v && point1[2].v==point1[3].v)
            {
                var temp = point1[1].Copy();
                point1[1] = point1[0].Copy();
                point1[0] = temp.Copy();
                temp = point1[2].Copy();
                point1[2] = point1[3].Copy();
                point1[3] = temp.Copy();
            }//1调整1重叠部分
            else if (point2[0].v == point2[1].v && point2[2].v == point2[3].v)
            {
                var temp = point2[1].Copy();
                point2[1] = point2[0].Copy();
                point2[0] = temp.Copy();
                temp = point2[2].Copy();
                point2[2] = point2[3].Copy();
                point2[3] = temp.Copy();
            }
            else
            {
                Debug.Log("出现异常");
            }
        }
        //保存更改的顺序
        VectorIndex[] returnValue1=null;
        VectorIndex[] returnValue2 = null;
        VectorIndex[] returnValue3 = null;

        // Chains the quads by matching the last point of one to the first of the other. In the
        // third case point2 is reversed so that its end, equal to point1's end, comes first.
        if (point1[3].v == point2[0].v)
        {
            Debug.Log("0在前面");
            returnValue2 = point1;
            returnValue3 = point2;
        }
        else if (point2[3].v == point1[0].v)
        {
            Debug.Log("1在前面");
            returnValue2 = point2;
            returnValue3 = point1;
        }
        else if (point1[3].v == point2[3].v)
        {
            Debug.Log("0在前面,但1要反转");
            returnValue2 = point1;
            List<VectorIndex> yy = new List<VectorIndex>();
            yy.AddRange(point2);
            yy.Reverse();
            returnValue3 = yy.ToArray();
        }
        else if (point1[0].v == point2[3].v)
        {
            Debug.Log("1在前面,但0要反转");
            returnValue2 = point2;
            List<VectorIndex> yy = new List<VectorIndex>();
            yy.AddRange(point1);
            yy.Reverse();
            returnValue3 = yy.ToArray();
        }
        if (returnValue2!=null && returnValue3 != null)
        {
            // The merged path keeps the first quad's two leading points and the second quad's two
            // trailing points. The junction ends the first quad and starts the second, and its
            // indices become centerA and centerB. If no case matched, the method returns null.
            returnValue1 = new VectorIndex[] { returnValue2[0], returnValue2[1], returnValue3[2], returnValue3[3] };
            centerA = returnValue2[3].index;
            centerB = returnValue3[0].index;
        }

        return returnValue1;
    }

    //解析成开始 结束 开始 结束
    private VectorIndex[] GetSuperpositionPoints(PolySegment a, PolySegment b)
    {
        // Returns the pair's four endpoints ordered along a's direction as outer, inner, inner,
        // outer.
        var result = new List<VectorIndex>();
        result.Add(a.p0);
        result.Add(a.p1);
        result.Add(b.p0);
        result.Add(b.p1);
        Vector3 center = a.p0.v;
        center.z = 1;
        var max = float.NegativeInfinity;
        VectorIndex max_a = null;
        VectorIndex max_b = null;
        // The widest angle seen from center picks the two outermost points (see
        // FindCoincideSegments); removing them leaves the inner two.
        for (int i = 0; i < result.Count; i++)
        {
            for (int j = result.Count - 1; j >= i; j--)
            {
                if (i == j)
                {
                    continue;
                }
                var tt = Vector3.Angle(result[i].v - center, result[j].v - center);
                if (tt > max)
                {
                    max = tt;
                    max_a = result[i];
                    max_b = result[j];
                }
            }
        }
        result.Remove(max_a);
        result.Remove(max_b);
        //针对方向不一致(不同向的情况下进行调整顺序)作为参考线
        if (Vector3.Angle(a.p1.v - a.p0.v, result[1].v - result[0].v)>=90)
        {
            // Inner points running against a's direction are flipped, so the order follows a.
            result.Reverse();
        }
        // The outer point placed first is max_a when it coincides with result[0] or when the step
        // from max_a to result[0] points the same way as the inner pair; otherwise it is max_b.
        // Example: a (0,0,0)-(2,0,0) and b (1,0,0)-(3,0,0) give a.p0, b.p0, a.p1, b.p1.
        if (max_a.v == result[0].v || Vector3.Angle(result[0].v - max_a.v, result[1].v - result[0].v) < 90)
        {
            result.Insert(0, max_a);
            result.Add(max_b);
        }
        else
        {
            result.Insert(0, max_b);
            result.Add(max_a);
        }
        //针对中间的点被忽视的调整
        if (result[0].v == result[1].v && result[2].v == result[3].v && result[1].polyIndex != result[2].polyIndex)
        {
            // Coincident neighbours have no meaningful order, so each swap below exchanges an
            // outer point with the inner point at the same position, using copies, and only when
            // the two inner points come from different polygons.
            VectorIndex oldpoint = result[0].Copy();
            result[0] = result[1].Copy();
            result[1] = oldpoint;
        }//后半段调整
        else if (result[0].v == result[1].v && result[1].polyIndex != result[2].polyIndex)
        {
            Debug.Log("@@@@@@@@");
            VectorIndex oldpoint = result[0].Copy();
            result[0] = result[1].Copy();
            result[1] = oldpoint;
        }//前4段调整
        else if (result[2].v == result[3].v && result[1].polyIndex != result[2].polyIndex)
        {
            Debug.Log("####");
            VectorIndex yy = result[3].Copy();
            result[3] = result[2].Copy();
            result[2] = yy;
        }

        return result.ToArray();
    }

    //解析成开始 结束 开始 结束
    private VectorIndex[] GetSuperpositionPointsXXX(PolySegment a, PolySegment b)
    {
        // Builds the same four-point order as GetSuperpositionPoints, but places the outer points
        // before the direction check, lacks the coincident max_a test, reverses the whole sequence
        // against a, and logs every point.
        var result = new List<VectorIndex>();
        result.Add(a.p0);
        result.Add(a.p1);
        result.Add(b.p0);
        result.Add(b.p1);
        Vector3 center = a.p0.v;
        center.z = 1;
        var max = float.NegativeInfinity;
        VectorIndex max_a = null;
        VectorIndex max_b = null;
        for (int i = 0; i < result.Count; i++)
        {
            for (int j = result.Count - 1; j >= i; j--)
            {
                if (i == j)
                {
                    continue;
                }
                var tt = Vector3.Angle(result[i].v - center, result[j].v - center);
                if (tt > max)
                {
                    max = tt;
                    max_a = result[i];
                    max_b = result[j];
                }
            }
        }
        result.Remove(max_a);
        result.Remove(max_b);
        if (Vector3.Angle(result[0].v - max_a.v, result[1].v - result[0].v) < 90)
        {
            result.Insert(0, max_a);
            result.Add(max_b);
        }
        else
        {
            result.Insert(0, max_b);
            result.Add(max_a);
        }
        //针对方向不一致(不同向的情况下进行调整顺序)作为参考线
        if (Vector3.Angle(a.p1.v - a.p0.v, result[1].v - result[0].v)>=90)
        {
            result.Reverse();
        }
        

        //针对中间的点被忽视的调整
        if (result[0].v == result[1].v && result[2].v == result[3].v && result[1].polyIndex != result[2].polyIndex)
        {
            VectorIndex oldpoint = result[0].Copy();
            result[0] = result[1].Copy();
            result[1] = oldpoint;
        }//后半段调整
        else if (result[0].v == result[1].v && result[1].polyIndex != result[2].polyIndex)
        {
            Debug.Log("@@@@@@@@");
            VectorIndex oldpoint = result[0].Copy();
            result[0] = result[1].Copy();
            result[1] = oldpoint;
        }//前4段调整
        else if (result[2].v == result[3].v && result[1].polyIndex != result[2].polyIndex)
        {
            Debug.Log("####");
            VectorIndex yy = result[3].Copy();
            result[3] = result[2].Copy();
            result[2] = yy;
        }

        foreach (var item in result)
        {
            Debug.Log("***" + item.polyIndex + item.v);
        }
        Debug.Log("------------------");
        return result.ToArray();
    }

    //解析成开始 结束 开始 结束
    private VectorIndex[] GetSuperpositionPoints__(PolySegment a, PolySegment b)
    {
        // Same as GetSuperpositionPoints up to placing the outer points, but without the
        // coincident max_a test or the final swaps; every point is logged.
        var result = new List<VectorIndex>();
        result.Add(a.p0);
        result.Add(a.p1);
        result.Add(b.p0);
        result.Add(b.p1);
        Vector3 center = a.p0.v;
        center.z = 1;
        var max = float.NegativeInfinity;
        VectorIndex max_a = null;
        VectorIndex max_b = null;
        for (int i = 0; i < result.Count; i++)
        {
            for (int j = result.Count - 1; j >= i; j--)
            {
                if (i == j)
                {
                    continue;
                }
                var tt = Vector3.Angle(result[i].v - center, result[j].v - center);
                if (tt > max)
                {
                    max = tt;
                    max_a = result[i];
                    max_b = result[j];
                }
            }
        }
        result.Remove(max_a);
        result.Remove(max_b);
        //针对方向不一致(不同向的情况下进行调整顺序)作为参考线
        if (Vector3.Angle(a.p1.v - a.p0.v, result[1].v - result[0].v)>=90)
        {
            result.Reverse();
        }
        if (Vector3.Angle(result[0].v - max_a.v, result[1].v - result[0].v) < 90)
        {
            result.Insert(0, max_a);
            result.Add(max_b);
        }
        else
        {
            result.Insert(0, max_b);
            result.Add(max_a);
        }
        foreach (var item in result)
        {
            Debug.Log("***" + item.polyIndex + item.v);
        }
        Debug.Log("------------------");
        return result.ToArray();
    }
}
