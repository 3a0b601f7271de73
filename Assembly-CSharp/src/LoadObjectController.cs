/*
 * Loads individual objects from bundles fetched through Database.lfc, which chooses the path and
 * may store the download. Only URLs containing ".ec" are decrypted into a bundle. Each object is
 * placed under an md5-named container, then rotated, scaled or tiled to a given four-point area,
 * given lightmaps, a cubemap, mirror components and name-driven open animations. An md5 already in
 * Database.MD5List is copied instead of downloaded. BATCHLOAD queues command strings, and each
 * admin load calls BatchComplete when it finishes, so the items load one after another. The final
 * signal waits for Database.matURLLoadCount to reach zero and for Database.isBatching to be false.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HomeTypeCore;
using Ionic.Zip;
using System.Security.Cryptography;

public class LoadObjectController : LoadController
{
    /// <summary>
    /// Added to each animated part under the clip name "open".
    /// </summary>
    public AnimationClip commClip;
    public AnimationClip[] clips;

    /// <summary>
    /// Holds one command string per batch item, each already suffixed with the batch offset;
    /// curBatchIndex is the item in progress.
    /// </summary>
    private List<string> batchParamsString;
    private int curBatchIndex;

    #region OBJECT LOADER

    public void LOADOBJECT(object obj)
    {
        // Only this user entry resets the pending material count; the admin overload used by
        // batches lets counts accumulate.
        Database.matURLLoadCount = 0;
        LOADOBJECT(obj, false);
    }

    public void LOADOBJECT(object obj, bool admin)
    {
        // When the permission check refuses, nothing happens.
        if (!Utility.ActionPermit(admin, obj))
        {
            return;
        }
        PreLoad(obj, admin);
    }
    
    protected override void PreLoad(object obj, bool admin)
    {
        Vector3 position;
        Quaternion rotation;
        HomeTypeCore.Utility.GetSpawnPlace(Database.state.GetCurrentCamera(), LayerMask.NameToLayer(LayerName.buildLayer.ToString()), out position, out rotation);
        LoadParams lp = LoadParams.Parse((Dictionary<string, List<string>>)obj, position, rotation, Vector3.one);
        // Unparseable parameters drop the request without touching busy.
        if (lp == null)
        {
            return;
        }
        Debug.Log("@@@@@@@@@@@@@@"+lp.scale.ToString("f7"));

        
        #region Replace
        // if type is replace then replace the first one of selectedObjects
        if (lp.replace && Database.selectedObjects.Count > 0)
        {            
            // A replace takes the pose and adhere setting of the first selected object and deletes
            // that object, so the new one takes its place.
            lp.position = Database.selectedObjects[0].model.transform.position;
            lp.rotation = Database.selectedObjects[0].model.transform.rotation;
            lp.adhere = Database.selectedObjects[0].container.GetComponent<ObjectData>().lp.adhere;
            FastDeleteSelected(true);
        }
        #endregion
        
        
        
        
        Database.state.busy = true;
        Database.loadHint = "加载进度 ... ";
        // An md5 that is already loaded goes to Copy instead of a new download.
        if (Database.MD5List.IndexOf(lp.md5) >= 0)
        {
            StartCoroutine(Copy(lp, admin));
        }
        else
        {
            StartCoroutine(StartLoad(lp, admin));
        }

    }

    protected override IEnumerator StartLoad(LoadParams lp, bool admin)
    {
        Debug.Log(Utility.GetPath(lp.url));
        bool requireUpdate = false;        
        // GetExtendPath returns the path to fetch from and reports through requireUpdate whether
        // the downloaded bytes should be stored.
        string lcpath = Database.lfc.GetExtendPath(lp, out requireUpdate);
        www = new WWW(Utility.GetPath(lcpath));
        yield return www;
        Debug.LogError("*************************"+www.url);
        //load assetbundle
        AssetBundle bundle = null;
        // The downloaded bytes are decrypted and the bundle is built from memory; other URLs leave
        // bundle null and end in the URL-error branch.
        if (www.error == null && lp.url.IndexOf(".ec")>=0)
        {
            byte[] decryResult = CryptoHelp.DecryptFile(www.bytes);
            AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(decryResult);
            yield return request;
            bundle = request.assetBundle;
        }
        else if (www.error != null)//else we use the default
        {
            Debug.Log(www.error.ToString());
        }

        if (bundle != null && requireUpdate)
        {
            // The raw downloaded bytes are stored, and only after a bundle was built from them.
            Database.lfc.Save(www.bytes, lp.url);
        }

        //we can find assetbundle at this time
        //bundle may be null,for status-false was input in other request
        if (bundle != null && bundle.Contains("conchData"))
        {
            

            GameObject container = new GameObject(lp.md5);
            //add the object type 
            container.layer = LayerMask.NameToLayer(LayerName.object3DLayer.ToString());

            // Objects bound for buildLayer get an object3DLayer container; other objects get a
            // container on their own layer.
            if (lp.objLayer == LayerName.buildLayer)
            {
                container.layer = LayerMask.NameToLayer(LayerName.object3DLayer.ToString());
            }
            else
            {
            	container.layer=LayerMask.NameToLayer(lp.objLayer.ToString());
            }

            ObjectData od = (ObjectData)container.AddComponent(typeof(ObjectData));
            od.lp = lp;
            GameObject obj = (GameObject)Instantiate(bundle.mainAsset);

            try
            {
                od.initRotation = obj.transform.rotation; // original rotation
                obj.transform.parent = container.transform;
                obj.name = obj.GetInstanceID().ToString();
                
                #region init position
                // The offset rotation is applied on top of the requested rotation, and the offset
                // position is added to the requested position.
                obj.transform.rotation = lp.offsetRotation * lp.rotation;
                obj.transform.position = lp.position + lp.offsetPosition;
                obj.transform.localScale = lp.scale;
                // While Database.aaa is rotated, the object is parented under it with its rotation
                // reset to identity, and then Database.aaaq is restored. Because reparenting keeps
                // the world pose, the object turns with Database.aaa before it returns to its
                // container.
                if (Database.aaa.transform.rotation != Quaternion.identity)
                {
                    Database.aaa.transform.rotation = Quaternion.identity;
                    obj.transform.parent = Database.aaa.transform;
                    Database.aaa.transform.rotation = Database.aaaq;
                    obj.transform.parent = container.transform;
                }

                ModelData mdata = obj.AddComponent<ModelData>();
                // The local rotation after placement becomes the baseline for later rotations,
                // which start at angle 0.
                mdata.initRotation = obj.transform.localRotation;
                mdata.curRotationAngle = 0;
                //通过origRotation还原
                mdata.adhere = lp.adhere;
                mdata.atBuildLayer = lp.atBuildLayer;
                
                Debug.LogError("@@@@@@@@@@@@@@@@@@@@========"+lp.atBuildLayer);
                #endregion

                od.conchData = (ConchData)bundle.Load("conchData", typeof(ConchData));
                od.lightmapIndex = HomeTypeCore.Utility.GetCurrentLightmapIndex();
                od.allMaterials = HomeTypeCore.Utility.GetAllMaterials(obj, od.conchData.subs);
                od.defalutMaterialParams = new Dictionary<string, MaterialParams>();
                foreach (var m in od.allMaterials)
                {
                    od.defalutMaterialParams.Add(m.Value.name, new MaterialParams(m.Value.name));
                }
                // The parts use lp.objLayer even when it is buildLayer, unlike the container
                // above.
                SetLayer(obj, od.conchData, LayerMask.NameToLayer(lp.objLayer.ToString()));
                obj.tag = lp.objLayer.ToString();
                od.meshBounds = CalculateMeshBounds(od.conchData);
                od.unitBounds = new Bounds();
                foreach (Bounds b in od.meshBounds)
                {
                    od.unitBounds.Encapsulate(b);
                }
                Debug.Log("@@@@@@@@@@" + od.unitBounds);
                // Working on a copy keeps lp.planeVertices unchanged by the rotation below.
                List<Vector3> temvs = Utility.CopyVectorList(lp.planeVertices);
                Quaternion temRotation = Quaternion.identity;
                Vector3 temCenter = Vector3.zero;
                
                #region ARangleProcess
                if (lp.planeVertices != null && lp.planeVertices.Count == 4)
                {
                    float angle =Utility.GetAngleInVertices(temvs);
                    // The angle is truncated: 30.7 becomes 30, so the vertices are rotated by -30
                    // about their centroid to become axis-aligned, and the object turns +30 about
                    // Y. An angle of 0 or 90 leaves both unchanged.
                    angle = (int)angle;
                    Debug.LogError(angle);
                    if ((int)angle != 90 && (int)angle != 0)
                    {
                        temCenter = GeometryLib.GetSpacePolyCenterOfGravity(temvs.ToArray());
                        temvs = HomeTypeCore.Utility.RotateVSByY(temvs.ToArray(), -angle, temCenter);
                        temRotation = Quaternion.AngleAxis(angle, Vector3.up);
                        obj.transform.rotation *= temRotation;
                    }
                }
                #endregion
                

                #region RIGHT SCALE
                //通过getVertices获得的体系与当前transform的体系不一致宽高颠倒相关解决办法，一是通过最大值与最小值，二是用旋转坐标系统
                if (lp.modelFlag == "34" && temvs != null && temvs.Count == 4)
                {
                    Vector3 min = Utility.MinVector(temvs);
                    Vector3 max = Utility.MaxVector(temvs);
                    float x = max.x - min.x - Database.homeWallThick;
                    float z = max.z - min.z - Database.homeWallThick;
                    float objx = od.unitBounds.size.x;
                    float objz = od.unitBounds.size.z;
                    float scalex = x / objx;
                    float scalez = z / objz;
                    lp.scale = new Vector3(scalex, 1, scalez);
                    obj.transform.localScale = lp.scale;
                }
                #endregion

                // If the bundle has no lightmaps to add, -1 marks the object as unlit by
                // lightmaps.
                if (CreateLightmaps(bundle, od.lightmapIndex, Database.lightmap1, Database.lightmap2))
                {
                    BindLightmaps(obj, od.conchData, od.lightmapIndex);
                }
                else
                {
                    od.lightmapIndex = -1;
                }

                #region Cubemap
                List<Material> mlist = new List<Material>();
                mlist.AddRange(od.allMaterials.Values);
                //use the same cubemap with buildlayer//does not need the channel becase it will not be overideen
                HomeTypeCore.Utility.SetCubemap(Database.shareCubemap, Database.cubemapChannel, mlist);               
                #endregion


                //del the unexisted materials
                List<MaterialParams> tem = new List<MaterialParams>();
                // Entries naming materials the model lacks are collected first and removed
                // afterwards, since removing during the foreach would throw.
                if (lp.mixPrams != null)
                {
                    foreach (MaterialParams mp in lp.mixPrams)
                    {
                        if (!od.allMaterials.ContainsKey(mp.name))
                        {
                            tem.Add(mp);
                        }
                    }
                }
                if (tem != null)
                {
                    foreach (MaterialParams mp in tem)
                    {
                        lp.mixPrams.Remove(mp);
                    }
                }
                // Each remaining parameter with a material URL counts as a pending load; while the
                // global total is nonzero, the success and batch-end signals below are withheld.
                od.matURLLoadCount = 0;
                if (lp.mixPrams != null && lp.mixPrams.Count > 0)
                {
                    foreach (MaterialParams mp in lp.mixPrams)
                    {
                        if (mp.maturl != string.Empty)
                        {
                            od.matURLLoadCount++;
                        }
                    }
                }

                Database.matURLLoadCount += od.matURLLoadCount;
                foreach (string sub in od.conchData.subs)
                {
                    Transform st = HomeTypeCore.Utility.TransformFind(obj.transform, sub);
                    if (st != null && st.renderer != null)
                    {
                        // Parts using a "Mirror Reflection" shader get a MirrorReflection
                        // component with a 1024 texture.
                        if (st.renderer.sharedMaterial.shader.name.IndexOf("Mirror Reflection") >= 0)
                        {
                            MirrorReflection mr = st.gameObject.AddComponent<MirrorReflection>();
                            mr.m_TextureSize = 1024;
                        }
                    

                    }

                }

                foreach (string sub in od.conchData.subs)
                {
                    Transform st = HomeTypeCore.Utility.TransformFind(obj.transform, sub);
                    if (st != null && st.renderer != null)
                    {
                        // Objects cast shadows but receive none, the opposite of home parts.
                        st.renderer.castShadows = true;
                        st.renderer.receiveShadows = false;
                    }

                }
                // The object gets its own sender that shares this controller's receiver list, so
                // it reaches the same listeners.
                od.sendComm = new SignalSends();
                od.sendComm.receives = sendComm.receives;



                // Every transform in the hierarchy is offered an animation; parts that already
                // have one are left as they are.
                List<Transform> subs = Utility.TransformFindFull(obj.transform);
                foreach (Transform sub in subs)
                {
                    SetAnimation(sub);
                }
                
                Debug.LogError("lp.modelFlag="+lp.modelFlag);
                #region BATCHING
                // Flag "35" tiles the model over the axis-aligned vertices, using the centre and
                // rotation from the angle step.
                if (lp.modelFlag == "35" && temvs != null && temvs.Count == 4)
                {                
                    BatchTiling(obj, od.unitBounds, temvs, temCenter, temRotation, lp);                
                }
                #endregion

                // Recording the md5 routes later loads of the same model to Copy.
                if (!Database.MD5List.Contains(lp.md5))
                {
                    Database.MD5List.Add(lp.md5);
                }
                signalSend.SendSigna(this, obj.transform.position);
                // A single success is reported only outside a batch with no material loads
                // pending; busy is then released unless admin.
                if (Database.matURLLoadCount == 0 && !Database.isBatching)
                {
                    Database.state.busy = admin;
                    sendComm.SendSigna(this, "LoadObject_Success_Single=" + lp.url);
                }
                Debug.Log("Scale=" + lp.scale);
            }
            catch (Exception e)
            {
                // On failure the object and container are destroyed, a file-error signal is sent
                // and busy is cleared even during a batch.
                Debug.LogError(e);
                DestroyImmediate(obj);
                DestroyImmediate(container);                
                sendComm.SendSigna(this, "LoadObject_Fail_FileError=" + lp.url);
                Database.state.busy = false;
            }
            finally
            {
                // Unload(false) keeps the instantiated object and its assets in the scene.
                bundle.Unload(false);//have already copy into scene
            }
        }
        else
        {
            sendComm.SendSigna(this, "LoadObject_Fail_URLError=" + lp.url);
            Database.state.busy = false;
        }
        Clear();
        www = null;

        // Admin loads, including every batch item, wait one frame and then advance the batch.
        // Successes and failures both reach this point, so one failed item doesn't stop the chain.
        if (admin)
        {
            yield return new WaitForEndOfFrame();
            
            BatchComplete(admin);
        }
        
        
    }

    //Set Animation for target
    private void SetAnimation(Transform target)
    {
        //add the animation
        if (target == null || target.gameObject.GetComponent<Animation>() != null)
        {
            return;
        }
        // The animation is derived from substrings of the part name, which are case-sensitive. "X"
        // gives the right axis, otherwise "Y" gives up, otherwise forward; "N" negates the range.
        string name = target.name;
        ObjectAnimController oac = target.gameObject.AddComponent<ObjectAnimController>();
        Animation animation = target.gameObject.AddComponent<Animation>();
        
        animation.AddClip(commClip, "open");
        
        AnimType at = new AnimType();
        at.Axis = (name.IndexOf("X") >= 0) ? Vector3.right : ((name.IndexOf("Y") >= 0) ? Vector3.up : Vector3.forward);
        float p = (name.IndexOf("N") >= 0) ? -1 : 1;
        // range is the number GetNumber extracts from the name; with 90, an "RN" part rotates -90,
        // and with 50 a "T" part moves 0.5, since moves are divided by 100.
        float range = HomeTypeCore.Utility.ParseFloat(HomeTypeCore.Utility.GetNumber(name));
        #region TIME CHANGED 1
        float full = Database.animFullTime;
        float wait = Database.animReturnWait;
        // Parts named with "_Z_" use fixed fast timings instead of the Database defaults.
        if (name.IndexOf("_Z_") >= 0)
        {
            full = 0.2f;
            wait = 0.5f;
        }
        #endregion

        // "R" is tested before "T", so a name containing both becomes a rotation.
        if (name.IndexOf("R") >= 0)
        {
            at.act = AnimTypeEnum.Rotation;
            at.range = p * range;
        }
        else if (name.IndexOf("T") >= 0)
        {
            at.act = AnimTypeEnum.Move;
            at.range = p * range / 100;
        }
        else if (name == "men_DH")
        {
            at.act = AnimTypeEnum.Rotation;
            at.Axis = Vector3.up;
            at.range = -90;
        }
        oac.SetAnim(at, full, wait);

    }
    #endregion



    public void BATCHLOAD(object obj)
    {
        // The user entry resets the pending material count before the batch starts.
        Database.matURLLoadCount = 0;
        BATCHLOAD(obj, false);
    }
    public void BATCHLOAD(object obj, bool admin)
    {
        if (!Utility.ActionPermit(admin, obj))
        {
            return;
        }
        // isBatching keeps the per-item success signals quiet until BatchComplete reaches the end.
        Database.isBatching = true;
        Database.state.busy = true;
        Database.loadHint = "加载进度 ... ";
        Dictionary<string, List<string>> batchParams = obj as Dictionary<string, List<string>>;
        // An offset is used only when exactly one value is given; otherwise the default is kept.
        Vector3 offsetPosition = (batchParams.ContainsKey("offsetPosition") && batchParams["offsetPosition"].Count == 1) ? HomeTypeCore.Utility.ParseVector<Vector3>(batchParams["offsetPosition"][0]) : Vector3.zero;
        Quaternion offsetRotation = (batchParams.ContainsKey("offsetRotation") && batchParams["offsetRotation"].Count == 1) ? HomeTypeCore.Utility.ParseRotation(batchParams["offsetRotation"][0]) : Quaternion.identity;
        string s = string.Empty;
        // A non-zero offset is appended as an extra key to every item's command string.
        if (offsetPosition != Vector3.zero)
        {
            s += ";offsetPosition=" + HomeTypeCore.Utility.GetToString(offsetPosition, Database.floatPrecision);
        }
        

        if (batchParams.ContainsKey("content"))
        {
            List<string> d = batchParams["content"];
            batchParamsString = new List<string>();
            
            foreach (string c in d)
            {
                batchParamsString.Add(c + s);
            }
        }
        // Starting at -1 lets the first BatchComplete increment reach item 0.
        curBatchIndex = -1;

        BatchComplete(admin);

    }
    protected override void BatchComplete(bool admin)
    {
        Debug.Log("Load..... " + curBatchIndex);
        Database.exportMessage = "Loading..... " + curBatchIndex;
        // Each call loads the next item as an admin command, and that item's StartLoad calls back
        // here when it is done.
        curBatchIndex++;
        if (batchParamsString != null && curBatchIndex < batchParamsString.Count)
        {
            LOADOBJECT(HomeTypeCore.Utility.ParseKeyValueRegex(batchParamsString[curBatchIndex]), true);
        }
        else
        {
            Debug.Log( "Database.matURLLoadCount "+Database.matURLLoadCount);
            // After the last item the batch ends, and Database.batchReturnInfo is sent only if no
            // material loads remain pending.
            Database.isBatching = false;
            if (Database.matURLLoadCount == 0)
            {
                Database.state.busy = false;
                sendComm.SendSigna(this, Database.batchReturnInfo);
            }
            
        }
    }

    /// <summary>
    /// One info string is produced for each recorded md5 whose container still exists; the strings
    /// are joined with ";" into one signal.
    /// </summary>
    private void GETOBJECTLIST(object obj)
    {
        List<string> ds = new List<string>();
        foreach (string s in Database.MD5List)
        {
            GameObject md5Container = GameObject.Find(s);
            if (md5Container != null)
            {
                ds.Add(LoadParams.GetObjectInfoString(md5Container));
            }

        }
        sendComm.SendSigna(this, string.Join(";", ds.ToArray()));
    }
}
