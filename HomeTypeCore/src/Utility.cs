/*
 * Collects static helpers for a Unity program: copying, moving, rotating and mirroring vertex
 * lists, parsing and formatting comma and semicolon separated values, page-number windows, XML
 * serialization, texture scaling and screen capture, cursor snapping to polygon vertices and
 * segments, resolving raycast hits to model parts, and outlining bounds with lines. Most methods
 * stand alone, but two threads tie them together. The 12-point array from GetBoundsVertices(b,
 * true) is indexed at 8 to 11 by GetWorldToScreen and DrawAxisLine. Text written by GetToString,
 * ColorToString and Vector3ToString is read back by ParseVector, ParseColor and ParseStringValue.
 * The only shared state is the static anysub field, and many methods return null, an empty string
 * or Vector3.zero when Core.Allow() is false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;
using System.Security.Cryptography;
using System.Linq;
using UnityEngine;

namespace HomeTypeCore
{
    /// <summary>
    /// Every member is static; in this class the only mutable field is anysub, and only FindAnySub
    /// writes it.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Set by FindAnySub when a name matches; a search that finds nothing leaves whatever value
        /// an earlier search stored.
        /// </summary>
        public static Transform anysub;
        #region 顶点转换列表

        /// <summary>
        /// 复制一个顶点列表集
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static List<List<Vector3>> CopyVectorList(List<List<Vector3>> s)
        {
            // Each inner list is copied through the List<Vector3> overload, so the result shares
            // no list with s and edits to it never reach s; a null s or null inner list throws
            // when enumerated.
            List<List<Vector3>> n = new List<List<Vector3>>();
            foreach (List<Vector3> i in s)
            {
                n.Add(CopyVectorList(i));
            }
            return n;
        }

        /// <summary>
        /// 复制一个顶点列表
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static List<Vector3> CopyVectorList(List<Vector3> s)
        {
            List<Vector3> n = new List<Vector3>();
            foreach (Vector3 p in s)
            {
                n.Add(p);
            }
            return n;
        }

        /// <summary>
        /// 复制一个顶点列表
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Vector3[] CopyVectorList(Vector3[] s)
        {
            // Unlike the two list overloads, which throw on null, this overload passes null
            // through.
            if (s == null)
                return null;
            Vector3[] n = new Vector3[s.Length];
            for (int i = 0; i < s.Length; i++)
            {
                n[i] = s[i];
            }
            return n;
        }




        #endregion


        #region 字符串解析

        public static string GetNumber(string par)
        {
            if (!Core.Allow()) return "";
            string temp = par;
            // Deletes every non-digit and joins what is left, so "a1b23c" gives "123" and text
            // without digits gives an empty string.
            temp = Regex.Replace(temp, @"[^\d]*", "");
            return temp;
        }

        /// <summary>
        /// 从字符串中提取数字
        /// </summary>
        /// <param name="par"></param>
        /// <returns></returns>
        public static int[] GetNumberArray(string par)
        {
            // Each maximal run of digits becomes one element, so "a1b23" gives {1, 23}; a minus
            // sign is not captured, so "-5" gives {5}, and a run too long for int makes int.Parse
            // throw OverflowException.
            MatchCollection mc = Regex.Matches(par, @"(\d+)");
            int[] ints = new int[mc.Count];
            for (int i = 0; i < mc.Count; i++)
            {
                ints[i] = int.Parse(mc[i].Value);
            }
            return ints;
        }

        public static string GetValueAnd(string strStart, string strEnd, string text)
        {
            if (!Core.Allow()) return "";
            if (string.IsNullOrEmpty(text)) return "";

            // strStart and strEnd go into the pattern as regex text, so any metacharacters in them
            // must already be escaped. The greedy leading .* makes the match use the last strStart
            // that still has a strEnd after it, and the lazy content stops at the first strEnd
            // after that: with start \[ and end \] on "a[1]b[2]c" the result is "2". Singleline
            // lets . cross newlines, and when nothing matches the content group is empty, so "" is
            // returned.
            string spatton = "^.*" + strStart + "(?<content>.+?)" + strEnd + ".*$";
            Regex reg = new Regex(spatton, RegexOptions.Singleline);

            Match mh = reg.Match(text);

            return mh.Groups["content"].Value;
        }
        #endregion

        #region 分页计算

        public static void GetPageRange(int curPage, int totlePage, int showPage, ref int start, ref int end)
        {
            int startTag = 0;
            int endTag = 0;
            // Centres a window of showPage pages on each side of curPage. With total 20 and show
            // 2: page 5 gives 3..7; page 1 gives 1..5, the window shifted to the start; page 19
            // gives 16..20, shifted to the end. When both ends overflow, the b < 1 branch wins and
            // end is clipped to totlePage, so total 3 always gives 1..3.
            int b = curPage - showPage;
            int f = curPage + showPage;
            if (b >= 1 && f <= totlePage)
            {
                startTag = b;
                endTag = f;
            }
            else if (b < 1)
            {
                startTag = 1;
                endTag = Mathf.Min(totlePage, showPage * 2 + 1);
            }
            else if (f > totlePage)
            {
                endTag = totlePage;
                startTag = Mathf.Max(1, totlePage - showPage * 2);
            }

            start = startTag;
            end = endTag;
        }

        /// <summary>
        /// 
        /// 获取分页按钮数
        /// </summary>
        /// <param name="curPage"></param>
        /// <param name="totlePage"></param>
        /// <param name="p"></param>
        /// <param name="ps"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        public static List<GameObject> SetPageCodes(int curPage, int totlePage, int showPage, GameObject p, GameObject ps, ref int start)
        {
            // Uses the same window as GetPageRange, then instantiates one button per page in it,
            // cloning ps for curPage and p for every other page. Each clone is named with its
            // zero-based page index, so page 3 becomes "2", and start receives the first page
            // number of the window. The clones are not parented here.
            int startTag = 0;
            int endTag = 0;
            int b = curPage - showPage;
            int f = curPage + showPage;
            if (b >= 1 && f <= totlePage)
            {
                startTag = b;
                endTag = f;
            }
            else if (b < 1)
            {
                startTag = 1;
                endTag = Mathf.Min(totlePage, showPage * 2 + 1);
            }
            else if (f > totlePage)
            {
                endTag = totlePage;
                startTag = Mathf.Max(1, totlePage - showPage * 2);
            }
            start = startTag;
            List<GameObject> l = new List<GameObject>();
            for (int i = startTag; i <= endTag; i++)
            {
                GameObject pp = null;
                if (curPage == i)
                {
                    pp = (GameObject)UnityEngine.GameObject.Instantiate(ps);
                }
                else
                {
                    pp = (GameObject)UnityEngine.GameObject.Instantiate(p);
                }
                pp.name = (i - 1).ToString();
                l.Add(pp);
            }
            if (!Core.Allow()) return null;
            return l;
        }
        #endregion


        public static string FormDataToString(byte[] data)
        {
            if (!Core.Allow()) return "";
            // Encoding.Default depends on the runtime platform, so the same bytes can decode
            // differently on another machine and differently from the UTF-8 decoding in
            // GetXMLString.
            return System.Text.Encoding.Default.GetString(data);
        }

        #region 查找

        public static GameObject FindWithID(int id)
        {
            if (!Core.Allow()) return null;
            // Compares Unity instance IDs against every active GameObject that FindObjectsOfType
            // returns, so the cost grows with scene size; null is returned when no object has the
            // ID.
            var objs = (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
            foreach (GameObject i in objs)
            {
                if (i.GetInstanceID() == id)
                    return i;
            }
            return null;
        }
        public static GameObject FindWithID(string id)
        {
            // An unparsable id becomes 0 through ParseInt, so the search then looks for instance
            // ID 0.
            return FindWithID((int)ParseInt(id));
        }
        #endregion


        #region 三角面

        public static List<Vector3> TriangleToParallelogram(List<Vector3> vs)
        {
            if (!Core.Allow()) return null;
            // For exactly three points, a fourth is added at v2 + (v0 - v1): v0 (1,0,0), v1
            // (0,0,0), v2 (0,1,0) give (1,1,0), which closes a parallelogram in which v1 to v2
            // runs parallel to v0 to the new point. Any other count returns an unchanged copy.
            List<Vector3> che = CopyVs(vs);
            if (vs.Count == 3)
            {
                Vector3 p0 = (che[0] - che[1]);
                Vector3 p = MovePointAlongDir(che[2], p0, p0.magnitude);
                che.Add(p);
            }
            return che;
        }
        #endregion

        #region 三角面反向

        public static int[] ReverseMeshTriangles(int[] triangles)
        {
            if (!Core.Allow()) return null;
            List<int> tris = new List<int>();
            // Swapping the first and third index of each triple flips its winding, and with it the
            // side Unity renders as front: {0,1,2, 2,3,0} becomes {2,1,0, 0,3,2}. Indices past the
            // last full triple are dropped.
            for (int i = 0; i < triangles.Length / 3; i++)
            {
                tris.Add(triangles[i * 3 + 2]);
                tris.Add(triangles[i * 3 + 1]);
                tris.Add(triangles[i * 3]);
            }
            return tris.ToArray();
        }
        #endregion


        #region 偏差比较

        static public Bounds SegmentToBounds(Vector3 p0, Vector3 p1)
        {
            Bounds b = new Bounds();
            // Component-wise min and max make the box independent of point order: p0 (2,0,5) and
            // p1 (1,3,0) give min (1,0,0) and max (2,3,5).
            b.SetMinMax(Vector3.Min(p0, p1), Vector3.Max(p0, p1));
            return b;
        }
        static public Color RandomColor()
        {
            // Each of r, g and b is drawn independently between 0.5 and 0.9 with alpha 1, so no
            // channel is ever near black or full intensity.
            return new Color()
                   {
                       r = UnityEngine.Random.Range(0.5f, 0.9f),
                       g = UnityEngine.Random.Range(0.5f, 0.9f),
                       b = UnityEngine.Random.Range(0.5f, 0.9f),
                       a = 1

                   };
        }

        #endregion

        #region XmlByte

        /// <summary>
        /// 将XMLDocument 转化成数据流
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static byte[] GetXMLByte(XmlDocument doc)
        {
            if (!Core.Allow()) return null;
            byte[] result = null;
            MemoryStream stream = new MemoryStream();
            // A null encoding makes XmlTextWriter write UTF-8, which GetXMLString depends on when
            // it decodes. Close flushes the writer into the stream before ToArray copies it out;
            // if WriteContentTo throws, the writer is still disposed and the exception propagates.
            XmlTextWriter myXmlTDoc = new XmlTextWriter(stream, null);
            try
            {
                myXmlTDoc.Formatting = Formatting.Indented;
                doc.WriteContentTo(myXmlTDoc);
                myXmlTDoc.Close();
                result = stream.ToArray();
            }
            finally
            {
                if (myXmlTDoc != null)
                    ((IDisposable)myXmlTDoc).Dispose();
            }
            return result;
        }

        public static string GetXMLString(XmlDocument doc)
        {
            if (!Core.Allow()) return "";
            string result = "";
            MemoryStream stream = new MemoryStream();
            XmlTextWriter myXmlTDoc = new XmlTextWriter(stream, null);
            try
            {
                myXmlTDoc.Formatting = Formatting.Indented;
                doc.WriteContentTo(myXmlTDoc);
                myXmlTDoc.Close();
                var datas = stream.ToArray();
                // Decodes with UTF-8 to match the encoding the writer used when given a null
                // encoding.
                result = System.Text.Encoding.UTF8.GetString(datas);
            }
            finally
            {
                if (myXmlTDoc != null)
                    ((IDisposable)myXmlTDoc).Dispose();
            }
            return result;
        }

        #endregion


        #region 纹理

        public static Texture2D ScaleTex(Texture2D tex, int w2, int h2)
        {
            if (!Core.Allow()) return null;
            int w1 = tex.width;
            int h1 = tex.height;
            // When the size already matches, tex itself is returned rather than a copy, so
            // destroying the result then destroys tex. Otherwise a new RGB24 texture is built, so
            // alpha is dropped, using nearest-neighbour sampling when tex has point filtering and
            // bilinear sampling otherwise. GetPixels requires tex to be readable.
            if (w2 == w1 && h2 == h1)
            {

                return tex;
            }
            var pix = tex.GetPixels();

            Color[] newpix = new Color[w2 * h2];
            var result = new Texture2D(w2, h2, TextureFormat.RGB24, false);
            // Source pixels per destination pixel: scaling a 200-wide row to 100 gives 2, so
            // destination column 7 reads source column 14.
            float invWidth = ((float)w1) / w2;
            float invHeight = ((float)h1) / h2;
            int row, pixIndex, cags;
            if (tex.filterMode == FilterMode.Point)
            {
                for (int yIndex = 0; yIndex < h2; ++yIndex)
                {
                    row = Mathf.FloorToInt(invHeight * yIndex);
                    cags = row * w1;
                    pixIndex = yIndex * w2;
                    for (var xIndex = 0; xIndex < w2; ++xIndex)
                    {
                        newpix[pixIndex + xIndex] = pix[Mathf.FloorToInt(cags + (invWidth * xIndex))];
                    }
                }
            }
            else
            {
                // The step is (w1 - 1) / w2, which keeps posIoftX + 1 inside the row for every
                // destination column: w1 = 5 and w2 = 10 give 0.4, so column 9 maps to 3.6 and
                // blends source columns 3 and 4 with weight 0.6. The same applies to rows through
                // offsetY.
                float offsetX = 1f / ((float)w2 / (w1 - 1));
                float offsetY = 1f / ((float)h2 / (h1 - 1));
                for (var yIndex = 0; yIndex < h2; ++yIndex)
                {
                    //得到折算坐标对应的y坐标
                    int posIoftY = (int)(yIndex * offsetY);
                    int index1 = posIoftY * w1;
                    int index2 = (posIoftY + 1) * w1;
                    pixIndex = yIndex * w2;
                    for (var xIndex = 0; xIndex < w2; ++xIndex)
                    {
                        // 得到折算坐标对应的x坐标
                        int posIoftX = (int)(xIndex * offsetX);
                        Color tl = pix[index1 + posIoftX];
                        Color tr = pix[index1 + posIoftX + 1];
                        Color bl = pix[index2 + posIoftX];
                        Color br = pix[index2 + posIoftX + 1];
                        float xxxx = ((xIndex * offsetX) - posIoftX);
                        // Blends across x within the upper and lower source rows first, then
                        // blends those two results by the fractional part of the y position.
                        newpix[pixIndex + xIndex] = Color.Lerp(Color.Lerp(tl, tr, xxxx), Color.Lerp(bl, br, xxxx), (yIndex * offsetY) - posIoftY);
                    }
                }
            }
            // Apply uploads the pixel array so that the new texture shows the scaled image.
            result.SetPixels(newpix);
            result.Apply();
            return result;
        }


        public static byte[] ReadScreen(int snapshotWidth)
        {
            if (!Core.Allow()) return null;
            try
            {
                // ReadPixels copies from the render target that is active at the time of the call,
                // so the capture shows the full screen image only when called after the frame has
                // rendered. The height keeps the screen aspect: a 1920x1080 screen with
                // snapshotWidth 480 gives 480x270. Any exception, including one from ScaleTex or
                // PNG encoding, yields null.
                int width = Screen.width;
                int height = Screen.height;
                Texture2D screenTex = new Texture2D(width, height, TextureFormat.RGB24, false);
                screenTex.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
                screenTex.Apply();
                float rate = (float)Screen.height / (float)Screen.width;
                int w = snapshotWidth;
                int h = (int)(w * rate);
                byte[] screenData = ScaleTex(screenTex, w, h).EncodeToPNG();
                // The PNG bytes are already encoded, so destroying screenTex here leaves
                // screenData intact even when ScaleTex returned screenTex unchanged.
                GameObject.Destroy(screenTex);
                return screenData;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        public static List<Vector3> InsertRange(List<Vector3> old, int index, List<Vector3> inserts)
        {
            if (!Core.Allow()) return null;
            // Inserts the new points in their given order at index, skipping any point already in
            // the list, including ones inserted earlier in this loop. Old [A,B,C] with index 1 and
            // inserts [D,A,E] gives [A,D,E,B,C]. Existing points are skipped by exact value, not
            // within a tolerance.
            List<Vector3> news = CopyVs(old);
            foreach (Vector3 p in inserts)
            {
                if (news.Contains(p) == false)
                {
                    news.Insert(index, p);
                    index++;
                }
            }
            return news;
        }


        #region  比较相等

        public static bool IsVector3Equal(Vector3 a, Vector3 b, float deviation)
        {
            // The points are equal when their distance is below 1 / deviation.
            return IsFloatEqual((a - b).magnitude, 0, deviation);
        }

        public static bool IsFloatEqual(float a, float b, float deviation)
        {
            // deviation is the reciprocal of the tolerance: deviation 100 accepts differences
            // below 0.01, and a larger deviation is stricter. A deviation of 0 makes the bound
            // infinite, so every finite pair compares equal.
            if (Mathf.Abs(a - b) < 1 / deviation)
            {
                return true;
            }
            return false;
        }

        public static bool RectContains(Rect a, Rect b)
        {
            // b counts as inside a only when all four of its corners pass a.Contains.
            List<Vector2> pos = new List<Vector2>();
            pos.Add(new Vector2(b.xMin, b.yMin));
            pos.Add(new Vector2(b.xMax, b.yMin));
            pos.Add(new Vector2(b.xMax, b.yMax));
            pos.Add(new Vector2(b.xMin, b.yMax));
            foreach (var i in pos)
            {
                if (false == a.Contains(i)) return false;
            }
            return true;
        }
        #endregion


        #region 顶点加载

        public static List<Vector3> CopyVs(List<Vector3> vs)
        {
            if (!Core.Allow()) return null;
            List<Vector3> newVs = new List<Vector3>();
            foreach (Vector3 i in vs) newVs.Add(i);
            return newVs;
        }
        public static List<Vector3> CopyVs(List<Vector3> vs, Vector3 offset)
        {
            if (!Core.Allow()) return null;
            List<Vector3> newVs = new List<Vector3>();
            // Translates every point by offset: (1,2,0) with offset (0,0,5) gives (1,2,5). The
            // input list is not changed.
            foreach (Vector3 i in vs) newVs.Add(i + offset);
            return newVs;
        }
        public static void FindChildSetLayer(Transform obj, int layer)
        {
            // Recurses depth-first, so every descendant receives the layer, not only the direct
            // children.
            obj.gameObject.layer = layer;
            foreach (Transform i in obj)
            {
                FindChildSetLayer(i, layer);
            }
        }


        public static Vector3[] RotateVS(Vector3[] vs, float angle, Vector3 center)
        {
            // Rotates each point about an axis along -Z through center, leaving z unchanged: with
            // center at the origin and angle 90, (1,0,0) becomes (0,-1,0). The array overload
            // returns a new array and the list overload a new list.
            Quaternion q = Quaternion.AngleAxis(angle, -Vector3.forward);
            List<Vector3> newFaceVs = new List<Vector3>();
            foreach (var p in vs)
            {
                newFaceVs.Add(q * (p - center) + center);
            }
            return newFaceVs.ToArray();
        }
        public static List<Vector3> RotateVS(List<Vector3> vs, float angle, Vector3 center)
        {
            Quaternion q = Quaternion.AngleAxis(angle, -Vector3.forward);
            List<Vector3> newFaceVs = new List<Vector3>();
            foreach (var p in vs)
            {
                newFaceVs.Add(q * (p - center) + center);
            }
            return newFaceVs;
        }

        public static List<Vector3> RotateVSByY(Vector3[] vs, float angle, Vector3 center)
        {
            // Rotates each point about an axis along -Y through center, leaving y unchanged: with
            // center at the origin and angle 90, (1,0,0) becomes (0,0,1).
            Quaternion q = Quaternion.AngleAxis(angle, -Vector3.up);
            List<Vector3> newFaceVs = new List<Vector3>();
            foreach (var p in vs)
            {
                newFaceVs.Add(q * (p - center) + center);
            }
            return newFaceVs;
        }


        public static List<Vector3> MirrorVS(List<Vector3> vs, Vector3 asix)
        {
            if (!Core.Allow()) return null;
            // Only Vector3.right is handled: each x is mirrored across the x of the centre from
            // GeometryLib.GetPolyCentreOfGravity, so with center.x 2 a point at x 5 moves to x -1.
            // Any other axis returns an empty list.
            Vector3 center = GeometryLib.GetPolyCentreOfGravity(vs.ToArray());
            List<Vector3> back = new List<Vector3>();
            if (asix == Vector3.right)
            {
                foreach (var p0 in vs)
                {
                    var p = p0;
                    p.x = center.x - (p.x - center.x);
                    back.Add(p);
                }
                // Mirroring reverses the polygon's winding, and reversing the list turns it back
                // to the original direction.
                back.Reverse();
            }
            return back;
        }

        #endregion

        public static Vector2 GetRank(int index, Vector2 size, int row, int column, float rowSpace, float columnSpace)
        {
            //列
            int cu = index % column;
            //行
            int cr = index / column;
            // Lays items out row by row with columns going right and rows going down as negative
            // y: index 7 with 3 columns is column 1, row 2, at x = size.x + columnSpace and y = -2
            // * (size.y + rowSpace).
            float x = (size.x + columnSpace) * cu;
            float y = -(size.y + rowSpace) * cr;
            return new Vector2(x, y);
        }

        static public Vector3[] GetSuperpositionPoints(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1)
        {
            if (!Core.Allow()) return null;
            List<Vector3> vs = new List<Vector3>();
            vs.Add(a0);
            vs.Add(a1);
            vs.Add(b0);
            vs.Add(b1);
            // Takes four points, finds the pair that spans the widest angle seen from a0 moved to
            // z = 1, and returns the other two. For collinear points in the z = 0 plane, the
            // outermost pair spans the widest angle, so the inner two remain: a0 (0,0,0), a1
            // (4,0,0), b0 (2,0,0) and b1 (6,0,0) give a1 and b0, the stretch where the two
            // segments overlap.
            Vector3 currentUnitdir = a0;
            currentUnitdir.z = 1;
            float maxAngle = float.NegativeInfinity;
            //获取最大夹角的两个端点
            Vector3 maxPoint0 = Vector3.zero;
            Vector3 maxPoint1 = Vector3.zero;
            for (int i = 0; i < vs.Count; i++)
            {
                // Each unordered pair is tested once; because the test is strictly greater, the
                // first pair found keeps the lead when angles are equal.
                for (int j = vs.Count - 1; j >= i; j--)
                {
                    if (i == j)
                    {
                        continue;
                    }
                    float L_Angle = Vector3.Angle(vs[i] - currentUnitdir, vs[j] - currentUnitdir);
                    if (L_Angle > maxAngle)
                    {
                        maxAngle = L_Angle;
                        maxPoint0 = vs[i];
                        maxPoint1 = vs[j];
                    }
                }
            }
            // Remove deletes the first equal element, so the widest pair's two points leave the
            // list and the remaining two are returned in their original order.
            vs.Remove(maxPoint0);
            vs.Remove(maxPoint1);
            return vs.ToArray();
        }

        /// <summary>
        /// 移动一定距离
        /// </summary>
        public static Vector3 MovePointAlongDir(Vector3 p, Vector3 dir, float len)
        {
            if (!Core.Allow()) return Vector3.zero;
            // Moves p by len along dir's direction: p (1,0,0), dir (0,3,0) and len 2 give (1,2,0).
            // A zero-length dir normalizes to zero, so p comes back unchanged.
            dir.Normalize();
            dir *= len;
            return dir + p;
        }

        public static Rect GetRenderInSceneRect(Camera camera, Bounds bounds)
        {
            // Projects the eight box corners with WorldToScreenPoint and takes their extent,
            // giving the smallest screen rectangle that covers the box. The rect's y is set to
            // yMax, the top edge in Unity screen space where y grows upward, while its height is
            // still yMax - yMin.
            Rect boundsRect = new Rect();
            //世界小窗口的坐标 
            Vector2 screenwindowPos = camera.WorldToScreenPoint(bounds.center);
            Vector3[] boundsVertices = GetBoundsVertices(bounds);
            //之前得到的世界坐标集合 
            Vector2[] screenVerticesPos = new Vector2[8];
            for (int i = 0; i < boundsVertices.Length; i++)
            {
                screenVerticesPos[i] = camera.WorldToScreenPoint(boundsVertices[i]); //获取屏幕坐标
            }
            float xMin = float.PositiveInfinity; //用MAX_VALUE 防止不能包含其他的点 
            float yMin = float.PositiveInfinity;
            float xMax = float.NegativeInfinity;
            float yMax = float.NegativeInfinity;
            for (int i = 0; i < screenVerticesPos.Length; i++)
            {
                xMin = Mathf.Min(xMin, screenVerticesPos[i].x);
                yMin = Mathf.Min(yMin, screenVerticesPos[i].y);
                xMax = Mathf.Max(xMax, screenVerticesPos[i].x);
                yMax = Mathf.Max(yMax, screenVerticesPos[i].y);
            }
            boundsRect.Set(xMin, yMax, xMax - xMin, yMax - yMin);
            return boundsRect;
        }

        public static Vector3[] GetBoundsVertices(Bounds b, bool includeXYZ)
        {
            // With includeXYZ, four points are appended at indices 8 to 11: the box centre, then
            // one end point along each of +X, +Y and +Z. Averaging o[0] with o[5], o[2] and o[7]
            // gives the centres of the +X, +Y and +Z faces, which fix the three directions.
            // GetWorldToScreen and DrawAxisLine read these indices.
            Vector3[] o = GetBoundsVertices(b);
            if (includeXYZ)
            {
                List<Vector3> all = new List<Vector3>();
                all.AddRange(o);
                Vector3 center = (o[0] + o[6]) * 0.5f;
                Vector3 xAxis = (o[0] + o[5]) * 0.5f;
                Vector3 yAxis = (o[0] + o[2]) * 0.5f;
                Vector3 zAxis = (o[0] + o[7]) * 0.5f;
                // The axis length is the largest half-extent but at least 1, so a flat or tiny box
                // still gets visible axes: extents (0.2, 3, 0.5) give 3.
                float axisLength = Mathf.Max(1f, Mathf.Max(b.extents.x, Mathf.Max(b.extents.y, b.extents.z)));
                xAxis = MovePointAlongDir(center, xAxis - center, axisLength);
                yAxis = MovePointAlongDir(center, yAxis - center, axisLength);
                zAxis = MovePointAlongDir(center, zAxis - center, axisLength);
                all.Add(center);
                all.Add(xAxis);
                all.Add(yAxis);
                all.Add(zAxis);
                return all.ToArray();
            }
            return o;
        }
        static public Vector3[] GetBoundsVertices(Bounds b)
        {
            if (!Core.Allow()) return null;
            // Indices 0 to 3 lie on the top face (y = max) and 4 to 7 on the bottom face, with
            // point i directly above point i + 4; 0 is max and 6 is min. DrawBoundLine and the
            // axis points built in the overload above rely on this order.
            return new[] {
                     b.max,   // 0 // 1
                     b.max-Vector3.forward*b.size.z,   // 1 // 0
                     b.min+Vector3.up*b.size.y,  // 2 // 3
                     b.max-Vector3.right*b.size.x,  // 3 // 2
                     b.max-Vector3.up*b.size.y,  // 4 // 5
                     b.min+Vector3.right*b.size.x,  // 5 // 4
                     b.min,  // 6 // 7
                     b.min+Vector3.forward*b.size.z   // 7 // 6
                };
        }

        #region 吸附

        public static Vector3 MouseCatch(Vector3 mpos, List<List<Vector3>> polysvs, List<List<PolySegment>> polysseg, float snapRadius, out VectorIndex minXPoint, out VectorIndex minYPoint)
        {
            Vector3 retpos = mpos;
            // Flattens all polygons into VectorIndex entries that record each vertex with its
            // position j in the polygon and the polygon number i, so the out values can identify
            // the vertex that was matched.
            List<VectorIndex> points = new List<VectorIndex>();
            for (int i = 0; i < polysvs.Count; i++)
            {
                for (int j = 0; j < polysvs[i].Count; j++)
                {
                    points.Add(new VectorIndex(polysvs[i][j], j, i));
                }
            }

            minXPoint = null;

            // The x and y checks are independent: the last vertex in list order within snapRadius
            // on x wins, not the nearest one. The same holds for y below, and the two can come
            // from different vertices.
            foreach (VectorIndex vi in points)
            {
                float tx = Mathf.Abs(mpos.x - vi.v.x);

                if (tx < snapRadius)
                {
                    minXPoint = vi;
                }
            }
            minYPoint = null;

            foreach (VectorIndex vi in points)
            {
                float ty = Mathf.Abs(mpos.y - vi.v.y);

                if (ty < snapRadius)
                {
                    minYPoint = vi;
                }
            }



            if (minXPoint != null)
            {
                retpos.x = minXPoint.v.x;
            }
            if (minYPoint != null)
            {
                retpos.y = minYPoint.v.y;
            }
            // Segments are tried only when no vertex matched on either axis. The foot point is
            // computed with z zeroed and mpos.z is put back on the result; the first segment
            // within snapRadius ends both loops, and null segment lists are skipped.
            if (minXPoint == null && minYPoint == null)
            {
                Vector3 tmpos = mpos;
                tmpos.z = 0;
                bool isBreak = false;
                for (int i = 0; i < polysseg.Count; i++)
                {
                    if (polysseg[i] != null)
                    {
                        for (int j = 0; j < polysseg[i].Count; j++)
                        {
                            Vector3 hitpoint = GeometryLib.GetFootpoint(tmpos, polysseg[i][j].p0.v, polysseg[i][j].p1.v);
                            if ((tmpos - hitpoint).magnitude < snapRadius)
                            {
                                retpos = hitpoint;
                                retpos.z = mpos.z;
                                isBreak = true;
                                break;
                            }
                        }
                    }
                    if (isBreak)
                    {
                        break;
                    }
                }
            }
            return retpos;
        }

        public static Vector3 CatchPositionStraight(Vector3 mPos, Vector3 last, List<List<Vector3>> polysvs, float snapRadius, out VectorIndex minXPoint, out VectorIndex minYPoint)
        {
            // Keeps the move straight from last: the axis with the larger change stays free and
            // the other is set to last's value. The free coordinate is then snapped to vertices
            // within snapRadius, and only the matching out value can be non-null.
            List<VectorIndex> points = new List<VectorIndex>();
            for (int i = 0; i < polysvs.Count; i++)
            {
                for (int j = 0; j < polysvs[i].Count; j++)
                {
                    points.Add(new VectorIndex(polysvs[i][j], j, i));
                }
            }

            VectorIndex tmp;

            minXPoint = null;
            minYPoint = null;

            float deltaX = Mathf.Abs(mPos.x - last.x);
            float deltaY = Mathf.Abs(mPos.y - last.y);


            // Equal changes fall to the vertical branch, so a perfect diagonal move keeps x and
            // moves along y.
            if (deltaX > deltaY)
            {
                mPos.y = last.y;
                foreach (var vi in points)
                {
                    tmp = vi;
                    float tx = Mathf.Abs(mPos.x - tmp.v.x);

                    if (tx < snapRadius)
                    {
                        minXPoint = tmp;
                        // mPos.x changes inside the loop, so later vertices are compared against
                        // the already snapped value, and the last vertex within reach of that
                        // moving value wins. Example: last (0,0), mPos (5,1), a vertex at x 5.2
                        // and radius 0.5 give (5.2, 0).
                        mPos.x = tmp.v.x;
                    }
                }
            }
            else
            {
                mPos.x = last.x;
                foreach (var vi in points)
                {
                    tmp = vi;
                    float ty = Mathf.Abs(mPos.y - tmp.v.y);
                    if (ty < snapRadius)
                    {
                        minYPoint = tmp;
                        mPos.y = tmp.v.y;
                    }
                }
            }
            if (!Core.Allow()) return Vector3.zero;
            return mPos;
        }
        #endregion






        #region 键值解析

        static public Dictionary<string, List<string>> ParseKeyValueRegex(string str)
        {
            if (!Core.Allow()) return null;
            Dictionary<string, List<string>> tempKeyValues = new Dictionary<string, List<string>>();

            // Matches a bracketed group that may hold one level of inner brackets. Semicolons
            // inside such groups are replaced with | so the split below keeps them inside the
            // value.
            Regex reg = new Regex(@"\([^()]*(\([^()]*\)[^()]*)*\)");
            MatchCollection mc = reg.Matches(str);
            foreach (Match i in mc)
            {
                string temp = i.ToString().Replace(";", "|");
                str = str.Replace(i.ToString(), temp);
            }

            // Example: "a=1;b=(x;y);a=2" gives a = ["1","2"] and b = ["x;y"]. Entries split at the
            // first =, keys and values are trimmed, and entries without = or with nothing before
            // it are ignored.
            string[] keyAndValues = str.Split(';');
            foreach (string i in keyAndValues)
            {
                int index = i.IndexOf("=");

                if (index > 0)
                {
                    string key = i.Substring(0, index).Trim();
                    string value = i.Substring(index + 1).Trim();
                    if (key != "")
                    {
                        // | was standing in for ; inside brackets, and every | in the value,
                        // including one present in the original text, becomes ;. One outer bracket
                        // pair is then stripped when the value both starts and ends with one.
                        value = value.Replace("|", ";");
                        if (value.IndexOf("(") == 0 && value.LastIndexOf(")") == value.Length - 1) value = value.Substring(1, value.Length - 2);

                        if (tempKeyValues.ContainsKey(key))
                        {
                            tempKeyValues[key].Add(value);
                        }
                        else
                        {
                            List<string> temp = new List<string>();
                            temp.Add(value);
                            tempKeyValues.Add(key, temp);
                        }
                    }
                }
            }
            return tempKeyValues;
        }
        #endregion
        #region 查找

        static public Transform TransformFind(Transform t, string subpath)
        {
            // An empty subpath returns t itself; otherwise Transform.Find resolves it as a
            // slash-separated path relative to t and returns null when it is not found.
            if (subpath == "") return t;
            return t.Find(subpath);
        }

        static public List<Transform> TransformFindVague(Transform t, string subpath)
        {
            if (!Core.Allow()) return null;
            List<Transform> l = new List<Transform>();
            // Only the direct children of t are checked, and a child matches when its name
            // contains subpath anywhere.
            if (subpath == "") l.Add(t);
            else
            {
                foreach (Transform i in t)
                {
                    if (i.name.IndexOf(subpath) >= 0) l.Add(i);
                }
            }
            return l;
        }
        /// <summary>
        /// 查找子物体
        /// </summary>
        /// <param name="t"></param>
        /// <param name="subName"></param>
        /// <returns></returns>
        static public Transform FindAnySub(Transform t, string subName)
        {
            // Searches in pre-order: each child is compared before its own subtree is searched, so
            // a deep match inside an earlier child wins over a direct child that comes later.
            foreach (Transform i in t)
            {
                if (i.name == subName)
                {
                    anysub = i;
                    return i;
                }
                // A deep match is returned as soon as it is found. The static anysub field also
                // holds the last match. Null is returned when nothing matches.
                if (i.childCount > 0)
                {
                    Transform found = FindAnySub(i, subName);
                    if (found != null) return found;
                }
            }
            return null;
        }
        #endregion
        static public Dictionary<string, Material> GetAllMaterials(GameObject obj, List<string> sub)
        {
            if (!Core.Allow()) return null;
            Dictionary<string, Material> mats = new Dictionary<string, Material>();
            foreach (string i in sub)
            {
                // Each subpath must resolve to an object with a renderer, or the lookup throws.
                // Materials are keyed by name, and the first one seen with a given name is kept
                // while later ones with that name are skipped.
                Transform t = Utility.TransformFind(obj.transform, i);
                Material[] m = t.renderer.sharedMaterials;
                foreach (Material j in m)
                {
                    if (false == mats.ContainsKey(j.name))
                    {
                        mats.Add(j.name, j);
                    }
                }
            }
            return mats;
        }



        #region 选中

        static public GameObject GetModelObject(RaycastHit hit)
        {
            if (!Core.Allow()) return null;
            GameObject subObject = null;
            GameObject objectTag = null;

            // Only hits on a MeshCollider count. The walk climbs to the ancestor whose parent is
            // the scene root, so a hit on a direct child of the root returns that child, and a hit
            // on a root object itself returns null.
            if (hit.collider != null && hit.collider as MeshCollider != null) subObject = hit.transform.gameObject;

            if (subObject != null)
            {
                Transform t = subObject.transform;
                var root = t.root;
                while (t.parent != null)
                {
                    if (t.parent == root)
                    {
                        objectTag = t.gameObject;
                        break;
                    }
                    t = t.parent;
                }
            }
            return objectTag;
        }
        #endregion


        static public Quaternion LookAtRotation(Transform obj, Vector3 target)
        {
            Vector3 relativePos = target - obj.position;
            // FromToRotation turns obj.forward onto the direction to target; multiplying it before
            // obj.rotation applies that turn in world space to the current orientation. The z
            // Euler angle is then zeroed to remove roll.
            Quaternion q = Quaternion.FromToRotation(obj.forward, relativePos) * obj.rotation;
            var retQ = q.eulerAngles;
            retQ.z = 0;
            return Quaternion.Euler(retQ);
        }

        static public void GetSpawnPlace(Camera camera, int layer, out Vector3 p, out Quaternion q)
        {
            p = Vector3.zero;
            q = Quaternion.identity;
            if (camera != null)
            {
                // Casts from the viewport point at horizontal centre and 0.33 of the height
                // against the given layer only. p stays zero when there is no camera or no hit,
                // and q is always identity.
                Ray ray = camera.ViewportPointToRay(new Vector3(0.5f, 0.33f, 0));

                RaycastHit hit;
                LayerMask mask = 1 << layer;
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask)) //ray发射的射线, out hitInfo射线碰撞到的对象信息, Mathf.Infinity射线最大的长度 infinity无限大的,无穷大的,
                {
                    p = hit.point;
                }
            }
        }

        static public int GetCurrentLightmapIndex()
        {
            int length = LightmapSettings.lightmaps.Length;
            // Returns the first lightmap slot whose lightmapFar is null, or the array length when
            // none is empty: three slots with slot 1 empty give 1, three full slots give 3.
            // Results above 250 become -1.
            int currentIndex = length;
            for (int i = 0; i < length; i++)
            {
                if (LightmapSettings.lightmaps[i].lightmapFar == null)
                {
                    currentIndex = i;
                    break;
                }
            }
            if (currentIndex > 250) currentIndex = -1;
            return currentIndex;
        }


        static public void SetCubemap(Cubemap cubemap, string channel, List<Material> mats)
        {
            if (cubemap == null) return;
            foreach (Material mat in mats)
            {
                SetCubemap(cubemap, channel, mat);
            }
        }

        static public void SetCubemap(Cubemap cubemap, string channel, Material mat)
        {
            if (cubemap == null) return;
            // Replaces the texture only when the material has the property and already holds a
            // texture there. Resources.UnloadUnusedAssets runs on every call, so the list overload
            // triggers one unload per material.
            if (mat.HasProperty(channel) && mat.GetTexture(channel) != null)
            {
                mat.SetTexture(channel, cubemap);
            }
            Resources.UnloadUnusedAssets();
        }


        #region string解析为类型

        public static Vector3[] ParseVectorList(string s)
        {
            List<Vector3> vs = new List<Vector3>();
            // Entries are separated by ; and components by ,: "1,2,3;4,5" gives (1,2,3) and
            // (4,5,0). An empty entry, such as one left by a trailing ;, adds a zero vector.
            string[] items = s.Split(';');
            foreach (string i in items)
            {
                vs.Add(ParseVector<Vector3>(i));
            }
            return vs.ToArray();
        }

        public static T ParseVector<T>(string s)
        {
            // Missing or unparsable components become 0, and only the first four are read. T other
            // than Vector2, Vector3 or Vector4, or a null or empty s, gives default(T).
            T v = default(T);
            if (s != null && s != "")
            {
                string[] l = s.Split(',');
                float x = l.Length > 0 ? ParseFloat(l[0]) : 0f;
                float y = l.Length > 1 ? ParseFloat(l[1]) : 0f;
                float z = l.Length > 2 ? ParseFloat(l[2]) : 0f;
                float w = l.Length > 3 ? ParseFloat(l[3]) : 0f;
                if (typeof(T) == typeof(Vector2))
                {
                    v = (T)(object)new Vector2(x, y);
                }
                else if (typeof(T) == typeof(Vector3))
                {
                    v = (T)(object)new Vector3(x, y, z);
                }
                else if (typeof(T) == typeof(Vector4))
                {
                    v = (T)(object)new Vector4(x, y, z, w);
                }
            }
            return v;
        }

        public static Rect ParseRect(string s)
        {
            // Needs exactly four components in x, y, width, height order; any other count gives an
            // all-zero Rect.
            Rect r = new Rect();
            string[] l = s.Split(',');
            if (l.Length == 4)
            {
                float x = ParseFloat(l[0]);
                float y = ParseFloat(l[1]);
                float w = ParseFloat(l[2]);
                float h = ParseFloat(l[3]);
                r = new Rect(x, y, w, h);
            }
            return r;
        }

        public static int ParseInt(string s)
        {
            int i;
            // A failed parse yields 0.
            int.TryParse(s, out i);
            return i;
        }

        public static Quaternion ParseRotationEquals(string s)
        {
            // Reads three Euler angles in degrees; any other count gives identity.
            Quaternion q = Quaternion.identity;
            string[] l = s.Split(',');
            if (l.Length == 3)
            {
                Vector3 euler = Vector3.zero;
                euler.x = ParseFloat(l[0]);
                euler.y = ParseFloat(l[1]);
                euler.z = ParseFloat(l[2]);
                q = Quaternion.Euler(euler);
            }
            return q;
        }

        public static Quaternion ParseRotation(string s)
        {
            // Stores four raw components in x, y, z, w order without normalizing them, so the text
            // must already describe a unit quaternion. Any other count gives identity.
            Quaternion q = Quaternion.identity;
            string[] l = s.Split(',');
            if (l.Length == 4)
            {
                try
                {
                    q.x = ParseFloat(l[0]);
                    q.y = ParseFloat(l[1]);
                    q.z = ParseFloat(l[2]);
                    q.w = ParseFloat(l[3]);
                }
                catch
                {
                    q = Quaternion.identity;
                }
            }
            return q;
        }

        public static Color ParseColor(string s)
        {
            // Brackets are stripped and exactly three components are read as r, g, b, so alpha
            // stays 1; text with four components or any other count gives white. ColorToString
            // writes this three-part form.
            Color c = Color.white;
            s = s.Replace("(", "").Replace(")", "");
            string[] l = s.Split(',');
            if (l.Length == 3)
            {
                c.r = ParseFloat(l[0]);
                c.g = ParseFloat(l[1]);
                c.b = ParseFloat(l[2]);
            }
            return c;
        }

        public static bool ParseBool(string s)
        {
            // bool.Parse accepts only true or false, ignoring case and surrounding white space;
            // other text throws FormatException and null throws ArgumentNullException.
            return bool.Parse(s);
        }

        public static float ParseFloat(string s)
        {
            // Uses the current culture's number format, and a failed parse, including null, yields
            // 0.
            float f;
            float.TryParse(s, out f);
            return f;
        }

        #endregion

        static public string MD5Encrypt(string s)
        {
            if (!Core.Allow()) return "";
            // Hashes the UTF-8 bytes of s; each of the 16 digest bytes becomes two lowercase hex
            // digits, so byte 0x0A gives "0a" and the result is 32 characters.
            var md5 = new MD5CryptoServiceProvider();
            var bytes = System.Text.Encoding.UTF8.GetBytes(s);
            bytes = md5.ComputeHash(bytes);
            md5.Clear();
            var ret = "";
            for (int i = 0; i < bytes.Length; i++)
            {
                ret += Convert.ToString(bytes[i], 16).PadLeft(2, '0');
            }
            return ret.PadLeft(32, '0');
        }

        static public string MD5Encrypt(byte[] bs)
        {
            // Uses the same hex encoding as the string overload, but hashes the bytes directly and
            // has no Core.Allow() check.
            var md5 = new MD5CryptoServiceProvider();
            var bytes = md5.ComputeHash(bs);
            md5.Clear();
            var ret = "";
            for (int i = 0; i < bytes.Length; i++)
            {
                ret += Convert.ToString(bytes[i], 16).PadLeft(2, '0');
            }
            return ret.PadLeft(32, '0');
        }

        public static void ParseCharacterPQ(string s, out Vector3 p, out Quaternion q)
        {
            p = Vector3.zero;
            q = Quaternion.identity;
            // The expected form is "x,y,z,rx,ry,rz". Three or more parts set the position from the
            // first three, and the rotation is read as Euler degrees only when there are exactly
            // six, so four or five parts give a position with identity rotation.
            string[] l = s.Split(',');
            if (l.Length >= 3)
            {
                p = ParseVector<Vector3>(s);
            }
            if (l.Length == 6)
            {
                float x = ParseFloat(l[3]);
                float y = ParseFloat(l[4]);
                float z = ParseFloat(l[5]);
                q = Quaternion.Euler(x, y, z);
            }
        }

        #region 对应关系
        public static void FindAttribute(string key, List<string[]> matAttributeNames, out string channel, out int index)
        {
            // Compares key against every name in each group, ignoring case. The first match sets
            // channel to the name as it is stored and index to its group; when nothing matches,
            // channel is "" and index is -1.
            channel = "";
            index = -1;
            for (int i = 0; i < matAttributeNames.Count; i++)
            {
                foreach (string j in matAttributeNames[i])
                {
                    if (key.ToLower() == j.ToLower())
                    {
                        channel = j;
                        index = i;
                        break;
                    }
                }
                if (channel != "") break;
            }
        }
        #endregion

        #region 类型转成string  parseToString


        public static string GetToString(object obj, string floatPrecision)
        {
            if (!Core.Allow()) return "";
            string str = "";
            // Only Vector3 and Quaternion are formatted, joined with commas, and any other type
            // gives "": Vector3 (1,2,3) with "F2" gives "1.00,2.00,3.00". A null obj throws at
            // GetType.
            if (obj.GetType() == typeof(Vector3))
            {
                string[] ss = new string[3];
                Vector3 v = (Vector3)obj;
                ss[0] = v.x.ToString(floatPrecision);
                ss[1] = v.y.ToString(floatPrecision);
                ss[2] = v.z.ToString(floatPrecision);
                str = string.Join(",", ss);
            }
            else if (obj.GetType() == typeof(Quaternion))
            {
                string[] ss = new string[4];
                Quaternion q = (Quaternion)obj;
                ss[0] = q.x.ToString(floatPrecision);
                ss[1] = q.y.ToString(floatPrecision);
                ss[2] = q.z.ToString(floatPrecision);
                ss[3] = q.w.ToString(floatPrecision);
                str = string.Join(",", ss);
            }

            return str;
        }
        #endregion
        #region string转为类型

        public static object ParseStringValue(string s, Type type)
        {
            if (!Core.Allow()) return null;
            // Returns the value boxed, for use where the type is known only at run time. A
            // Quaternion is read as four raw components through ParseVector<Vector4>, and any type
            // not listed gives null.
            if (type == typeof(float))
            {
                return Utility.ParseFloat(s);
            }
            else if (type == typeof(Vector3))
            {
                return ParseVector<Vector3>(s);
            }
            else if (type == typeof(Quaternion))
            {
                Vector4 v = ParseVector<Vector4>(s);
                return new Quaternion(v.x, v.y, v.z, v.w);
            }
            else if (type == typeof(int))
            {
                return ParseInt(s);
            }
            else if (type == typeof(string[]))
            {
                return s.Split(',');
            }
            else if (type == typeof(string))
            {
                return s;
            }
            return null;
        }
        #endregion


        public static string ColorToString(Color c, string floatPrecision)
        {
            // Writes r, g and b without alpha in the three-part form that ParseColor reads.
            string s = "";
            s += c.r.ToString(floatPrecision) + ",";
            s += c.g.ToString(floatPrecision) + ",";
            s += c.b.ToString(floatPrecision);
            return s;
        }
        public static string Vector2ToString(Vector2 v, string floatPrecision)
        {
            string s = "";
            s += v.x.ToString(floatPrecision) + ",";
            s += v.y.ToString(floatPrecision);
            return s;
        }
        public static string Vector3ToString(Vector3 v, string floatPrecision)
        {
            string s = "";
            s += v.x.ToString(floatPrecision) + ",";
            s += v.y.ToString(floatPrecision) + ",";
            s += v.z.ToString(floatPrecision);
            return s;
        }
        #region 函数

        public static string GetName(Transform root, Transform sub)
        {
            // Builds the slash path from root, exclusive, down to sub, inclusive: root/A/B/sub
            // gives "A/B/sub", and sub equal to root gives "". root must be sub or one of its
            // ancestors, or the walk reaches null and throws.
            List<string> names = new List<string>();
            while (sub != root)
            {
                names.Add(sub.name);
                sub = sub.parent;
            }
            names.Reverse();
            return String.Join("/", names.ToArray());
        }


        public static void FindRelevanceObjects(RaycastHit hit, out GameObject sub, out GameObject group, out GameObject model, out int subMeshIndex, out string subName)
        {
            sub = null;
            group = null;
            model = null;
            subMeshIndex = -1;
            subName = "";
            // sub is set only for a MeshCollider hit. model is found as in GetModelObject, and
            // group is the nearest ancestor that has no collider and is not the root.
            if (hit.collider != null && hit.collider as MeshCollider != null) sub = hit.transform.gameObject;
            if (sub != null)
            {
                Transform t = sub.transform;
                var root = t.root;
                while (t.parent != null)
                {
                    if (t.parent == root)
                    {
                        model = t.gameObject;
                        break;
                    }
                    t = t.parent;
                }
            }
            if (sub != null)
            {
                Transform t = sub.transform;
                var root = t.root;
                while (t.parent != null)
                {
                    if (t.parent.collider == null && t.parent != root)
                    {
                        group = t.parent.gameObject;
                        break;
                    }
                    t = t.parent;
                }
            }


            if (sub != null && sub.collider != null)
            {
                var mesh = (sub.collider as MeshCollider).sharedMesh;
                if (mesh != null)
                {
                    // triangleIndex counts across all submeshes in order, so the submesh is found
                    // from running totals of their triangle counts: counts [10, 5, 8] with
                    // triangle 12 skip submesh 0 (12 >= 10) and stop at submesh 1 (12 < 15).
                    int allTri = mesh.triangles.Length / 3;
                    int[] lsts = new int[mesh.subMeshCount];

                    for (int i = 0; i < lsts.Length; i++)
                    {
                        lsts[i] = mesh.GetTriangles(i).Length / 3;
                    }
                    int index = 0;
                    for (int i = 0; i < lsts.Length; i++)
                    {
                        if (hit.triangleIndex < lsts[i] + index)
                        {
                            subMeshIndex = i;
                            break;
                        }
                        index += lsts[i];
                    }
                }
            }

            if (sub != null && model != null)
            {
                // The name is the path from model to sub, as GetName builds it, so it can be
                // resolved again from the model.
                subName = GetName(model.transform, sub.transform);
            }
        }




        #endregion


        #region 平面绘制相关函数
        static public Vector3[] GetWorldToScreen(Vector3[] vs, Camera camera)
        {
            if (!Core.Allow()) return null;
            // Expects the 12-point array from GetBoundsVertices(b, true) and projects only the
            // centre and the three axis end points at indices 8 to 11.
            return new Vector3[]
                   {
                       camera.WorldToScreenPoint(vs[8]), camera.WorldToScreenPoint(vs[9]), camera.WorldToScreenPoint(vs[10]),
                       camera.WorldToScreenPoint(vs[11])
                   };
        }



        static public void DrawBoundLine(Vector3[] mvs)
        {
            // Passes the 12 box edges to DrawLine.Set in white: the ring 0 to 3, the ring 4 to 7,
            // and the four links from i to i + 4, following the corner order of GetBoundsVertices.
            Color c = Color.white;
            DrawLine.Set(mvs[0], mvs[1], c);
            DrawLine.Set(mvs[1], mvs[2], c);
            DrawLine.Set(mvs[2], mvs[3], c);
            DrawLine.Set(mvs[3], mvs[0], c);

            DrawLine.Set(mvs[4], mvs[5], c);
            DrawLine.Set(mvs[5], mvs[6], c);
            DrawLine.Set(mvs[6], mvs[7], c);
            DrawLine.Set(mvs[7], mvs[4], c);

            DrawLine.Set(mvs[0], mvs[4], c);
            DrawLine.Set(mvs[1], mvs[5], c);
            DrawLine.Set(mvs[2], mvs[6], c);
            DrawLine.Set(mvs[3], mvs[7], c);
        }


        static public void DrawAxisLine(ref Vector3[] mvs, Space space)
        {
            if (space == Space.World)
            {
                // For world space, the axis end points are replaced with world-aligned ones of the
                // same length, measured from centre to the X end, so the caller's array is
                // changed. Any other space keeps the axes from the array as they are.
                float d = (mvs[8] - mvs[9]).magnitude;
                mvs[9] = MovePointAlongDir(mvs[8], Vector3.right, d);
                mvs[10] = MovePointAlongDir(mvs[8], Vector3.up, d);
                mvs[11] = MovePointAlongDir(mvs[8], Vector3.forward, d);
            }
            DrawAxisLine(mvs);
        }
        static public void DrawAxisLine(Vector3[] mvs)
        {
            Color c = Color.red;
            // Each axis goes to DrawLine.Set from the centre at index 8: X in red, Y in green, Z
            // in blue.
            DrawLine.Set(mvs[8], mvs[9], c);
            c = Color.green;
            DrawLine.Set(mvs[8], mvs[10], c);
            c = Color.blue;
            DrawLine.Set(mvs[8], mvs[11], c);
        }


        #endregion

        static public Vector3[] MatrixVertices(Vector3[] vs, Matrix4x4 matrix)
        {
            if (vs == null) return null;
            Vector3[] v = new Vector3[vs.Length];
            for (int i = 0; i < vs.Length; i++)
            {
                // MultiplyPoint applies the full matrix, translation and projective divide
                // included, and the result is a new array, so vs is left unchanged.
                v[i] = matrix.MultiplyPoint(vs[i]);
            }
            return v;
        }
    }
}
