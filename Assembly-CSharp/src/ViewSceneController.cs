/*
 * Switches among named scene cameras and requests their camera animations. Awake indexes each
 * enabled camera by its enum name. CameraJump then moves between the top, view, fixed and persp
 * cameras, recording the current and previous camera in Database.state and toggling camera
 * GameObjects. Transitions that animate build an AnimData in CameraAnimation, and
 * CameraFollowObject builds one to aim or slide the current camera; both pass it to
 * signalSends.SendSigna. Every lookup relies on the dictionary filled in Awake, and the
 * fixed-camera animation needs at least one entry in Database.selectedObjects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using HomeTypeCore;

public class ViewSceneController : MonoBehaviour
{		
	public SignalSends signalSends;
		
	/// <summary>
	/// Filled once in Awake; any lookup of a camera that was not found then throws
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary <CameraName, Camera> cameras;


	// Use this for initialization
	void Awake() 
	{		
		cameras = new Dictionary <CameraName, Camera>();

		// Camera.allCameras lists only enabled cameras, so fixedCamera and perspCamera must be
		// enabled at startup to be indexed before they are switched off below.
		Camera [] ss = Camera.allCameras;

		foreach (var s in ss) {
			// The camera's name must match a CameraName member, ignoring case, or Parse throws;
			// two cameras with the same name make Add throw.
			CameraName cameraName = (CameraName)Enum.Parse (typeof(CameraName), s.name, true);
			cameras.Add (cameraName, s);
		}

		cameras [CameraName.fixedCamera].gameObject.SetActive (false);
		cameras [CameraName.perspCamera].gameObject.SetActive (false);

		Database.state.cs = ss;

		// Does nothing if Database.state.cameraName is already topCamera, because of the early
		// return in CameraJump.
		CameraJump (CameraName.topCamera);
	}

	//相机跳转	情况总结：
	//1、从视图相机和顶视图相机切换 2、从视图相机和顶视图相机转到固定相机 3、固定相机转视图相机和顶视图相机 4.固定图相机转透视相机

	public void CameraJump(CameraName toCamera)
	{	
		// Here from holds the target camera and fromCamera the current one.
		CameraName from = toCamera;
		CameraName fromCamera = Database.state.cameraName;
		CameraName lastCamera = Database.state.lastCameraName;

		if (fromCamera == from) return;

		//0
		if (fromCamera == CameraName.topCamera && from == CameraName.viewCamera) {
			Database.state.cameraName = CameraName.viewCamera;

			Database.state.lastCameraName = CameraName.topCamera;

			cameras [CameraName.topCamera].gameObject.SetActive (false);

			CameraAnimation (from);
		} else if (fromCamera == CameraName.viewCamera && from == CameraName.topCamera) {
			Database.state.cameraName = CameraName.topCamera;

			Database.state.lastCameraName = CameraName.viewCamera;

			cameras [CameraName.topCamera].gameObject.SetActive (true);

			CameraAnimation (fromCamera);
		}

		//1
		else if (from == CameraName.fixedCamera) {
			Database.state.cameraName = CameraName.fixedCamera;

			Database.state.lastCameraName = fromCamera;

			cameras[from].gameObject.SetActive(true);
			cameras[CameraName.topCamera].gameObject.SetActive(false);
			cameras[CameraName.viewCamera].gameObject.SetActive(false);	
			cameras [CameraName.perspCamera].gameObject.SetActive (false);		

			CopyTransform (cameras[fromCamera], cameras[from]);

			CameraAnimation (from);
		}

		//2
		else if (fromCamera == CameraName.fixedCamera && from != CameraName.perspCamera) {
			Debug.Log ("Return");
			Database.state.cameraName = Database.state.lastCameraName;

			Database.state.lastCameraName = fromCamera;

			cameras[fromCamera].gameObject.SetActive(false);

			cameras [from].gameObject.SetActive (true);

			if (from == CameraName.topCamera) {

				cameras[CameraName.topCamera].gameObject.SetActive(true);
				cameras[CameraName.viewCamera].gameObject.SetActive(true);

				// The target's own pose is saved and the target is snapped to the fixed camera's
				// pose. It is then animated from there back to the saved pose.
				Vector3 p = cameras[from].transform.position;
				Quaternion q = cameras[from].transform.rotation;

				CopyTransform (cameras[fromCamera], cameras[from]);

				CameraAnimation (from, p, q);

			}else if (from == CameraName.viewCamera) {

				Vector3 p = cameras[from].transform.position;
				Quaternion q = cameras[from].transform.rotation;

				CopyTransform (cameras[fromCamera], cameras[from]);

				// Passing fixedCamera as the source selects the position/rotation animation for
				// viewCamera instead of the rect one.
				CameraAnimation (from, p, q, CameraName.fixedCamera);

			}
		}

		//3
		else if (from == CameraName.perspCamera) {

			Debug.Log("@@@@@@@@@@@@");

			Database.state.lastCameraName = fromCamera;

			Database.state.cameraName = CameraName.perspCamera;

			cameras [CameraName.perspCamera].gameObject.SetActive (true);

			cameras[CameraName.topCamera].gameObject.SetActive(false);
			cameras[CameraName.viewCamera].gameObject.SetActive(false);	
			cameras[CameraName.fixedCamera].gameObject.SetActive(false);
		}

		//4
		else if (fromCamera == CameraName.perspCamera) {
			
			Database.state.cameraName = Database.state.lastCameraName;

			Database.state.lastCameraName = CameraName.perspCamera;

			cameras[CameraName.perspCamera].gameObject.SetActive(false);

			from = Database.state.cameraName;

			cameras[Database.state.cameraName].gameObject.SetActive(true);

			if (Database.state.cameraName == CameraName.topCamera) {

				cameras[CameraName.topCamera].gameObject.SetActive(true);
				cameras[CameraName.viewCamera].gameObject.SetActive(true);				

			}
		}
	}

	public void CameraAnimation(CameraName anim)
	{ 
		CameraAnimation (anim, new Vector3 (0, 0, 0), Quaternion.identity);
	}

	public void CameraAnimation(CameraName anim, Vector3 ep, Quaternion eq)
	{
		// cullingCamera acts as the default source, which for viewCamera selects the rect
		// animation.
		CameraAnimation(anim, ep, eq, CameraName.cullingCamera);
	}

	/// <summary>
	/// Toggles 0, 1, 0 and so on: 0 sends the view rect to maxRect, 1 to minRect.
	/// </summary>
	private int rectDir = 0;

	public void CameraAnimation(CameraName anim, Vector3 ep, Quaternion eq, CameraName from)
	{		
		AnimData animData = new AnimData();

		animData.name = anim.ToString();

		if (anim == CameraName.viewCamera && from == CameraName.cullingCamera) {
			animData.camera = cameras[anim];

			animData.startRect = animData.camera.rect;

			if (rectDir == 0) {
				animData.endRect = Database.maxRect;
			} else {
				animData.endRect = Database.minRect;
			}

			// Example: with rectDir at 0, endRect is maxRect and ++ makes it 1 (1%2 = 1); the next
			// call uses minRect and 2%2 resets it to 0.
			rectDir = (++rectDir)%2;

		} else if (anim == CameraName.viewCamera && from == CameraName.fixedCamera) {			
			animData.targetTransform = cameras[anim].transform;

			animData.startPositions = cameras[anim].transform.position;
			animData.endPositions = ep;

			animData.startRotation = cameras[anim].transform.rotation;
			animData.endRotation = eq;

		} else if (anim == CameraName.fixedCamera) {
			animData.targetTransform = cameras[anim].transform;
				
			// pl[0] and pl[6] are treated as opposite corners, and their world-space midpoint
			// becomes the hover center.
			Matrix4x4 mz = Database.selectedObjects [0].model.transform.localToWorldMatrix;
			Vector3[] pl = Database.selectedObjects [0].modeBounds; 
			Vector3 lefttop = mz.MultiplyPoint (pl [0]);
			Vector3 rightbottom = mz.MultiplyPoint (pl [6]);
			Database.aloneHoverCenter = (lefttop + rightbottom) * 0.5f;

			// Edges are measured between local corner points, so model scale is not applied.
			// Example: edges 2, 4 and 3 give dis = 4/2 + 1 = 3.
			float x1 = (pl [0] - pl [1]).magnitude;
			float y1 = (pl [0] - pl [3]).magnitude;
			float z1 = (pl [0] - pl [4]).magnitude;
			Vector3 to_cara = cameras [anim].transform.position - Database.aloneHoverCenter;

			float dis = Mathf.Max (x1, Mathf.Max (y1, z1)) / 2 + 1;

			// The end position comes from the center, the direction toward the camera's current
			// position, and dis.
			Vector3 targetDir = HomeTypeCore.Utility.MovePointAlongDir (Database.aloneHoverCenter, to_cara, dis);

			Quaternion targetQua = HomeTypeCore.Utility.LookAtRotation (cameras [anim].transform, Database.aloneHoverCenter);

			animData.startPositions = cameras[anim].transform.position;
			animData.endPositions = targetDir;

			animData.startRotation = cameras[anim].transform.rotation;
			animData.endRotation = targetQua;
		} else if (anim == CameraName.topCamera) {		
			animData.targetTransform = cameras[anim].transform;

			animData.startPositions = cameras[anim].transform.position;
			animData.endPositions = ep;

			animData.startRotation = cameras[anim].transform.rotation;
			animData.endRotation = eq;
		}

		// Any other combination, such as perspCamera, still sends animData with only its name set.
		signalSends.SendSigna (this, animData);
	}

	public void CameraFollowObject(object obj)
	{
		// Throws InvalidCastException unless obj is a boxed Vector3.
		Vector3 v = (Vector3)obj;
		CameraFollowObject (Database.state.cameraName, v);
	}

	//相机跟踪目标物体
	public void CameraFollowObject(CameraName cameraName, Vector3 at)
	{
		AnimData animData = new AnimData ();

		animData.name = cameraName.ToString ();

		animData.targetTransform = cameras[cameraName].transform;

		// Branches on the current camera in Database.state, not on the cameraName argument; for
		// any other camera, only name and targetTransform are set.
		if (Database.state.cameraName == CameraName.topCamera) {

			animData.startPositions = cameras[cameraName].transform.position;
			animData.endPositions = cameras[cameraName].transform.position;

			animData.startRotation = cameras[cameraName].transform.rotation;

			animData.endRotation = HomeTypeCore.Utility.LookAtRotation (animData.targetTransform, at);
					
		} else if (Database.state.cameraName == CameraName.viewCamera) {

			animData.startPositions = cameras[cameraName].transform.position;
			// Slides to the target's x and z but keeps the camera's height and rotation.
			animData.endPositions = new Vector3 (at.x, animData.startPositions.y, at.z);

			animData.startRotation = cameras[cameraName].transform.rotation;
			animData.endRotation = cameras[cameraName].transform.rotation;
		}

		signalSends.SendSigna (this, animData);
	}

	private void CopyTransform(Camera from, Camera to)
	{
		// Copies world position and rotation only; scale and camera settings are left unchanged.
		to.transform.position = from.transform.position;
		to.transform.rotation = from.transform.rotation;
	}

}
