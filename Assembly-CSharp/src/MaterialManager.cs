/*
 * Replaces materials on scene objects in two ways. REPLACEMATERIAL applies a command to every
 * material of the single object selected in AloneView. It builds one MaterialParams per material
 * and sub-name pair and passes them to ObjectData.ReplaceMaterials, either at once or after
 * LoadMaterialPackage fetches a material asset bundle. REPLACEFIXEDMATERIAL puts a downloaded
 * material on a wall or facet object found by id, and ModifyData records the url and mid in the
 * matching polygon of Database.pd. REPLACEFIXEDMATERIAL_BATCH queues such commands;
 * StartReplaceBatch runs them one at a time, with each finished load starting the next.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using HomeTypeCore;

public class MaterialManager : MonoBehaviour
{
    /// <summary>
    /// ModifyData indexes this controller's model3ds with the same index as the polygon it updates.
    /// </summary>
    public CameraViewController cameraViewController;
    //comm
    public SignalSends sendComm;
    
    /// <summary>
    /// Each kind of download keeps its own WWW so Update can report progress; both are set back to
    /// null when their load ends.
    /// </summary>
    private WWW matwww;
    private WWW fixedmatwww;

    /// <summary>
    /// Queue of command strings for the running batch, consumed from the front. It is null when no
    /// batch runs, and LoadFixedMaterial checks that to decide whether to cache commMat.
    /// </summary>
    private List<string> replaceBatch = null;
    /// <summary>
    /// Material cached from the first download of the current batch. While it is set,
    /// LoadFixedMaterial reuses it instead of downloading, so later entries of the batch get the
    /// same material.
    /// </summary>
    private Material commMat = null;

    void Update()
    {
        // If both downloads are active, the fixed-material progress wins because it is written
        // last.
        if (matwww != null)
            Database.loadProgress = matwww.progress;

        if (fixedmatwww != null)
            Database.loadProgress = fixedmatwww.progress;
    }    

    public void REPLACEMATERIAL(object obj)
    {
        REPLACEMATERIAL(obj, false);
    }

    public void REPLACEMATERIAL(object obj, bool admin)
    {
        // The command only runs with exactly one selected object while the camera is in AloneView;
        // otherwise it is dropped without a signal.
        if (!Utility.ActionPermit(admin, obj, CameraName.AloneView))
            return;
        if (Database.selectedObjects.Count != 1)
            return;
        if (Database.state.cameraName != CameraName.AloneView)
            return;

        Dictionary<string, List<string>> keyValue = obj as Dictionary<string, List<string>>;
        ObjectData od = Database.selectedObjects[0].container.GetComponent<ObjectData>();
        List<Material> matList = Database.selectedObjects[0].matList;
        List<string> subNames = Database.selectedObjects[0].subNameList;
        // matList and subNameList are read as parallel lists, so they must have the same length;
        // an empty matList does nothing.
        if (od != null && keyValue != null && matList != null && matList.Count > 0 && matList.Count == subNames.Count)
        {
            List<MaterialParams> mps = new List<MaterialParams>();
            for (int i = 0; i < matList.Count; i++)
            {
                // The caller's dictionary is rewritten on every pass so MaterialParams sees this
                // material's name and sub. Materials A and B with subs s0 and s1 give params (A,
                // s0) and (B, s1), and the dictionary is left holding B and s1.
                if (keyValue.ContainsKey("name"))
                    keyValue["name"] = new List<string>() { matList[i].name };
                else
                    keyValue.Add("name", new List<string>() { matList[i].name });
                if (keyValue.ContainsKey("sub"))
                    keyValue["sub"] = new List<string>() { subNames[i] };
                else
                    keyValue.Add("sub", new List<string>() { subNames[i] });
                mps.Add(new MaterialParams(keyValue, Database.matAttributeNames));
            }

            // A single non-empty maturl defers the replacement until the material bundle has
            // loaded; maturlName is optional and defaults to empty.
            if (keyValue != null && keyValue.ContainsKey("maturl") && keyValue["maturl"].Count == 1 && keyValue["maturl"][0] != string.Empty)
            {
                Database.state.busy = true;
                Database.loadHint = "加载进度 ... ";
                string maturlName = keyValue.ContainsKey("maturlName") ? keyValue["maturlName"][0] : string.Empty;
                StartCoroutine(LoadMaterialPackage(keyValue["maturl"][0], maturlName, mps, od));
            }
            else if (mps != null)
            {
                od.ReplaceMaterials(mps);
                Debug.Log("OK");
                sendComm.SendSigna(this, "ReplaceMaterial_Success_Params=ok");
            } 			
        }
    }

    /// <summary>
    /// Downloads the bundle at url, builds a Material from its main asset and stamps it with url
    /// and matName on every params entry before applying them. A url containing .ec anywhere is
    /// treated as encrypted: CryptoHelp decrypts the bytes and the bundle is created from memory.
    /// Any other url is read as a plain bundle.
    /// </summary>
    IEnumerator LoadMaterialPackage(string url, string matName, List<MaterialParams> mps, ObjectData od)
    {
        matwww = new WWW(Utility.GetPath(url));
        yield return matwww;

        #region New mat url code
        AssetBundle bundle = null;
        if (matwww.error == null && matwww.url.IndexOf(".ec") >= 0)
        {
            byte[] ss = CryptoHelp.DecryptFile(matwww.bytes);
            AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(ss);
            yield return request;
            bundle = request.assetBundle;
        }
        else if (matwww.error == null)
            bundle = matwww.assetBundle;

        if (bundle != null)
        {
            // Any exception inside is swallowed, so no success signal is sent, but busy is still
            // cleared below.
            try
            {                
                // If the main asset is not a Material, the params are still applied, just without
                // urlMaterial, url and maturlName set.
                Material mat = GameObject.Instantiate(bundle.mainAsset) as Material;
                if (mat != null)
                {
                	Debug.Log (  mps.Count );
                    foreach (MaterialParams mp in mps)
                    {
                        mp.urlMaterial = mat;
                        mp.maturl = url;
                        mp.maturlName = matName;                        
                    }
                }  

                od.ReplaceMaterials(mps);
                sendComm.SendSigna(this, "ReplaceMaterial_Success_MaterialPackage=" + url);
                // Unload(false) frees the bundle's data but leaves the instantiated material in
                // use.
                bundle.Unload(false);
            }
            catch { }
        }
        #endregion
        
        // busy is cleared on every path, including a failed download or a missing bundle, and no
        // failure signal is sent then.
        Database.state.busy = false;
        matwww = null;
    }

    public void REPLACEFIXEDMATERIAL(object obj)
    {
        REPLACEFIXEDMATERIAL(obj, false);
        // Drops any cached batch material once a single replacement has been started.
        commMat = null;
    }
         
    public void REPLACEFIXEDMATERIAL(object obj, bool admin)
    {
        // objectId, maturl and mid are indexed directly, so all three keys must be present with at
        // least one value.
        Dictionary<string, List<string>> keyValue = obj as Dictionary<string, List<string>>;

        string objectId = keyValue["objectId"][0];
        GameObject go = HomeTypeCore.Utility.FindWithID(objectId);
        if (go == null)
        {
            // In a batch, a missing object is skipped by starting the next queued entry.
            if (admin) StartReplaceBatch();
            return;
        }

        // NameToLayer returns layer indices, compared directly with the object's layer; only Wall
        // and Facet objects are accepted.
        int layerMask = LayerMask.NameToLayer(LayerName.Wall.ToString());
        int layerMask1 = LayerMask.NameToLayer(LayerName.Facet.ToString()); // the layer Model3D puts floors on
        if (go.layer != layerMask && go.layer != layerMask1)
        {
            if (admin) StartReplaceBatch();
            return;
        }
       
        // A non-admin call is refused while busy; batch calls run anyway because the batch itself
        // holds the busy flag.
        if (Database.state.busy && !admin) return;
        Database.state.busy = true;

        StartCoroutine(LoadFixedMaterial(go, keyValue["maturl"][0], keyValue["mid"][0], admin));
    }

    /// <summary>
    /// With no cached commMat it downloads the bundle, using the same .ec decryption rule as
    /// LoadMaterialPackage but with url as given rather than through Utility.GetPath. Otherwise it
    /// applies commMat at once. Both branches set the renderer material and the controller's
    /// fma.pid, and update the polygon data through ModifyData.
    /// </summary>
    IEnumerator LoadFixedMaterial(GameObject obj, string url, string mid, bool admin)
    {
        if (commMat == null)
        {
            fixedmatwww = new WWW(url);
            yield return fixedmatwww;

            #region New mat url code
            AssetBundle bundle = null;
            if (fixedmatwww.error == null && fixedmatwww.url.IndexOf(".ec") >= 0)
            {
                byte[] ss = CryptoHelp.DecryptFile(fixedmatwww.bytes);
                AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(ss);
                yield return request;
                bundle = request.assetBundle;
            }
            else if (fixedmatwww.error == null)
                bundle = fixedmatwww.assetBundle;

            if (bundle != null)
            {
                Material mat = GameObject.Instantiate(bundle.mainAsset) as Material;
                if (mat != null)
                {
                    obj.GetComponent<MeshRenderer>().material = mat;
                   
                    // The Model3D is matched by the name of the object's parent, and its id
                    // selects the polygon in ModifyData.
                    List<Model3D> model3ds = GameObject.Find("CameraView").GetComponent<CameraViewController>().model3ds;
                    Model3D m3d = Utility.FindModel3DWithName(model3ds, obj.transform.parent.name);                    
                    obj.GetComponent<Model3DController>().fma.pid = mid ;

					Debug.LogError(obj+"here..."+mid);
					Debug.LogError(obj.GetComponent<Model3DController>().fma.pid);
					ModifyData(obj, url, m3d.id, mid);
                }

                // Caching happens only while replaceBatch exists, so a single replacement leaves
                // no material for the next call.
                if (replaceBatch != null)
                    commMat = mat;

                bundle.Unload(false);
                // Frees assets that nothing references any more, such as ones left from the
                // unloaded bundle.
                Resources.UnloadUnusedAssets();
            }
            #endregion
        }
        else
        {
            obj.GetComponent<MeshRenderer>().material = commMat;

            List<Model3D> model3ds = GameObject.Find("CameraView").GetComponent<CameraViewController>().model3ds;
            Model3D m3d = Utility.FindModel3DWithName(model3ds, obj.transform.parent.name);
            obj.GetComponent<Model3DController>().fma.pid = mid;
            ModifyData(obj, url, m3d.id, mid);
        }

       

        // In a batch the next entry starts, and StartReplaceBatch clears busy and fixedmatwww once
        // the queue is empty; a single call clears them here.
        if (admin)
        {
            StartReplaceBatch();
        }
        else
        {
            fixedmatwww = null;
            Database.state.busy = false;
        }
    }

    /// <summary>
    /// Writes url and mid into the polygon whose id matches, choosing the target list by the
    /// object's name. The same index i is used into cameraViewController.model3ds, so that list
    /// must line up one-to-one with Database.pd.polygons. Per-part lists are created on first use,
    /// filled with nulls to the part count, so one index can be set before the others. Each url
    /// list is then shared by reference with the Model3D, while the mid lists stay only on the
    /// polygon.
    /// </summary>
    void ModifyData(GameObject obj, string url, int id, string mid)
    {
        if (Database.pd == null) return;

        for (int i = 0; i < Database.pd.polygons.Count; i++)
        {
            Polygon fc = Database.pd.polygons[i];

            if (fc.id == id)
            {
                Model3D m3d = cameraViewController.model3ds[i];

                // Face_Full and Face_Balcony must match the name exactly and set the whole face's
                // url and mid.
                if (obj.name == FaceTypeName.Face_Full.ToString() || obj.name == FaceTypeName.Face_Balcony.ToString())
                {
                    //floor&ceil    
                    fc.faceObjMat = url;
                    fc.faceObjMatMid = mid;
                }
                else if (obj.name.IndexOf(FaceTypeName.Face_Sub.ToString()) >= 0)
                {
                    //subfaces
                    int subIndex = (int)HomeTypeCore.Utility.ParseInt(obj.name.Replace(FaceTypeName.Face_Sub.ToString(), string.Empty));
                    // Face_Sub parts take their index from the name with Face_Sub removed, so
                    // Face_Sub2 gives 2; these lists are sized to subvs.Count.
                    if (fc.faceSubObjsMat == null && fc.subvs != null)
                    {
                        fc.faceSubObjsMat = new List<string>();
                        for (int j = 0; j < fc.subvs.Count; j++)
                            fc.faceSubObjsMat.Add(null);
                    }

                    //mats
                    fc.faceSubObjsMat[subIndex] = url;
                    m3d.faceSubObjsMat = fc.faceSubObjsMat;

                    //mids
                    if (fc.faceSubObjsMatMid == null && fc.subvs != null)
                    {
                        fc.faceSubObjsMatMid = new List<string>();
                        for (int j = 0; j < fc.subvs.Count; j++)
                            fc.faceSubObjsMatMid.Add(null);
                    }
                    fc.faceSubObjsMatMid[subIndex] = mid;
                }
                else if (obj.name.IndexOf(FaceTypeName.wall_inner.ToString()) >= 0)
                {
                    //innerface
                    int[] numbers = HomeTypeCore.Utility.GetNumberArray(obj.name);
                    // The first number found in the name is the part index; these lists are sized
                    // to the Model3D's innerWallObjs count.
                    int subIndex = numbers[0];

                    if (fc.wallInnerObjsMat == null)
                    {
                        fc.wallInnerObjsMat = new List<string>();
                        for (int j = 0; j < m3d.innerWallObjs.Count; j++)
                            fc.wallInnerObjsMat.Add(null);
                    }
                    fc.wallInnerObjsMat[subIndex] = url;
                    m3d.wallInnerObjsMat = fc.wallInnerObjsMat;


                    if (fc.wallInnerObjsMatMid == null)
                    {
                        fc.wallInnerObjsMatMid = new List<string>();
                        for (int j = 0; j < m3d.innerWallObjs.Count; j++)
                            fc.wallInnerObjsMatMid.Add(null);
                    }
                    fc.wallInnerObjsMatMid[subIndex] = mid;
                }
                else if (obj.name.IndexOf(FaceTypeName.wall_outer.ToString()) >= 0)
                {
                    //outerface
                    int[] numbers = HomeTypeCore.Utility.GetNumberArray(obj.name);
                    // Same scheme as inner walls, sized to outerWallObjs.
                    int subIndex = numbers[0];

                    //mats
                    if (fc.wallOutterObjsMat == null)
                    {
                        fc.wallOutterObjsMat = new List<string>();
                        for (int j = 0; j < m3d.outerWallObjs.Count; j++)
                            fc.wallOutterObjsMat.Add(null);
                    }
                    fc.wallOutterObjsMat[subIndex] = url;
                    m3d.wallOutterObjsMat = fc.wallOutterObjsMat;

                    //mids
                    if (fc.wallOutterObjsMatMid == null)
                    {
                        fc.wallOutterObjsMatMid = new List<string>();
                        for (int j = 0; j < m3d.outerWallObjs.Count; j++)
                            fc.wallOutterObjsMatMid.Add(null);
                    }
                    fc.wallOutterObjsMatMid[subIndex] = mid;
                }
                else if (obj.name.IndexOf(FaceTypeName.wall_footLine.ToString()) >= 0)
                {
                    //cliff line
                    int[] numbers = HomeTypeCore.Utility.GetNumberArray(obj.name);
                    int subIndex = numbers[0];
                    // Outside and other foot lines keep lists of their own. The other lists are
                    // fixed at two entries, so their index must be 0 or 1.
                    if (obj.name.IndexOf("outside") >= 0)
                    {
                        if (fc.wallLineOutsideObjsMat == null)
                        {
                            fc.wallLineOutsideObjsMat = new List<string>();
                            for (int j = 0; j < m3d.lineWallObjs.Count; j++)
                                fc.wallLineOutsideObjsMat.Add(null);
                        }
                        fc.wallLineOutsideObjsMat[subIndex] = url;
                        m3d.wallLineOutsideObjsMat = fc.wallLineOutsideObjsMat;

                        //mids
                        if (fc.wallLineOutsideObjsMatMid == null)
                        {
                            fc.wallLineOutsideObjsMatMid = new List<string>();
                            for (int j = 0; j < m3d.lineWallObjs.Count; j++)
                                fc.wallLineOutsideObjsMatMid.Add(null);
                        }
                        fc.wallLineOutsideObjsMatMid[subIndex] = mid;
                    }
                    else if (obj.name.IndexOf("other") >= 0)
                    {
                        if (fc.wallLineOtherObjsMat == null)
                        {
                            fc.wallLineOtherObjsMat = new List<string>();
                            for (int j = 0; j < 2; j++)
                                fc.wallLineOtherObjsMat.Add(null);
                        }
                        fc.wallLineOtherObjsMat[subIndex] = url;
                        m3d.wallLineOtherObjsMat = fc.wallLineOtherObjsMat;

                        //mids
                        if (fc.wallLineOtherObjsMatMid == null)
                        {
                            fc.wallLineOtherObjsMatMid = new List<string>();
                            for (int j = 0; j < 2; j++)
                                fc.wallLineOtherObjsMatMid.Add(null);
                        }
                        fc.wallLineOtherObjsMatMid[subIndex] = mid;
                    }
                    else
                    {
                        // Remaining foot lines use the plain line lists, sized to lineWallObjs.
                        if (fc.wallLineObjsMat == null)
                        {
                            fc.wallLineObjsMat = new List<string>();
                            for (int j = 0; j < m3d.lineWallObjs.Count; j++)
                                fc.wallLineObjsMat.Add(null);
                        }
                        fc.wallLineObjsMat[subIndex] = url;
                        m3d.wallLineObjsMat = fc.wallLineObjsMat;

                        //mids
                        if (fc.wallLineObjsMatMid == null)
                        {
                            fc.wallLineObjsMatMid = new List<string>();
                            for (int j = 0; j < m3d.lineWallObjs.Count; j++)
                                fc.wallLineObjsMatMid.Add(null);
                        }
                        fc.wallLineObjsMatMid[subIndex] = mid;
                    }
                }
            }
        }
		Debug.Log("@@@@@@@@@@@@????????????????????????");
    }

    /// <summary>
    /// Each content entry becomes a full ReplaceFixedMaterial command with the shared maturl and
    /// mid. For example, maturl u, entry objectId=7 and mid m give
    /// command=ReplaceFixedMaterial;maturl=u;objectId=7;mid=m. commMat is reset so the first entry
    /// downloads afresh.
    /// </summary>
    public void REPLACEFIXEDMATERIAL_BATCH(object obj)
    {
        Dictionary<string, List<string>> keyValue = obj as Dictionary<string, List<string>>;
        replaceBatch = new List<string>();
        commMat = null;
        string url = keyValue["maturl"][0];
        string mid = keyValue["mid"][0];
        foreach (string str in keyValue["content"])
        {
            string t = "command=ReplaceFixedMaterial;maturl=" + url + ";" + str + ";mid=" + mid;
            replaceBatch.Add(t);         
        }
        StartReplaceBatch();
    }

    /// <summary>
    /// Pops the front command and runs it in admin mode. That call, or its coroutine once done,
    /// calls back here, so entries run strictly one after another. An empty or absent queue ends
    /// the batch by resetting all shared state and clearing busy.
    /// </summary>
    void StartReplaceBatch()
    {
        if (replaceBatch != null && replaceBatch.Count > 0)
        {
            string instr = replaceBatch[0];
            replaceBatch.RemoveAt(0);
            REPLACEFIXEDMATERIAL(HomeTypeCore.Utility.ParseKeyValueRegex(instr), true);
        }
        else
        {
            commMat = null;
            replaceBatch = null;
            fixedmatwww = null;
            Database.state.busy = false;
        }
    }
}
