/*
 * Checks a drawn outline for closure and for crossing edges. The constructor tags each point with
 * its index; CheckEndPoints asks IsLoop whether the ends meet, drops the repeated closing point,
 * then tests every pair of edges formed through GetNextIndex and adds each new crossing to the
 * caller's dictionary. Once isLoop is true, the last point wraps to the first.
 */
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;

public class EndPointFilter
{
    // 是否是环形状
    public bool isLoop;
    // 所有元素集合
    List<VectorIndex> vis;
    // 数据数量
    int length;

    // 端点过滤
    public EndPointFilter(List<Vector3> vs, bool isLoop)
    {
        vis = new List<VectorIndex>();
        for (int i = 0; i < vs.Count; i++)
        {
            vis.Add(new VectorIndex(vs[i], i));
        }
        length = vis.Count;
        this.isLoop = isLoop;
    }

    public List<Vector3> CheckEndPoints(ref bool loop, ref Dictionary<Vector3, int[]> intersCollection)
    {
        // 判断是否为环形状中竖线墙，在循环第一墙无法判断最有一条墙绘制完成完成
        if (!isLoop)
        {
            isLoop = IsLoop();
            if (isLoop)
            {
                // This only runs while isLoop was still false, so a later call never drops a
                // second point; loop reports the closure to the caller.
                vis.RemoveAt(vis.Count - 1);
                loop = true;
            }
        }
        float posz = vis[0].v.z;
        // 判断相交
        int nextIndex;
        for (int i = 0; i < vis.Count; i++)
        {
            nextIndex = GetNextIndex(i);

            for (int j = 0; j < vis.Count; j++)
            {
                int curIndex = GetNextIndex(j);
                if (nextIndex != -1 && curIndex != -1 && i != j)
                {
                    Vector3 ip = new Vector3();
                    int res = HomeTypeCore.GeometryLib.GetIntersection(vis[i].v, vis[nextIndex].v, vis[j].v, vis[curIndex].v, ref ip);
                    ip.z = posz;
                    // Adjacent edges meet at a shared endpoint, which is excluded. Each pair is
                    // tested in both orders, so ContainsKey keeps the first hit, stored as {i,
                    // nextIndex, j, curIndex}.
                    if (res == 1 && ip != vis[i].v && ip != vis[nextIndex].v && ip != vis[j].v && ip != vis[curIndex].v && !intersCollection.ContainsKey(ip))
                    {
                        intersCollection.Add(ip, new int[] { i, nextIndex, j, curIndex });
                    }
                }
            }
        }
        if (intersCollection.Count > 0)
        {
            Debug.LogError("处理相交情形");
        }

        List<Vector3> re = new List<Vector3>();
        foreach (VectorIndex vi in vis)
        {
            re.Add(vi.v);
        }
        return re;
    }
    #region 获取下一移动的值
    // 获取下一移动的值
    int GetNextIndex(int cur)
    {
        // With 4 points, index 3 gives 0 on a loop and -1 otherwise, because the open end starts
        // no edge.
        return cur + 1 > vis.Count - 1 ? isLoop ? 0 : -1 : cur + 1;
    }
    // 获取前一移动的值
    int GetPreIndex(int cur)
    {
        return cur - 1 < 0 ? isLoop ? vis.Count - 1 : -1 : cur - 1;
    }
    #endregion

    // 判断是否为环形状
    bool IsLoop()
    {
        if (length == 1)
        {
            return false;
        }
        // This is checked before the closing point is removed, so length still equals vis.Count
        // here.
        if ((vis[0].v - vis[length - 1].v).magnitude < Database.loopThreshold && vis.Count > 3)
        {
            return true;
        }
        return false;
    }
}
