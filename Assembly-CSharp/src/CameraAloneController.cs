/*
 * Orbits the camera around Database.aloneHoverCenter. A one-button drag sets a target point offset
 * from the camera in its own axes. LateUpdate then slerps toward that point each frame, keeping
 * the current distance to the center and aiming at it. Through the base class, a right click sends
 * the last camera name to go back to the previous view, and the scroll wheel moves the camera
 * along its view direction.
 */
using UnityEngine;
using HomeTypeCore;

public class CameraAloneController : CameraBase
{
	Vector3 from;
	Vector3 to;

	void OnPostRender()
	{
		if(Database.state.cameraName.ToString() == camera.name)
		{
			DrawLine.Draw();
		}
	}

	protected override void TransformCamera(InputFilter input)
	{
		if(input.mouseDragValue == 1)
		{
			from = camera.transform.position;
			// The drag deltas are negated and scaled by 5 in camera space, so a drag of (1, 0)
			// targets a point 5 units to the camera's left.
			to = camera.transform.localToWorldMatrix.MultiplyPoint(new Vector3(-input.mx,-input.my,0) * 5);
		}
		else if(input.scrollWheel != 0)
		{
			Debug.Log(input.scrollWheel);
			camera.transform.Translate(Vector3.forward * input.scrollWheel, Space.Self);
		}
	}

	protected override void ReturnEditCamera()
	{
		sendViewSceneController.SendSigna(this, Database.state.lastCameraName);	
	}

	protected override void CameraScrollWheel(InputFilter input)
	{
		camera.transform.Translate(Vector3.forward * input.scrollWheel, Space.Self);
	}

	protected override RaycastHit ClickHitCheck(InputFilter input)
	{
		return Utility.HitCheck(input);
	}

	void LateUpdate()
	{
		// While another camera is active, keep the orbit points on the current position.
		if(Database.state.cameraName.ToString() != camera.name)
		{
			// Collapsing both points onto the position leaves the slerp below with nothing to do,
			// so the camera holds still.
			from = to = camera.transform.position;
		}
		from = Vector3.Slerp(from, to, Time.deltaTime);
		float f = (camera.transform.position - Database.aloneHoverCenter).magnitude;
		// The slerped point is rescaled to the camera's current distance from the center, so the
		// orbit changes direction but not radius: with the camera 4 units from the center, the
		// result stays 4 units away.
		from = (from - Database.aloneHoverCenter).normalized;
		from.Scale(Vector3.one * f);
		from = from + Database.aloneHoverCenter;
		camera.transform.position = from;
		camera.transform.LookAt(Database.aloneHoverCenter);
	}
}
