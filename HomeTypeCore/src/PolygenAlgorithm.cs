/*
 * Helpers for polygon processing over indexed vertices. A comparer sorts VectorIndex items by
 * their angle field. A list-backed stack pushes and pops them and exports their positions or
 * indices from bottom to top. LoopData holds a list of node numbers and finds each node's
 * neighbours, wrapping around when isLoop is set. PolygonAlgorithm has no members.
 */
using System;
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

namespace HomeTypeCore
{
    public class PolygonAlgorithm
    {
       
    }
    /// <summary>
    /// 按角度大小排序
    /// </summary>
    public class AngleComparer : IComparer<VectorIndex>
    {
        /// <summary>
        /// Sorts in ascending order of angle, so it can be passed to List.Sort.
        /// </summary>
        public int Compare(VectorIndex x, VectorIndex y)
        {
            return x.angle.CompareTo(y.angle);
        }
    }
    //保存顶点及索引的栈
    public class VectorIndexStack
    {
        List<VectorIndex> stack;
        public VectorIndexStack()
        {
            stack = new List<VectorIndex>();
        }
        public void Push(VectorIndex v)
        {
            stack.Add(v);
        }
        /// <summary>
        /// Returns null instead of throwing when the stack is empty.
        /// </summary>
        public VectorIndex Pop()
        {
            VectorIndex topVector=null;
            if (stack.Count>0)
            {
                topVector = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
            }
            return topVector;
        }
        public VectorIndex GetTop()
        {
            if (stack.Count > 0)
                return stack[stack.Count - 1];
            return null;
        }
        /// <summary>
        /// Returns the item just below the top, or null when there are fewer than two items.
        /// </summary>
        public VectorIndex GetSecond()
        {
            if (stack.Count > 1)
                return stack[stack.Count - 2];
            return null;
        }
        /// <summary>
        /// Returns the internal list itself, bottom first, so any change the caller makes also
        /// changes the stack.
        /// </summary>
        public List<VectorIndex> OutStack()
        {
            return stack;
        }
        public List<Vector3> OutStackVector()
        {
            List<Vector3> vectors = new List<Vector3>();
            foreach (var item in stack)
            {
                vectors.Add(item.v);
            }
            return vectors;
        }
        public int[] OutIndex()
        {
            List<int> indexs = new List<int>();
            foreach (var item in stack)
            {
                indexs.Add(item.index);
            }
            return indexs.ToArray();
        }
    }
    public class LoopData
    {
        public List<int> nodes;
        public int Length { get { return nodes.Count; } }
        public bool isLoop = true;
        public LoopData(int length)
        {
            nodes = new List<int>();
            for (int i = 0; i < length; i++)
            {
                nodes.Add(i);
            }
        }
        /// <summary>
        /// Works on list positions 0..Length-1. When isLoop is true, position 0 wraps to Length-1;
        /// otherwise it returns -1.
        /// </summary>
        public int PreNode(int i)
        {
            return i - 1 < 0 ? (isLoop ? Length - 1 : -1) : i - 1;
        }
        public int NextNode(int i)
        {
            return i + 1 > Length - 1 ? (isLoop ? 0 : -1) : i + 1;
        }
        /// <summary>
        /// Counts NextNode steps from a to b. For example, on a loop of 5, a=3 and b=1 gives 3
        /// (3→4→0→1). On an open chain where b lies behind a, it stops at -1: a=3 and b=1 gives 2.
        /// </summary>
        public int DistanceForward(int a, int b)
        {
            if (a == b)
                return 0;
            int d = 0;
            do
            {
                d++;
                a = NextNode(a);
            } while (a != b && a != -1);
            return d;
        }
        /// <summary>
        /// On a loop, the node that reaches the other in fewer forward steps counts as earlier.
        /// With Length 5, a=1 and b=3 gives distances 2 and 3, so the result is -1. When both
        /// distances are equal, the result is 0.
        /// </summary>
        public int Compare(int a, int b)
        {
            if (a == b)
                return 0;
            if (!isLoop)
                return a.CompareTo(b);
            int distanceA = DistanceForward(a, b);
            int distanceB = DistanceForward(b, a);
            if (distanceA > distanceB)
            {
                return 1;
            }
            else if (distanceA < distanceB)
            {
                return -1;
            }
            return 0;
        }
        /// <summary>
        /// Inserts the next unused number (the current Length) at list position index. Existing
        /// numbers stay unchanged, and GetInsertIndex returns the position a number now has, or -1
        /// if it is absent.
        /// </summary>
        public void Insert(int index)
        {
            nodes.Insert(index, Length);
        }
        public int GetInsertIndex(int old)
        {
            return nodes.IndexOf(old);
        }
    }
}
