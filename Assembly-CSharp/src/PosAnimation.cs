/*
 * Places a pulsing GUITexture marker at the screen spot where the perspective camera sits, as seen
 * through the selected-perspective camera, but only while the perspective camera is active. Start
 * reads the texture's starting inset size once. Each Update projects the camera position, places
 * and sizes the inset inside the second camera's viewport, and scales it by a growing sine phase.
 * When any other camera is active, the texture is hidden.
 */
using UnityEngine;

public class PosAnimation : MonoBehaviour {

	private GUITexture guiTexture;
	private Rect rect;
	private float w;
	private float h;
	private Vector2 dwh;
	private Vector2 wh;
	private float d;

	// Use this for initialization
	void Start () {
		guiTexture=GetComponent<GUITexture>();
		// Start must run before Update, because w and h are read from this inset and every later
		// resize is based on them.
		rect=guiTexture.pixelInset;
		w=rect.width;
		h=rect.height;
		wh=dwh=new Vector2(w,h);
	}
	
	// Update is called once per frame
	void Update () {
		if(Database.state.cameraName==HomeTypeCore.CameraName.Camera_Perspective)
		{
			guiTexture.enabled=true;
			Camera camera=Database.state.GetCurrentCamera(HomeTypeCore.CameraName.Camera_Perspective);
			Vector3 position=camera.transform.position;
			Camera camera2=Database.state.GetCurrentCamera(HomeTypeCore.CameraName.Camera_SelectedPerspective);
			// WorldToScreenPoint gives pixels measured from the whole screen, so subtracting
			// pixelRect's origin makes the inset relative to camera2's viewport. For example, a
			// point at x=500 in a viewport that starts at x=200 gives rect.x=300.
			Vector3 screenPoint=camera2.WorldToScreenPoint(position);
			rect.x=screenPoint.x-camera2.pixelRect.x;
			rect.y=screenPoint.y-camera2.pixelRect.y;
			rect.width=w*camera2.rect.width;
			rect.height=h*camera2.rect.width;
			guiTexture.pixelInset=rect;

			// d only grows, at 10 radians per second, so Sin(d)/100 swings the scale between -0.01
			// and 0.01 about every 0.63 seconds.
			d+=Time.deltaTime*10;
			guiTexture.transform.localScale=Vector3.one*Mathf.Sin(d)/100;
		}
		else
		{
			guiTexture.enabled=false;
		}

	}

	void Update_()
	{
		if(Database.state.cameraName==HomeTypeCore.CameraName.Camera_Perspective)
		{
			guiTexture.enabled=true;
			Camera camera=Database.state.GetCurrentCamera(HomeTypeCore.CameraName.Camera_Perspective);
			Vector3 position=camera.transform.position;
			Camera camera2=Database.state.GetCurrentCamera(HomeTypeCore.CameraName.Camera_SelectedPerspective);
			Vector3 screenPoint=camera2.WorldToScreenPoint(position);
			float w2=w*camera2.rect.width;
			float h2=h*camera2.rect.height;

			wh=Vector2.Lerp(wh,new Vector2(16,16),0.033f);
			Debug.Log(wh);
			if(wh.x>=15)wh=Vector2.zero;
			
			Debug.Log(wh);

			rect.x=screenPoint.x-camera2.pixelRect.x-wh.x/2;
			rect.y=screenPoint.y-camera2.pixelRect.y-wh.y/2;
			rect.width=wh.x;
			rect.height=wh.y;
			guiTexture.pixelInset=rect;
		}
		else
		{
			guiTexture.enabled=false;
		}
	}

	void LastUpdate()
	{
		
	}
}
