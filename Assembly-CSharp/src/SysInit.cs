/*
 * On Awake, resets shared Database state (perspective camera, empty selection and MD5 lists,
 * lightmap mode, not busy), then signals readiness through sendComm.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using HomeTypeCore;

public class SysInit : MonoBehaviour {

	public SignalSends sendComm;

	void Awake()
	{
		Database.state.cameraName=CameraName.Camera_Perspective;
		Database.selectedObjects=new List<SelectedObject>();
		Database.MD5List=new List<string>();
		LightmapSettings.lightmapsMode=Database.lightmapsMode;
		Database.HomeMD5List=new List<string>();
		Database.state.busy=false;

		sendComm.SendSigna(this,"Init_Success=ok");
	}
}
