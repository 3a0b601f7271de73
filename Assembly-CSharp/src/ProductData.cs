/*
 * Holds the state of one home-type design and rewrites saved scene content. HandleHomeTypeData
 * rebuilds the polygon list from loaded polygons and configures each one from Database settings.
 * Each static helper parses content with HomeTypeCore.Utility.ParseKeyValueRegex into key to
 * value-list entries, then parses each value again and reads its adhere value. The part of adhere
 * before '@' names a root as HomeRoot_ followed by an integer. ModifyXMLLoadContent and
 * DeleteContent remap those root ids by matching list positions, GetPolygonIDFromContent collects
 * them, and RefreshAllLightsPosition moves ceiling-attached items to the top of their build layer.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using HomeTypeCore;


public class ProductData
{
    // camera
    public Vector3 DesignCameraPos = new Vector3(Database.gridNumber * Database.gridStep / 2f, Database.gridNumber * Database.gridStep / 2f, -10);
    public Quaternion DesignCameraRotation;
    /// <summary>
    /// Scaled linearly with Screen.width as read at construction time, so a wider screen gives a
    /// proportionally larger size.
    /// </summary>
    public float DesignCameraSize = 0.0045898436f * Screen.width;

    public Vector3 viewCameraPos = new Vector3(6.83f, 6.6f, -10f);
    public Quaternion viewCameraRotation;
    public float viewCameraSize = 3.5f;

    // Polygon
    public List<Polygon> polygons;

    // model3d(家居模型)
    public List<Model3D> model3ds;

    // content to Polygon
    public Dictionary<string, string> idKeys;

    // material and model to json string
    public string modelAndMatsLoadParam = string.Empty;

    // Xml content
    public XmlDocument contentDoc;
   
    /// <summary>
    /// Only polygons is created here; model3ds, idKeys and contentDoc are still null after
    /// construction.
    /// </summary>
    public ProductData()
    {
        polygons = new List<Polygon>();
    }

    /// <summary>
    /// The parameter shadows the field, so the field is always written as this.polygons. Null or
    /// empty input returns Empty and leaves the field untouched. Otherwise the field is replaced by
    /// a fresh list before any filtering, so if every polygon is dropped the field ends up empty
    /// and Empty is returned.
    /// </summary>
    public HomeTypeDataState HandleHomeTypeData(List<Polygon> polygons)
    {
        if (polygons == null || polygons.Count == 0)
        {
            return HomeTypeDataState.Empty;
        }
        this.polygons = new List<Polygon>();
        foreach (Polygon pon in polygons)
        {
            // Polygons with exactly one vertex are dropped; every other count, including zero, is
            // kept.
            if (pon.vs.Count == 1)
            {
                continue;
            }
            Polygon p = new Polygon(pon.vs);
            // pon.buildLayer indexes Database.layerHeights, so it must be a valid layer index or
            // this line throws.
            p.SetParams(Database.deviation, Database.selectZoffset, Database.homeWallThick, Database.layerHeights[pon.buildLayer], Database.polyNormalColors, Database.polySelectColors, Database.elementZorder);
            p.isLoop = pon.isLoop;
            p.isBalcony = pon.isBalcony;
            p.balconyVsIndex = pon.balconyVsIndex;
            p.balconyFaceVS = pon.balconyFaceVS;
            p.gc = pon.gc;
            p.subvs = pon.subvs;
            p.subvsColor = pon.subvsColor;
            p.md5 = pon.md5;
            p.divideWalls = pon.divideWalls;
            p.holes = pon.holes;
            p.gc = pon.gc;
            p.area = pon.area;
            p.defaultLight = pon.defaultLight;
            p.lightID = pon.lightID;
            p.lightPos = pon.lightPos;
            p.lightRotation = pon.lightRotation;
            p.commBorders = pon.commBorders;

            // unity obj's params
            p.id = pon.id;
            p.faceObjMat = pon.faceObjMat;
            p.faceSubObjsMat = pon.faceSubObjsMat;
            p.balconyfaceObjMat = pon.balconyfaceObjMat;
            p.wallInnerObjsMat = pon.wallInnerObjsMat;
            p.wallOutterObjsMat = pon.wallOutterObjsMat;
            p.wallLineObjsMat = pon.wallLineObjsMat;
            p.wallLineOutsideObjsMat = pon.wallLineOutsideObjsMat;
            p.wallLineOtherObjsMat = pon.wallLineOtherObjsMat;
            p.wallLineHeights = pon.wallLineHeights;
            Debug.Log("########"+ pon.wallLineHeights);
            p.wallLineHeightsOutside = pon.wallLineHeightsOutside;
            p.wallLineHeightsOther = pon.wallLineHeightsOther;
            p.buildLayer = pon.buildLayer;
            p.layerHeight = pon.layerHeight;
            p.floorHoles = pon.floorHoles;
            p.ceilingHoles = pon.ceilingHoles;
            p.stairsData = pon.stairsData;
            p.labelData = pon.labelData;
            p.pd = pon.pd;
            p.isPost = pon.isPost;
            p.faceObjMatMid = pon.faceObjMatMid;
            p.faceSubObjsMatMid = pon.faceSubObjsMatMid;
            p.balconyfaceObjMatMid = pon.balconyfaceObjMatMid;
            p.wallInnerObjsMatMid = pon.wallInnerObjsMatMid;
            p.wallOutterObjsMatMid = pon.wallOutterObjsMatMid;
            p.wallLineObjsMatMid = pon.wallLineObjsMatMid;
            p.wallLineOutsideObjsMatMid = pon.wallLineOutsideObjsMatMid;
            p.wallLineOtherObjsMatMid = pon.wallLineOtherObjsMatMid;
            p.isStaggered = pon.isStaggered;
            p.staggeredHeight = pon.staggeredHeight;
            p.isSubStaggered = pon.isSubStaggered;
            p.subStaggeredHeight = pon.subStaggeredHeight;
            p.divideWallsVs = pon.divideWallsVs;
            this.polygons.Add(p);
        }

        // Success only when at least one polygon survived the one-vertex filter.
        if(this.polygons.Count > 0)
        {
            return HomeTypeDataState.Success;
        }
        return HomeTypeDataState.Empty;
    }

    /// <summary>
    /// 修改存档格式(self.xml -> self.xml)
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    public static string ModifyXMLLoadContent(string content, List<Polygon> ps)
    {
        // The output holds only remapped entries. For each key, its values are scanned in order,
        // and the first value whose adhere root id appears in rootIds is emitted as key=(value);
        // with its HomeRoot_ id swapped. Later values of that key and all unmatched entries are
        // left out.
        string outContent = string.Empty;
        Dictionary<string, List<string>> xmlDictionary = HomeTypeCore.Utility.ParseKeyValueRegex(content);
        // rootIds and ids are read as parallel lists: position k of rootIds maps to position k of
        // ids.
        List<int> rootIds = Utility.GetPolygonRootIds(ps);
        List<int> ids = Utility.GetPolygonIds(ps);
        foreach (KeyValuePair<string, List<string>> kv in xmlDictionary)
        {
            bool find = false;
            foreach (string s in kv.Value)
            {
                Dictionary<string, List<string>> xmlD = HomeTypeCore.Utility.ParseKeyValueRegex(s);
                foreach (KeyValuePair<string, List<string>> xmlKV in xmlD)
                {
                    if (xmlKV.Key == "adhere" && !string.IsNullOrEmpty(xmlKV.Value[0]))
                    {
                        Debug.Log("-----------------前" + s);
                        string[] ss = xmlKV.Value[0].Split('@');
                        // Only adhere values with exactly one '@' and a HomeRoot_ part before it
                        // are handled; int.Parse throws if the rest of that part is not an
                        // integer.
                        if (ss.Length == 2 && ss[0].IndexOf("HomeRoot_") >= 0)
                        {
                            int rootId = int.Parse(ss[0].Replace("HomeRoot_", string.Empty));
                            int index = rootIds.IndexOf(rootId);
                            if (index >= 0)
                            {
                                // Example: adhere HomeRoot_3@..., rootIds [3, 5] and ids [10, 12]
                                // give index 0, so every HomeRoot_3 in the value becomes
                                // HomeRoot_10.
                                outContent += kv.Key + "=(" + s.Replace("HomeRoot_" + rootId, "HomeRoot_" + ids[index]) + ");";
                                find = true;
                                // This break and the two find checks below end the scan of this
                                // key after its first match.
                                break;
                            }
                        }
                        Debug.Log("================后 " + outContent);
                    }
                    if (find)
                    {
                        break;
                    }
                }
                if (find)
                {
                    break;
                }
            }
        }
        Debug.Log("--------" + outContent);
        return outContent;
    }

    /// <summary>
    /// Delete content by the rootIds, 从场景中删除不存在的polygon加载到的物体
    /// </summary>
    /// <param name="content">读档数据</param>
    /// <param name="ps">没有删除的polygons</param>
    public static string DeleteContent(string content, List<int> ps, List<int> rootIds)
    {
        // Empty content or an empty ps list yields empty output, so every entry is dropped.
        if (string.IsNullOrEmpty(content) || ps.Count == 0)
        {
            return string.Empty;
        }

        string outContent = string.Empty;

        // Unlike ModifyXMLLoadContent, every value of a key is considered. Each value is kept if
        // its root id is already in ps or can be remapped, and values without a usable adhere are
        // dropped.
        Dictionary<string, List<string>> xmlDictionary = HomeTypeCore.Utility.ParseKeyValueRegex(content);
        foreach (KeyValuePair<string, List<string>> kv in xmlDictionary)
        {
            foreach (string s in kv.Value)
            {
                string s1 = s;
                bool find = false;
                Dictionary<string, List<string>> xmlD = HomeTypeCore.Utility.ParseKeyValueRegex(s);
                foreach (KeyValuePair<string, List<string>> xmlKV in xmlD)
                {
                    if (xmlKV.Key == "adhere" && !string.IsNullOrEmpty(xmlKV.Value[0]))
                    {
                        string[] ss = xmlKV.Value[0].Split('@');
                        if (ss.Length == 2 && ss[0].IndexOf("HomeRoot_") >= 0)
                        {
                            int rootId = int.Parse(ss[0].Replace("HomeRoot_", string.Empty));
                            int index = rootIds.IndexOf(rootId);
                            // An id already present in ps is kept unchanged.
                            if (ps.Contains(rootId))
                            {
                                find = true;
                            }
                            else if (index >= 0 && rootIds[index] != 0)
                            {
                                Debug.Log("####################" + s1);
                                // Otherwise the id is mapped by position. rootIds[index] equals
                                // rootId, so the non-zero test excludes root id 0, and ps[index]
                                // must exist. Example: ps [7, 9] and rootIds [4, 5]; HomeRoot_5 is
                                // not in ps, its index is 1, so it becomes HomeRoot_9.
                                s1 = s1.Replace("HomeRoot_" + rootId, "HomeRoot_" + ps[index]);
                                Debug.Log("********************" + s1);
                                find = true;
                            }
                        }
                    }
                }
                if (find)
                {
                    // Kept values are emitted in the same key=(value); form that
                    // ModifyXMLLoadContent produces.
                    outContent += kv.Key + "=(" + s1 + ");";
                }
            }
        }
        return outContent;
    }
    
    /// <summary>
    /// 反归一化灯光的位置(灯光挂在天花板上的)
    /// </summary>
    /// <param name="content"></param>
    /// <param name="layerHeights"></param>
    /// <returns></returns>
    public static string RefreshAllLightsPosition(string content, List<float> layerHeights)
    {
        // Empty content or an empty layerHeights returns empty. Otherwise the result is the input
        // content with positions edited in place, not a rebuilt string.
        if (string.IsNullOrEmpty(content) || layerHeights.Count == 0)
        {
            return string.Empty;
        }
        string outContent = string.Empty;

        Dictionary<string, List<string>> xmlDictionary = HomeTypeCore.Utility.ParseKeyValueRegex(content);
        foreach (KeyValuePair<string, List<string>> kv in xmlDictionary)
        {
            foreach (string s in kv.Value)
            {
                Dictionary<string, List<string>> xmlD = HomeTypeCore.Utility.ParseKeyValueRegex(s);
                // Only entries carrying position, atBuildLayer and adhere are examined; all others
                // pass through unchanged.
                if (xmlD.ContainsKey("position") && xmlD.ContainsKey("atBuildLayer") && xmlD.ContainsKey("adhere"))
                {
                    AtPosition atPosition = GetAtPosition(xmlD["adhere"][0]);
                    int bLayer = int.Parse(xmlD["atBuildLayer"][0]);
                    Vector3 pos = HomeTypeCore.Utility.ParseVector<Vector3>(xmlD["position"][0]);
                    if (atPosition == AtPosition.AtCeiling)
                    {
                        // A ceiling item gets y equal to the y of Utility.GetBuilderUpOffset for
                        // its layer plus that layer's height, both read from
                        // Database.layerHeights. This puts it at the layer's top, while x and z
                        // are kept.
                        pos.y = Utility.GetBuilderUpOffset(bLayer, Database.layerHeights).y + Database.layerHeights[bLayer];
                        // The replacement runs over the whole content, so any other entry with
                        // identical position text changes too. Later entries are still parsed from
                        // the original values, because the dictionaries were built before editing.
                        content = content.Replace("position=" + xmlD["position"][0], "position=" + HomeTypeCore.Utility.Vector3ToString(pos, Database.floatPrecision));
                    }

                    Debug.Log("position=" + bLayer + "," + pos + "," + atPosition);
                }
               
            }
        }
       
        return content;
    }

    /// <summary>
    /// 获取根节点的Id标识
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    public static List<int> GetPolygonIDFromContent(string content)
    {
        // One id is added per matching adhere, in content order, with duplicates kept; no lookup
        // or filtering is done.
        List<int> rootIds = new List<int>();
        Dictionary<string, List<string>> xmlDictionary = HomeTypeCore.Utility.ParseKeyValueRegex(content);
        foreach (KeyValuePair<string, List<string>> kv in xmlDictionary)
        {
            foreach (string v in kv.Value)
            {
                Dictionary<string, List<string>> xmlv = HomeTypeCore.Utility.ParseKeyValueRegex(v);
                foreach (KeyValuePair<string, List<string>> kv1 in xmlv)
                {
                    if (kv1.Key == "adhere" && !string.IsNullOrEmpty(kv1.Value[0]))
                    {
                        string[] ss = kv1.Value[0].Split('@');
                        if (ss.Length == 2 && ss[0].IndexOf("HomeRoot_") >= 0)
                        {
                            rootIds.Add(int.Parse(ss[0].Replace("HomeRoot_", string.Empty)));
                        }
                    }
                }
            }
            Debug.Log("-------------------------");
        }
       
        return rootIds;
    }

    /// <summary>
    ///  返回挂载位置的描述类型
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    private static AtPosition GetAtPosition(string s)
    {
        // The checks are case-sensitive and ordered: text containing both ceiling and Wall counts
        // as AtCeiling, Face maps to AtFloor, and anything else stays Empty.
        AtPosition atPosition = AtPosition.Empty;
        if (s.IndexOf("ceiling") >= 0)
        {
            atPosition = AtPosition.AtCeiling;
        }
        else if (s.IndexOf("Face") >= 0)
        {
            atPosition = AtPosition.AtFloor;
        }
        else if (s.IndexOf("Wall") >= 0)
        {
            atPosition = AtPosition.AtWall;
        }
        return atPosition;
    }
}
