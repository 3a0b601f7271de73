/*
 * Fills one product tile from ImageData with its title, an icon and a drag icon, each downloaded
 * by its own coroutine. isEnable turns true only when both downloads succeed: loadNum starts at 2
 * and each success lowers it, so any failure leaves isEnable false. ida must be set before Start
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using HomeTypeCore;

public class NGUIProductUIController : MonoBehaviour {

	public ImageData ida;
	public bool isEnable;


	UILabel label;
	UITexture texture;
	UITexture dragTexture;
	int loadNum;

	void Awake(){
		label = GetComponentInChildren<UILabel>();
		texture = GetComponentInChildren<UITexture>();
		dragTexture = transform.FindChild("DragIcon").GetComponent<UITexture>();
		loadNum = 2;
	}

	void Start () {
		if( ida != null && label != null && texture != null){
			NGUIDargController drag = GetComponentInChildren<NGUIDargController>();
			Debug.Log(drag + "++++++++++++drag");
			if( drag != null){
				// The instance id makes the name unique, and the drag controller receives the same
				// name.
				name = "product_icon_" + GetInstanceID();
				drag.parentID = name;
			}

			label.text = ida.title;

			StartCoroutine(LoadIcon(ida.icon, ida.update));
			StartCoroutine(LoadDragIcon(ida.dragIcon, ida.update));
			
		}
	}

	IEnumerator LoadIcon( string url, bool update){
		WWW www = new WWW(Utility.GetPath(url));
		yield return www;
		Texture2D tex = www.error == null ? www.texture : null;
		if( tex != null){
			texture.mainTexture = tex;
			// When update is set, the downloaded bytes are saved under url through Database.lfc.
			if( update)
				Database.lfc.Save(www.bytes, url);

			loadNum--;
			Completed();
		}
	}

	IEnumerator LoadDragIcon( string url, bool update){
		WWW www = new WWW(Utility.GetPath(url));
		yield return www;
		Texture2D tex = www.error == null ? www.texture : null;
		if( tex != null){
			dragTexture.mainTexture = tex;
			if( update)
				Database.lfc.Save(www.bytes, url);
			
			loadNum--;
			Completed();
		}
	}

	void Completed(){
		if( loadNum == 0)
			isEnable = true;
	}

	void OnDestroy(){
		Debug.Log("-------------------------OnDisableOnDisableOnDisableOnDisableOnDisable");
		StopAllCoroutines();

		ida = null;

		label= null;
		texture= null;
		dragTexture=null;

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
