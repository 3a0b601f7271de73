/*
 * Converts Unity Vector3 lists to scaled integer points for the Clipper library, runs boolean
 * operations, offsets and simplification on them, and converts the results back to floats.
 * GetPolysRelation and IsPolyAdjoinPoly classify two polygons by the number of paths that
 * Difference, Intersection, Union and Xor each return. GetCommonBoundary, CalculateBoundary and
 * RemoveBoundary then locate or strip the edges two outlines share. The static mirror flag and
 * mirrorY axis are shared state: GetPolysRelation writes both, and later calls such as
 * GetCommonBoundary read the values from the most recent classification.
 */
using UnityEngine;
using ClipperLib;
using System.Collections.Generic;
using System;
using HomeTypeCore;

public class PL_Polygon
{
    /// <summary>
    /// Every conversion multiplies by this factor and rounds, so coordinates keep four decimal
    /// places, and areas come back scaled by its square.
    /// </summary>
    static float scale = 10000f;

    //镜像
    public static bool mirror;
    //镜像y值轴线
    public static decimal mirrorY = 100;

    static Dictionary<string, int> hk;
    static Dictionary<string, int> hl;

    /// <summary>
    /// Convert.ToInt32 rounds to the nearest integer, for example 1.23456 becomes 12346, and throws
    /// OverflowException once a scaled coordinate leaves the int range, which happens beyond about
    /// ±214748 world units.
    /// </summary>
    public static IntPoint ConvertToIntPoint(Vector3 v)
    {
        return new IntPoint
        {
            X = System.Convert.ToInt32(v.x * scale),
            Y = System.Convert.ToInt32(v.y * scale),
            Z = System.Convert.ToInt32(v.z * scale),
        };
    }

    public static List<IntPoint> ConvertToIntPointList(List<Vector3> vs)
    {
        List<IntPoint> v1p = new List<IntPoint>();
        foreach (var item in vs)
        {
            v1p.Add(ConvertToIntPoint(item));
        }
        return v1p;
    }

    /// <summary>
    /// Divides by the same scale, so a round trip through ConvertToIntPoint keeps a value only to
    /// the nearest 0.0001.
    /// </summary>
    public static Vector3 ConvertToFloatPoint(IntPoint ip)
    {
        return new Vector3
        {
            x = ip.X / scale,
            y = ip.Y / scale,
            z = ip.Z / scale
        };
    }

    public static List<Vector3> ConvertToFloatPointList(List<IntPoint> ips)
    {
        List<Vector3> v3list = new List<Vector3>();
        foreach (var item in ips)
        {
            v3list.Add(ConvertToFloatPoint(item));
        }
        return v3list;
    }

    public static List<List<Vector3>> ConvertToFloatPointLists(List<List<IntPoint>> ipss)
    {
        List<List<Vector3>> v3lists = new List<List<Vector3>>();
        foreach (var item in ipss)
        {
            v3lists.Add(ConvertToFloatPointList(item));
        }
        return v3lists;
    }

    /// <summary>
    /// 返回两个多边形按ct裁剪的结果
    /// </summary>
    /// <param name="subject"></param>
    /// <param name="cliper"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public static List<List<Vector3>> CommCliper(PathSetting subject, PathSetting cliper, ClipType ct, bool preserve, bool useTree)
    {
        // Both PathSettings are added to one Clipper and each keeps its own fill type; the integer
        // result is converted back to world floats.
        PolyTree resultTree = new PolyTree();
        List<List<IntPoint>> resultPaths = new List<List<IntPoint>>();

        Clipper clp = new Clipper();
        clp.PreserveCollinear = preserve;
        clp.AddPaths(subject.paths, subject.polyType, subject.closed);
        clp.AddPaths(cliper.paths, cliper.polyType, cliper.closed);
        // The PolyTree overload is needed when either input is an open path, because Clipper
        // returns open-path results only through a PolyTree; PolyTreeToPaths then flattens it.
        if (useTree)
        {
            clp.Execute(ct, resultTree, subject.fillType, cliper.fillType);
            resultPaths = Clipper.PolyTreeToPaths(resultTree);
        }
        else
        {
            clp.Execute(ct, resultPaths, subject.fillType, cliper.fillType);
        }


        if (resultPaths != null)
        {
            return ConvertToFloatPointLists(resultPaths);
        }

        return null;
    }

    public static List<List<List<IntPoint>>> GetClipPaths(List<Vector3> small, List<Vector3> big)
    {


        // Slots are filled by index in the order of clpTys below: 0 Difference, 1 Intersection, 2
        // Union, 3 Xor.
        List<List<List<IntPoint>>> solutions = new List<List<List<IntPoint>>>()
        {
            null,
            null,
            null,
            null,
        };

        // big is the subject and small the clip, so slot 0 holds big minus small. The same Clipper
        // is executed four times on the same inputs.
        Clipper clp = new Clipper();
        clp.AddPath(ConvertToIntPointList(big), PolyType.ptSubject, true);
        clp.AddPath(ConvertToIntPointList(small), PolyType.ptClip, true);

        ClipType[] clpTys = new ClipType[]
        {
            ClipType.ctDifference,
            ClipType.ctIntersection,
            ClipType.ctUnion,
            ClipType.ctXor
        };

        for (int i = 0; i < clpTys.Length; i++)
        {
            solutions[i] = new List<List<IntPoint>>();
            clp.Execute(clpTys[i], solutions[i]);
        }
        return solutions;
    }

    /// <summary>
    /// 带线面的内外边界
    /// </summary>
    /// <param name="small">被包围多边形</param>
    /// <param name="line">线</param>
    /// <returns></returns>
    public static List<List<List<Vector3>>> GetClipLinePaths(List<Vector3> small, List<Vector3> line)
    {
        // Same four-slot layout as GetClipPaths, with the results already converted back to
        // Vector3.
        List<List<List<Vector3>>> solutions = new List<List<List<Vector3>>>()
        {
            null,
            null,
            null,
            null,
        };

        Clipper clp = new Clipper();
        clp.PreserveCollinear = true;
        clp.StrictlySimple = true;

        // The line goes in as an open subject, so each result is read through a PolyTree.
        clp.AddPath(ConvertToIntPointList(line), PolyType.ptSubject, false);
        clp.AddPath(ConvertToIntPointList(small), PolyType.ptClip, true);

        ClipType[] clpTys = new ClipType[]
        {
            ClipType.ctDifference,
            ClipType.ctIntersection,
            ClipType.ctUnion,
            ClipType.ctXor
        };

        for (int i = 0; i < clpTys.Length; i++)
        {
            var resultTree = new PolyTree();
            clp.Execute(clpTys[i], resultTree);
            solutions[i] = ConvertToFloatPointLists(Clipper.PolyTreeToPaths(resultTree));
            Debug.LogError("## " + solutions[i].Count);
        }
        return solutions;
    }

    /// <summary>
    /// 分割边界
    /// </summary>
    /// <returns></returns>
    public static List<List<Vector3>> GetSubDividesLines(List<Vector3> outside, List<List<Vector3>> subdivides)
    {

        List<List<Vector3>> result = new List<List<Vector3>>();

        foreach (var item in subdivides)
        {
            var project = PathSetting.SetSubject(ConvertToIntPointList(item), false);
            var cliper = PathSetting.SetCliper(ConvertToIntPointList(outside), true);


            var rep = CommCliper(project, cliper, ClipType.ctIntersection, true, true);


            Debug.LogError("---->" + rep.Count);
        }
        return null;
    }

    //多边形拓朴关系比较
    //解决方案：0相离，1相邻，2包含，3内嵌，4相交
    public static PolyPositionState GetPolysRelation(List<Vector3> small, List<Vector3> big, out List<List<List<IntPoint>>> solutions)
    {
        mirror = false;

        List<string> pss = new List<string>();
        // Absolute areas are compared so that the larger polygon becomes the subject and the
        // smaller the clip, whatever their orientation; on a tie small stays the clip.
        double count = Math.Abs(Clipper.Area(ConvertToIntPointList(small)));
        double count2 = Math.Abs(Clipper.Area(ConvertToIntPointList(big)));
        if (count > count2)
        {
            solutions = GetClipPaths(big, small);
        }
        else
        {
            solutions = GetClipPaths(small, big);
        }

        // The four path counts are joined into a signature string. For example, two disjoint
        // squares give Difference 1, Intersection 0, Union 2 and Xor 2, which is "1022".
        foreach (var item in solutions)
        {
            pss.Add(item.Count + "");
        }
        string s = string.Join("", pss.ToArray());
        PolyPositionState state = PolyPositionState.Empty;

        // Signatures not listed here leave the state as Empty.
        switch (s)
        {
            case "1022":
                state = PolyPositionState.OutsideSeparate;
                break;
            case "1011":
                state = PolyPositionState.OutsideAdjoin;
                break;
            // "2112" arises when one polygon is strictly inside the other: Difference gives an
            // outer ring plus a hole. Both polygons are reflected and reclassified, and the
            // solutions are mapped back through ReturnVerticalMirror in either outcome.
            case "2112":
                //镜像比较
                Vector3 max = -Vector3.one * float.PositiveInfinity;
                foreach (var item in small)
                {
                    max = Vector3.Max(max, item);
                }
                foreach (var item in big)
                {
                    max = Vector3.Max(max, item);
                }
                // The axis is the ceiling of the largest y over both polygons, so it lies at or
                // above every point. For example, a max y of 3.2 gives axis 4, and a point at y =
                // 1 is reflected to 7.
                mirrorY = System.Convert.ToDecimal(Mathf.CeilToInt(max.y));
                var s1 = VerticalMirror(small);
                var s2 = VerticalMirror(big);
                pss = new List<string>();
                count = Math.Abs(Clipper.Area(ConvertToIntPointList(s1)));
                count2 = Math.Abs(Clipper.Area(ConvertToIntPointList(s2)));

                if (count > count2)
                {
                    solutions = GetClipPaths(s2, s1);
                }
                else
                {
                    solutions = GetClipPaths(s1, s2);
                }
                foreach (var item in solutions)
                {
                    pss.Add(item.Count + "");
                }
                s = string.Join("", pss.ToArray());
                // Only this path sets mirror to true, and its state is InsideAdjoin. Every other
                // result of this method leaves mirror false.
                if (s == "1111")
                {
                    mirror = true;
                    solutions = ReturnVerticalMirror(solutions);
                    state = PolyPositionState.InsideAdjoin;
                }
                else
                {
                    solutions = ReturnVerticalMirror(solutions);
                    state = PolyPositionState.InsideSeparate;
                }
                break;
            case "1111":
                state = PolyPositionState.InsideAdjoin;
                break;
            case "1112":
                state = PolyPositionState.Overlapping;
                break;
        }

        return state;
    }

    /// <summary>
    /// Computes y' = 2·mirrorY − y in decimal and casts it back to float; x and z are unchanged.
    /// Applying it twice with the same mirrorY returns the original y.
    /// </summary>
    public static List<Vector3> VerticalMirror(List<Vector3> vs)
    {
        List<Vector3> result = new List<Vector3>();
        decimal max = mirrorY;
        for (int i = 0; i < vs.Count; i++)
        {
            Vector3 v = vs[i];
            var decv = System.Convert.ToDecimal(v.y);
            v.y = System.Convert.ToSingle(2 * max - decv);
            result.Add(v);
        }
        return result;
    }

    public static List<List<Vector3>> VerticalMirror(List<List<Vector3>> vss)
    {
        List<List<Vector3>> result = new List<List<Vector3>>();
        foreach (var item in vss)
        {
            result.Add(VerticalMirror(item));
        }
        return result;
    }

    /// <summary>
    /// Integer counterpart of VerticalMirror: the axis is scaled by the same factor. For example,
    /// mirrorY 5 gives an axis of 50000, so Y 20000 becomes 80000, matching float y = 2 reflected
    /// to 8.
    /// </summary>
    static List<IntPoint> ReturnVerticalMirror(List<IntPoint> p)
    {
        List<IntPoint> result = new List<IntPoint>();
        long max = (long)(mirrorY * (decimal)scale);
        for (int i = 0; i < p.Count; i++)
        {
            IntPoint ip = p[i];
            ip.Y = 2 * max - ip.Y;
            result.Add(ip);
        }
        return result;
    }

    static List<List<IntPoint>> ReturnVerticalMirror(List<List<IntPoint>> ps)
    {
        List<List<IntPoint>> result = new List<List<IntPoint>>();
        foreach (var item in ps)
        {
            result.Add(ReturnVerticalMirror(item));
        }
        return result;
    }

    static List<List<List<IntPoint>>> ReturnVerticalMirror(List<List<List<IntPoint>>> pss)
    {
        List<List<List<IntPoint>>> result = new List<List<List<IntPoint>>>();
        foreach (var item in pss)
        {
            result.Add(ReturnVerticalMirror(item));
        }
        return result;
    }

    /// <summary>
    /// subject与cliper相交关系
    /// </summary>
    /// <param name="project"></param>
    /// <param name="cliper"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public static List<List<Vector3>> CommCliperSingle(List<IntPoint> project, List<IntPoint> cliper, ClipType ct, bool mirror)
    {
        // This parameter shadows the static mirror field. When true, both inputs are reflected
        // about the current mirrorY, clipped, and the result is reflected back, so the output
        // stays in the original frame.
        if (mirror)
        {
            project = ReturnVerticalMirror(project);
            cliper = ReturnVerticalMirror(cliper);
        }


        PolyTree resultTree = new PolyTree();
        List<List<IntPoint>> resultPaths = new List<List<IntPoint>>();

        Clipper clp = new Clipper();
        clp.PreserveCollinear = true;
        clp.StrictlySimple = true;
        clp.AddPath(project, PolyType.ptSubject, true);
        clp.AddPath(cliper, PolyType.ptClip, true);
        clp.Execute(ct, resultPaths);

        if (resultPaths != null)
        {
            if (mirror)
            {
                resultPaths = ReturnVerticalMirror(resultPaths);
            }

            return ConvertToFloatPointLists(resultPaths);
        }

        return null;
    }

    public static List<List<Vector3>> CommCliperSingle(List<Vector3> project, List<Vector3> cliper, ClipType ct, bool mirror)
    {
        List<IntPoint> ip1 = ConvertToIntPointList(project);
        List<IntPoint> ip2 = ConvertToIntPointList(cliper);

        return CommCliperSingle(ip1, ip2, ct, mirror);
    }

    /// <summary>
    /// Unlike GetPolysRelation, it does not reorder by area and does not retry with mirroring: vs2
    /// is always the subject and vs1 the clip.
    /// </summary>
    public static PolyPositionState IsPolyAdjoinPoly(List<Vector3> vs1, List<Vector3> vs2)
    {
        List<string> pss = new List<string>();

        var solutions = GetClipPaths(vs1, vs2);
        foreach (var item in solutions)
        {
            pss.Add(item.Count + "");
        }
        string s = string.Join("", pss.ToArray());
        Debug.LogError(s);
        PolyPositionState state = PolyPositionState.Empty;

        // "0111" means vs2 minus vs1 is empty, so vs2 lies entirely within vs1 while touching it.
        switch (s)
        {
            case "1022":
                state = PolyPositionState.OutsideSeparate;
                break;
            case "1011":
                state = PolyPositionState.OutsideAdjoin;
                break;
            case "2112":
                state = PolyPositionState.InsideSeparate;
                break;
            case "1111":
                state = PolyPositionState.InsideAdjoin;
                break;
            case "1112":
                state = PolyPositionState.Overlapping;
                break;
            case "0111":
                state = PolyPositionState.ReverseInsideAdjoin;
                break;

        }
        return state;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="vs1">想对区域</param>
    /// <param name="vs2">相邻区域</param>
    /// <param name="state"></param>
    /// <returns>公共边界</returns>
    public static List<Vector3> GetCommonBoundary(List<Vector3> vs1, List<Vector3> vs2, PolyPositionState state)
    {
        // Only the three adjoining states are handled; any other state returns null before any
        // clipping.
        if (state != PolyPositionState.InsideAdjoin && state != PolyPositionState.OutsideAdjoin && state != PolyPositionState.ReverseInsideAdjoin)
        {
            return null;
        }


        var project = PathSetting.SetSubject(ConvertToIntPointList(vs1), true);
        var cliper = PathSetting.SetCliper(ConvertToIntPointList(vs2), true);


        // The two regions must union into exactly one outline; otherwise there is no single joined
        // shape to subtract from, and null is returned.
        var rep = CommCliper(project, cliper, ClipType.ctUnion, true, false);
        Debug.LogError(rep.Count);
        if (rep.Count != 1)
        {
            return null;
        }

        // s1 is the part of the union that is not vs1, and s2 the part that is not vs2.
        // Subtraction reads the static mirror flag left by the last GetPolysRelation call.
        var s1 = Subtraction(rep[0], vs1, mirror);
        var s2 = Subtraction(rep[0], vs2, mirror);

        Debug.LogError("???" + s1.Count + "," + s2.Count);

        List<Vector3> boundary = new List<Vector3>();

        if (state == PolyPositionState.OutsideAdjoin)
        {
            if (s1.Count != 1 || s2.Count != 1)
            {
                return null;
            }

            // Replenish inserts the neighbour's vertices that lie on each piece's edges, so both
            // outlines carry the same vertices along the shared stretch.
            s1[0] = Replenish(vs2, s1[0]);
            s2[0] = Replenish(vs1, s2[0]);

            // Both pieces come from Clipper with the same orientation, so a shared edge runs
            // opposite ways in them. Reversing s2 makes shared edges run the same way in both
            // lists before they are keyed.
            s2[0].Reverse();

            var md5_1 = Utility.LineToMd5(s1[0]);

            var md5_2 = Utility.LineToMd5(s2[0]);

            boundary = CalculateBoundary(md5_1, md5_2);
        }
        else if (state == PolyPositionState.InsideAdjoin || state == PolyPositionState.ReverseInsideAdjoin)
        {
            // Only one of s1 and s2 may be non-empty here, which means one region covers the
            // union. The remaining piece is matched against the inner region's own outline.
            var md5_1 = new Dictionary<string, Vector3[]>();
          
            var md5_2 = new Dictionary<string, Vector3[]>();

            if (s1.Count == 1 && s2.Count == 0)
            {
                Debug.LogError("****");
                md5_1 = Utility.LineToMd5(s1[0]);


                
                vs1 = Replenish(vs2, vs1);
                Debug.LogError(GetPolyOrientation(s1[0]) + "," + GetPolyOrientation(vs1));
                // The piece and the region it borders must have opposite orientation, so the list
                // is reversed when GetPolyOrientation returns the same value for both.
                if (!(GetPolyOrientation(s1[0]) ^ GetPolyOrientation(vs1)))//方向必须相反
                {
                    vs1.Reverse();
                }
                md5_2 = Utility.LineToMd5(vs1);
            }
            else if (s1.Count == 0 && s2.Count == 1)
            {
                md5_1 = Utility.LineToMd5(s2[0]);



                vs2 = Replenish(vs1, vs2);
                if (!(GetPolyOrientation(s2[0]) ^ GetPolyOrientation(vs2)))//方向必须相反
                {
                    vs2.Reverse();
                }
                md5_2 = Utility.LineToMd5(vs2);
            }
            else
            {
                return null;
            }




            boundary = CalculateBoundary(md5_1, md5_2);
        }
        else
        {
            return null;
        }


        if (boundary == null || boundary.Count == 0)
        {
            return null;
        }


        return boundary;
    }

    /// <summary>
    /// 去除公共边界
    /// </summary>
    /// <param name="vs">边界</param>
    /// <param name="del"></param>
    /// <returns></returns>
    public static List<Vector3> RemoveBoundary(List<Vector3> vs, List<Vector3> del)
    {
        // Edges of vs that also appear as keys in del's dictionary are marked 1, and the rest are
        // marked 0. The method returns only the unmarked edges, as an open polyline.
        var md5_1 = Utility.LineToMd5(vs);
        var md5_2 = Utility.LineToMd5(del);
        List<Vector3> result = new List<Vector3>();

        bool hasRemain = false;//剩余边
        List<Vector3[]> pairs = new List<Vector3[]>();
        List<int> marks = new List<int>();
        foreach (var item in md5_1)
        {
            pairs.Add(item.Value);
            if (md5_2.ContainsKey(item.Key))
            {
                marks.Add(1);
            }
            else
            {
                hasRemain = true;
                marks.Add(0);
            }
        }
        // If every edge of vs is shared, nothing remains and null is returned.
        if (!hasRemain)
        {
            return null;
        }
        Debug.LogError("###");
        var ld = new LoopData(pairs.Count);
        ld.isLoop = true;
        // The kept run wraps past the list end. For example, marks [0,1,1,0] give index0 = 1 and
        // index1 = 2, producing pairs[3][0], pairs[0][0], and then the end point of the edge
        // LoopData reports as preceding index 1.
        if (marks[0] == 0 && marks[marks.Count - 1] == 0)
        {
            int index0 = marks.IndexOf(1);
            int index1 = marks.LastIndexOf(1);
            for (int i = index1 + 1; i < pairs.Count; i++)
            {
                result.Add(pairs[i][0]);
            }
            for (int i = 0; i < index0; i++)
            {
                result.Add(pairs[i][0]);
            }
            result.Add(pairs[ld.PreNode(index0)][1]);
        }
        else
        {
            // Takes start points from the first to the last unmarked edge and closes with the last
            // edge's end point, so any marked edges inside that span are kept too.
            int index0 = marks.IndexOf(0);
            int index1 = marks.LastIndexOf(0);
            for (int i = index0; i < index1 + 1; i++)
            {
                result.Add(pairs[i][0]);
            }
            result.Add(pairs[index1][1]);
        }

        if (result.Count == 0)
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Inverse of RemoveBoundary: it keeps the edges of md51 whose keys also occur in md52 and
    /// returns them as one open polyline. It returns null when no key is shared.
    /// </summary>
    static List<Vector3> CalculateBoundary(Dictionary<string, Vector3[]> md51, Dictionary<string, Vector3[]> md52)
    {
        List<Vector3> result = new List<Vector3>();

        bool isIntersection = false;//交集
        List<Vector3[]> pairs = new List<Vector3[]>();
        List<int> marks = new List<int>();
        foreach (var item in md51)
        {
            pairs.Add(item.Value);
            if (md52.ContainsKey(item.Key))
            {
                Debug.LogError("Y");
                marks.Add(1);
                isIntersection = true;
            }
            else
            {
                Debug.LogError("N");
                marks.Add(0);
            }
        }
        if (!isIntersection)
        {
            return null;
        }
        var ld = new LoopData(pairs.Count);
        ld.isLoop = true;
        //替换边界线
        //1,1,0
        if (marks[0] == 1 && marks[marks.Count - 1] == 1)
        {

            // The shared run wraps around the list end. For example, marks [1,1,0,0,1] give index0
            // = 2 and index1 = 3, collecting pairs[4][0], pairs[0][0] and pairs[1][0], then the
            // end point of the edge before index 2.
            int index0 = marks.IndexOf(0);
            int index1 = marks.LastIndexOf(0);
            for (int i = index1 + 1; i < pairs.Count; i++)
            {
                result.Add(pairs[i][0]);
            }
            for (int i = 0; i < index0; i++)
            {
                result.Add(pairs[i][0]);
            }
            result.Add(pairs[ld.PreNode(index0)][1]);
        }
        else
        {
            // For example, marks [0,1,1,0] yield pairs[1][0], pairs[2][0] and pairs[2][1].
            // Unshared edges that fall between the first and last shared edges are included.
            int index0 = marks.IndexOf(1);
            int index1 = marks.LastIndexOf(1);
            for (int i = index0; i < index1 + 1; i++)
            {
                result.Add(pairs[i][0]);
            }
            result.Add(pairs[index1][1]);
        }

        if (result.Count == 0)
        {
            return null;
        }

        return result;
    }

    /// <summary>
    /// vs1减去vs2
    /// </summary>
    static List<List<Vector3>> Subtraction(List<Vector3> vs1, List<Vector3> vs2, bool mirror)
    {
        // The inputs are copied so that the mirroring below never alters the caller's lists.
        List<Vector3> v1 = Utility.CopyVectorList(vs1);
        List<Vector3> v2 = Utility.CopyVectorList(vs2);
        if (mirror)
        {
            v1 = VerticalMirror(v1);
            v2 = VerticalMirror(v2);
        }

        // The difference is taken in the mirrored frame when mirror is set, then reflected back
        // with the same mirrorY, so mirrorY must not change between the two calls.
        var project = PathSetting.SetSubject(ConvertToIntPointList(v1), true);
        var cliper = PathSetting.SetCliper(ConvertToIntPointList(v2), true);

        var rep = CommCliper(project, cliper, ClipType.ctDifference, true, false);
        if (mirror)
        {
            rep = VerticalMirror(rep);
        }
        return rep;
    }

    /// <summary>
    /// 把旧边界上落在新边界线段中的点补进新边界
    /// </summary>
    public static List<Vector3> Replenish(List<Vector3> oldv, List<Vector3> newv)
    {
        // newv is modified in place and also returned. IndexOf uses Vector3.Equals, so only an
        // exact coordinate match counts as already present.
        foreach (var item in oldv)
        {
            if (newv.IndexOf(item) == -1)
            {
                // The point is inserted before the end vertex of the first edge it lies on, so it
                // sits between that edge's two endpoints.
                int index = GetPointPosition(item, newv);
                if (index != -1)
                {
                    newv.Insert(index, item);
                }
            }
        }
        return newv;
    }

    static int GetPointPosition(Vector3 v, List<Vector3> vs)
    {
        LoopData ld = new LoopData(vs.Count);
        ld.isLoop = true;
        int index = -1;
        for (int i = 0; i < vs.Count; i++)
        {
            float per;
            Vector3 fp = GeometryLib.GetFootpoint(v, vs[i], vs[ld.NextNode(i)], out per);
            // The foot point must fall strictly inside the segment and within 0.01 of v. Points
            // that coincide with an edge's endpoints are therefore never matched.
            if (per > 0f && per < 1f && Vector3.Distance(fp, v) < 0.01f)
            {
                Debug.LogError("==========" + ld.NextNode(i));
                index = ld.NextNode(i);
                break;
            }
        }
        return index;
    }

    public static bool LineIntersect(List<Vector3> vs, out List<Vector3> final)
    {
        final = null;
        int count = vs.Count;
        Vector3 cross = Vector3.zero;
        // vs needs at least two points. Each end is pushed 100 units outward, away from its
        // neighbouring point, to form a ray-like segment.
        Vector3 startExtend = HomeTypeCore.Utility.MovePointAlongDir(vs[0], vs[0] - vs[1], 100f);
        Vector3 endExtend = HomeTypeCore.Utility.MovePointAlongDir(vs[count - 1], vs[count - 1] - vs[count - 2], 100f);
        // The test is done in 2D, and z is dropped by the Vector2 casts. Only a result code of 1
        // closes the line, by appending the crossing point.
        int result = GeometryLib.GetIntersection((Vector2)vs[0], (Vector2)startExtend, (Vector2)vs[count - 1], (Vector2)endExtend, ref cross);
        if (result == 1)
        {
            final = Utility.CopyVectorList(vs);
            final.Add(cross);
            return true;
        }
        return false;
    }

    public static bool LineRectIntersect(List<Vector3> vs, out List<Vector3> final)
    {
        final = null;
        // The fallback closes the polyline with one corner of the bounding box of its two ends. It
        // always succeeds.
        Vector3 start = vs[0];
        Vector3 end = vs[vs.Count - 1];
        float minX = Mathf.Min(start.x, end.x);
        float maxX = Mathf.Max(start.x, end.x);
        float minY = Mathf.Min(start.y, end.y);
        float maxY = Mathf.Max(start.y, end.y);
        Vector3 corner1;
        Vector3 corner2;
        // new Vector3(minX, minY) has z = 0, so an end point only matches this corner when its z
        // is exactly 0. If an end sits on the min-min/max-max diagonal, the off-diagonal corners
        // are the candidates.
        if (start.Equals(new Vector3(minX, minY)) || end.Equals(new Vector3(minX, minY)))
        {
            corner1 = new Vector3(minX, maxY, 0f);
            corner2 = new Vector3(maxX, minY, 0f);
        }
        else
        {
            corner1 = new Vector3(minX, minY, 0f);
            corner2 = new Vector3(maxX, maxY, 0f);
        }

        List<Vector3> vs1 = Utility.CopyVectorList(vs);
        if (!vs1.Contains(corner1))
        {
            vs1.Add(corner1);
        }
        List<Vector3> vs2 = Utility.CopyVectorList(vs);
        if (!vs2.Contains(corner2))
        {
            vs2.Add(corner2);
        }

        // Each candidate corner closes the shape differently, and the one whose closed shape has
        // the larger absolute area is kept. For example, start (0,0) and end (4,3) test corners
        // (0,3) and (4,0).
        double area1 = Math.Abs(Clipper.Area(ConvertToIntPointList(vs1)));
        double area2 = Math.Abs(Clipper.Area(ConvertToIntPointList(vs2)));
        if (area1 < area2)
        {
            final = vs2;
        }
        else
        {
            final = vs1;
        }
        return true;
    }

    public static List<Vector3> AddBalconyPoints(int curid, List<Vector3> vs, List<Polygon> polys, out List<Vector3> balconyVS, out Polygon bindingPoly)
    {
        bindingPoly = null;
        balconyVS = null;

        // closed is the polyline turned into a closed shape, by ray intersection first and the
        // bounding-box corner otherwise.
        List<Vector3> closed;
        if (!LineIntersect(vs, out closed))
        {
            LineRectIntersect(vs, out closed);
        }

        List<Vector3> target = null;
        foreach (var item in polys)
        {
            // Looks for the first other looped polygon that touches or overlaps the closed shape.
            // The first match in list order wins.
            if (item.id != curid && item.isLoop)
            {
                if (!item.IsError || item.subvs != null)
                {
                    List<List<List<IntPoint>>> solutions;
                    // This call resets the static mirror flag. For the two accepted states it
                    // stays false, so the later GetCommonBoundary works without reflection.
                    var state = GetPolysRelation(closed, item.vs, out solutions);
                    if (state == PolyPositionState.OutsideAdjoin || state == PolyPositionState.Overlapping)
                    {
                        bindingPoly = item;
                        target = item.vs;
                        break;
                    }
                }
            }
        }
        if (target == null)
        {
            return null;
        }

        var project = PathSetting.SetSubject(ConvertToIntPointList(closed), true);
        var cliper = PathSetting.SetCliper(ConvertToIntPointList(target), true);

        // The balcony is the closed shape minus the bound polygon. Only a single resulting piece
        // is accepted.
        var rep = CommCliper(project, cliper, ClipType.ctDifference, true, false);
        Debug.LogError(rep.Count);
        if (rep.Count == 1)
        {
            // The shared edges with the bound polygon are found and then removed, leaving the open
            // outer edge. That edge is returned, and the full piece is output through balconyVS.
            var boundary = GetCommonBoundary(target, rep[0], PolyPositionState.OutsideAdjoin);
            if (boundary != null)
            {
                var remain = RemoveBoundary(rep[0], boundary);
                balconyVS = rep[0];
                return remain;
            }
        }
        return null;
    }

    public static List<List<Vector3>> SplitSelfInterPoly(List<Vector3> vs, bool isLoop)
    {
        List<Vector3> vs1 = Utility.CopyVectorList(vs);

        // Only loops first get points inserted where one vertex lies near another edge; open input
        // is simplified as it stands.
        if (isLoop)
        {
            vs1 = SplitPointInLine(vs, isLoop);
        }

        List<List<Vector3>> result = new List<List<Vector3>>();

        // SimplifyPolygon with even-odd filling splits a self-intersecting ring into simple
        // polygons, so one figure-eight becomes two results.
        var polys = Clipper.SimplifyPolygon(ConvertToIntPointList(vs1), PolyFillType.pftEvenOdd);
        foreach (var item in polys)
        {
            result.Add(ConvertToFloatPointList(item));
        }
        return result;
    }

    /// <summary>
    /// 点线中的点如果不再端点，可以在线段中添加这个点，把线一分为二
    /// </summary>
    /// <returns></returns>
    public static List<Vector3> SplitPointInLine(List<Vector3> vs, bool isLoop)
    {
        List<Vector3> result = Utility.CopyVectorList(vs);
         LoopData loop = new LoopData(vs.Count);
        loop.isLoop = isLoop;
        List<int> pos = new List<int>();
        for (int k = 0; k < vs.Count; k++)
        {
            pos.Add(k);
        }
     
        foreach (var item in vs)
        {
            for (int i = 0; i < vs.Count; i++)
            {               
                // When LoopData returns -1 as the next index, the edge is skipped. This occurs for
                // the last point of an open line.
                int next = loop.NextNode(i);
                if (next == -1)
                {
                    continue;
                }
                float per;
                Vector3 fp = GeometryLib.GetFootpoint(item, vs[i], vs[next],out per);
                
                // The 0.2 to 0.9 range and the 0.2 distance limit allow loose hits. pos tracks
                // where each original point now sits in result as points are inserted.
                if (per>0.2f&&per<0.9f && Vector3.Distance(fp, item) < 0.2f)
                {
                        // For example, with vs = A,B,C,D and D hitting edge AB, D is inserted at
                        // result index 1, giving A,D,B,C,D. pos becomes [0,2,3,4], so later
                        // insertions still find B, C and D.
                        int at = pos[next];
                        result.Insert(at, item);
                        for (int k = 0; k < pos.Count; k++)
                        {
                            if (pos[k] >= at)
                            {
                                pos[k]++;
                            }
                        }

                    // On an exactly horizontal edge, the start point's copy in result is raised by
                    // 0.001, so the split point and the edge are not left exactly collinear.
                    if (vs[i].y==vs[next].y)
                    {
                        //补偿点
                        Vector3 v = vs[i];
                        v.y += 0.001f;
                        result[pos[i]] = v;
                    }

                }
            }
        }


        return result;
    }

    public static void SplitExecute(Polygon p, List<Polygon> ps)
    {
        // Empty output turns the polygon into an open one. With a single result, p.vs is left as
        // the original points and only PointEnd is called.
        List<List<Vector3>> result = PL_Polygon.SplitSelfInterPoly(p.vs, p.isLoop);

        if (result.Count == 0)
        {
            p.isLoop = false;
            p.ReBuild();
  
        }
        else if (result.Count == 1)
        {
            p.PointEnd();

        }
        else
        {
            // The first piece replaces p's points. Each further piece becomes a copy of p added to
            // ps.
            p.vs = result[0];
            p.PointEnd();
            for (int i = 1; i < result.Count; i++)
            {
                Polygon poly = Polygon.Copy(p, false, false);

                poly.vs = result[i];

                poly.PointEnd();

                ps.Add(poly);
            }
        }
    }

    public static bool GetPolyOrientation(List<Vector3> vs)
    {
        // Clipper.Orientation returns true when the signed area is non-negative, so a reversed
        // list flips the result unless the area is zero.
        return Clipper.Orientation(ConvertToIntPointList(vs));
    }
    public static List<List<Vector3>> GetOutlineFromLine(List<Vector3> vs, float offset)
    {
        List<IntPoint> pts = ConvertToIntPointList(vs);
        var solution = new List<List<IntPoint>>();
        JoinType jt = JoinType.jtRound;
        EndType et = EndType.etOpenRound;
        // 2.0 is the miter limit; round joins and round ends apply to the open path.
        ClipperOffset co = new ClipperOffset(2.0, 0.25);//第二个值 步长.步长越短越平滑，但是影响执行效率
        co.AddPath(pts, jt, et);

        // The offset distance is scaled like the points. For example, offset 0.5 becomes 5000
        // units on each side, giving a band about 1.0 wide.
        co.Execute(ref solution, offset * scale);

        if (solution.Count == 0)
        {
            return null;
        }

        return ConvertToFloatPointLists(solution);
    }

    public static void ReOrderOutline(List<Vector3> outline, Vector3 target)
    {
        LoopData ld = new LoopData(outline.Count);
        ld.isLoop = true;
        Vector3 start = Vector3.zero;
        // Every edge is tested, so if target lies on several edges, the last one wins. start
        // becomes that edge's end vertex.
        for (int i = 0; i < outline.Count; i++)
        {
            int next = ld.NextNode(i);
            if (Utility.IsPointInLine(target, outline[i], outline[next]))
            {
                start = outline[next];
            }
        }
        // If no edge contains target, start stays at zero, and the list is rotated only when it
        // holds a point exactly at the origin.
        int index = outline.IndexOf(start);

        if (index != -1)
        {
            Debug.LogError(index);
            // The list is rotated in place so that start comes first. For example, [A,B,C,D] with
            // index 2 becomes [C,D,A,B].
            outline.AddRange(outline.GetRange(0, index));
            outline.RemoveRange(0, index);
        }

    }

    //get areas
    public static float GetArea(List<Vector3> vs)
    {
        // Divides by scale squared to return world units. For example, a unit square gives 1e8 /
        // 1e8 = 1, and the sign follows the orientation.
        double s = Clipper.Area(ConvertToIntPointList(vs));//面积可能为负
        return System.Convert.ToSingle(s) / (scale * scale);
    }

}
