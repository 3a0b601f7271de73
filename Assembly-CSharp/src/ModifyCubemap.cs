/*
 * Replaces the scene skybox with a material downloaded at run time. CHANGECUBEMAP turns the
 * incoming dictionary into LoadParams and starts the Load coroutine with its URL. Load downloads
 * the bytes, decrypts them, builds an AssetBundle from memory, and applies the bundle's main asset
 * as the skybox only when that asset is a Material.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HomeTypeCore;
public class ModifyCubemap : MonoBehaviour {
	public SignalSends signalSend;
	public void CHANGECUBEMAP(object obj)
	{

        Dictionary<string, List<string>> data = obj as Dictionary<string, List<string>>;
        LoadParams lp = LoadParams.Parse(data,Vector3.zero, Quaternion.identity, Vector3.one);
        Debug.Log(lp.url);
        
        StartCoroutine(Load(lp.url));
	}
	
    IEnumerator Load(string url) {
        WWW www = new WWW(url);
        yield return www;
        AssetBundle bundle= null;
        byte[] result = CryptoHelp.DecryptFile(www.bytes);
        AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(result);
        yield return request;
        bundle = request.assetBundle;
        if (bundle != null && bundle.mainAsset != null && bundle.mainAsset as Material)
        {
            RenderSettings.skybox = bundle.mainAsset as Material;
            // Unloading with false frees the bundle but keeps the material that was just assigned
            // to RenderSettings.skybox.
            bundle.Unload(false);
            Resources.UnloadUnusedAssets();
        }
        www = null;
    }

    IEnumerator Load_EC(string url)
    {
        WWW www = new WWW(url);
        yield return www;

    }
}
