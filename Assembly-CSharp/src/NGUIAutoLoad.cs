/*
 * Shows one room entry: at Start, when data is set, it downloads data.imageUrl and puts the image
 * on this object's UITexture and data.roomName on the first child UILabel.
 */
using System;
using System.Collections;
using UnityEngine;

public class NGUIAutoLoad : MonoBehaviour
{
    public RoomListData data;

    // Use this for initialization
    void Start()
    {
        if (data != null)
        {
            StartCoroutine(Load());
        }
    }

    /// <summary>
    /// 根据url显示图片
    /// </summary>
    /// <returns></returns>
    private IEnumerator Load()
    {
        // A failed download changes nothing; data.isEnable is set true only after an error-free
        // download, even when no texture or label component is present.
        WWW www = new WWW(data.imageUrl);
        yield return www;
        if (www.error == null)
        {
            UITexture texture = GetComponent<UITexture>();
            Texture2D tex = texture != null ? www.texture : null;
            if (tex != null)
            {
                texture.mainTexture = tex;
            }

            UILabel label = GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = data.roomName;
            }

            data.isEnable = true;
        }
        www = null;
    }

    /// <summary>
    /// Stops a running download and drops the data reference before asking Unity to unload unused
    /// assets.
    /// </summary>
    void OnDestroy()
    {
        Debug.Log("OnDestroy()");
        StopAllCoroutines();
        data = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    void OnDisable()
    {
        Debug.Log("OnDisable()");
    }
}
