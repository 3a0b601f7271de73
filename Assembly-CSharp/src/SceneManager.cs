/*
 * Answers scene requests by sending replies through sendComm: one reply carries the scene-objects
 * XML, the other a capture of the rendered screen as a scaled PNG. A snapshot waits for the end of
 * the frame before reading pixels. It then either sends the image inline as Base64 or posts it to
 * the given URL and reports success or failure.
 */
using UnityEngine;
using System.Collections;
using System;
using HomeTypeCore;
using System.Collections.Generic;
using LitJson;
using System.IO;

public class SceneManager : MonoBehaviour {

	public SignalSends sendComm;
	public void CREATESCENEOBJECTSXML(object obj)
	{
		sendComm.SendSigna(this,"SceneObjects_XML="+Database.xmlManager.CreateSceneObjectsXML());
	}
	public void GETSNAPSHOT(object obj)
	{
		// Arguments arrive as a map from names to value lists. A missing map or a missing url key
		// ends the request without any reply, and only the first url value is used.
		Dictionary<string,List<string>> argsDic=obj as Dictionary<string,List<string>>;
		if(argsDic==null||!argsDic.ContainsKey("url"))return;
		StartCoroutine(SaveImageData(argsDic["url"][0]));
	}
	
	IEnumerator SaveImageData(string url)
	{
		// ReadPixels reads the current render target, so the capture waits until the frame has
		// been fully drawn.
		yield return new WaitForEndOfFrame();
		byte[] _texBytes = ReadScreen();
		if(_texBytes!=null)
		{
			if(Application.platform==RuntimePlatform.WindowsEditor)
			{
				string thisname="aaaa.png";
				FileStream cache = new FileStream("d:/"+thisname,FileMode.Create);
				cache.Write(_texBytes,0,_texBytes.Length);
				cache.Close();
				Debug.Log("OK");
			}

			// An empty url sends the Base64 PNG back in the signal instead of uploading it.
			if(url==string.Empty)
			{
				sendComm.SendSigna(this,"SnapshotData="+Convert.ToBase64String(_texBytes));
			}
			else
			{
				StartCoroutine(SaveImage(url,_texBytes));
			}
		}
	}
	
	IEnumerator SaveImage(string url,byte[] bytes)
	{
		WWWForm form = new WWWForm();
		form.AddField("imageData",Convert.ToBase64String(bytes));
		WWW w = new WWW(url,form);
		yield return w;
		if(w.error == null)
		{
			sendComm.SendSigna(this,"SaveImage_Success="+url);
		}
		else
		{
			sendComm.SendSigna(this,"SaveImage_Fail="+url);
		}
	}

	byte[] ReadScreen()
	{
		try
		{
			int width=Screen.width;
			int height=Screen.height;
			Texture2D texture2d = new Texture2D(width,height,TextureFormat.RGB24,false);
			texture2d.ReadPixels(new Rect(0, 0, width, height), 0,0,false);
			texture2d.Apply();
			// The snapshot keeps the screen's aspect ratio: a 1920x1080 screen with a
			// snapshotWidth of 800 gives a ratio of 0.5625 and a height of 450.
			float ratio=(float)Screen.height/(float)Screen.width;
			int snapshotWidth=Database.snapshotWidth;
			int snapshotHeight=(int)(snapshotWidth*ratio);
			byte[] textureBytes = HomeTypeCore.Utility.ScaleTex(texture2d,snapshotWidth,snapshotHeight).EncodeToPNG();
			Destroy(texture2d);
			return textureBytes;
		}
		catch
		{
			// Any exception during capture or encoding returns null, and SaveImageData then sends
			// nothing.
			return null;
		}
	}

}
