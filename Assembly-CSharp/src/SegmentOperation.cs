/*
 * Finds and inserts the shared stretches of collinear, overlapping edges between two vertex loops,
 * or between a loop and a polyline. AddSegment stores the subject and clip loops, and Execute
 * needs both before it can report the end points of every overlapping edge pair. The static
 * InsertPoints and InsertSub instead splice points into a copy of a vertex list. All overlap tests
 * rely on VectorSort, which orders four end points by their position along one edge, so overlap
 * can be read from the segment ids of the sorted points.
 */
using HomeTypeCore;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// These class is segment (divide area) operation.
/// </summary>
public class SegmentOperation
{
    // ---------------------------- member variable ---------------------------------
    /// <summary>
    /// the segmenting's vertexes
    /// </summary>
    private List<Vector3> subject;

    /// <summary>
    /// the segmented's vertexes
    /// </summary>
    private List<Vector3> clip;

    /// <summary>
    /// Index helpers sized to the stored lists; NextNode gives the index of each edge's end vertex.
    /// </summary>
    private LoopData subjectLd;
    private LoopData clipLd;
    // ---------------------------- methods ---------------------------------
    public SegmentOperation()
    {
    }

    /// <summary>
    /// 添加区域
    /// </summary>
    /// <param name="s"></param>
    /// <param name="sType"></param>
    public void AddSegment(List<Vector3> s, SegmentType sType)
    {
        // There are judged is false, because sType is equal to "SegmentType.All" in order to use.
        if ((sType | SegmentType.Subject) == SegmentType.Subject)
        {
            subject = Utility.CopyVectorList(s);
            subjectLd = new LoopData(s.Count);
            subjectLd.isLoop = true;
        }
        // Each branch needs every flag of sType to lie within that single flag, so one call can
        // fill at most one of the two loops.
        if ((sType | SegmentType.Clip) == SegmentType.Clip)
        {
            clip = Utility.CopyVectorList(s);
            clipLd = new LoopData(s.Count);
            clipLd.isLoop = true;
        }
    }

    /// <summary>
    /// 执行区域裁剪的算法
    /// </summary>
    /// <param name="cType"></param>
    /// <param name="solution"></param>
    /// <returns></returns>
    public bool Execute(SegmentClipType cType, List<Vector3> solution)
    {
        // 裁剪区域为空
        if (subject == null || clip == null)
        {
            return false;
        }

        // 找出起始点
        int startIndex = 0;
        // The first pass looks for the first subject edge that overlaps no clip edge, testing
        // collinearity with exactly zero areas. If every edge overlaps, startIndex stays 0.
        for (int i = 0; i < subject.Count; i++)
        {
            Vector3 s = subject[i];
            Vector3 sn = subject[subjectLd.NextNode(i)];
            bool find = false;

            for (int j = 0; j < clip.Count; j++)
            {
                Vector3 c = clip[j];
                Vector3 cn = clip[clipLd.NextNode(j)];
                float area1 = GeometryLib.GetTriangleArea(s, sn, c);
                float area2 = GeometryLib.GetTriangleArea(s, sn, cn);
                if (area1 == 0 && area2 == 0)
                {
                    List<VectorExpand> t = VectorSort(s, sn, c, cn);
                    // Different ids on the two lowest projections mean the two intervals
                    // interleave, that is, the edges overlap or touch.
                    if (t[0].id != t[1].id)
                    {
                        find = true;
                        break;
                    }
                }
            }

            if (!find )
            {
                startIndex = i;
                break;
            }
        }

        // 从合适的位置开始
        if (startIndex != 0)
        {
            // Rotates the subject so the free edge's start comes first. The count is unchanged, so
            // subjectLd still fits.
            subject.AddRange(subject.GetRange(0, startIndex));
            subject.RemoveRange(0, startIndex);
        }

        Debug.Log("startIndex=====" + startIndex);
        for(int i = 0; i < subject.Count; i++)
        {
            Vector3 s = subject[i];
            Vector3 sn = subject[subjectLd.NextNode(i)];
            for (int j = 0; j < clip.Count; j++)
            {
                Vector3 c = clip[j];
                Vector3 cn = clip[clipLd.NextNode(j)];
                // The second pass uses absolute areas rounded to two decimals, a looser
                // collinearity test than the first pass.
                float area1 = Mathf.Abs(GeometryLib.GetTriangleArea(s, sn, c));
                float area2 = Mathf.Abs(GeometryLib.GetTriangleArea(s, sn, cn));

                area1 = float.Parse(area1.ToString("f2"));
                area2 = float.Parse(area2.ToString("f2"));
                if (area1 == 0 && area2 == 0)
                {
                    List<VectorExpand> t = VectorSort(s, sn, c, cn);
                    if (t[0].id != t[1].id)
                    {
                        Debug.Log(i + "," + subjectLd.NextNode(i) + "与" + j + "," + clipLd.NextNode(j) + "重合");
                        // After sorting, the middle two points bound the shared stretch. Example:
                        // s (0,0), sn (4,0), c (2,0) and cn (6,0) project to 0, 1, 0.5 and 1.5,
                        // sort as s, c, sn, cn, and give c and sn.
                        List<Vector3> vecList = VectorExpand.GetArray(t);

                        // Points are appended to the caller's list without clearing it, and exact
                        // duplicates are skipped.
                        if (!solution.Contains(vecList[1]))
                        {
                            solution.Add(vecList[1]);
                        }
                        if (!solution.Contains(vecList[2]))
                        {
                            solution.Add(vecList[2]);
                        }
                    }                        
                }
            }
        }
        Debug.Log("----------------- 重合线段的顶点数量:" + solution.Count);
        return true;
    }

    /// <summary>
    /// 对点进行排序
    /// </summary>
    /// <param name="a">线段1起点</param>
    /// <param name="b">线段1终点</param>
    /// <param name="c">线段2起点</param>
    /// <param name="d">线段2终点</param>
    /// <returns></returns>
    private static List<VectorExpand> VectorSort(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        // Each value is the point's projection onto b - a divided by list[1].value, which is |b -
        // a| squared, so a maps to 0 and b to 1; a must differ from b.
        List<VectorExpand> list = new List<VectorExpand>();
        Vector3 ba = b - a;

        // 构建拓展数组(a:0 b:0 c:1 d:1)
        list.Add(new VectorExpand(a, Vector3.Dot(a - a, ba), 0));
        list.Add(new VectorExpand(b, Vector3.Dot(b - a, ba), 0));
        list.Add(new VectorExpand(c, Vector3.Dot(c - a, ba), 1));
        list.Add(new VectorExpand(d, Vector3.Dot(d - a, ba), 1));

        float maxValue = list[1].value;
        for(int i = 0; i < list.Count; i++)
        {
            list[i].value = list[i].value / maxValue;
        }

        // 对点进行排序
        list.Sort(VectorExpand.Compare);
        return list;
    }

    /// <summary>
    /// 插入顶点
    /// </summary>
    /// <param name="sub"></param>
    /// <param name="clipvs"></param>
    /// <returns></returns>
    public static List<Vector3> InsertPoints(List<Vector3> sub, List<Vector3> clipvs)
    {
        if (clipvs == null)
        {
            return sub;
        }

        // Each clip point is inserted at most once, into the first edge of the growing result that
        // it lies strictly inside. Null clipvs returns sub itself, not a copy.
        List<Vector3> result = Utility.CopyVectorList(sub);

        foreach (Vector3 cp in clipvs)
        {
            // Rebuilt for each point because the previous insertion may have grown the list.
            LoopData ld = new LoopData(result.Count);
            ld.isLoop = true;
            for (int i = 0; i < result.Count; i++)
            {
                Vector3 s = result[i];
                Vector3 sn = result[ld.NextNode(i)];

                float t = 0;
                GeometryLib.GetFootpoint(cp, s, sn, out t);
                t = float.Parse(t.ToString("f2"));

                float cArea = Mathf.Abs(GeometryLib.GetTriangleArea(s, sn, cp));
                cArea = float.Parse(cArea.ToString("f2"));
                // t comes from GeometryLib.GetFootpoint and is rounded to two decimals; it must
                // lie strictly between 0 and 1, so points on or beyond an end vertex are skipped.
                if (cArea == 0 && (t > 0 && t < 1))
                {
                    Debug.Log("Insert:::" + cp + " In " + ld.NextNode(i));
                    // Inserting at the next index places the point between s and sn; on the
                    // closing edge that index is 0.
                    result.Insert(ld.NextNode(i), cp);
                    break;
                }
            }
        }

        Debug.Log("**********插入后总顶点：：" + result.Count);
        return result;
    }

    /// <summary>
    /// 隔板Insert算法(解决隔板陷到围合后的地面里)--使用这个算法
    /// </summary>
    /// <param name="sub"></param>
    /// <param name="clipvs"></param>
    /// <returns></returns>
    public static List<Vector3> InsertSub(List<Vector3> sub, List<Vector3> clipvs)
    {
        if (clipvs == null)
        {
            return sub;
        }

        // clipvs is walked as an open polyline with no closing edge, while sub is a closed loop.
        // Overlap is tested against the original sub edges, but points are inserted into result.
        List<Vector3> result = Utility.CopyVectorList(sub);

        LoopData ldSub = new LoopData(sub.Count);
        ldSub.isLoop = true;
        for (int i = 0; i < sub.Count; i++)
        {
            Vector3 s = sub[i];
            Vector3 sn = sub[ldSub.NextNode(i)];
            for (int j = 0; j < clipvs.Count - 1; j++)
            { 
                Vector3 c = clipvs[j];
                Vector3 cn = clipvs[j + 1];
                float area1 = Mathf.Abs(GeometryLib.GetTriangleArea(s, sn, c));
                float area2 = Mathf.Abs(GeometryLib.GetTriangleArea(s, sn, cn));

                area1 = float.Parse(area1.ToString("f2"));
                area2 = float.Parse(area2.ToString("f2"));
                Debug.Log("area ==="+area1+","+area2);
                if (area1 == 0 && area2 == 0)
                {
                    List<VectorExpand> t = VectorSort(s, sn, c, cn);
                    // Only cases where the sub edge's start sorts first are used, and only clip
                    // end points (id 1) are inserted.
                    if (t[0].id != t[1].id && t[0].id == 0)
                    {
                        // The insertion index is just before sn in the current result, or the end
                        // of the list when sn is the first vertex.
                        int at = ldSub.NextNode(i) == 0 ? result.Count : result.IndexOf(sn);
                        if (t[2].id == 1 && !result.Contains(t[2].p))
                        {
                            // t[2] goes in before t[1] at the same index, which leaves them in
                            // ascending order. Example: sub edge (0,0) to (4,0) and clip (1,0) to
                            // (3,0) sort as a, c, d, b, giving ..., a, c, d, b.
                            result.Insert(at, t[2].p);
                        }
                        if (t[1].id == 1 && !result.Contains(t[1].p))
                        {
                            result.Insert(at, t[1].p);
                        }
                    }
                }
            }
        }
        Debug.Log("*******"+result.Count);
        return result;
    }

    // ---------------------------- nested class ---------------------------------

    /// <summary>
    /// 点拓展(点对象 + 权值)
    /// </summary>
    public class VectorExpand
    {
        /// <summary>
        /// 点对象
        /// </summary>
        public Vector3 p;

        /// <summary>
        /// 权值
        /// </summary>
        public float value;

        /// <summary>
        /// 属于哪条线段
        /// </summary>
        public int id;
        
        public VectorExpand(Vector3 p, float value, int id)
        {
            this.p = p;
            this.value = value;
            this.id = id;
        }

        /// <summary>
        /// 比较器规则
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int Compare(VectorExpand x, VectorExpand y)
        {
            // Orders points by ascending normalised projection value.
            return x.value.CompareTo(y.value);
        }

        /// <summary>
        /// 获取点数组
        /// </summary>
        /// <param name="ves"></param>
        /// <returns></returns>
        public static List<Vector3> GetArray(List<VectorExpand> ves)
        {
            List<Vector3> array = new List<Vector3>();
            foreach(VectorExpand ve in ves)
            {
                array.Add(ve.p);
            }
            return array;
        }
    }
}
