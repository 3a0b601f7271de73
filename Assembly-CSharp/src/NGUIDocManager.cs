/*
 * Checks and repairs the links between objects in a scene XML document and its polygons. Each
 * subObject's adhere text has the form "HomeRoot_<id>@...", and the id before '@' should equal
 * some polygon's rootId. IsIdMatch collects both id sets into static lists. DeleteNoMatchContent
 * and ForcedAssociationNoMatchContent then read polyIds, so IsIdMatch must run first on the same
 * document. ForcedCompatible fills zero rootIds, Delete removes object entries, and the ShowIDs
 * pair logs ids.
 */
using HomeTypeCore;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;


public class NGUIDocManager {
    /// <summary>
    /// These lists are shared across calls, and every IsIdMatch call replaces them.
    /// </summary>
    private static List<string> polyIds;
    private static List<string> objadhereIds;

    public static bool IsIdMatch(XmlDocument doc)
    {
        bool flag = true;
        polyIds = new List<string>();
        objadhereIds = new List<string>();

        //取得所有Polygon的Id
        XmlNodeList polys = doc.GetElementsByTagName("polygon");
        if (polys != null)
        {
            foreach (XmlElement ele in polys)
            {
                string polyID = ele.GetAttribute("rootId");
                // Duplicate and empty rootIds are skipped, so polyIds holds each non-empty id
                // once.
                if (!polyIds.Contains(polyID) && !string.IsNullOrEmpty(polyID))
                {
                    polyIds.Add(polyID);
                }
            }
        }
        //取得所有Object的adhere的Id
        XmlNodeList containers = doc.GetElementsByTagName("container");
        if (containers != null)
        {
            foreach (XmlElement ele in containers)
            {
                XmlNodeList objs = ele.GetElementsByTagName("subObject");
                foreach (XmlElement obj in objs)
                {
                    // The first subObject with no adhere text makes the whole check return false
                    // at once, leaving objadhereIds partly filled.
                    string adhere = (obj.SelectSingleNode("adhere") != null) ? obj.SelectSingleNode("adhere").InnerText : string.Empty;

                    adhere = adhere.Trim();
                    if (!string.IsNullOrEmpty(adhere))
                    {
                        Debug.LogError("adhere=" + adhere);
                        string[] strs = adhere.Split(new char[] { '@' });
                        // For example, "HomeRoot_12@Face_Full" splits to "HomeRoot_12", which
                        // becomes "12".
                        string id = strs[0].Replace("HomeRoot_", string.Empty);

                        if (!objadhereIds.Contains(id) && !string.IsNullOrEmpty(id))
                        {
                            objadhereIds.Add(id);
                        } 
                    }
                    else
                    {
                        return false;
                    }                    
                }
            }
        }

        // The result is true only when at least one polygon id exists and every adhere id is among
        // them. With no polygon ids it is false, even if the document has no objects.
        if (polyIds.Count > 0)
        {
            foreach (string id in objadhereIds)
            {
                if (!polyIds.Contains(id))
                {
                    Debug.LogError("不包含" + id);
                    flag = false;
                    break;
                }
            }
        }
        else {
            Debug.LogError("没记录Poly的Id");
            flag = false;
        }

        return flag;
    }

    //把不匹配的内容删除
    public static void DeleteNoMatchContent(XmlDocument doc)
    {
        XmlNodeList containers = doc.GetElementsByTagName("container");
        if (containers != null)
        {
            // The live lists are copied before nodes are removed from them.
            foreach (XmlElement ele in containers.Cast<XmlElement>().ToList())
            {
                XmlNodeList objs = ele.GetElementsByTagName("subObject");

                foreach (XmlElement obj in objs.Cast<XmlElement>().ToList())
                {
                    // A missing or empty adhere gives id "", which polyIds never holds, so that
                    // object is removed.
                    string adhere = (obj.SelectSingleNode("adhere") != null) ? obj.SelectSingleNode("adhere").InnerText : string.Empty;
                    string[] strs = adhere.Split(new char[] { '@' });
                    string id = strs[0].Replace("HomeRoot_", string.Empty);

                    if (!polyIds.Contains(id))
                    {
                        obj.ParentNode.RemoveChild(obj);
                    }
                }

                // A container left without any subObject is removed as well.
                if (ele.GetElementsByTagName("subObject").Count == 0)
                {
                    ele.ParentNode.RemoveChild(ele);
                }
            }
        }
    }

    public static void ForcedAssociationNoMatchContent(XmlDocument doc)
    {
        XmlNodeList containers = doc.GetElementsByTagName("container");
        if (containers != null)
        {
            foreach (XmlElement ele in containers)
            {
                XmlNodeList objs = ele.GetElementsByTagName("subObject");

                foreach (XmlElement obj in objs)
                {
                    // Objects with no adhere node are left unchanged.
                    if (obj.SelectSingleNode("adhere") != null)
                    {
                        string adhere = obj.SelectSingleNode("adhere").InnerText;
                        if (!string.IsNullOrEmpty(adhere))
                        {
                            Debug.LogError("adhere存在且有值");
                            string[] strs = adhere.Split(new char[] { '@' });
                            string id = strs[0].Replace("HomeRoot_", string.Empty);
                            if (!polyIds.Contains(id) && polyIds.Count > 0)
                            {
                                // string.Replace swaps every occurrence of the id text. For
                                // example, with polyIds[0] "7", "HomeRoot_12@Face_Full" becomes
                                // "HomeRoot_7@Face_Full".
                                obj.SelectSingleNode("adhere").InnerText = adhere.Replace(id, polyIds[0]);
                            }
                        }
                        else
                        {
                            Debug.LogError("adhere存在但无值");
                            if (polyIds.Count > 0)
                            {
                                // An empty adhere is attached to the full face of the first
                                // polygon.
                                obj.SelectSingleNode("adhere").InnerText = "HomeRoot_" + polyIds[0] + "@Face_Full";
                            }
                        }
                    }
                }
            }
        }
    }



    public static void ForcedCompatible(XmlDocument doc)
    {
        // The same randomIds list is passed by ref to every Utility.CreateRandomID call in this
        // pass.
        List<int> randomIds = new List<int>();
        XmlNodeList polys = doc.GetElementsByTagName("polygon");
        foreach (XmlElement ele in polys)
        {
            List<Vector3> pos = Utility.GetVector3List(ele.SelectSingleNode("vs").InnerText);
            if (pos.Count > 0)
            {
                int id = (int)HomeTypeCore.Utility.ParseInt(ele.GetAttribute("rootId"));

                // Only polygons that have vertices and whose rootId parses to 0 get a new id
                // written back to the attribute.
                if (id == 0)
                {
                    id = Utility.CreateRandomID(ref randomIds);
                    ele.SetAttribute("rootId", id.ToString());
                }
                Debug.LogError("id==" + id);
            }
        }
    }





    //删除所有内容
    public static void Delete(XmlDocument doc)
    {
        XmlNodeList containers = doc.GetElementsByTagName("container");
        if (containers != null)
        {
            foreach (XmlElement ele in containers)
            {
                XmlNodeList objs = ele.GetElementsByTagName("subObject");

                foreach (XmlElement obj in objs)
                {                    
                    // Removes the subObject's parent, the container's sub; the later subObjects of
                    // that sub went with it.
                    if (obj.ParentNode.ParentNode != null) obj.ParentNode.ParentNode.RemoveChild(obj.ParentNode);
                }
            }
        }

        Debug.Log(Utility.GetXMLString(doc));
    }





    public static void ShowIDs(List<Polygon> polys, XmlDocument doc)
    {
        // This logs three lists: the ids of the given polygons, the adhere prefixes in
        // Database.pd.contentDoc, and the pairs in Database.pd.idKeys as key->value. The doc
        // parameter is not read.
        List<string> polyIds = new List<string>();
        foreach (Polygon poly in polys)
        {
            polyIds.Add(poly.id.ToString());
        }
        Debug.LogError("polyIds== " + string.Join(",", polyIds.ToArray()));

        if (Database.pd.contentDoc != null)
        {
            List<string> objs = new List<string>();

            XmlNodeList containers = Database.pd.contentDoc.GetElementsByTagName("container");
            if (containers != null)
            {
                foreach (XmlElement ele in containers)
                {
                    XmlNodeList items = ele.GetElementsByTagName("subObject");

                    foreach (XmlElement obj in items)
                    {
                        string adhere = (obj.SelectSingleNode("adhere") != null) ? obj.SelectSingleNode("adhere").InnerText : string.Empty;
                        string[] strs = adhere.Split(new char[] { '@' });
                        
                        // strs[0] keeps the "HomeRoot_" prefix, unlike the ids compared in
                        // IsIdMatch.
                        objs.Add(strs[0]);
                    }
                }
            }

            Debug.LogError("docIds== " + string.Join(",", objs.ToArray()));
        }        

        if (Database.pd.idKeys != null)
        {
            List<string> dics = new List<string>();
            foreach (KeyValuePair<string, string> kvp in Database.pd.idKeys)
            {
                dics.Add(kvp.Key + "->" + kvp.Value);
            }
            Debug.LogError("Database.pd.idKeys== " + string.Join(",", dics.ToArray()));
        }        
    }


    public static void ShowIDsInD3(List<Polygon> polys, XmlDocument doc)
    {
        // Produces the same log output as ShowIDs.
        ShowIDs(polys, doc);
    }

}
