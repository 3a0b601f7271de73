/*
 * Resets the shared Database state each time the scene wakes. Only while the initialise flag is
 * set, it clears that flag, reports that initialisation is complete, and asks for a model to load.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

public class SimpleShow : MonoBehaviour
{
	CommScript commScript;
	private void Awake () 
	{
		
		Database.state = new State ();
		Database.selectedObjects = new List<SelectedObject> ();
		Database.MD5List=new List<string>();
		LightmapSettings.lightmapsMode=Database.lightmapsMode ;
		Database.aaa=new GameObject("aaa");
		Database.aaa.transform.rotation=Quaternion.identity;
		if (Database.isInitialise) 
		{

			// The flag is cleared first, so later wakes skip the handshake and the model request.
			Database.isInitialise = false;

            
			Database.state.busy=false;

			commScript =(CommScript)FindObjectOfType (typeof(CommScript));
			commScript.SendData ("Complete_Initialization");

			
			PRELOADMODEL(null);
		}
	}

	public  void PRELOADMODEL(object obj)
	{
		Debug.Log("OK");
		commScript.UnityFun("command=LoadObject;mid=184262;url=http://www.model-host.example/upload/unity3d/model/184262/0chuang.unity3d");
	}

}
