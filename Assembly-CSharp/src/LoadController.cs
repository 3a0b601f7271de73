/*
 * Loads, places, lightmaps and deletes models in the scene, reporting progress through the shared
 * Database state and two signal senders. A loaded model lives as children under a container
 * GameObject named by its md5, and Copy clones the first child of that container into a new placed
 * instance, optionally rescaled or tiled across a wall or pillar plane. The lightmap methods
 * rebuild LightmapSettings.lightmaps from a bundle or materials, and BindLightmaps points each
 * sub-mesh's renderer at a slot in that array. DELETE routes delete requests to an immediate path
 * or to frame-by-frame coroutines, all of which remove objects through DeleteObject and finish by
 * setting Database.state.busy to the admin flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;

public class LoadController : MonoBehaviour
{
    /// <summary>
    /// Receives the world position of each placed or deleted object, and Vector3.zero once a
    /// delete-all run has finished.
    /// </summary>
    public SignalSends signalSend;
    /// <summary>
    /// Receives text status messages, such as the copy success message carrying the source url.
    /// </summary>
    public SignalSends sendComm;
    /// <summary>
    /// Whenever this holds a request, Update forwards its progress to the shared loading display
    /// every frame.
    /// </summary>
    protected WWW www;

    void Update()
    {
        if (www != null)
        {
            // Progress is the request's 0..1 value, passed with an empty message.
            Database.commLoading.OnChange(www.progress, string.Empty);
        }
    }

    protected void Clear()
    {
    }

    /// <summary>
    /// Number of objects in the current slow selected-delete run; used only to compute
    /// Database.loadProgress.
    /// </summary>
    private int deleteCount = 0;
    /// <summary>
    /// Zero-based count of objects already deleted in that run.
    /// </summary>
    private int deleteCur = 0;

    #region 将某物及其子物体的Collider切换到指定Layer层
    /// <summary>
    /// 将某物及其子物体的Collider切换到指定Layer层
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="conchData"></param>
    /// <param name="layer"></param>
    protected void SetLayer(GameObject obj, ConchData conchData, int layer)
    {
        // Each entry in conchData.subs is a child path under obj; only children that carry a
        // MeshCollider have their layer changed, others are skipped.
        for (int i = 0; i < conchData.subs.Count; i++)
        {
            Transform tr = HomeTypeCore.Utility.TransformFind(obj.transform, conchData.subs[i]);
            if (tr != null && tr.collider as MeshCollider)
            {
                tr.gameObject.layer = layer;
            }
        }
    }
    #endregion

    #region 根据存储的数据计算包围盒
    /// <summary>
    /// 根据存储的数据计算包围盒
    /// </summary>
    /// <param name="conchData"></param>
    /// <returns></returns>
    protected Bounds[] CalculateMeshBounds(ConchData conchData)
    {
        Bounds[] o = null;
        // Returns null unless both lists exist and have equal length; two empty lists produce an
        // empty array, not null.
        if (conchData.boundsMin != null && conchData.boundsMax != null && conchData.boundsMax.Count == conchData.boundsMin.Count)
        {
            o = new Bounds[conchData.boundsMin.Count];
            for (int i = 0; i < o.Length; i++)
            {
                o[i] = new Bounds();
                // Entry i pairs boundsMin[i] with boundsMax[i], so both lists must be in the same
                // sub-mesh order.
                o[i].SetMinMax(conchData.boundsMin[i], conchData.boundsMax[i]);
            }
        }
        return o;
    }
    #endregion

    #region 功能： 创建光照贴图
    /// <summary>
    /// 功能： 创建光照贴图
    /// </summary>
    /// <param name="bundle"></param>
    /// <param name="lightmapIndex"></param>
    /// <param name="lightmap1"></param>
    /// <param name="lightmap2"></param>
    /// <returns></returns>
    public bool CreateLightmaps(AssetBundle bundle, int lightmapIndex, string lightmap1, string lightmap2)
    {
        // If any material name contains "Lightmap", the textures are taken from material main
        // textures; otherwise the bundle is read for raw Texture2D assets.
        UnityEngine.Object[] objs = bundle.LoadAll(typeof(Material));
        foreach (Material m in objs)
        {
            if (m.name.IndexOf("Lightmap") >= 0)
                return CreateLightmapsFromMaterials(bundle, lightmapIndex, lightmap1, lightmap2);
        }
        return CreateLightmapsFromTextures(bundle, lightmapIndex, lightmap1, lightmap2);
    }

    /// <summary>
    /// Either replaces the far/near textures of an existing slot or appends new slots, then writes
    /// the whole list back to LightmapSettings.lightmaps.
    /// </summary>
    private bool CreateLightmapsFromTextures(AssetBundle bundle, int lightmapIndex, string lightmap1, string lightmap2)
    {
        UnityEngine.Object[] objs = bundle.LoadAll(typeof(Texture2D));
        List<LightmapData> l = new List<LightmapData>();
        // The current lightmap array is copied into a list so slots can be appended and trailing
        // empty ones trimmed before reassigning it.
        foreach (LightmapData o in LightmapSettings.lightmaps)
        {
            l.Add(o);
        }

        bool result = false;
        Texture2D t1 = null, t2 = null;
        int i = 0;
        // An index inside the existing array means an in-place replacement, and only the first
        // pair (suffix 0) is loaded for it.
        if (lightmapIndex < LightmapSettings.lightmaps.Length)
        {
            t1 = (Texture2D)bundle.Load(Database.lightmapA + i, typeof(Texture2D));
            t2 = (Texture2D)bundle.Load(Database.lightmapB + i, typeof(Texture2D));
            if (t1 != null && t2 != null)
            {
                l[lightmapIndex].lightmapFar = t1;
                l[lightmapIndex].lightmapNear = t2;

                result = true;
            }
        }
        else
        {
            // Appends one slot per numbered pair (suffix 0, 1, 2, ...) until a pair is missing
            // either texture; a missing first pair leaves result false.
            do
            {
                t1 = (Texture2D)bundle.Load(Database.lightmapA + i, typeof(Texture2D));
                t2 = (Texture2D)bundle.Load(Database.lightmapB + i, typeof(Texture2D));
                if (t1 != null && t2 != null)
                {
                    LightmapData data = new LightmapData();
                    data.lightmapFar = t1;
                    data.lightmapNear = t2;
                    result = true;
                    l.Add(data);
                }
                i++;
            }
            while (t1 != null && t2 != null);
        }

        int length = l.Count;
        // Trims only trailing slots with no far texture and stops at the first filled one, so slot
        // indices that renderers already use stay unchanged; for example [A, empty, B, empty,
        // empty] becomes [A, empty, B].
        for (int m = length - 1; m >= 0; m--)
        {
            if (l[m].lightmapFar == null)
            {
                l.RemoveAt(m);
                continue;
            }
            else
                break;
        }

        LightmapSettings.lightmaps = l.ToArray();

        return result;
    }

    /// <summary>
    /// Same flow as the texture variant, but each far/near texture is the main texture of a
    /// numbered material in the bundle.
    /// </summary>
    private bool CreateLightmapsFromMaterials(AssetBundle bundle, int lightmapIndex, string lightmap1, string lightmap2)
    {
        List<LightmapData> l = new List<LightmapData>();
        foreach (LightmapData o in LightmapSettings.lightmaps)
        {
            l.Add(o);
        }

        bool result = false;
        Texture2D t1 = null, t2 = null;
        int i = 0;
        if (lightmapIndex < LightmapSettings.lightmaps.Length)
        {
            Material m1 = bundle.Load(Database.lightmapA + i, typeof(Material)) as Material;
            Material m2 = bundle.Load(Database.lightmapB + i, typeof(Material)) as Material;

            // A missing material leaves its texture null, which makes the pair fail and skips the
            // slot update.
            if (m1)
            {
                t1 = (Texture2D)m1.mainTexture;
            }
            if (m2)
            {
                t2 = (Texture2D)m2.mainTexture;
            }
            if (t1 != null && t2 != null)
            {
                l[lightmapIndex].lightmapFar = t1;
                l[lightmapIndex].lightmapNear = t2;

                result = true;
            }
        }
        else
        {
            // Unlike the texture variant this loop also stops after ten pairs (suffixes 0 to 9)
            // even if more exist.
            do
            {
                Material m1 = bundle.Load(Database.lightmapA + i, typeof(Material)) as Material;
                Material m2 = bundle.Load(Database.lightmapB + i, typeof(Material)) as Material;

                if (m1 != null)
                {
                    t1 = (Texture2D)m1.mainTexture;
                }
                else
                {
                    t1 = null;
                }
                if (m2 != null)
                {
                    t2 = (Texture2D)m2.mainTexture;
                }
                else
                {
                    t2 = null;
                }
                if (t1 != null && t2 != null)
                {
                    LightmapData data = new LightmapData();
                    data.lightmapFar = t1;
                    data.lightmapNear = t2;
                    result = true;
                    l.Add(data);
                }
                i++;
            }
            while (t1 != null && t2 != null && i < 10);
        }

        int length = l.Count;
        for (int m = length - 1; m >= 0; m--)
        {
            if (l[m].lightmapFar == null)
            {
                l.RemoveAt(m);
                continue;
            }
            else
                break;
        }

        LightmapSettings.lightmaps = l.ToArray();

        return result;
    }

    /// <summary>
    /// Installs exactly one far/near pair taken from two materials' main textures, replacing the
    /// slot at lightmapIndex if it exists or appending one otherwise.
    /// </summary>
    public bool CreateLightmaps(Material m1, Material m2, int lightmapIndex, string lightmap1, string lightmap2)
    {
        List<LightmapData> l = new List<LightmapData>();
        foreach (LightmapData o in LightmapSettings.lightmaps)
        {
            l.Add(o);
        }

        bool result = false;
        Texture2D t1 = null, t2 = null;
        int i = 0;
        if (lightmapIndex < LightmapSettings.lightmaps.Length)
        {
            t1 = (Texture2D)m1.mainTexture;
            t2 = (Texture2D)m2.mainTexture;
            if (t1 != null && t2 != null)
            {
                l[lightmapIndex].lightmapFar = t1;
                l[lightmapIndex].lightmapNear = t2;

                result = true;
            }
        }
        else
        {
            t1 = (Texture2D)m1.mainTexture;
            t2 = (Texture2D)m2.mainTexture;
            if (t1 != null && t2 != null)
            {
                LightmapData data = new LightmapData();
                data.lightmapFar = t1;
                data.lightmapNear = t2;
                result = true;
                l.Add(data);
            }
            i++;
        }

        // Same trailing trim as the bundle variants, keeping interior slot indices stable.
        int length = l.Count;
        for (int m = length - 1; m >= 0; m--)
        {
            if (l[m].lightmapFar == null)
            {
                l.RemoveAt(m);
                continue;
            }
            else
                break;
        }

        LightmapSettings.lightmaps = l.ToArray();

        return result;
    }

    private void FindTexture2D(UnityEngine.Object[] objs, int index, out Texture2D t1, out Texture2D t2)
    {
        t1 = null;
        t2 = null;
    }

    #endregion

    #region 绑定lightmaps
    /// <summary>
    /// 绑定lightmaps
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="conchData"></param>
    /// <param name="lightmapIndex"></param>
    protected void BindLightmaps(GameObject obj, ConchData conchData, int lightmapIndex)
    {
        // Entry i of subs lines up with uv2[i] and tilingOffsets[i]; only children with a
        // MeshCollider are updated.
        for (int i = 0; i < conchData.subs.Count; i++)
        {
            Transform tr = HomeTypeCore.Utility.TransformFind(obj.transform, conchData.subs[i]);
            if (tr != null && tr.collider as MeshCollider)
            {
                (tr.collider as MeshCollider).sharedMesh.uv2 = conchData.ParseUVs(conchData.uv2[i]);
                (tr.renderer as MeshRenderer).lightmapTilingOffset = conchData.tilingOffsets[i];

                // Per-sub offset added to the base slot; it stays 0 when conchData.lightmapIndex
                // is missing or shorter than subs.
                int ldi = 0;
                if (conchData.lightmapIndex != null && i < conchData.lightmapIndex.Count)
                {
                    ldi = conchData.lightmapIndex[i];
                }
                (tr.renderer as MeshRenderer).lightmapIndex = lightmapIndex + ldi;
            }
        }
    }
    #endregion

    /// <summary>
    /// 复制模型
    /// </summary>
    /// <param name="lp"></param>
    /// <param name="admin"></param>
    protected IEnumerator Copy(LoadParams lp, bool admin)
    {
        // Waiting one frame before cloning lets objects created earlier in the frame be found by
        // name.
        yield return new WaitForEndOfFrame();

        try
        {
            // The container is the GameObject named by the model's md5, and its first child is the
            // template that gets cloned.
            GameObject container = GameObject.Find(lp.md5);
            ObjectData od = (ObjectData)container.GetComponent(typeof(ObjectData));
            GameObject obj = container.transform.GetChild(0).gameObject;
            if (obj != null && od != null)
            {
                GameObject newobj = (GameObject)Instantiate(obj);
                newobj.transform.rotation = od.initRotation;
                // The new instance is nudged if another child already sits at the requested
                // position, then shifted by lp.offsetPosition.
                newobj.transform.position = StaggerSamePosiion(container, lp.position) + lp.offsetPosition;
                // An identity rotation in the request means keep the container's stored initial
                // rotation.
                if (lp.rotation != Quaternion.identity)
                {
                    newobj.transform.rotation = lp.rotation;
                }
                Debug.Log("Scale=" + lp.scale.ToString("f7"));
                newobj.transform.localScale = lp.scale;
                // When Database.aaa is rotated, it is reset to identity, the clone is parented
                // under it, and its rotation is restored to Database.aaaq; because parenting keeps
                // world pose, restoring the rotation carries the clone around aaa's pivot by aaaq
                // before it is handed to the container.
                if (Database.aaa.transform.rotation != Quaternion.identity)
                {
                    Database.aaa.transform.rotation = Quaternion.identity;
                    newobj.transform.parent = Database.aaa.transform;
                    Database.aaa.transform.rotation = Database.aaaq;
                    newobj.transform.parent = container.transform;
                }
                newobj.transform.parent = container.transform;
                // Clones are named by instance ID so siblings under the same container have
                // distinct names.
                newobj.name = newobj.GetInstanceID().ToString();

                ModelData mdata = newobj.GetComponent<ModelData>();
                // The starting local rotation is recorded so later rotations are counted from zero
                // relative to it.
                mdata.initRotation = newobj.transform.localRotation;
                mdata.curRotationAngle = 0;
                mdata.adhere = lp.adhere;
                mdata.atBuildLayer = lp.atBuildLayer;

                //墙体模式下，与墙面平行的物体模式应调整物体角度。
                List<Vector3> temvs = Utility.CopyVectorList(lp.planeVertices);
                Quaternion temRotation = Quaternion.identity;
                Vector3 temCenter = Vector3.zero;
                // With a four-corner plane at an angle, the corners are rotated by -angle around
                // their centroid into axis alignment, and the object is turned by +angle about Y;
                // for example 30.7 is truncated to 30.
                if (lp.planeVertices != null && lp.planeVertices.Count == 4)
                {
                    float angle = Utility.GetAngleInVertices(temvs);

                    angle = (int)angle;

                    Debug.LogError(angle);
                    // Truncated angles of exactly 0 or 90 are treated as already axis-aligned and
                    // need no rotation.
                    if ((int)angle != 90 && (int)angle != 0)
                    {                        
                        temCenter = GeometryLib.GetSpacePolyCenterOfGravity(temvs.ToArray());
                        temvs = HomeTypeCore.Utility.RotateVSByY(temvs.ToArray(), -angle, temCenter);
                        temRotation = Quaternion.AngleAxis(angle, Vector3.up);
                        newobj.transform.rotation *= temRotation;                      
                    }
                }
                //墙面模式的缩放处理。
                if (lp.modelFlag == "34" && temvs != null && temvs.Count == 4)
                {
                    Vector3 planeMin = Utility.MinVector(temvs);
                    Vector3 planeMax = Utility.MaxVector(temvs);
                    //缩减厚度值。
                    float planeX = planeMax.x - planeMin.x - Database.homeWallThick;
                    float planeZ = planeMax.z - planeMin.z - Database.homeWallThick;
                    float objX =od.unitBounds.size.x;
                    float objZ = od.unitBounds.size.z;
                    float scaleX = planeX / objX;
                    float scaleZ = planeZ / objZ;
                    lp.scale = new Vector3(scaleX,1.0f,scaleZ);

                    newobj.transform.localScale = lp.scale;
                }
                //柱体模式的贴花处理。
                Debug.LogError("lp.modelFlag=" + lp.modelFlag);
                // Pillar mode ("35") fills the plane with copies using the aligned corners plus
                // the centroid and rotation that map them back.
                if (lp.modelFlag == "35" && temvs != null && temvs.Count == 4)
                {
                    BatchTiling(newobj, od.unitBounds, temvs, temCenter, temRotation, lp);                
                }

                signalSend.SendSigna(this, newobj.transform.position);
            }
        }
        catch
        {

        }

        // The success message and busy reset wait until no material loads are pending and no batch
        // is running; busy becomes false for normal calls and stays true for admin ones.
        if (Database.matURLLoadCount == 0 && !Database.isBatching)
        {
            Database.state.busy = admin;
            sendComm.SendSigna(this, "LoadObjects_Success_Copy=" + lp.url);
        }

        // Admin copies wait one more frame and then let a subclass finish the batch through
        // BatchComplete.
        if (admin)
        {
            yield return new WaitForEndOfFrame();
            BatchComplete(admin);
        }
    }

    /// <summary>
    /// 批量平铺
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="bounds"></param>
    /// <param name="temvs"></param>
    /// <param name="center"></param>
    /// <param name="temRotation"></param>
    /// <param name="lp"></param>
    public void BatchTiling(GameObject obj, Bounds bounds, List<Vector3> temvs, Vector3 center, Quaternion temRotation, LoadParams lp)
    {
        // CalculateTiling works in the axis-aligned frame produced by Copy, returning one position
        // per tile and the scale each tile needs.
        GameObject container = GameObject.Find(lp.md5);
        ObjectData od = (ObjectData)container.GetComponent(typeof(ObjectData));
        Vector3 scale = Vector3.one;
        Vector3[] positions = Utility.CalculateTiling(temvs, bounds, obj.transform.position.y, out scale);

        // Adding this pivot after rotating turns R * p into a rotation of p about center rather
        // than about the origin.
        Vector3 switchPivot = center - temRotation * center;

        // Index 0 is skipped here because obj itself is moved to the first tile below; each other
        // tile gets a clone under the same container.
        for (int i = 1; i < positions.Length; i++)
        {
            Vector3 temPosition = temRotation * (positions[i]) + switchPivot;
            GameObject newobj = (GameObject)Instantiate(obj);
            newobj.transform.rotation = od.initRotation;
            newobj.transform.position = temPosition;
            newobj.transform.rotation = obj.transform.rotation;
            newobj.transform.localScale = scale;
            newobj.transform.parent = container.transform;
            newobj.name = newobj.GetInstanceID().ToString();
        }

        obj.transform.position = temRotation * (positions[0]) + switchPivot;
        obj.transform.localScale = scale;
    }
    #region 放置在相同位置的物体应该稍微偏离一点(StaggerSamePosiion)
    /// <summary>
    /// 放置在相同位置的物体应该稍微偏离一点
    /// </summary>
    /// <param name="container"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    private Vector3 StaggerSamePosiion(GameObject container, Vector3 pos)
    {
        // Each axis receives an independent random nudge between 0 and 0.5.
        float offsetValue = 0.5f;

        foreach (Transform item in container.transform)
        {
            // Uses Unity's Vector3 equality, which treats nearly equal positions as equal; only
            // the first match matters.
            if (item.position == pos)
            {
                Vector3 offset = new Vector3(UnityEngine.Random.value * offsetValue, UnityEngine.Random.value * offsetValue, UnityEngine.Random.value * offsetValue);
                return pos + offset;
            }
        }

        return pos;
    }
    #endregion

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="obj"></param>
    public void DELETE(object obj)
    {
        DELETE(obj, false);
    }

    /// <summary>
    /// Accepts a dictionary whose "type" list holds "selected" or "all"; an optional single "speed"
    /// value of "fast" makes a selected delete run in this call instead of over frames.
    /// </summary>
    public void DELETE(object obj, bool admin)
    {
        if (!Utility.ActionPermit(admin, obj)) return;

        Dictionary<string, List<string>> pairsIn = obj as Dictionary<string, List<string>>;

        // Requests without a "type" key return before busy is set.
        if (pairsIn == null || !pairsIn.ContainsKey("type")) return;

        Database.state.busy = true;
        Database.loadHint = "处理进度 ... ";
        string param = pairsIn["type"][0];
        string speed = (pairsIn.ContainsKey("speed") && pairsIn["speed"].Count == 1) ? pairsIn["speed"][0] : string.Empty;

        Debug.Log("@@@@@@@" + param);
        if (param == "selected")
        {
            if (speed == "fast")
            {
                FastDeleteSelected(admin);
            }
            else
            {
                // The slow path deletes one object per step, so the total is captured now for the
                // progress ratio.
                deleteCount = Database.selectedObjects.Count;
                deleteCur = 0;
                StartCoroutine(DynamicDeleteSelected(admin));
            }
        }
        else if (param == "all")
        {
            // Delete-all rebuilds the selection itself from the md5 containers, so any current
            // selection is dropped first.
            Database.selectedObjects.Clear();
            StartCoroutine(DynamicDeleteAll(admin));
        }
    }

    /// <summary>
    /// Each run deletes the head of the selection, waits Database.deleteDelay, then starts a fresh
    /// copy of itself until the selection is empty.
    /// </summary>
    private IEnumerator DynamicDeleteSelected(bool admin)
    {
        yield return new WaitForEndOfFrame();
        if (deleteCount > 0)
        {
            // Progress is (deleteCur + 1) / deleteCount; for example 4 selected objects give 0.25
            // on the first step and 1.0 on the fourth.
            Database.loadProgress = (float)(deleteCur + 1) / deleteCount;
        }
        if (Database.selectedObjects.Count > 0)
        {
            signalSend.SendSigna(this, Database.selectedObjects[0].model.transform.position);
            DeleteObject(Database.selectedObjects[0]);
            Database.selectedObjects.RemoveAt(0);
            yield return new WaitForSeconds(Database.deleteDelay);
            deleteCur++;
            StartCoroutine(DynamicDeleteSelected(admin));
        }
        else
        {
            Database.selectedObjects.Clear();
            Resources.UnloadUnusedAssets();
            Database.state.busy = admin;
        }
    }

    /// <summary>
    /// Deletes every selected object in one frame, then clears the selection and frees unused
    /// assets.
    /// </summary>
    protected void FastDeleteSelected(bool admin)
    {
        for (int i = 0; i < Database.selectedObjects.Count; i++)
        {
            DeleteObject(Database.selectedObjects[i]);
        }
        Database.selectedObjects.Clear();
        Resources.UnloadUnusedAssets();
        Database.state.busy = admin;
    }

    /// <summary>
    /// Each pass re-resolves the live containers from MD5List, records an undo entry for the first
    /// container's first child, and deletes it; a container drops out once DeleteObject removes its
    /// last child and its md5.
    /// </summary>
    private IEnumerator DynamicDeleteAll(bool admin)
    {
        yield return new WaitForEndOfFrame();
        object[] objs = Database.MD5List.ConvertAll(GameObject.Find).FindAll(g => g != null).ToArray();
        if (objs != null && objs.Length > 0)
        {
            SelectedObject so = new SelectedObject();
            so.container = objs[0] as GameObject;
            so.model = so.container.transform.GetChild(0).gameObject;
            Database.undo = new ObjectTransformUndo(SelectedObject.Add(so, Database.selectedObjects));
            signalSend.SendSigna(this, Database.selectedObjects[0].model.transform.position);
            DeleteObject(Database.selectedObjects[0]);
            Database.selectedObjects.RemoveAt(0);
            yield return new WaitForSeconds(Database.deleteDelay);
            StartCoroutine(DynamicDeleteAll(admin));
        }
        else
        {
            Database.selectedObjects.Clear();
            Resources.UnloadUnusedAssets();
            Database.state.busy = admin;
            // A zero position marks the end of a delete-all run for listeners.
            signalSend.SendSigna(this, UnityEngine.Vector3.zero);
        }
    }

    /// <summary>
    /// Adds every child of every live md5 container to the selection, then deletes them all in one
    /// frame.
    /// </summary>
    public void FastDeleteAll(bool admin)
    {
        object[] objs = Database.MD5List.ConvertAll(GameObject.Find).FindAll(g => g != null).ToArray();
        for (int i = 0; i < objs.Length; i++)
        {
            foreach (Transform item in (objs[i] as GameObject).transform)
            {
                // Database.undo is reassigned for each child, so it ends up holding the record
                // built from the last Add call.
                Database.undo = new ObjectTransformUndo(SelectedObject.Add(new SelectedObject { container = objs[i] as GameObject, model = item.gameObject }, Database.selectedObjects));
            }
        }
        FastDeleteSelected(admin);
    }

    /// <summary>
    /// Destroys the model and, once its container is left with no children, the container's
    /// lightmap textures, the container and its md5 entry.
    /// </summary>
    public void DeleteObject(SelectedObject so)
    {
        string md5 = so.container.name;
        if (so.container.transform.childCount > 0)
        {
            DestroyImmediate(so.model);
        }
        if (so.container.transform.childCount == 0)
        {
            int i = so.container.GetComponent<ObjectData>().lightmapIndex;
            // A lightmap index of -1 means the container has no lightmap; otherwise the slot's
            // textures are destroyed but the slot stays in the array, so other indices do not
            // shift.
            if (i != -1)
            {
                DestroyImmediate(LightmapSettings.lightmaps[i].lightmapFar, true);
                DestroyImmediate(LightmapSettings.lightmaps[i].lightmapNear, true);
            }
            DestroyImmediate(so.container);

            Database.MD5List.Remove(md5);
        }

        Resources.UnloadUnusedAssets();
    }

    #region virtual
    /// <summary>
    /// Called by Copy after an admin copy; empty by default.
    /// </summary>
    protected virtual void BatchComplete(bool admin) { }
    protected virtual IEnumerator StartLoad(LoadParams lp, bool admin) { yield return new WaitForEndOfFrame(); }
    protected virtual void PreLoad(object obj, bool admin) { }
    #endregion
}
