/*
 * Swaps materials on scene objects by downloading one asset bundle per object, one after another.
 * Awake creates the dictionaries; callers then fill replaceMatsMid, or replaceMats for the variant
 * without an id, and call StartReplace. Keys and values are copied into parallel lists, and
 * StartLoad and LoadMaterial hand off to each other through cur until every entry is done, after
 * which the dictionary is cleared. Both chains share gameobjs, cur and length, so one must finish
 * before the other starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HomeTypeCore;
public class HomeMaterialModifer : MonoBehaviour
{
    public Dictionary<GameObject, string> replaceMats;
    public Dictionary<GameObject, List<string>> replaceMatsMid;
    List<GameObject> gameobjs;
    List<string> murls;
    List<List<string>> murlsAndMid;
    int cur;
    int length;
    private void Awake()
    {
        replaceMats = new Dictionary<GameObject, string>();
        replaceMatsMid = new Dictionary<GameObject, List<string>>();
    }
    void Start()
    {
    }

    public void StartReplace()
    {
        // An empty dictionary starts nothing, so the Completed branch that clears it is not
        // reached.
        if (replaceMatsMid.Count > 0)
        {
            gameobjs = new List<GameObject>();
            murls = new List<string>();
            murlsAndMid = new List<List<string>>();
            // Keys and Values of an unchanged Dictionary enumerate in the same order, so
            // gameobjs[k] matches murlsAndMid[k].
            gameobjs.AddRange(replaceMatsMid.Keys);
            murlsAndMid.AddRange(replaceMatsMid.Values);
            length = replaceMatsMid.Count;
            cur = 0;

            StartLoad(cur);
            Debug.LogError("============="+murlsAndMid.Count);
        }
    }
    void StartLoad(int index)
    {   
        if (index < length)
        {
            StartCoroutine(LoadMaterial());
        }
        else
        {
            Debug.Log("Completed....");
            replaceMatsMid.Clear();
        }
    }
    IEnumerator LoadMaterial()
    {
        // Each value list holds the bundle URL at [0] and, at [1], the id copied into fma.pid.
        WWW www = new WWW(murlsAndMid[cur][0]);
        yield return www;
        AssetBundle bundle = null;
        // URLs containing ".ec" carry encrypted bytes, which CryptoHelp.DecryptFile turns into a
        // bundle loaded from memory; any other successful download is used as a bundle directly.
        if (www.error == null&&www.url.IndexOf(".ec")>=0)
        {
            byte[] result = CryptoHelp.DecryptFile(www.bytes);
            AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(result);
            yield return request;
            try
            {
                bundle = request.assetBundle;
            }
            catch
            {
                Debug.LogError("Error");
            }
        }
        else if (www.error == null)
        {
            bundle = www.assetBundle;
        }
        if (bundle != null)
        {
			Material mat = Instantiate(bundle.mainAsset) as Material;
			if (mat != null && gameobjs[cur] != null)
			{
				gameobjs[cur].GetComponent<MeshRenderer>().material = mat;
                gameobjs [cur].GetComponent<Model3DController> ().fma.pid = murlsAndMid[cur][1];
                Debug.LogError("OK~~~~~~~~~~"+ gameobjs [cur].GetComponent<Model3DController> ().fma.pid);
			}
			// Unload(false) frees the bundle but keeps the instantiated material in use.
			bundle.Unload(false);
        }

        www = null;
        // The index advances even after a failed download or a missing material, so one bad entry
        // skips only its own object and the chain continues.
        cur++;
        StartLoad(cur);
    }


    public void StartReplace__()
    {
        if (replaceMats.Count > 0)
        {
            gameobjs = new List<GameObject>();
            murls = new List<string>();
            gameobjs.AddRange(replaceMats.Keys);
            murls.AddRange(replaceMats.Values);
            length = replaceMats.Count;
            cur = 0;

            StartLoad__(cur);
            Debug.Log("============="+gameobjs.Count);
        }
    }
    void StartLoad__(int index)
    {   
        if (index < length)
        {
            StartCoroutine(LoadMaterial__());
        }
        else
        {
            Debug.Log("Completed....");
            replaceMats.Clear();
        }
    }
    
    IEnumerator LoadMaterial__()
    {
        // This follows the same flow as LoadMaterial, but takes the URL straight from replaceMats
        // and copies no id.
        WWW www = new WWW(murls[cur]);
        yield return www;
        AssetBundle bundle = null;
        if (www.error == null&&www.url.IndexOf(".ec")>=0)
        {
            byte[] result = CryptoHelp.DecryptFile(www.bytes);
            AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(result);
            yield return request;
            try
            {
                bundle = request.assetBundle;
            }
            catch
            {
                Debug.LogError("Error");
            }
        }
        else if (www.error == null)
        {
            bundle = www.assetBundle;
        }
        if (bundle != null)
        {
            Material mat = Instantiate(bundle.mainAsset) as Material;
            if (mat != null && gameobjs[cur] != null)
            {
                gameobjs[cur].GetComponent<MeshRenderer>().material = mat;
                
				Debug.LogError("OK~~~~~~~~~~"+ gameobjs[cur].GetComponent<Model3DController>().fma.pid);
			}
			bundle.Unload(false);
        }

        www = null;
        cur++;
        StartLoad__(cur);
    }


    public string GetMatString(List<string> mats)
    {
        // Returns the first non-empty string, so {null, "", "a", "b"} gives "a"; a null or
        // all-empty list gives string.Empty.
        string result = string.Empty;
        if(mats!=null)
        {
            foreach(string m in mats)
            {
                if(!string.IsNullOrEmpty(m))
                {
                    result = m;
                    break;
                }
            }
        }
        return result;
    }
}
