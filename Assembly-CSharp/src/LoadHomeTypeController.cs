/*
 * Loads one home layout from an asset bundle into a container named by the bundle's md5, then
 * gives it layers, lightmaps, a shared cubemap, the character's pose and environment lights. A
 * load may chain into a scene-XML load. DeleteHomeType undoes every loaded home: it destroys each
 * container and its lightmap textures, destroys the environment lights and trims the empty
 * lightmap slots left at the end. Database.HomeMD5List, Database.environmentLights and
 * Database.state.busy are shared with the rest of the program. Awake must run before any load,
 * because the "new" path and the scene chain depend on the two controllers it finds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HomeTypeCore;
public class LoadHomeTypeController:LoadController
{
    /// <summary>
    /// Whenever a home supplies characterPQ, this object is moved, so it must be assigned before
    /// such a load.
    /// </summary>
    public GameObject character;

    private LoadObjectController loadObjectController;
    private LoadXMLController loadXmlController;    
    
    
    
    /// <summary>
    /// Both lookups run once; if a controller is absent from the scene its field stays null.
    /// </summary>
    private void Awake()
    {
        loadObjectController = (LoadObjectController)FindObjectOfType(typeof(LoadObjectController));
        loadXmlController = (LoadXMLController)FindObjectOfType(typeof(LoadXMLController));
    }

    public void LOADHOMETYPE(object obj)
    {
        LOADHOMETYPE(obj, false);
    }
    public void LOADHOMETYPE(object obj, bool admin)
    {
        // When the permission check refuses, nothing is loaded and no signal is sent.
        if (!Utility.ActionPermit(admin, obj))
        {
            return;
        }
        Debug.Log("OK");
        PreLoad(obj, admin);
    }
    protected override void PreLoad(object obj, bool admin)
    {
        Vector3 position;
        Quaternion rotation;
        HomeTypeCore.Utility.GetSpawnPlace(Database.state.GetCurrentCamera(), LayerMask.NameToLayer(LayerName.buildLayer.ToString()), out position, out rotation);
        // Parse returns null when the parameters are unusable; the load is then dropped before
        // busy is touched.
        LoadParams lp = LoadParams.Parse((Dictionary<string, List<string>>)obj, position, rotation, Vector3.one);
        if (lp == null)
        {
            return;
        }
        // A home whose md5 is already recorded is not loaded twice, because DeleteHomeType locates
        // containers by this md5 name.
        if (Database.HomeMD5List.Contains(lp.md5))
        {
            return;
        }
        // A "new" home first clears every loaded object and every previous home, with their
        // lightmaps and lights.
        if (lp.type == "new")
        {
            loadObjectController.FastDeleteAll(true);
            DELETEHOMETYPE(null, true);
        }
        // busy stays true until StartLoad finishes, where it is reset to admin.
        Database.state.busy = true;
        Database.loadHint = "加载进度 ... ";
        StartCoroutine(StartLoad(lp, admin));
    }
    protected override IEnumerator StartLoad(LoadParams lp, bool admin)
    {
        Debug.Log(Utility.GetPath(lp.url));
        www = new WWW(Utility.GetPath(lp.url));
        yield return www;
        // The load proceeds only when the download succeeded and the bundle holds a "conchData"
        // asset; otherwise a URL-error signal is sent.
        if (www.error == null && www.assetBundle != null && www.assetBundle.Contains("conchData"))
        {
            // The container is named after the md5 so that DeleteHomeType can find it again with
            // GameObject.Find.
            GameObject container = new GameObject(lp.md5);
            container.layer = LayerMask.NameToLayer(LayerName.prefab.ToString());
            ObjectData od = (ObjectData)container.AddComponent(typeof(ObjectData));
            od.lp = lp;
            GameObject obj = (GameObject)Instantiate(www.assetBundle.mainAsset);

            try
            {
                od.initRotation = obj.transform.rotation; // original rotation
                obj.transform.parent = container.transform;
                obj.name = obj.GetInstanceID().ToString();
                od.conchData = (ConchData)www.assetBundle.Load("conchData",typeof(ConchData));
                // The current index is read before CreateLightmaps adds this bundle's lightmaps,
                // so it becomes the base slot; -1 later marks "no lightmaps" for DeleteHomeType.
                od.lightmapIndex = HomeTypeCore.Utility.GetCurrentLightmapIndex();
                od.allMaterials = HomeTypeCore.Utility.GetAllMaterials(obj, od.conchData.subs);                
                Debug.Log(od.allMaterials.Count);
                od.defalutMaterialParams = new Dictionary<string, MaterialParams>();
                foreach (var m in od.allMaterials)
                {
                    // If two materials share a name, Add throws and the catch below destroys the
                    // whole home.
                    od.defalutMaterialParams.Add(m.Value.name, new MaterialParams(m.Value.name));
                }

                SetLayerByName(obj, od.conchData);
                
                od.meshBounds = CalculateMeshBounds(od.conchData);
                // A default Bounds is centred at the origin with zero size, so the union always
                // contains the origin: a mesh bound centred (5,0,5) of size 2 yields min (0,-1,0),
                // max (6,1,6).
                od.unitBounds = new Bounds();
                foreach (Bounds b in od.meshBounds)
                {
                    od.unitBounds.Encapsulate(b);
                }
                
                if (CreateLightmaps(www.assetBundle, od.lightmapIndex, Database.lightmap1, Database.lightmap2))
                {
                    BindLightmaps(obj, od.conchData, od.lightmapIndex);
                }
                else
                {
                    od.lightmapIndex = -1;
                }

                List<Material> mlist = new List<Material>();
                mlist.AddRange(od.allMaterials.Values);

                HomeTypeCore.Utility.SetCubemap(Database.shareCubemap, Database.cubemapChannel, mlist);
                // Only the first entry of characterPQ (index 0) is used for a home.
                SetCharacterPositionAndRotation(od.lp.characterPQ,0);
                // The environment light list is created once and appended to on every home load.
                if (Database.environmentLights == null) Database.environmentLights = new List<Light>();
                SetLights(od.lp.lights);


                if (!Database.HomeMD5List.Contains(lp.md5))
                {
                    Database.HomeMD5List.Add(lp.md5);
                }                
                // The md5 is recorded only after the setup steps above succeed, so a failed load
                // can be retried.
                signalSend.SendSigna(this, obj.transform.position);

                // When a scene follows, success is not reported here; it is stored in
                // Database.batchReturnInfo below instead.
                if (lp.scene == string.Empty)
                {
                    sendComm.SendSigna(this, "LoadHomeType_Success=" + lp.url);
                }

            }
            catch (Exception e)
            {
                // On any setup failure the instance and its container are removed and the md5
                // stays unrecorded.
                Debug.Log(e);
                DestroyImmediate(obj);
                DestroyImmediate(container);
                sendComm.SendSigna(this, "LoadObject_Fail_FileError=" + lp.url);
            }
            finally
            {
                // Unload(false) releases the bundle but keeps the instantiated objects and the
                // assets they use.
                www.assetBundle.Unload(false);
            }

        }
        else
        {
            sendComm.SendSigna(this, "LoadObject_Fail_URLError=" + lp.url);
        }
        Clear();
        // Admin (chained) calls leave busy true so the caller keeps control; user calls release
        // it.
        Database.state.busy = admin;
        www = null;
        
        
        //Load Scenes
       
        if (lp.scene != string.Empty)
        {
            Database.state.busy = true;
            Database.batchReturnInfo = "LoadHomeType_Success=" + lp.url;
            Dictionary<string, List<string>> context = HomeTypeCore.Utility.ParseKeyValueRegex("command=LoadSceneXml;url="+lp.scene);
            loadXmlController.LOADSCENEXML(context, true);
        }
    }
    
    /// <summary>
    /// A null list leaves the character untouched; a missing or empty entry at posIndex moves it to
    /// the origin with identity rotation.
    /// </summary>
    private void SetCharacterPositionAndRotation(List<string> pq,int posIndex)
    {        
        if (pq == null)
        {
            return;
        }
        Vector3 p = Vector3.zero;
        Quaternion q = Quaternion.identity;
        string pqstring = string.Empty;
        if (posIndex < pq.Count)
        {
            pqstring = pq[posIndex];
        }
        if (pqstring != string.Empty)
        {
            HomeTypeCore.Utility.ParseCharacterPQ(pqstring, out p, out q);
        }
        
        character.transform.position = p; 
        character.transform.rotation = q;
    }

    private void SetLights(List<string> lts)
    {
        if (lts == null)
        {
            return;
        }
        foreach (string s in lts)
        {
            // Each entry is a key-value string; entries that don't parse and Area lights are
            // skipped.
            Dictionary<string, List<string>> kv = HomeTypeCore.Utility.ParseKeyValueRegex(s);
            if(kv==null)
                continue;
            LightParam lp = new LightParam(kv);
            if (lp.type == LightType.Area)
            {
                continue;
            }
            Light light = CreateLight(new LightParam(kv));
            if(light!=null)
                Database.environmentLights.Add(light);
        }
    }
    
    /// <summary>
    /// A copy of the "LightTemplet" resource prefab is configured from the parameters; without that
    /// prefab, null is returned and no light is recorded.
    /// </summary>
    private Light CreateLight(LightParam lp)
    {
        GameObject light = null;
        UnityEngine.Object o2 = Resources.Load("LightTemplet");
        if (o2 != null)
        {
            light = (GameObject)Instantiate(o2);
            LightParam.SetLightParams(light, lp);
        }
        return light != null ? light.light : null;
    }

    private void SetLayerByName(GameObject obj, ConchData conchData)
    {
        for (int i = 0; i < conchData.subs.Count; i++)
        {

            Transform t = HomeTypeCore.Utility.TransformFind(obj.transform, conchData.subs[i]);
            if (t != null && t.collider as MeshCollider)
            {
                // The name is checked for "floor" first, so a part named "floor_ceiling" goes to
                // floorMeshC.
                if (t.name.IndexOf("floor") >= 0)
                {
                    t.gameObject.layer = LayerMask.NameToLayer(LayerName.floorMeshC.ToString());
                }
                else if (t.name.IndexOf("ceiling") >= 0)
                {
                    t.gameObject.layer = LayerMask.NameToLayer(LayerName.ceiling.ToString());
                }
                else
                {
                    t.gameObject.layer = LayerMask.NameToLayer(LayerName.wallCeiling.ToString());
                }

                // Home meshes receive shadows but cast none.
                t.renderer.castShadows = false;
                t.renderer.receiveShadows = true;
            }
        }
    }

    
    public void DELETEHOMETYPE(object obj)
    {
        DELETEHOMETYPE(obj,false);
    }
    
    /// <summary>
    /// admin is ignored; both overloads always delete every home.
    /// </summary>
    public void DELETEHOMETYPE(object obj,bool admin)
    {
        Debug.Log("OK");
        DeleteHomeType();
    }
   
    
    
    public void DeleteHomeType()
    {
        foreach (string s in Database.HomeMD5List)
        {
            GameObject md5Container = GameObject.Find(s);
            if (md5Container != null)
            {
                ObjectData od = md5Container.GetComponent<ObjectData>();

                // The container's base lightmap slot is combined with each offset from conchData:
                // base 3 with offsets {0,1} destroys slots 3 and 4; without offsets only the base
                // slot is destroyed.
                int lightmapIndex = od.lightmapIndex;//master scene index
                
                if (lightmapIndex != -1 && od.conchData.lightmapIndex!=null)
                {
                    foreach (int i in od.conchData.lightmapIndex)
                    {
                        int ci = lightmapIndex + i;
                        DestroyImmediate(LightmapSettings.lightmaps[ci].lightmapFar, true);
                        DestroyImmediate(LightmapSettings.lightmaps[ci].lightmapNear, true);
                    }
                }
                else if (lightmapIndex != -1)
                {
                    DestroyImmediate(LightmapSettings.lightmaps[lightmapIndex].lightmapFar, true);
                    DestroyImmediate(LightmapSettings.lightmaps[lightmapIndex].lightmapNear, true);
                }
                DestroyImmediate(md5Container);
            }
        }
        // The list is cleared after the loop, since clearing it inside the foreach would throw.
        Database.HomeMD5List.Clear();
        if (Database.environmentLights != null)
        {
            foreach (Light l in Database.environmentLights)
            {
                if (l != null) DestroyImmediate(l.gameObject);
            }
            Database.environmentLights.Clear();
        }
        // Starting from the end, slots whose far texture was destroyed (it now compares equal to
        // null) are dropped until a live one is met: [a, null, b, null, null] becomes [a, null,
        // b].
        List<LightmapData> lmap = new List<LightmapData>();
        foreach (LightmapData l in LightmapSettings.lightmaps)
        {
            lmap.Add(l);
        }
        Debug.Log("----->"+lmap.Count);
        int lmc = lmap.Count;
        for (int i = lmc - 1; i >= 0; i--)
        {
            Debug.Log( lmap[i].lightmapFar == null);
            if (lmap[i].lightmapFar == null)
            {
                lmap.RemoveAt(i);
            }
            else
            {
                break;
            }
        }
        LightmapSettings.lightmaps = lmap.ToArray();
        Resources.UnloadUnusedAssets();
    }
    
}
