/*
 * Static helpers for an editor that builds rooms from closed vertex rings: Vector3 lists walked
 * edge by edge with LoopData in loop mode. They compare, snap, trim and interpolate those rings by
 * distance, work out staggered-height offsets, write vectors, rects, quaternions and float lists
 * to strings and back, and query the scene by name, layer and component. Most point matching uses
 * Database.lenDeviation, but isAboutContains, IndexOf and AddPoint use their own fixed distances,
 * so near the threshold their answers can differ. Staggered heights arrive in hundredths and are
 * divided by 100 before they move positions. The class keeps no state; it shares only the Database
 * settings it reads and the scene objects it finds or edits. CreateLoadDWParam combines several
 * helpers, using GetBuilderUpOffset and the staggered-line keys to turn polygons into one load
 * parameter string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using HomeTypeCore;
using UnityEngine;
using LitJson;

public static class Utility
{
    /// <summary>
    /// 判断点是否在线上
    /// </summary>
    /// <param name="p"></param>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static bool IsPointInLine(Vector3 p, Vector3 a, Vector3 b)
    {
        // f receives the position that GeometryLib.GetFootpoint reports for the foot of p on line
        // ab. The test needs f strictly between 0 and 1 and the foot within Database.lenDeviation
        // of p, so a point whose f is at or beyond either bound is never on the line.
        float f = 0;
        Vector3 footPoint = GeometryLib.GetFootpoint(p, a, b, out f);
        if (f > 0 && f < 1 && Vector3.Magnitude(p - footPoint) < Database.lenDeviation)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Snaps points of s onto t: each s[i] within Database.lenDeviation of some t point is replaced
    /// by the first such t point found by SubMatchOut. s is changed in place and the same list is
    /// returned; unmatched points keep their value.
    /// </summary>
    public static List<Vector3> AdjustVector(List<Vector3> s, List<Vector3> t)
    {
        for (int i = 0; i < s.Count; i++)
        {
            int index = SubMatchOut(s[i],t);
            if (index >= 0)
            {
                s[i] = t[index];
            }
        }
        return s;
    }

    /// <summary>
    /// Applies the snapping to every ring of s in place; each inner list stays the same object it
    /// was before.
    /// </summary>
    public static List<List<Vector3>> AdjustVector(List<List<Vector3>> s, List<Vector3> t)
    {
        for (int i = 0; i < s.Count; i++)
        {
            s[i] = AdjustVector(s[i], t);
        }
        return s;
    }

    /// <summary>
    /// Keys each ring edge, from index i to LoopData.NextNode(i), by an MD5 of its two endpoints
    /// written with eight decimals, start point first, so a to b and b to a get different keys.
    /// Dictionary.Add throws ArgumentException when two edges give the same text, for example a
    /// ring that repeats one directed edge.
    /// </summary>
    public static Dictionary<string, Vector3[]> LineToMd5(List<Vector3> vs)
    {
        Dictionary<string, Vector3[]> dict = new Dictionary<string, Vector3[]>();
        LoopData lData = new LoopData(vs.Count);
        lData.isLoop = true;
        for (int i = 0; i < vs.Count; i++)
        {
            int j = lData.NextNode(i);
            string str = vs[i].ToString("f8") + vs[j].ToString("f8");
            string key = HomeTypeCore.Utility.MD5Encrypt(str);
            dict.Add(key,new Vector3[]{vs[i],vs[j]});
        }
        return dict;
    }

    /// <summary>
    /// Returns a new list where each point's x and y rise by independent random amounts from 0.2 to
    /// 1 (float Random.Range includes both ends); z is kept and the input list is untouched.
    /// </summary>
    public static List<Vector3> randomOffset(List<Vector3> vs)
    {
        float min = 0.2f;
        float max = 1f;
        List<Vector3> v = new List<Vector3>();

        foreach (Vector3 vector in vs)
        {
            Vector3 p = vector;
            p.x += UnityEngine.Random.Range(min, max);
            p.y += UnityEngine.Random.Range(min, max);
            v.Add(p);
        }
        return v;
    }

    /// <summary>
    /// Maps RoundingVector3 over the list into a new list, leaving the input as it is.
    /// </summary>
    public static List<Vector3> RoundingVectorList(List<Vector3> vs)
    {
        List<Vector3> v = new List<Vector3>();
        foreach (Vector3 vector in vs)
        {
            v.Add(RoundingVector3(vector));
        }
        return v;
    }

    /// <summary>
    /// Rounds each component to four decimals through RoundingFloat, e.g. (1.23456, 0.00004, -2.5)
    /// becomes (1.2346, 0, -2.5).
    /// </summary>
    public static Vector3 RoundingVector3(Vector3 v)
    {
        Vector3 newV = new Vector3();
        newV.x = RoundingFloat(v.x);
        newV.y = RoundingFloat(v.y);
        newV.z = RoundingFloat(v.z);
        return newV;
    }

    /// <summary>
    /// Scales by 10000, rounds to the nearest integer and scales back: 1.23456 -&gt; 12345.6 -&gt;
    /// 12346 -&gt; 1.2346. Mathf.Round sends exact halves to the even integer.
    /// </summary>
    private static float RoundingFloat(float f)
    {
        int n = 10000;
        f = Mathf.Round(f * n) / n;
        return f;
    }

    /// <summary>
    /// 从多边形序列中剔除部分顶点
    /// </summary>
    /// <param name="s">总的顶点的序列</param>
    /// <param name="p">要剔除的顶点序列</param>
    /// <returns></returns>
    public static List<Vector3> RemoveList(List<Vector3> s, List<Vector3> p)
    {
        // tmp is a copy, so s keeps its order and content and every rotation and removal below
        // touches only tmp.
        List<Vector3> tmp = CopyVectorList(s);

        //修正逻辑地第一点移后问题
        List<int> dataState = new List<int>();
        // dataState marks each vertex of s with 0 when it lies within 0.002 of some vertex of p
        // (isAboutContains) and 1 when it stays. s must not be empty, since dataState[0] is read
        // next.
        foreach (Vector3 vector in s)
        {
            if (isAboutContains(p, vector))
            {
                dataState.Add(0);
            }
            else
            {
                dataState.Add(1);
            }
        }
        // When both the first and last vertex stay but some vertex between them goes, the kept
        // vertices wrap around the end of the ring. Rotating tmp to start at the first removed
        // vertex makes them one run. Example: s = A,B,C,D,E with C removed gives dataState
        // 1,1,0,1,1 and index 2; tmp becomes C,D,E,A,B, then D,E,A,B after the removal loop.
        if(dataState[0] == 1 && dataState[dataState.Count-1] == 1 && dataState.IndexOf(0) >= 0)
        {
            Debug.LogError("序列有错误！");
            int index = dataState.IndexOf(0);
            tmp.AddRange(tmp.GetRange(0, index));
            tmp.RemoveRange(0, index);
        }

        // List.Remove drops the first entry of tmp exactly equal to the s vertex. Since tmp holds
        // the same values as s, the tolerance match decides which vertices go and the exact match
        // finds them.
        foreach (Vector3 vector in s)
        {
            if (isAboutContains(p,vector))
            {
                tmp.Remove(vector);
            }
        }
        return tmp;
    }

    /// <summary>
    /// For an odd count, keeps the even positions and drops the odd ones; an even count returns the
    /// input list itself, not a copy. With 5 vertices, 5 * 0.5 = 2.5 differs from integer 5 / 2 =
    /// 2, so indices 3 and then 1 are removed, leaving 0, 2 and 4. With 4 vertices, 2.0 equals 2
    /// and nothing changes.
    /// </summary>
    public static List<Vector3> RemoveInterpolate(List<Vector3> vs)
    {
        int count = vs.Count;
        if (count * 0.5f == count / 2)
        {
            return vs;
        }
        List<Vector3> list = CopyVectorList(vs);
        // Removing from the highest odd index downward keeps the lower indices valid after each
        // RemoveAt.
        for (int i = count / 2; i > 0; i--)
        {
            list.RemoveAt(i * 2 - 1);
        }
        return list;
    }

    /// <summary>
    /// 获取两两顶点之前的中点
    /// </summary>
    /// <param name="vs"></param>
    /// <returns></returns>
    public static List<Vector3> GetInterpolate(List<Vector3> vs)
    {
        // Builds a ring of 2n points that alternates the original vertices with edge midpoints.
        // Each pass inserts the midpoint of vs[i] and its next vertex at 2i+1, just after vs[i] in
        // the growing list. For A,B,C this gives A,(A+B)/2,B,(B+C)/2,C, then the midpoint of C and
        // vs[LoopData.NextNode(2)] at the end.
        List<Vector3> list = CopyVectorList(vs);
        LoopData lData = new LoopData(vs.Count);
        lData.isLoop = true;
        for (int i = 0; i < vs.Count; i++)
        {
            int index = 2 * i + 1;
            int j = lData.NextNode(i);
            list.Insert(index, (vs[i] + vs[j]) * 0.5f);
        }
        return list;
    }

    /// <summary>
    /// 判段是否具有错层效果
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <param name="subvs"></param>
    /// <param name="isSubStaggered"></param>
    /// <param name="subStaggeredHeight"></param>
    /// <returns></returns>
    public static float IsStaggeredSweep(Vector3 p1, Vector3 p2
        , List<List<Vector3>> subvs, List<bool> isSubStaggered, List<float> subStaggeredHeight)
    {
        // Returns the height of the first sub ring that is flagged staggered, has a nonzero height
        // and contains both p1 and p2 within Database.lenDeviation, divided by 100 (30 gives 0.3);
        // otherwise 0. isSubStaggered and subStaggeredHeight need at least as many entries as
        // subvs.
        float offsetHeight = 0;

        for (int i = 0; i < subvs.Count; i++)
        {
            if (isSubStaggered[i] && subStaggeredHeight[i] != 0)
            {
                int index1 = SubMatchOut(p1, subvs[i]);
                int index2 = SubMatchOut(p2, subvs[i]);
                if (index1 >= 0 && index2 >= 0)
                {
                    offsetHeight = subStaggeredHeight[i] / 100;
                    break;
                }
            }
        }
        return offsetHeight;
    }

    /// <summary>
    /// 判断顶点v是否在序列vs中 返回匹配的索引
    /// </summary>
    /// <param name="v"></param>
    /// <param name="vs"></param>
    /// <returns></returns>
    public static int SubMatchOut(Vector3 v, List<Vector3> vs)
    {
        // Linear search for the first index within Database.lenDeviation of v, or -1; when points
        // overlap, the lowest index wins.
        int result = -1;
        for (int j = 0; j < vs.Count; j++)
        {
            if (Vector3.Magnitude(v - vs[j]) < Database.lenDeviation)
            {
                result = j;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 判断顶点是否在一个序列里
    /// </summary>
    /// <param name="v"></param>
    /// <param name="sub"></param>
    /// <returns></returns>
    public static bool isInSub(Vector3 v, List<Vector3> sub)
    {
        // v is a local copy, so setting its z to sub[0].z only removes the z difference to the
        // first ring vertex from the tests below. sub must not be empty. The point passes on a
        // vertex match within tolerance, or else on any edge through the same foot-point test as
        // IsPointInLine.
        v.z = sub[0].z;
        int index = SubMatchOut(v, sub);
        if (index >= 0)
        {
            return true;
        }
        
        LoopData lData = new LoopData(sub.Count);
        lData.isLoop = true;
        for (int j = 0; j < sub.Count; j++)
        {
            int k = lData.NextNode(j);
            float f;
            Vector3 footPoint = GeometryLib.GetFootpoint(v, sub[j], sub[k], out f);
            if (f > 0 && f < 1 && Vector3.Magnitude(v - footPoint) < Database.lenDeviation)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 给定挂接对象的字符串 返回对应的墙体线段索引
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static int[] FindIndexFromAdhere(string s)
    {
        // Takes the last '@' part, then its last '_' part, and expects two comma-separated
        // integers there. Example: "Root_7@W_2,3" -> "W_2,3" -> "2,3" -> {2, 3}. Any other comma
        // count returns null, and a non-numeric part makes int.Parse throw FormatException.
        int[] rst = null;
        string[] arr = s.Split('@');
        arr = arr[arr.Length - 1].Split('_');
        arr = arr[arr.Length - 1].Split(',');
        if (arr.Length == 2)
        {
            rst = new int[2] { int.Parse(arr[0]), int.Parse(arr[1]) };
        }
        return rst;
    }

    /// <summary>
    /// 基于新的存储模型 给定一个墙体的顶点  获取它周围的错层墙 并返回dictionary,key=index1_index2(线段首尾的index) value=height
    /// </summary>
    /// <param name="polygon"></param>
    /// <returns></returns>
    public static Dictionary<string, float> GetStaggeredLines(List<Vector3> vs, List<List<Vector3>> subvs, List<bool> isStaggered, List<float> height)
    {
        // Keys are "i,j" for the edge from i to its next vertex. CreateLoadDWParam builds the same
        // text from hole.index0 and hole.index1 to look up staggeredLines. Values are the raw
        // heights, not divided by 100.
        Dictionary<string, float> dictionary = new Dictionary<string, float>();
        LoopData lData = new LoopData(vs.Count);
        lData.isLoop = true;

        //计算逻辑数据
        if (subvs != null && isStaggered != null && height != null && subvs.Count == isStaggered.Count && subvs.Count == height.Count)
        {
            //遍历当前化为自己的线段
            for (int i = 0; i < lData.Length; i++)
            {
                // An edge counts as a staggered boundary when both endpoints lie within 0.002 of
                // vertices of a staggered sub ring. A null list or a length mismatch among the
                // three lists leaves the dictionary empty.
                int j = lData.NextNode(i);
                for(int k = 0 ; k < subvs.Count;k++)
                {
                    if(isStaggered[k] && isAboutContains(subvs[k],vs[i]) && isAboutContains(subvs[k], vs[j]))
                    {
                        Debug.LogError(i+","+j+"是错层边界");
                        // If one edge matches two staggered sub rings, Add throws
                        // ArgumentException on the repeated key.
                        dictionary.Add(i + "," + j, height[k]);
                    }
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// 判断某个顶点是否在某个序列里面
    /// </summary>
    /// <param name="li"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public static bool isAboutContains(List<Vector3> vs, Vector3 v)
    {
        // First an exact List.Contains check (Vector3.Equals), then a scan at a fixed 0.002
        // distance. This threshold does not follow Database.lenDeviation, which SubMatchOut and
        // AboutIndexOf use.
        bool result = vs.Contains(v);
        if (!result)
        {
            foreach (Vector3 item in vs)
            {
                float dis = Vector3.Magnitude(item - v);
                if (dis < 0.002f)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 对V3进行模糊搜索
    /// </summary>
    /// <param name="vs"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public static int AboutIndexOf(List<Vector3> vs, Vector3 v)
    {
        // Same search as SubMatchOut with the arguments reversed: the first index within
        // Database.lenDeviation, or -1.
        int result = -1;
        for (int i = 0; i < vs.Count; i++)
        {
            Vector3 item = vs[i];
            float dis = Vector3.Magnitude(item - v);
            if (dis < Database.lenDeviation)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    public static bool IsNecessaryStaggered(Vector3 p1, Vector3 p2, List<Vector3> staggeredvs, bool isSubStaggered)
    {

        // Returns false for every input; the only effect is the log line, which reports exact
        // membership of p1 and p2.
        if (isSubStaggered)
        {
            Debug.LogError("@@@@@@@@@" + staggeredvs.Contains(p1) + "," + staggeredvs.Contains(p2));
        }
        return false;
    }

    /// <summary>
    /// 根据索引选择性在列表中添加标高
    /// </summary>
    /// <param name="vs"></param>
    /// <param name="isSta"></param>
    /// <param name="hs"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static List<Vector3> AddStaggeredHeight(List<Vector3> vs, List<bool> isSta, List<float> hs, int index)
    {
        // Applies hs[index] only when both lists exist, index lies inside both, the flag is set
        // and the height is nonzero. index must not be negative: a negative value passes the <
        // checks and then throws on isSta[index]. When nothing applies, the caller gets vs itself;
        // otherwise a new list.
        if (isSta != null && hs != null
                && index < isSta.Count
                && index < hs.Count
                && isSta[index] == true
                && hs[index] != 0)
        {

            return AddStaggeredHeight(vs, hs[index]);
        }
        return vs;
    }

    /// <summary>
    /// 统一在顶点列表中添加标高
    /// </summary>
    /// <param name="vs"></param>
    /// <param name="h"></param>
    /// <returns></returns>
    public static List<Vector3> AddStaggeredHeight(List<Vector3> vs, float h)
    {
        // Works on a copy. h is in hundredths and is subtracted from z, so h = 30 lowers every
        // point by 0.3.
        List<Vector3> copy = CopyVectorList(vs);
        h = h / 100;

        for (int i = 0; i < copy.Count; i++)
        {
            Vector3 tmp = copy[i];
            tmp.z -= h;
            copy[i] = tmp;
        }
        return copy;
    }

    /// <summary>
    /// 在vector中添加错层
    /// </summary>
    /// <param name="vs"></param>
    /// <param name="h"></param>
    /// <returns></returns>
    public static List<Vector3> AddStaggeredHeight(Vector3[] vs, float h)
    {
        // Converts the array to a list and hands it to the list overload, which copies it again.
        List<Vector3> copy = CopyVectorList(vs);
        return AddStaggeredHeight(copy, h);
    }

    /// <summary>
    /// 逻辑点 没有z轴 所以用x变化区分角度
    /// </summary>
    /// <param name="vs"></param>
    /// <returns></returns>
    public static float GetAngleInVertices(List<Vector3> vs)
    {
        // Needs at least four vertices. Measures the edges from vs[0] to vs[3] and to vs[1], takes
        // the longer one (vs[1] on a tie) and returns its unsigned angle to +x, from 0 to 180
        // degrees. Example: vs[0] = (0,0,0), vs[1] = (0,2,0), vs[3] = (4,0,0): edge = (4,0,0),
        // angle 0.
        Vector3 edge;
        float disXmin = Vector3.Magnitude(vs[3] - vs[0]);
        float disYmin = Vector3.Magnitude(vs[1] - vs[0]);
        if (disXmin > disYmin)
        {
            edge = vs[3] - vs[0];
        }
        else
        {
            edge = vs[1] - vs[0];
        }
        return Vector3.Angle(Vector3.right, edge);
    }

    /// <summary>
    /// Component-wise minimum over the list via Vector3.Min. With MaxVector it gives the box
    /// corners that CalculateTiling turns into Bounds.
    /// </summary>
    public static Vector3 MinVector(List<Vector3> vs)
    {
        Vector3 ret = Vector3.zero * Mathf.Infinity;
        foreach (Vector3 item in vs)
        {
            ret = Vector3.Min(ret, item);
        }
        return ret;
    }

    /// <summary>
    /// Component-wise maximum, the other box corner for CalculateTiling.
    /// </summary>
    public static Vector3 MaxVector(List<Vector3> vs)
    {
        Vector3 ret = -Vector3.zero * Mathf.Infinity;
        foreach (Vector3 item in vs)
        {
            ret = Vector3.Max(ret, item);
        }
        return ret;
    }

    /// <summary>
    /// A list of len empty strings; a len of 0 or less gives an empty list.
    /// </summary>
    public static List<string> InitList(int len)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < len; i++)
        {
            list.Add(string.Empty);
        }
        return list;
    }

    /// <summary>
    /// 修正材质 获取tid的面积 并返回一个tid-area的列表
    /// </summary>
    /// <returns></returns>
    public static Dictionary<string, float> GetFixMaterialList(List<Polygon> ps)
    {
        // Sums mesh area per material pid. For each polygon id, finds the scene object
        // "HomeRoot_<id>" and visits only its direct children. Roots missing from the scene are
        // skipped. Children without a Model3DController, without fma or with an empty pid are
        // ignored. Children that share a pid add into one entry.
        Dictionary<string, float> dict = new Dictionary<string, float>();
        List<int> roots = GetPolygonIds(ps);

        foreach (int rootId in roots)
        {
            GameObject objRoot = GameObject.Find("HomeRoot_" + rootId);
            if (objRoot != null)
            {
                foreach (Transform t in objRoot.transform)
                {
                    Model3DController con = t.gameObject.GetComponent<Model3DController>();
                    if (con != null && con.fma != null && !string.IsNullOrEmpty(con.fma.pid))
                    {
                        float fixArea = GetFixArea(t.gameObject);
                        if (!dict.ContainsKey(con.fma.pid))
                        {
                                dict.Add(con.fma.pid, fixArea);
                        }
                        else
                        {
                            dict[con.fma.pid] += fixArea;
                        }
                    }
                }
            }
        }
        return dict;
    }

    /// <summary>
    /// 获取墙体或者地板的面积
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static float GetFixArea(GameObject obj)
    {
        //可以在物体中拿
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        // The object needs a MeshFilter, or reading .mesh on null throws. Reading MeshFilter.mesh
        // rather than sharedMesh gives the filter its own mesh instance. The vertices passed are
        // in mesh space.
        float area = GeometryLib.GetSpacePolyArea(mesh.vertices, mesh.triangles);
        return area;
    }

    /// <summary>
    /// 产生一个新的随机id
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    public static int CreateRandomID(ref List<int> result)
    {
        // Draws non-negative ints from a new System.Random until one is not in result, then adds
        // it to result. The caller's list grows by one per call, so later calls avoid every id
        // handed out before.
        int id;
        do
        {
            id = new System.Random().Next();
        } while (result.Contains(id));
        result.Add(id);
        return id;
    }

    /// <summary>
    /// 反序列化成vector3列表
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static List<Vector3> GetVector3List(string s)
    {
        // Parses "x,y,z;x,y,z;..." as written by Vector3ListToString with its ';' join. Items that
        // do not split into exactly three comma parts are skipped without error, such as the empty
        // item after a trailing ';' or an empty input.
        string[] ss = s.Split(';');
        List<Vector3> list = new List<Vector3>();
        for (int i = 0; i < ss.Length; i++)
        {
            string[] sn = ss[i].Split(',');
            if (sn.Length == 3)
            {
                float f1 = HomeTypeCore.Utility.ParseFloat(sn[0]);
                float f2 = HomeTypeCore.Utility.ParseFloat(sn[1]);
                float f3 = HomeTypeCore.Utility.ParseFloat(sn[2]);
                list.Add(new Vector3(f1, f2, f3));
            }
        }
        return list;
    }

    public static List<Vector3> GetVector3List(string s, char separator)
    {
        // Same parse with a caller-chosen item separator; every call logs the item count and the
        // raw input as errors.
        string[] ss = s.Split(separator);
        Debug.LogError("@@@@@@@@@@@@" + ss.Length);
        Debug.LogError(s);
        List<Vector3> list = new List<Vector3>();
        for (int i = 0; i < ss.Length; i++)
        {
            string[] sn = ss[i].Split(',');

                if (sn.Length == 3)
                {
                    float f1 = HomeTypeCore.Utility.ParseFloat(sn[0]);
                    float f2 = HomeTypeCore.Utility.ParseFloat(sn[1]);
                    float f3 = HomeTypeCore.Utility.ParseFloat(sn[2]);
                    list.Add(new Vector3(f1, f2, f3));
                }

        }
        return list;
    }

    public static List<Vector3> AddPoint(List<Vector3> vs, Vector3 p)
    {
        // Returns a copy of vs with p appended only when no existing point lies within 0.001 of
        // it; the input list is never changed.
        bool canAdd = true;
        List<Vector3> newVs = CopyVectorList(vs);
        foreach (Vector3 v in newVs)
        {
            if (Vector3.Magnitude(v - p) < 0.001f)
            {
                canAdd = false;
                break;
            }
        }

        if (canAdd)
        {
            newVs.Add(p);
        }
        return newVs;
    }


    public static string GetXMLString(XmlDocument doc)
    {
        // Writes the document's content into memory with indentation and returns it as text.
        string rst = string.Empty;
        using (MemoryStream stream = new MemoryStream())
        {
            // With a null encoding, XmlTextWriter writes UTF-8, which the GetString call below
            // decodes.
            using (XmlTextWriter xmlWriter = new XmlTextWriter(stream, null))//实例化XMLWrite
            {
                xmlWriter.Formatting = Formatting.Indented;
                doc.WriteContentTo(xmlWriter);
                // Close flushes the writer's buffer into the stream; calling ToArray before it
                // would miss the buffered tail. MemoryStream.ToArray still works after the stream
                // is closed.
                xmlWriter.Close();
                byte[] byteArr = stream.ToArray();
                rst = System.Text.Encoding.UTF8.GetString(byteArr);
            }
        }
        return rst;
    }


    /// <summary>
    /// 返回一个环形的顶点列表
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static List<Vector3> GetCircular(Vector3 p, float r, float density)
    {
        // Places (int)density points on a circle of radius r around p's x and y, all at z 0. The
        // step is 360 / density degrees, converted to radians in the loop. Example: r = 1, density
        // = 4 gives angles 0, 90, 180, 270, so (1,0), (0,1), (-1,0), (0,-1) before the reverse. A
        // fractional density such as 4.5 gives 80-degree steps but only four points.
        List<Vector3> list = new List<Vector3>();
        float eleRad = 360 / density;
        for (int i = 0; i < (int)density; i++)
        {
            float x = p.x + r * Mathf.Cos(i * eleRad * Mathf.PI / 180);
            float y = p.y + r * Mathf.Sin(i * eleRad * Mathf.PI / 180);
            list.Add(new Vector3(x, y, 0));
        }
        // Reversing turns the counter-clockwise sweep into clockwise order for x right and y up,
        // e.g. (0,-1), (-1,0), (0,1), (1,0).
        list.Reverse();//变成右手螺旋
        return list;
    }


    /// <summary>
    /// 从数据对象正确地构造PostData对象
    /// </summary>
    /// <param name="po"></param>
    /// <returns></returns>
    public static PostData CreatePostData(DoorWindowProperty dwp, Vector3 p)
    {
        PostData rst = new PostData();
        rst.floorRect = dwp.drawRect;
        rst.width = dwp.width;
        rst.height = dwp.height;
        rst.length = dwp.length;
        rst.rise = dwp.rise;
        // worldCenter takes drawRect's centre before floorRect is moved, so it keeps dwp's
        // position while floorRect and postVs describe the rect centred on p. Rect is a struct, so
        // moving rst.floorRect leaves dwp.drawRect unchanged.
        rst.worldCenter = dwp.drawRect.center; ;
        rst.worldRotation = Quaternion.identity;
        rst.iconMatResource = dwp.iconMatResource;
        rst.url = dwp.modelurl;
        rst.postType = dwp.postType;
        // Assigning the Vector3 p to the Vector2 center drops p.z; width and height are kept.
        rst.floorRect.center = p;
        Rect rect = rst.floorRect;
        List<Vector3> vs = new List<Vector3>();
        // Corners in the order (xMin,yMin), (xMin,yMax), (xMax,yMax), (xMax,yMin), all at z 0, the
        // same order SpreadCubeFromPoint uses.
        vs.Add(new Vector3(rect.xMin, rect.yMin));
        vs.Add(new Vector3(rect.xMin, rect.yMax));
        vs.Add(new Vector3(rect.xMax, rect.yMax));
        vs.Add(new Vector3(rect.xMax, rect.yMin));
        rst.postVs = vs;
        rst.radius = dwp.radius;
        return rst;
    }

    /// <summary>
    /// Adds the offsets to width and height while x and y stay put, so the rect grows toward xMax
    /// and yMax only; negative offsets shrink it the same way.
    /// </summary>
    public static Rect RectBulge(Rect rect, float offsetWidth, float offsetHeight, int aglin)
    {
        Rect r = rect;
        r.width += offsetWidth;
        r.height += offsetHeight;
        return r;
    }

    /// <summary>
    /// Returns the four corners of a size.x by size.y rectangle centred on p in the x/y plane at
    /// p.z, in CreatePostData's corner order. Example: p = (0,0,1), size = (2,4) gives (-1,-2,1),
    /// (-1,2,1), (1,2,1), (1,-2,1).
    /// </summary>
    public static Vector3[] SpreadCubeFromPoint(Vector3 p, Vector2 size)
    {
        float x2 = size.x / 2;
        float z2 = size.y / 2;
        Vector3[] vs = new Vector3[4];
        vs[0] = new Vector3(p.x - x2, p.y - z2, p.z);
        vs[1] = new Vector3(p.x - x2, p.y + z2, p.z);
        vs[2] = new Vector3(p.x + x2, p.y + z2, p.z);
        vs[3] = new Vector3(p.x + x2, p.y - z2, p.z);
        return vs;
    }

    /// <summary>
    /// 序列化矩形为字符串
    /// </summary>
    /// <param name="rect"></param>
    /// <returns></returns>
    public static string RectToString(Rect rect)
    {
        // Writes x, y, width and height (left and top are Rect's x and y) with
        // Database.floatPrecision, comma-separated, with no trailing comma.
        string s = string.Empty;
        s += rect.left.ToString(Database.floatPrecision) + ",";
        s += rect.top.ToString(Database.floatPrecision) + ",";
        s += rect.width.ToString(Database.floatPrecision) + ",";
        s += rect.height.ToString(Database.floatPrecision);
        return s;
    }

    /// <summary>
    /// 序列化vector3的列表为字符串s
    /// </summary>
    /// <param name="rect"></param>
    /// <returns></returns>
    public static string Vector3ListToString(Vector3[] vs)
    {
        // A null or empty array gives an empty string. Otherwise each vector goes through
        // HomeTypeCore.Utility.Vector3ToString and the results are joined with ';', the separator
        // GetVector3List(string) splits on.
        if (vs == null || vs.Length == 0)
        {
            return string.Empty;
        }
        List<string> list = new List<string>();
        foreach (Vector3 v in vs)
        {
            list.Add(HomeTypeCore.Utility.Vector3ToString(v, Database.floatPrecision));
        }
        return string.Join(";", list.ToArray());
    }

    /// <summary>
    /// Same as the ';' overload but with a caller-chosen separator; GetVector3List(string, char)
    /// reads it back when the separator is one character.
    /// </summary>
    public static string Vector3ListToString(Vector3[] vs, string separator)
    {
        if (vs == null || vs.Length == 0)
        {
            return string.Empty;
        }
        List<string> list = new List<string>();
        foreach (Vector3 v in vs)
        {
            list.Add(HomeTypeCore.Utility.Vector3ToString(v, Database.floatPrecision));
        }
        return string.Join(separator, list.ToArray());
    }

    /// <summary>
    /// The empty check also guards ToArray; the array overload then formats with ';'.
    /// </summary>
    public static string Vector3ListToString(List<Vector3> vs)
    {
        if (vs == null || vs.Count == 0)
        {
            return string.Empty;
        }
        return Vector3ListToString(vs.ToArray());
    }

    /// <summary>
    /// 最大公倍数计算提示材用数量
    /// </summary>
    /// <param name="indies"></param>
    /// <returns></returns>
    public static List<int> Replenish(List<int> indies)
    {
        // Sorts indies in place, so the caller's list comes back ordered; the returned list is new
        // and nothing is added to it.
        List<int> result = new List<int>();
        indies.Sort();
        for (int i = 0; i < indies.Count; i++)
        {
        }
        return result;
    }

    public static int IndexOf(List<Vector3> vs, Vector3 v)
    {
        // Returns the first index within 0.01 of v, a fixed distance unlike the
        // Database.lenDeviation used by SubMatchOut and AboutIndexOf.
        int index = -1;
        for (int i = 0; i < vs.Count; i++)
        {
            if (Vector3.Distance(vs[i], v) < 0.01f)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// 简化序列化后的小数位数
    /// </summary>
    /// <param name="vs"></param>
    public static List<Vector3> SimplifyFloat(List<Vector3> vs)
    {
        // Replaces each point in place with its three-decimal version and returns the same list.
        for (int i = 0; i < vs.Count; i++)
        {
            vs[i] = SimplifyFloat(vs[i]);
        }
        return vs;
    }

    /// <summary>
    /// 简化序列化后的小数位数
    /// </summary>
    /// <param name="vs"></param>
    public static Vector3 SimplifyFloat(Vector3 v)
    {
        // Rounds through text: 1.23456 -> "1.235" -> 1.235. ToString("f3") and float.Parse both
        // use the current culture, so the round trip agrees on the decimal separator.
        return new Vector3(float.Parse(v.x.ToString("f3")), float.Parse(v.y.ToString("f3")), float.Parse(v.z.ToString("f3")));
    }


    /// <summary>
    /// 列表的复制
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static List<List<Vector3>> CopyVectorList(List<List<Vector3>> s)
    {
        // Deep copy: each inner list goes through CopyVectorList, and Vector3 is a struct, so no
        // list is shared with s. null gives null.
        if (s == null)
        {
            return null;
        }
        List<List<Vector3>> newList = new List<List<Vector3>>();
        foreach (List<Vector3> subList in s)
        {
            newList.Add(CopyVectorList(subList));
        }
        return newList;
    }

    /// <summary>
    /// New list with the same values; null gives null and an empty list gives a new empty list.
    /// </summary>
    public static List<Vector3> CopyVectorList(List<Vector3> s)
    {
        if (s == null)
        {
            return null;
        }
        List<Vector3> newList = new List<Vector3>();
        foreach (var item in s)
        {
            newList.Add(item);
        }
        return newList;
    }


    /// <summary>
    /// Array version of the copy; null gives null.
    /// </summary>
    public static List<Vector3> CopyVectorList(Vector3[] s)
    {
        if (s == null)
        {
            return null;
        }
        List<Vector3> newList = new List<Vector3>();
        foreach (var item in s)
        {
            newList.Add(item);
        }
        return newList;
    }


    /// <summary>
    /// 打印序列
    /// </summary>
    /// <param name="vs"></param>
    public static void Print(List<Vector3> vs)
    {
        Print(vs.ToArray());
    }
    public static void Print(Vector3[] vs)
    {
        // Builds one "Add(new Vector3(xf,yf,zf));" line per point so a logged ring can be pasted
        // back as code. Values use the default float ToString, not fixed decimals.
        string s = string.Empty;
        foreach (Vector3 v in vs)
        {
            s += ("Add(new Vector3(" + v.x + "f," + v.y + "f," + v.z + "f));" + Environment.NewLine);
        }
        Debug.LogError(s);
    }
    public static void PrintVector(Vector3[] vs)
    {
        // Logs each point with six decimals between start and end markers, all at error level.
        Debug.LogError("--------------------PrintVector Start-----------------------");
        foreach (Vector3 item in vs)
        {
            Debug.LogError(item.ToString("f6"));
        }
        Debug.LogError("--------------------PrintVector End-----------------------");
    }

    public static void PrintVector(List<Vector3> vs)
    {
        PrintVector(vs.ToArray());
    }

    /// <summary>
    /// 获得上一层楼的天花板洞 用来平衡地板的镂空
    /// </summary>
    /// <param name="buildLayer"></param>
    /// <param name="p"></param>
    public static void GetFloorHolesAndCeilingHoles(int curLayer, List<Polygon> polygons, out List<Vector3[]> floorHoles, out List<Vector3[]> ceilingHoles)
    {
        // Both outs stay null when no polygon on the relevant layer has stairsData, so callers
        // must check for null, not for empty lists.
        floorHoles = null;
        ceilingHoles = null;
        Debug.Log("@@@@@@@ curLayercurLayer===== " + curLayer);

        foreach (Polygon polygon in polygons)
        {
            //当前层的多边形 要求下一层的地板有一个镂空洞
            if (polygon.buildLayer == curLayer && polygon.stairsData != null)
            {
                // The list is created on the first matching polygon; a polygon with a non-null but
                // empty stairsData still creates it, leaving it empty.
                if (ceilingHoles == null)
                {
                    ceilingHoles = new List<Vector3[]>();
                }
                foreach (StairsData stairData in polygon.stairsData)
                {
                    // Copies each outline into a new array so edits to the returned outlines do
                    // not reach the stair data.
                    Vector3[] vs = new Vector3[stairData.ceilingHole.Length];
                    stairData.ceilingHole.CopyTo(vs, 0);
                    ceilingHoles.Add(vs);
                }
            }

            //当前层的上一层的多边形 要求当前层的的地板有一个镂空洞
            if (polygon.buildLayer + 1 == curLayer && polygon.stairsData != null)
            {
                // Polygons one layer below curLayer (buildLayer + 1 == curLayer) give their
                // floorHole outlines, with the list created on first use like ceilingHoles.
                if (floorHoles == null)
                {
                    floorHoles = new List<Vector3[]>();
                }
                foreach (StairsData stairData in polygon.stairsData)
                {
                    Vector3[] vs = new Vector3[stairData.floorHole.Length];
                    stairData.floorHole.CopyTo(vs, 0);
                    floorHoles.Add(vs);
                }
            }
        }
    }

    /// <summary>
    /// Sets every z to the given value in place and returns the same array.
    /// </summary>
    public static Vector3[] UnifiedZ(float z, Vector3[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            Vector3 v = arr[i];
            v.z = z;
            arr[i] = v;
        }
        return arr;
    }

    /// <summary>
    /// rootId of each polygon, in list order.
    /// </summary>
    public static List<int> GetPolygonRootIds(List<Polygon> ps)
    {
        List<int> list = new List<int>();
        foreach (Polygon item in ps)
        {
            list.Add(item.rootId);
        }
        return list;
    }

    /// <summary>
    /// id of each polygon, in list order; GetFixMaterialList builds "HomeRoot_&lt;id&gt;" names
    /// from these.
    /// </summary>
    public static List<int> GetPolygonIds(List<Polygon> ps)
    {
        List<int> list = new List<int>();
        foreach (Polygon item in ps)
        {
            list.Add(item.id);
        }
        return list;
    }

    /// <summary>
    /// 获得楼层大于layer的那些对象
    /// </summary>
    /// <param name="ps"></param>
    /// <param name="layer"></param>
    /// <returns></returns>
    public static List<Polygon> GetPolygonsFromLayerGreater(List<Polygon> ps, int layer)
    {
        // Keeps polygons whose layer is strictly greater than layer.
        List<Polygon> list = new List<Polygon>();
        foreach (Polygon item in ps)
        {
            if (item.buildLayer > layer)
            {
                list.Add(item);
            }
        }
        return list;
    }

    public static List<Polygon> GetPolygonsFromLayer(List<Polygon> ps, int layer)
    {
        // Keeps polygons exactly on layer.
        List<Polygon> list = new List<Polygon>();
        foreach (Polygon item in ps)
        {
            if (item.buildLayer == layer)
            {
                list.Add(item);
            }
        }
        return list;
    }

    /// <summary>
    /// 获得当前楼层需要的高程
    /// </summary>
    /// <param name="curLayer"></param>
    /// <param name="layerHeights"></param>
    /// <returns></returns>
    public static Vector3 GetBuilderUpOffset(int curLayer, List<float> data)
    {
        // Returns curLayer's elevation on Y: the heights of all layers below it, plus 0.001 per
        // layer, plus (curLayer - 1) times Database.ceilingHolesThickness. Example: curLayer = 2,
        // data = [3, 3] gives 3.001 + 3.001 = 6.002 plus one thickness. curLayer 0 or below gives
        // zero; data needs at least curLayer entries.
        float height = 0f;
        if (curLayer > 0)
        {
            for (int i = 0; i < curLayer; i++)
            {
                height += data[i];
                height += 0.001f; //墙体地板于墙体间有间隙必须填充
            }
            height = height + (curLayer-1) * Database.ceilingHolesThickness;
        }
        return new Vector3(0, height, 0);
    }

    /// <summary>
    /// 对物体数组添加遮罩
    /// </summary>
    /// <param name="objnames"></param>
    public static void AddIntercept(string[] objnames)
    {
        // For each named root found in the scene, visits the root and every descendant, inactive
        // ones included. Each object with a BoxCollider gets an NGUIEventMask unless it already
        // has one (NGUITools.AddMissingComponent). Names not found are skipped.
        foreach (string name in objnames)
        {
            GameObject root = GameObject.Find(name);
            if (root != null)
            {
                Component[] comps = root.GetComponentsInChildren(typeof(Transform), true);
                foreach (Component comp in comps)
                {
                    BoxCollider box = comp.gameObject.GetComponent<BoxCollider>();
                    UIButton button = comp.gameObject.GetComponent<UIButton>();
                    UIToggle toggle = comp.gameObject.GetComponent<UIToggle>();
                    if (box != null)
                    {
                        if (comp.name.IndexOf("Home") >= 0)
                        {
                            Debug.Log("comp=============" + comp + "，" + toggle);
                        }
                        NGUITools.AddMissingComponent<NGUIEventMask>(box.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 计算可滚动菜单的滚轴步长
    /// </summary>
    /// <param name="pint"></param>
    /// <param name="listLength"></param>
    /// <param name="total"></param>
    /// <param name="startIndex"></param>
    /// <param name="offset"></param>
    public static void GetListOffset(int pint, int listLength, int total, out int startIndex, out int offset)
    {
        // Maps a requested position to a start index plus an extra offset for a window of
        // listLength rows over total items; max is the last start that still fills the window.
        // Example: total 10, listLength 4 gives max 6; pint 3 gives start 3, offset 0; pint 8
        // gives start 6, offset 2. When total <= listLength, max is 0 and all of pint goes into
        // offset.
        int max = Mathf.Max(0, total - listLength);

        if (pint <= max)
        {
            startIndex = pint;
            offset = 0;
        }
        else
        {
            startIndex = max;
            offset = pint - max;
        }
    }


    /// <summary>
    /// 将URL中的host更新为配置中的host
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    public static string ReplaceHost(string url)
    {
        Uri uriFrom = new Uri(url);
        Uri uriTo = new Uri(Database.server);
        string portFrom = uriFrom.Port == 80 ? string.Empty : ":" + uriFrom.Port;
        string portTo = uriTo.Port == 80 ? string.Empty : ":" + uriTo.Port;
        string pathTo = string.Empty;
        if (uriFrom.Host == uriTo.Host && portFrom == portTo)
        {
            return url;
        }
        return url.Replace(uriFrom.Host.ToString() + portFrom, uriTo.Host.ToString() + portTo + pathTo);
    }

    /// <summary>
    /// 检查是否有摆放的家具
    /// </summary>
    /// <returns></returns>
    public static int IsFurniture()
    {
        // Returns 2 as soon as an active GameObject on the Furniture_Invisible layer carries
        // ObjectData whose lp.type is "Model", otherwise 1. FindObjectsOfType sees only active
        // objects.
        object[] objs = GetSceneAllObjects(typeof(GameObject), LayerMask.NameToLayer(LayerName.Furniture_Invisible.ToString())); // placed models' layer
        foreach (GameObject obj in objs)
        {
            ObjectData data = obj.GetComponent<ObjectData>();
            if (data != null)
            {
                if (data.lp != null && data.lp.type == "Model")
                {
                    return 2;
                }
            }
        }
        return 1;
    }

    #region 调试

    /// <summary>
    /// 输出要调式的wwwform
    /// </summary>
    /// <param name="url"></param>
    /// <param name="form"></param>
    public static void PrintForm(string url, WWWForm form)
    {
        // Logs the url and the form body, decoded with Encoding.Default, joined by '?' as a query
        // string would be.
        Debug.Log(url + "?" + System.Text.Encoding.Default.GetString(form.data));
    }

    public static void PrintForm(WWWForm form)
    {
        Debug.Log(System.Text.Encoding.Default.GetString(form.data));
    }


    public static void FindControlCamera(out CameraDesignController design, out CameraViewController view)
    {
        // Each out is the first active object of its type that FindObjectOfType returns, or null.
        design = (CameraDesignController)UnityEngine.Object.FindObjectOfType(typeof(CameraDesignController));
        view = (CameraViewController)UnityEngine.Object.FindObjectOfType(typeof(CameraViewController));
    }

    /// <summary>
    /// 检查是否有内容可以保存
    /// </summary>
    /// <returns></returns>
    public static bool HasContent()
    {
        // Only the design camera is checked; without one the answer is true. With one, its
        // polygons go to a new ProductData, and only an Invalid state means there is nothing to
        // save.
        CameraDesignController camera;
        CameraViewController viewCamera;
        FindControlCamera(out camera, out viewCamera);
        if (camera != null)
        {
            ProductData pd = new ProductData();
            HomeTypeDataState state = pd.HandleHomeTypeData(camera.polygons);
            if (state == HomeTypeDataState.Invalid)
            {
                return false;
            }
            return true;
        }
        return true;
    }
    #endregion

    /// <summary>
    /// 给定图片宽高和比率 计算缩放
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public static Vector3 ScalePicture(int width, int height, float rate)
    {
        //完高度比
        if (Database.stencilScale != Vector3.zero)
        {
            // A nonzero Database.stencilScale overrides the computation and is returned as is.
            return Database.stencilScale;
        }
        Vector3 v = Vector3.one;
        // Pixel sizes are divided by rate * 10 in float, and y stays 1. Example: width 800, height
        // 600, rate 2 give pow 20 and the scale (40, 1, 30).
        float pow = rate * 10f;//1米等于10个墙体

        v.x = width / pow;
        v.z = height / pow;
        return v;
    }
    /// <summary>
    /// 给定图片宽高 计算图片的比率
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public static Vector3 ScalePicture(int width, int height)
    {
        //完高度比
        if (Database.stencilScale != Vector3.zero)
        {
            return Database.stencilScale;
        }
        Vector3 v = Vector3.one;
        // x is the aspect ratio width / height, with y and z at 1; 800 x 600 gives (1.333, 1, 1).
        v.x = (float)width / (float)height;
        return v;
    }

    public static Vector3 ScalePicture(int width, int height, float wLimit, float hLimit)
    {
        // Starts from the aspect scale (x = width/height, y = 1, or Database.stencilScale) and
        // shrinks it while keeping x/y, first so that x fits wLimit, then so that y fits hLimit.
        Vector3 v = ScalePicture(width, height);
        Debug.Log(v.x + "," + wLimit);
        //宽度比高度大
        if (v.x > wLimit)
        {
            // Example: 1600 x 400 with wLimit 2 turns x = 4 into 2 and y into 0.5; with hLimit 1,
            // the second check leaves that as it is.
            v.y = wLimit / v.x;
            v.x = wLimit;
        }

        //高度比宽度大
        if (v.y > hLimit)
        {
            v.x = v.x * hLimit / v.y;
            v.y = hLimit;
        }

        return v;
    }

    /// <summary>
    /// 计算一个数字需要多少的元素
    /// </summary>
    /// <param name="len"></param>
    /// <param name="ele"></param>
    /// <returns></returns>
    private static int GetOptimalNumber(float len, float ele, out float scale)
    {
        // count is len / ele rounded to the nearest integer, with halves going up: len 10, ele 3
        // gives floor(3.833) = 3. The spare length 1 is spread over the three elements, so each
        // becomes 3.333 and scale = 3.333 / 3 = 1.111.
        int count = Mathf.FloorToInt(len / ele + 0.5f);
        float leftLength = len - count * ele;
        float leftAverage = leftLength / count;
        scale = (ele + leftAverage) / ele;
        return count;
    }
    /// <summary>
    /// 计算平均展开后图片位置
    /// </summary>
    /// <param name="min"></param>
    /// <param name="scaled"></param>
    /// <param name="tiling"></param>
    /// <returns></returns>
    private static float[] GetAveragePosistion(float min, float scaled, int tiling)
    {
        // Centres of tiling equal cells of width scaled, starting at min: min + (2k+1) * scaled /
        // 2. Example: min 0, scaled 3.333, tiling 3 gives 1.667, 5, 8.333.
        float[] rst = new float[tiling];
        float single_center_z = scaled / 2;
        //求出平均后的z值
        for (int k = 0; k < tiling; k++)
        {
            // z = ( 2 n + 1)*c + min
            float position = (2 * k + 1) * single_center_z + min;
            rst.SetValue(position, k);
        }
        return rst;
    }

    // Tiles the x/z extent of area with copies of unit: the nearest whole count on each axis, each
    // copy scaled (out scale, y kept 1) so that the row exactly fills the extent. Returns the tile
    // centres at height y, row by row along x.
    public static Vector3[] CalculateTiling(Bounds area, Bounds unit, float y, out Vector3 scale)
    {
        float sx, sz;
        // Max(1, ...) keeps at least one tile per axis even when the area is shorter than half a
        // unit.
        int nx = Mathf.Max(1, GetOptimalNumber(area.size.x, unit.size.x, out sx));
        int nz = Mathf.Max(1, GetOptimalNumber(area.size.z, unit.size.z, out sz));
        // The scales are recomputed from the clamped counts, so nx copies of unit.size.x * sx fill
        // area.size.x exactly: area 10 with unit 3 gives nx 3 and sx = 10 / 9 = 1.111.
        sx = area.size.x / (nx * unit.size.x);
        sz = area.size.z / (nz * unit.size.z);
        scale = new Vector3(sx, 1, sz);
        float[] xs = GetAveragePosistion(area.min.x, unit.size.x * sx, nx);
        float[] zs = GetAveragePosistion(area.min.z, unit.size.z * sz, nz);
        // Row-major along z: the tile in z row i and x column k is stored at i * nx + k.
        Vector3[] positions = new Vector3[nx * nz];
        for (int i = 0; i < nz; i++)
        {
            for (int k = 0; k < nx; k++)
            {
                positions[i * nx + k] = new Vector3(xs[k], y, zs[i]);
            }
        }
        return positions;
    }

    // The area is the box of the plane vertices less one wall thickness, as the wall-plane scaling
    // (modelFlag 34) measures it.
    public static Vector3[] CalculateTiling(List<Vector3> vs, Bounds unit, float y, out Vector3 scale)
    {
        // Half a thickness comes off each side on x and z; y keeps the full range of vs because
        // half has no y part.
        Vector3 half = new Vector3(Database.homeWallThick, 0, Database.homeWallThick) * 0.5f;
        Bounds area = new Bounds();
        area.SetMinMax(MinVector(vs) + half, MaxVector(vs) - half);
        return CalculateTiling(area, unit, y, out scale);
    }

    public static void FindAdhereObjects(string adhere, out GameObject root, out GameObject obj)
    {
        root = null;
        obj = null;
        // Expects "rootName@childName" with exactly one '@'. obj is looked up by the path
        // "rootName/childName", so it is found only as a direct child of that root; any other form
        // leaves both outs null.
        string[] arr = adhere.Split('@');
        if (arr.Length == 2)
        {
            root = GameObject.Find(arr[0]);
            obj = GameObject.Find(arr[0] + "/" + arr[1]);
        }
    }

    /// <summary>
    /// 将物体及其子物体的层级一并设置
    /// </summary>
    /// <param name="go"></param>
    /// <param name="layer"></param>
    public static void SetLayerWithChild(this GameObject go, int layer)
    {
        // Breadth-first walk with a queue instead of recursion, so the object and every
        // descendant, active or not, get the layer. Called as go.SetLayerWithChild(layer).
        Queue<Transform> transforms = new Queue<Transform>();
        transforms.Enqueue(go.transform);
        while (transforms.Count > 0)
        {
            Transform transform = transforms.Dequeue();
            transform.gameObject.layer = layer;
            for (int i = 0; i < transform.childCount; i++)
            {
                transforms.Enqueue(transform.GetChild(i));
            }
        }
    }



    /// <summary>
    /// 遍历列表 获得相机的第一个启始位置
    /// </summary>
    /// <param name="model3ds"></param>
    /// <returns></returns>
    public static Vector3 GetFirstCameraPosition(List<Model3D> model3ds)
    {
        // Returns Vector3.zero whatever the list holds.
        return Vector3.zero;
    }

    /// <summary>
    /// 从物体及其父物体中获得ModelData组件
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static ModelData GetObjectModelData(GameObject go)
    {
        // Checks go first, then each parent up to the scene root, and returns the first ModelData
        // found, or null. go must not be null.
        ModelData data = null;
        do
        {
            data = go.GetComponent<ModelData>();
            go = go.transform.parent == null ? null : go.transform.parent.gameObject;
        } while (data == null && go != null);
        return data;
    }


    /// <summary>
    /// 生成伪请求数据 内容包括构造对象 改变对象贴图 添加对象
    /// </summary>
    /// <param name="polygons"></param>
    /// <param name="m3ds"></param>
    /// <returns></returns>
    public static string CreateLoadDWParam(List<Polygon> polygons, List<Model3D> m3ds)
    {
        // Concatenates one "content=(...);" entry per ceiling light, hole, stair base and stair
        // step, then appends Database.pd.modelAndMatsLoadParam. Each entry carries the same fixed
        // createTime text. m3dIndex advances only for polygons that reach the end of the loop
        // body, so balcony and post polygons use no m3ds entry and m3ds[k] pairs with the k-th
        // other polygon.
        string param = string.Empty;
        string createTime = ";createTime=2014-01-01 12:12:00";
        int m3dIndex = 0;
        //先拿基础对象
        foreach (Polygon item in polygons)
        {
            // offset raises everything on the polygon's build layer by that layer's elevation on
            // Y.
            Vector3 offset = GetBuilderUpOffset(item.buildLayer, Database.layerHeights);
            // lightPos, lightRotation and lightID must run in parallel. A null defaultLight passes
            // this check, since only the empty string is excluded.
            if (item.defaultLight != string.Empty && item.lightPos != null && item.lightPos.Count > 0)
            {
                for (int i = 0; i < item.lightPos.Count; i++)
                {
                    float pstaggeredHeight = 0;
                    // Staggered lift for light i: the model-wide staggeredHeight when m3ds marks
                    // the model staggered, otherwise the flag and height at index i of the
                    // sub-stagger lists, with i the light's own index. Both are divided by 100, so
                    // 30 lifts the light by 0.3.
                    if (m3ds[m3dIndex].isStaggered)
                    {
                        pstaggeredHeight = m3ds[m3dIndex].staggeredHeight / 100;
                    }
                    else if (item.subvs != null && item.isSubStaggered != null && item.subStaggeredHeight != null && i < item.isSubStaggered.Count && i < item.subStaggeredHeight.Count)
                    {
                        pstaggeredHeight = item.isSubStaggered[i] ? item.subStaggeredHeight[i] / 100 : 0;
                    }
                    string position = HomeTypeCore.Utility.Vector3ToString(item.lightPos[i] + offset + Vector3.up * pstaggeredHeight, Database.floatPrecision);
                    string rotation = Utility.QuaternionToComponentString(item.lightRotation[i], Database.floatPrecision);
                    param += "content=(mid=" + item.lightID[i] + ";url=" + item.defaultLight + createTime;
                    param += ";position=" + position + ";rotation=" + rotation;
                    // Lights attach to "HomeRoot_<id>@ceiling"; FindAdhereObjects resolves the
                    // part after '@' as a child name under the root.
                    param += ";atBuildLayer=" + item.buildLayer + ";adhere=HomeRoot_" + item.id + "@ceiling);";
                }
            }
            //阳台不加载门窗
            if (item.isBalcony)
            {
                continue;
            }
            if (item.isPost)
            {
                continue;
            }


            {

                // Each hole takes the model-wide staggered height when set, otherwise the height
                // stored under its "index0,index1" edge key, the key format GetStaggeredLines
                // produces; an edge without an entry gets 0.
                foreach (HoleData hole in item.holes)
                {
                    float staggeredHeight = 0;
                    if (m3ds[m3dIndex].isStaggered)
                    {
                        staggeredHeight = m3ds[m3dIndex].staggeredHeight / 100;
                    }
                    else
                    {
                        string s = hole.index0 + "," + hole.index1;
                        if (m3ds[m3dIndex].staggeredLines.ContainsKey(s))
                        {
                            staggeredHeight = m3ds[m3dIndex].staggeredLines[s] / 100;
                        }
                    }

                    string position = HomeTypeCore.Utility.Vector3ToString(hole.worldCenter + offset + Vector3.up * staggeredHeight, Database.floatPrecision);
                    string rotation = Utility.QuaternionToComponentString(hole.worldRotation, Database.floatPrecision);
                    param += "content=(animType=" + hole.animType + ";objLayer=" + hole.setLayer + ";mid=" + hole.mid + ";url=" + hole.modelurl + createTime;
                    param += ";position=" + position + ";rotation=" + rotation;
                    param += ";atBuildLayer=" + item.buildLayer;
                    // maturls and mnames are read in parallel, one submat group per material.
                    if (hole.maturls != null)
                    {
                        for (int i = 0; i < hole.maturls.Count; i++)
                        {
                            param += ";submat=(maturl=" + hole.maturls[i] + ";name=" + hole.mnames[i] + ";)";
                        }
                    }
                    param += ");";
                }

            }
            //出楼梯
            if (item.stairsData != null)
            {
                foreach (StairsData s in item.stairsData)
                {
                    // Stairs get no staggered lift. The base sits at worldCenter + offset, turned
                    // by rectRotation degrees about Y.
                    Quaternion rot = Quaternion.AngleAxis(s.rectRotation, Vector3.up);
                    string position = HomeTypeCore.Utility.Vector3ToString(s.worldCenter + offset, Database.floatPrecision);
                    string rotation = Utility.QuaternionToComponentString(rot, Database.floatPrecision);
                    param += "content=(objLayer=" + s.setLayer + ";mid=" + s.baseMid + ";url=" + s.baseModelurl + createTime;
                    param += ";position=" + position + ";rotation=" + rotation;
                    param += ";atBuildLayer=" + item.buildLayer + ";adhere=HomeRoot_" + item.id + "@room);";
                    param += ");";
                    for (int i = 0; i < s.tilingNum; i++)
                    {
                        // Step i sits i * stepRise up and i * stepLength + baseLength forward in
                        // the stair's own frame, then is rotated into place. Example: stepRise
                        // 0.2, stepLength 0.3, baseLength 1 and rotation 0 put step 2 at (0, 0.4,
                        // 1.6) from the base.
                        Vector3 v3 = new Vector3(0, i * s.stepRise, i * s.stepLength);
                        v3 += Vector3.forward * s.baseLength;
                        v3 = rot * v3;
                        position = HomeTypeCore.Utility.Vector3ToString(s.worldCenter + offset + v3, Database.floatPrecision);
                        rotation = Utility.QuaternionToComponentString(rot, Database.floatPrecision);
                        param += "content=(objLayer=" + s.setLayer + ";mid=" + s.stepMid + ";url=" + s.stepModelurl + createTime;
                        param += ";position=" + position + ";rotation=" + rotation;
                        param += ";atBuildLayer=" + item.buildLayer + ";adhere=HomeRoot_" + item.id + "@room);";
                        param += ");";
                    }
                }
            }
            m3dIndex++;
        }
        param += Database.pd.modelAndMatsLoadParam;
        return param;
    }


    /// <summary>
    /// 创建一个写节点 XmlElement parent为父节点 XmlElement node为子节点 string value为值
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="node"></param>
    /// <param name="value"></param>
    public static void CreateWriteSub(XmlElement parent, XmlElement node, string value)
    {
        // node must come from the same XmlDocument as parent, or AppendChild throws
        // ArgumentException; setting InnerText replaces any children node already had.
        node.InnerText = value;
        parent.AppendChild(node);
    }

    /// <summary>
    /// UNITY的位置数据转化为MAX的位置数据
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static Vector3 UnityToMaxPosition(Vector3 p)
    {
        // Negates x and z, then swaps y and z: (1, 2, 3) -> (-1, 2, -3) -> (-1, -3, 2).
        p.x = p.x * -1;
        p.z = p.z * -1;
        float t = p.y;
        p.y = p.z;
        p.z = t;
        return p;
    }

    /// <summary>
    /// 获得分割的md5码
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static List<string> GetMd5DivideWalls(string s)
    {
        List<string> list = new List<string>();
        // Plain comma split; an empty string yields one empty entry.
        string[] md5s = s.Split(',');
        list.AddRange(md5s);
        return list;
    }

    /// <summary>
    /// 根据md5搜索多边形
    /// </summary>
    /// <param name="polygons"></param>
    /// <param name="md5"></param>
    /// <returns></returns>
    public static Polygon GetPolygonByMd5(List<Polygon> polygons, string md5)
    {
        // The first polygon whose md5 equals the given string, or null when none matches or the
        // list is null.
        if (polygons != null)
        {
            foreach (Polygon polygon in polygons)
            {
                if (polygon.md5 == md5) return polygon;
            }
        }
        return null;
    }

    /// <summary>
    /// 阳台墙体的序列化和反序列化
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static List<int[]> GetBalconyVsIndex(string s)
    {
        // Reads "a,b,c,d,..." as pairs [a,b], [c,d], and a trailing odd element is ignored:
        // "0,1,3,4,7" gives [0,1], [3,4]. Null or empty input gives an empty list.
        List<int[]> list = new List<int[]>();
        if (s != null && s != string.Empty)
        {
            string[] ss = s.Split(',');
            for (int i = 0; i < ss.Length / 2; i++)
            {
                list.Add(new int[] { HomeTypeCore.Utility.ParseInt(ss[2 * i]), HomeTypeCore.Utility.ParseInt(ss[2 * i + 1]) });
            }
        }
        return list;
    }

    public static List<Transform> GetSameSubObjects(Transform t, string name)
    {
        // Direct children only, whose names contain name; an empty name matches every child.
        List<Transform> list = new List<Transform>();
        foreach (Transform item in t)
        {
            if (item.name.IndexOf(name) >= 0)
            {
                list.Add(item);
            }
        }
        return list;
    }

    public static List<Transform> GetEqualSubObjects(Transform t, string name)
    {
        // Direct children only, whose names equal name exactly.
        List<Transform> list = new List<Transform>();
        foreach (Transform item in t)
        {
            if (item.name == name)
            {
                list.Add(item);
            }
        }
        return list;
    }

    /// <summary>
    /// 给定一个墙体的名字 获得墙体的起止位置
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static int[] GetSegmentIndexByWallName(string name)
    {
        // Takes the text after the last '_' and reads its first two comma parts as i and j:
        // "W_2,3" gives {2, 3}. With fewer than two comma parts, att[1] throws
        // IndexOutOfRangeException.
        string[] arr = name.Split('_');
        string[] att = arr[arr.Length - 1].Split(',');
        int i = HomeTypeCore.Utility.ParseInt(att[0]);
        int j = HomeTypeCore.Utility.ParseInt(att[1]);
        return new int[] { i, j };
    }

    public static List<Transform> TransformFindFull(Transform t)
    {
        List<Transform> list = new List<Transform>();
        // Collects active descendants (GetComponentsInChildren without includeInactive) whose
        // names contain "R_", "T_" or "men_DH"; t itself is left out even when its name matches.
        Transform[] ts = t.GetComponentsInChildren<Transform>();
        foreach (Transform item in ts)
        {
            if (item.GetComponents<MeshCollider>() != null)
            {
                if (item.name.IndexOf("R_") >= 0 || item.name.IndexOf("T_") >= 0 || item.name.IndexOf("men_DH") >= 0)
                {
                    if (!item.Equals(t))
                    {
                        list.Add(item);
                    }
                }
            }
        }
        return list;
    }

    public static Transform TransformFindParent(Transform t)
    {
        Transform transform = null;
        // Walks the ancestors of t, nearest first, and returns the first whose name contains "R_",
        // "T_" or "men_DH"; t itself is not checked, and the result is null when no ancestor
        // matches.
        for (Transform tp = t; tp.parent != null; tp = tp.parent)
        {
            if (tp.parent.GetComponents<MeshCollider>() != null)
            {
                if (tp.parent.name.IndexOf("R_") >= 0 || tp.parent.name.IndexOf("T_") >= 0 || tp.parent.name.IndexOf("men_DH") >= 0)
                {
                    transform = tp.parent;
                    break;
                }
            }
        }
        return transform;
    }

    //寻找某个名字在编辑过程的设计器中对应的model3d对象
    public static Model3D FindModel3DWithName(List<Model3D> list, string name)
    {
        // The first model whose root object's name matches exactly; each entry's root must be set.
        foreach (Model3D item in list)
        {
            if (item.root.name == name)
            {
                return item;
            }
        }
        return null;
    }

    public static Model3D FindModel3DWithName(string name)
    {
        // Finds the view controller in the scene on every call and searches its model3ds; returns
        // null when no controller exists.
        CameraViewController cameraView = (CameraViewController)UnityEngine.Object.FindObjectOfType(typeof(CameraViewController));
        if (cameraView != null)
        {
            return FindModel3DWithName(cameraView.model3ds, name);
        }
        return null;
    }

    public static void FindChildSetDimensions(Transform obj, Vector3 size)
    {
        //修改当前对象
        tk2dSlicedSprite spriteData = obj.GetComponent<tk2dSlicedSprite>();
        // Depth-first over obj and all its children: every tk2dSlicedSprite found gets the size
        // and is rebuilt with ForceBuild.
        if (spriteData != null)
        {
            spriteData.dimensions = size;
            spriteData.ForceBuild();
        }
        //调用子对象方法
        foreach (Transform t in obj)
        {
            FindChildSetDimensions(t, size);
        }
    }
    public static void FindChildSetCamera(Transform obj, Camera camera)
    {
        //修改当前对象
        tk2dButton button = obj.GetComponent<tk2dButton>();
        // Depth-first over obj and all its children, setting viewCamera on every tk2dButton found.
        if (button != null)
            button.viewCamera = camera;
        //调用子对象方法
        foreach (Transform t in obj)
        {
            FindChildSetCamera(t, camera);
        }
    }

    //取最值
    public static float GetLimitValue(float value, float min, float max)
    {
        // Clamps value into [min, max]: 5 with 0..3 gives 3, and -1 gives 0. If min > max, the
        // result is max.
        return Mathf.Min(max, Mathf.Max(min, value));
    }

    public static Vector3 MouseCatch(Vector3 mpos, List<Polygon> polys, float snapRadius
                            , out VectorIndex minXPoint, out VectorIndex minYPoint)
    {
        // Splits polys into two lists in the same order, vertices and segments, so index k in each
        // refers to polys[k], then passes them with the snap radius to
        // HomeTypeCore.Utility.MouseCatch.
        List<List<Vector3>> li1 = new List<List<Vector3>>();
        List<List<PolySegment>> li2 = new List<List<PolySegment>>();
        foreach (var item in polys)
        {
            li1.Add(item.vs);
            li2.Add(item.polySegment);
        }
        return HomeTypeCore.Utility.MouseCatch(mpos, li1, li2, snapRadius, out minXPoint, out minYPoint);
    }

    /// <summary>
    /// 吸附到水平或者垂直线段 否则就不吸附 将来如果要根据线段角度吸附 则要修改 Utility.CatchPositionStraight的方法
    /// </summary>
    /// <param name="mPos"></param>
    /// <param name="last"></param>
    /// <param name="polys"></param>
    /// <param name="snapRadius"></param>
    /// <param name="minXPoint"></param>
    /// <param name="minYPoint"></param>
    /// <returns></returns>
    public static Vector3 CatchPositionStraight(Vector3 mPos, Vector3 last
                                , List<Polygon> polys, float snapRadius
                                , out VectorIndex minXPoint, out VectorIndex minYPoint)
    {
        // Same flattening with vertices only, for HomeTypeCore.Utility.CatchPositionStraight.
        List<List<Vector3>> li1 = new List<List<Vector3>>();
        foreach (var item in polys)
        {
            li1.Add(item.vs);
        }
        return HomeTypeCore.Utility.CatchPositionStraight(mPos, last, li1, snapRadius, out minXPoint, out minYPoint);
    }

    /// <summary>
    /// 给定一个可以操作的对象 判断是否有操作权限
    /// 只有管理员总是有操作权限 一般的用户只有在编辑模式下才有操作权限
    /// </summary>
    /// <returns></returns>
    public static bool ActionPermit(bool admin, System.Object obj)
    {
        // Admins always pass; others need a non-null object and Database.state not busy.
        if (admin)
        {
            return true;
        }
        if (!Database.state.busy && obj != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 给定一个可以操作的对象和相机模式 判断是否有操作权限
    /// 只有管理员总是有操作权限 一般的用户只有在编辑模式的相机模式下才有操作权限
    /// </summary>
    /// <returns></returns>
    public static bool ActionPermit(bool admin, System.Object obj, HomeTypeCore.CameraName name)
    {
        // As in the two-argument overload, non-admins also need the current camera mode to equal
        // name.
        if (admin)
        {
            return true;
        }
        if (!Database.state.busy && obj != null && Database.state.cameraName == name)
        {
            return true;
        }
        return false;
    }



    /// <summary>
    /// 通过自定义的输入筛选器获得物体射线检测的结果 只有碰撞物体是追答到MeshCollider的时候才算是射线检测到了
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static RaycastHit HitCheck(InputFilter input)
    {
        // Casts a ray from the current camera through the input's mouse position.
        Ray ray = Database.state.GetCurrentCamera().ScreenPointToRay(input.mousePosition);
        RaycastHit info;
        //射线检测只关心 MeshCollider的层
        // Placed models' parts are on their objLayer, Furniture_Invisible unless the command names another.
        int mask = 1 << LayerMask.NameToLayer(LayerName.MeshCollider.ToString()) | (1 << LayerMask.NameToLayer(LayerName.Furniture_Invisible.ToString()));
        // The mask covers the MeshCollider and Furniture_Invisible layers. A hit on a collider
        // that is not a MeshCollider is turned into an empty RaycastHit, and a miss already leaves
        // info empty, so callers test info.collider for null.
        if (Physics.Raycast(ray, out info, Mathf.Infinity, mask) && info.collider as MeshCollider == false)
        {
            info = new RaycastHit();
        }
        return info;
    }

    /// <summary>
    /// 给定射线类型 返回射线检测的结果
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static RaycastHit HitCheck(InputFilter input, int layer)
    {
        Ray ray = Database.state.GetCurrentCamera().ScreenPointToRay(input.mousePosition);
        RaycastHit info;

        // layer is used directly as the bit mask, so callers pass 1 << layerIndex or a combination
        // of such bits, not a layer index.
        if (Physics.Raycast(ray, out info, Mathf.Infinity, layer) && info.collider as MeshCollider == false)
        {
            info = new RaycastHit();
        }
        return info;
    }



    /// <summary>
    /// 拿到和资源路径同一路径的资源文件
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string GetSameFolderPath(string path)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            return "file://" + Application.dataPath + "/../Browser/" + path;
        }
        else
        {
            return Application.dataPath + "/" + path;
        }
    }

    /// <summary>
    /// 拿到方案里面所有物品的md5码 用来了解方案中用到的物品构成
    /// </summary>
    /// <returns></returns>
    public static List<string> GetMd5List()
    {
        // Collects the names of active GameObjects on the Furniture_Invisible and Model1 layers
        // that have ObjectData with a non-null lp. An object is on one layer, so it appears at
        // most once.
        List<string> list = new List<string>();
        //获得场景内摆放家具的md5
        int mask = LayerMask.NameToLayer(LayerName.Furniture_Invisible.ToString()); // placed models' layer
        object[] objs = Utility.GetSceneAllObjects(typeof(GameObject), mask);
        foreach (GameObject obj in objs)
        {
            ObjectData data = obj.GetComponent<ObjectData>();
            if (data != null)
            {
                if (data.lp != null)
                {
                    Debug.LogError("===" + obj);
                    list.Add(obj.name);
                }
            }
        }
        //获得场景内摆放吊顶的md5
        mask = LayerMask.NameToLayer(LayerName.Model1.ToString());
        objs = Utility.GetSceneAllObjects(typeof(GameObject), mask);
        foreach (GameObject obj in objs)
        {
            ObjectData data = obj.GetComponent<ObjectData>();
            if (data != null)
            {
                if (data.lp != null)
                {
                    Debug.LogError("===" + obj);
                    list.Add(obj.name);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// 获取该类对象的物体量
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static object[] GetSceneAllObjects(Type type, int layer)
    {
        List<object> objs = new List<object>();
        // With layer in 0..32, keeps only GameObjects on that layer. Any other value, such as the
        // -1 LayerMask.NameToLayer returns for an unknown name, returns every object of the type
        // unfiltered. FindObjectsOfType sees only active objects.
        object[] rst = UnityEngine.Object.FindObjectsOfType(type);
        if (layer >= 0 && layer <= 32)
        {
            foreach (object o in rst)
            {
                GameObject go = o as GameObject;
                if (go != null && go.layer == layer)
                {
                    objs.Add(go);
                }
            }
            return objs.ToArray();
        }
        return rst;
    }



    /// <summary>
    /// 获得配置给定的大部分资源文件地址
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string GetPath(string path)
    {
        string result;
        if (path.IndexOf("http://") >= 0 || path.IndexOf("file://") >= 0)
        {
            result = path;
        }
        else
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                result = "file://" + path;
            }
            else
            {
                if (Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    result = "file://" + path;
                }
                else
                {
                    result = Utility.GetSameFolderPath("../AssetBundles/" + path);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 多组数据转化为参数对象 常于贴图
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static List<MaterialParams> ParseMaterialParam(List<string> list)
    {
        List<MaterialParams> rst = new List<MaterialParams>();
        foreach (string item in list)
        {
            // Builds one MaterialParams per string from the key/value lists that
            // HomeTypeCore.Utility.ParseKeyValueRegex extracts and the attribute names in
            // Database.matAttributeNames.
            Dictionary<string, List<string>> dict = HomeTypeCore.Utility.ParseKeyValueRegex(item);
            rst.Add(new MaterialParams(dict, Database.matAttributeNames));
        }
        return rst;
    }


    /// <summary>
    /// 将四元数格式化为字符串
    /// </summary>
    /// <param name="q"></param>
    /// <returns></returns>
    public static string QuaternionToString(Quaternion q, string floatPrecision)
    {
        // Writes the Euler angles in degrees, each from 0 to 360 as Quaternion.eulerAngles gives
        // them, not the quaternion components.
        Vector3 v = q.eulerAngles;
        return HomeTypeCore.Utility.Vector3ToString(v, floatPrecision);
    }

    /// <summary>
    /// 将四元数格式化为逗号分割的字符串 代废弃用自定义的Vector4来替代
    /// </summary>
    /// <param name="q"></param>
    /// <returns></returns>
    public static string QuaternionToComponentString(Quaternion q, string floatPrecision)
    {
        // Components in x, y, z, w order, comma-separated, which keeps the exact rotation without
        // going through Euler angles.
        string s = q.x.ToString(floatPrecision) + ","
        + q.y.ToString(floatPrecision) + ","
        + q.z.ToString(floatPrecision) + ","
        + q.w.ToString(floatPrecision);
        return s;
    }

    /// <summary>
    /// 将浮点类型数组转化为字符串 使用逗号隔开
    /// </summary>
    /// <param name="q"></param>
    /// <param name="floatPrecision"></param>
    /// <returns></returns>
    public static string FloatArrToString(List<float> arr, string floatPrecision)
    {
        // Example: [1.5, 2] with "f2" gives "1.50,2.00"; an empty list gives an empty string.
        List<string> strs = new List<string>();
        foreach (float item in arr)
        {
            strs.Add(item.ToString(floatPrecision));
        }
        return string.Join(",", strs.ToArray());
    }

    /// <summary>
    /// 将字符串反序列化为浮点数组
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static List<float> StringToFloatArr(string s)
    {
        // Reverses FloatArrToString. float.Parse uses the current culture and throws
        // FormatException on an empty item, so an empty string or a trailing comma fails instead
        // of giving an empty list.
        List<float> list = new List<float>();
        string[] strs = s.Split(',');
        foreach (string item in strs)
        {
            list.Add(float.Parse(item));
        }
        return list;
    }
}
