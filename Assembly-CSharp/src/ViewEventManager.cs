/*
 * Turns keyboard actions and drag-and-drop of UI items into semicolon-separated key=value command
 * strings and sends them through sendComm. Update maps Delete, with or without LeftShift, to
 * delete commands and maps V to OnCopies. OnDragDrop raycasts from the mouse into the scene and
 * appends placement data (layer, surface, position, rotation, object id) to the incoming command.
 * It passes BatchLoad commands and circular-post material replacements on to ModifyCenterPosition
 * and HandleCircularPost for further rewriting. Database.aaa is reset on every drop that hits, and
 * for BatchLoad it is moved to the drop point and rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class ViewEventManager : MonoBehaviour
{
    public Camera camera;
    public SignalSends sendComm;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Shift is checked first, so Shift+Delete sends only the delete-all command and not
        // delete-selected as well. Both fire on the frame Delete is released.
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyUp(KeyCode.Delete))
        {
            string str = "command=Delete;type=all;";
            Debug.Log(str);
            sendComm.SendSigna(this, str);
        }
        else if (Input.GetKeyUp(KeyCode.Delete))
        {
            string str = "command=Delete;type=selected;";
            sendComm.SendSigna(this, str);
        }
        if (Input.GetKeyUp(KeyCode.V))
        {
            OnCopies();
        }
    }

    /// <summary>
    /// obj must be a string command. When the ray hits nothing, no command is sent.
    /// </summary>
    void OnDragDrop(object obj)
    {
        Debug.Log("????????????????");
        string str = (string)obj;
        Ray r = camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(r, out hit))
        {
            Debug.Log(hit.collider.gameObject.GetInstanceID());
            Debug.Log(hit.collider.name);
            //提取父级模型数据,能获得的话
            Model3D m3d = Utility.FindModel3DWithName(hit.collider.transform.root.name);
            if (m3d != null)
            {
                str += ";atBuildLayer=" + m3d.buildLayer;
                str += ";adhere=" + hit.collider.transform.root.name + "@" + hit.collider.name;
            }
            else
            {
                ModelData md = Utility.GetObjectModelData(hit.collider.gameObject);
                if (md != null)
                {
                    str += ";atBuildLayer=" + md.atBuildLayer;
                    str += ";adhere=" + md.adhere;
                }
            }

            if (str.IndexOf("LoadObject") >= 0)
            {
                if (hit.collider.name.IndexOf("wall") >= 0)
                {
                    Debug.Log("放在墙上");
                    string homeId = hit.collider.transform.root.name;
                }
            }

            Vector3[] vs = null;
            if (str.IndexOf("LoadObject") >= 0)
            {
                if (hit.collider.name.IndexOf("ceilingSub") >= 0)
                {
                    Debug.Log("放在天花上"+hit.collider.GetComponent<MeshFilter>().mesh.vertexCount );
                
                    // For a rectangular ceiling piece, the vertex list is added, and its center of
                    // gravity replaces the raw hit point as the position below.
                    vs = PolygonOperation.IsRectangle(hit.collider.gameObject);
                    if (vs != null)
                    {
                        Debug.LogError("OKOKOKOKOKOKOKOKOKOKOKOKOKOKOKOKOK");
                        str += ";planeVertices=" + Utility.Vector3ListToString(vs,"|");
                    }
                }
            }

            
         
            

            Quaternion userQ = Quaternion.identity;
           
            if (vs != null)
            {
                Vector3 cgp = HomeTypeCore.GeometryLib.GetSpacePolyCenterOfGravity(vs);
                str += ";position=" + HomeTypeCore.Utility.Vector3ToString(cgp, Database.floatPrecision);
            }
            else
            {
                str += ";position=" + HomeTypeCore.Utility.Vector3ToString(hit.point, Database.floatPrecision);
            }

            userQ = Quaternion.FromToRotation(Vector3.up, hit.normal);
            // The combined rotation maps the object's local up axis onto hit.normal. The 90-degree
            // turn about X carries local up onto local forward, and LookRotation then points
            // forward along the normal.
            userQ = Quaternion.LookRotation(hit.normal, Vector3.up);
            userQ = userQ * Quaternion.AngleAxis(90, Vector3.right);
            str += ";rotation=" + userQ.ToString(Database.floatPrecision);

            // This instance ID is what HandleCircularPost later looks up through the objectId key.
            str+=";objectId="+hit.collider.gameObject.GetInstanceID();
            //门和窗的加载需要洞的信息
            if (str.IndexOf("PutDoor") >= 0)
            {
                // Door placement adds the collider's parent name as homeId and the collider name
                // as wallName, but only when the collider name contains wall_inner or wall_outer.
                if (hit.collider.name.IndexOf("wall_inner") >= 0 || hit.collider.name.IndexOf("wall_outer") >= 0)
                {
                    str += ";homeId=" + hit.collider.transform.parent.name;
                    str += ";wallName=" + hit.collider.name;
                }
            }
            // Reset on every drop; only ModifyCenterPosition moves it away from the origin.
            Database.aaa.transform.position = Vector3.zero;
            Database.aaa.transform.rotation = Quaternion.identity;

            
            if (str.IndexOf("BatchLoad") >= 0)
            {


                str = ModifyCenterPosition(str,hit.point,userQ) ;
            }

            if (str.IndexOf("command=ChangeCubemap") >= 0)
            {
                // The full command string is also kept in Database.userCubmeap, in addition to
                // being sent.
                Database.userCubmeap = str;
            }
            if (str.IndexOf("command=ReplaceFixedMaterial") >= 0)
            {
                // Only a Model3D that is a post of CircularPost type has its command rewritten.
                if (m3d != null)
                    if (m3d.isPost)
                        if (m3d.pd.postType == HomeTypeCore.PostType.CircularPost)
                        {
                            str = HandleCircularPost(str, m3d, hit.collider.gameObject.GetInstanceID());
                        }
                        
            }
            
            Debug.Log(str);
            
            sendComm.SendSigna(this, str);
        }
    }

    /// <summary>
    /// Example: a center of (1,0,2) dropped at hit point (3,0,5) adds an offsetPosition of (2,0,3).
    /// A missing center, more than one center value, or a center of exactly (0,0,0) adds no
    /// offsets, but Database.aaa and aaaq are still set to the drop point and rotation.
    /// </summary>
    string ModifyCenterPosition(string str, Vector3 userCenter, Quaternion q)
    {
        Dictionary<string, List<string>> dic = HomeTypeCore.Utility.ParseKeyValueRegex(str);
        Vector3 pCenter = dic.ContainsKey("center") && dic["center"].Count == 1 ? HomeTypeCore.Utility.ParseVector<Vector3>(dic["center"][0]) : Vector3.zero;
        if (pCenter != Vector3.zero)
        {
            Vector3 deltaPos = userCenter - pCenter;
            Debug.Log(deltaPos);
            str += ";offsetPosition=" + HomeTypeCore.Utility.GetToString(deltaPos, Database.floatPrecision);
            str += ";offsetRotation=" + q.ToString(Database.floatPrecision);
        }
        Database.aaa.transform.position = userCenter;
        Database.aaa.transform.rotation = q;
        Database.aaaq = q;
        return str;
    }


    /// <summary>
    /// Rewrites a single-material replacement into a ReplaceFixedMaterial_Batch command whose
    /// content entries list m3d's outer wall objects by instance ID, starting from the clicked one.
    /// The lookups for maturl, adhere, objectId and mid throw KeyNotFoundException if any key is
    /// absent.
    /// </summary>
    string HandleCircularPost(string str, Model3D m3d, int curid)
    {
        Dictionary<string, List<string>> dic = HomeTypeCore.Utility.ParseKeyValueRegex(str);
        string repl = string.Empty;
        string curMaturl = dic["maturl"][0];
        string curAdhere = dic["adhere"][0];
        string curID = dic["objectId"][0];
        string curMaterialID = dic["mid"][0];
        repl += "command=ReplaceFixedMaterial_Batch";
        repl += ";maturl=" + curMaturl;
        repl += ";mid=" + curMaterialID;
        Debug.LogError(curMaterialID);

        GameObject go = HomeTypeCore.Utility.FindWithID(curID);
        
        int idx=-1;
        int counter = 0;
        List<string> restr = new List<string>();
        // The list is filled only when the object found by objectId has _post_ in its name;
        // otherwise the command carries no content entries.
        if (go.name.IndexOf("_post_") >= 0)
        {

            foreach (GameObject obj in m3d.outerWallObjs)
            {
                if (obj.GetInstanceID() == curid) idx = counter;
                restr.Add(";content=(objectId=" + obj.GetInstanceID() + ")");
                counter++;
            }
        }
        // Rotates the list so the clicked wall comes first: with four walls and idx 2, [a,b,c,d]
        // becomes [a,b,c,d,a,b] and then [c,d,a,b]. An idx of 0 is already first, and -1 (not
        // found) keeps the order.
        if (idx > 0)
        {
            restr.AddRange(restr.GetRange(0, idx));
            restr.RemoveRange(0, idx);
        }

        return repl + ";" + string.Join(";", restr.ToArray());
    }

    void OnDelete()
    {
        // Unlike Update, LeftAlt also selects delete-all here.
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.LeftAlt))
        {
            string str = "command=Delete;type=all;";
            sendComm.SendSigna(this, str);
        }
        else
        {
            string str = "command=Delete;type=selected;";
            sendComm.SendSigna(this, str);
        }
    }
    //此方法影射主要是界面直接交互的影射,强调响应的及时性,这样的响应消息会用于保存及撤销
    void OnCopies()
    {
        // Nothing is copied while busy or when the selection is empty.
        if (Database.selectedObjects.Count > 0 && !Database.state.busy)
        {
            // Each copy is offset by 0.2 on X and Z, so an object at (1,0,1) is copied to
            // (1.2,0,1.2).
            Vector3 delta = new Vector3(0.2f, 0, 0.2f);
            List<string> str = new List<string>();
            foreach (HomeTypeCore.SelectedObject do_object in Database.selectedObjects)
            {
                ObjectData objData = do_object.container.GetComponent<ObjectData>();
                string productId = "productId=" + objData.lp.productId;
                string mid = "mid=" + objData.lp.mid;
                string url = "url=" + objData.lp.url;
                string vpos = "position=" + HomeTypeCore.Utility.Vector3ToString(do_object.model.transform.position+delta, Database.floatPrecision);
                string vrot = "rotation=" + Utility.QuaternionToString(do_object.model.transform.rotation, Database.floatPrecision);
                vrot = "rotation=" + do_object.model.transform.rotation.ToString("f4");
                //信息需要从选中的物体中获取
                str.Add("content=(" + mid + ";" + productId + ";" + url + ";" + vpos + ";" + vrot + ")");
            }
            string entire = "command=BatchLoad;" + string.Join(";", str.ToArray());
            // Set before the send, so anything that reads batchReturnInfo while handling this
            // command already sees this value.
            Database.batchReturnInfo = "LoadObjects_Success_Copy";
            sendComm.SendSigna(this, entire);
        }

    }
}
