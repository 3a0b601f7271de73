/*
 * Applies per-object material overrides from the load parameters to this object's materials, after
 * first downloading any material packages given by URL. Start relies on matURLLoadCount being set
 * beforehand. When it is zero, the overrides go straight to ModifyMaterial. Otherwise one
 * PreLoadMaterialPackage coroutine starts for each override with a non-empty URL, and each one
 * ends in PreLoadComplete, which decrements both the local and the shared Database counter; on the
 * last one it applies the overrides and signals success. Update copies download progress into
 * Database.loadProgress meanwhile, and ModifyMaterial records every applied value in
 * defalutMaterialParams so that a later ReplaceMaterials builds on the current state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HomeTypeCore;

public class ObjectData : MonoBehaviour
{
    /// <summary>
    /// Signal channel that reports the end of material loading; when it is null, loading finishes
    /// without any signal.
    /// </summary>
    public SignalSends sendComm = null;

    public ConchData conchData = null;
    public LoadParams lp = null;

    public int lightmapIndex;
    /// <summary>
    /// Materials of this object keyed by name; ModifyMaterial and LoadTexture only touch names
    /// found here with a non-null value.
    /// </summary>
    public Dictionary<string, Material> allMaterials;
    /// <summary>
    /// Per-name record of the values applied so far; a name must also be present here for its
    /// override to be applied at all.
    /// </summary>
    public Dictionary<string, MaterialParams> defalutMaterialParams;

    public Bounds[] meshBounds;
    /// <summary>
    /// ObjectTransform reads this as the object's bounds, both for selection handles and when
    /// encapsulating several selected objects.
    /// </summary>
    public Bounds unitBounds;
    public Quaternion initRotation;

    void Update()
    {
        // Reports the progress of each unfinished download; with several downloads in flight, the
        // last unfinished one in array order sets the value each frame.
        if (matwww != null)
        {
            foreach (WWW w in matwww)
            {
                if (w != null && w.progress != 1)
                {
                    Database.loadProgress = w.progress;
                }
            }
        }
    }

    void Start()
    {
        // Without mixPrams there is nothing to apply, and no download starts.
        if (lp == null || lp.mixPrams == null)
        {
            return;
        }

        if (matURLLoadCount == 0)
        {
            ModifyMaterial(lp.mixPrams);
        }
        else
        {
            Debug.Log("PreLoadMaterialPackage");
            Database.loadHint = "Material加载进度 ... ";
            // matURLLoadCount must equal the number of overrides with a non-empty maturl, because
            // it sizes these slots and completion is detected when it falls to zero. curURLLoad
            // starts at -1 so that the first pre-increment gives slot 0.
            matwww = new WWW[matURLLoadCount];
            curURLLoad = -1;
            foreach (MaterialParams p in lp.mixPrams)
            {
                if (p.maturl != string.Empty)
                {
                    curURLLoad++;
                    StartCoroutine(PreLoadMaterialPackage(curURLLoad, p.maturl, p));
                }
            }
        }
    }

    public int matURLLoadCount = 0;
    private WWW[] matwww = null;

    private int curURLLoad = 0;

    IEnumerator PreLoadMaterialPackage(int wwwIndex, string path, MaterialParams mp)
    {
        matwww[wwwIndex] = new WWW(Utility.GetPath(path));
        yield return matwww[wwwIndex];

        AssetBundle bundle = null;
        // URLs containing ".ec" are decrypted and the bundle is built from memory; other URLs use
        // the bundle WWW builds directly. A failed download leaves bundle null, but completion is
        // still counted below.
        if (matwww[wwwIndex].error == null && matwww[wwwIndex].url.IndexOf(".ec") >= 0)
        {
            byte[] result = CryptoHelp.DecryptFile(matwww[wwwIndex].bytes);

            AssetBundleCreateRequest acr = AssetBundle.CreateFromMemory(result);
            yield return acr;

            bundle = acr.assetBundle;
        }
        else if (matwww[wwwIndex].error == null)
        {
            bundle = matwww[wwwIndex].assetBundle;
        }

        if (bundle != null)
        {
            try
            {
                // The bundle's main asset is instantiated as a Material, so this copy stays after
                // Unload(false) releases the bundle.
                Material mat = Instantiate(bundle.mainAsset) as Material;

                if (mat != null)
                {
                    mp.urlMaterial = mat;
                    Debug.Log("*************** " + mp + " ************* " + name + " **************" + mat);
                }

                bundle.Unload(false);
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
            }
        }

        // Reached after success, a failed download or a caught exception, so a coroutine that gets
        // this far counts itself off once.
        PreLoadComplete(path);
    }

    void PreLoadComplete(string path)
    {
        Debug.Log("================================== " + Database.matURLLoadCount);
        Database.matURLLoadCount--;
        matURLLoadCount--;
        // The busy flag is set on every completion. It is cleared only when the last package is
        // applied and signals are sent outside batching; while batching, it stays set and nothing
        // is sent from here.
        Database.state.busy = true;
        if (matURLLoadCount == 0)
        {
            matwww = null;
            ModifyMaterial(lp.mixPrams);
            if (sendComm != null) Debug.Log("%%%%%%%%%%%%%%%5" + sendComm.receives[0].action);
            if (sendComm != null && Database.isBatching == false)
            {
                Database.state.busy = false;
                sendComm.SendSigna(this, "LoadObjects_Success_MaterialPackage=" + path);
                sendComm.SendSigna(this, Database.batchReturnInfo);
            }
        }

        Debug.Log("PreLoad_Complete " + matURLLoadCount + "," + path);
    }

    /// <summary>
    /// For each override whose name is in both allMaterials and defalutMaterialParams: a downloaded
    /// material replaces the shader and properties, or else a named shader is looked up through
    /// Database.shaderList. Then colors, floats, texture scales and textures are set, each only
    /// where the material has the property, and each applied value is written into
    /// defalutMaterialParams.
    /// </summary>
    private void ModifyMaterial(List<MaterialParams> mixps)
    {
        Debug.Log("---------@@ " + mixps.Count);
        foreach (MaterialParams p in mixps)
        {
			
            Debug.Log(p.name);
            Debug.Log(allMaterials.ContainsKey(p.name));
			
            if (allMaterials.ContainsKey(p.name) && allMaterials[p.name] != null && defalutMaterialParams.ContainsKey(p.name))
            {
                Material mat = allMaterials[p.name];
                Debug.Log("sssssssssssssssssss" + p.urlMaterial);
                if (p.urlMaterial != null) // mp.colorParams has priority
                {
                    // The downloaded material is destroyed and cleared after copying, so a later
                    // pass over the same list falls through to the shader branch.
                    mat.shader = p.urlMaterial.shader;
                    mat.CopyPropertiesFromMaterial(p.urlMaterial);
                    DestroyImmediate(p.urlMaterial);
                    p.urlMaterial = null;

                    HomeTypeCore.Utility.SetCubemap(Database.shareCubemap, Database.cubemapChannel, mat);
                }
                else if (p.shader != string.Empty)
                {
                    // An unknown shader key yields an empty name; when Shader.Find finds nothing,
                    // the material keeps its current shader.
                    string shader = Database.shaderList.ContainsKey(p.shader) ? Database.shaderList[p.shader] : string.Empty;
                    Shader s = Shader.Find(shader);
                    if (s != null)
                    {
                        mat.shader = s;
                        defalutMaterialParams[p.name].shader = p.shader;
                    }
                }

                if (p.colorParams != null)
                {
                    foreach (KeyValuePair<string, Color> pair in p.colorParams)
                    {
                        if (mat.HasProperty(pair.Key))
                        {
                            mat.SetColor(pair.Key, pair.Value);
                            SetParams<Color>(ref defalutMaterialParams[p.name].colorParams, pair.Value, pair.Key);
                        }
                    }
                }

                if (p.floatParams != null)
                {
                    foreach (KeyValuePair<string, float> pair in p.floatParams)
                    {
                        if (mat.HasProperty(pair.Key))
                        {
                            mat.SetFloat(pair.Key, pair.Value);
                            SetParams<float>(ref defalutMaterialParams[p.name].floatParams, pair.Value, pair.Key);
                        }
                    }
                }

                if (p.scaleParams != null)
                {
                    foreach (KeyValuePair<string, Vector2> pair in p.scaleParams)
                    {
                        // Scale keys are a texture property name plus "Scale"; for example
                        // "_MainTexScale" sets the tiling of "_MainTex". The record keeps the
                        // original key.
                        string key = pair.Key.Replace("Scale", string.Empty);
                        if (mat.HasProperty(key))
                        {
                            mat.SetTextureScale(key, pair.Value);
                            SetParams<Vector2>(ref defalutMaterialParams[p.name].scaleParams, pair.Value, pair.Key);
                        }
                    }
                }

                if (p.texParams != null)
                {
                    foreach (KeyValuePair<string, string> pair in p.texParams)
                    {
                        if (mat.HasProperty(pair.Key))
                        {
                            // isLoadeds must contain every texture key, or the dictionary indexer
                            // throws. A key already marked true is not loaded again, and the
                            // record marks it true as soon as the load starts, before the texture
                            // arrives.
                            if (p.isLoadeds[pair.Key] == false)
                            {
                                StartCoroutine(LoadTexture(p.name, pair.Key, pair.Value));
                                SetParams<string>(ref defalutMaterialParams[p.name].texParams, pair.Value, pair.Key);
                                SetParams<bool>(ref defalutMaterialParams[p.name].isLoadeds, true, pair.Key);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Downloads an image, copies its pixels into a new mipmapped RGB24 texture (dropping any
    /// alpha), and destroys the downloaded texture. It then destroys the texture currently in the
    /// named material's channel and puts the copy there. A failed download, or a missing material
    /// or property, leaves the material unchanged.
    /// </summary>
    IEnumerator LoadTexture(string matName, string channel, string url)
    {
        WWW www = new WWW(Utility.GetPath(url));
        yield return www;
        Texture2D src = www.error == null ? www.texture : null;
        if (src != null)
        {
            Texture2D tex = new Texture2D(src.width, src.height, TextureFormat.RGB24, true);
            tex.SetPixels(src.GetPixels(0, 0, src.width, src.height));
            tex.Apply();
            DestroyImmediate(src, true);
            if (allMaterials.ContainsKey(matName) && allMaterials[matName] != null && allMaterials[matName].HasProperty(channel))
            {
                DestroyImmediate(allMaterials[matName].GetTexture(channel), true);
                allMaterials[matName].SetTexture(channel, tex);
            }
        }
        www = null;
    }

    private void SetAsynLoaded()
    {
    }

    /// <summary>
    /// Creates the dictionary on first use through the ref parameter, so the caller's field itself
    /// gets the new dictionary; then the key is inserted or overwritten.
    /// </summary>
    private void SetParams<T>(ref Dictionary<string, T> param, T v, string key)
    {
        if (param == null)
        {
            param = new Dictionary<string, T>();
        }
        if (param.ContainsKey(key))
        {
            param[key] = v;
        }
        else
        {
            param.Add(key, v);
        }
    }

    /// <summary>
    /// Merges the new overrides into the current list through
    /// MaterialParams.GetMixMaterialParamList and reapplies the whole list; with null, the existing
    /// list is simply reapplied. lp must be set.
    /// </summary>
    public void ReplaceMaterials(List<MaterialParams> mps)
    {
        if (mps != null)
        {
            lp.mixPrams = MaterialParams.GetMixMaterialParamList(lp.mixPrams, mps);
        }
        ModifyMaterial(lp.mixPrams);

        foreach (MaterialParams p in lp.mixPrams)
        {
            p.Print();
        }
    }

    /// <summary>
    /// Only ModifyType.ALL has an effect: each sub path in conchData.subs is found under model and
    /// moved to the named layer. Each listed path is expected to exist under model.
    /// </summary>
    public void ModifyLayer(LayerName name, ModifyType type, GameObject model)
    {
        int layerID = LayerMask.NameToLayer(name.ToString());
        if (type == ModifyType.ALL)
        {
            if (conchData != null && conchData.subs != null)
            {
                foreach (string p in conchData.subs)
                {
                    Transform t = HomeTypeCore.Utility.TransformFind(model.transform, p);
                    t.gameObject.layer = layerID;
                }
            }
        }
    }
}
