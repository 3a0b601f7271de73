/*
 * Free edit camera driven by drag mode. Mode 1 walks forward and turns, mode 2 strafes and
 * pitches, and mode 3 pans up and sideways, each scaled by the frame delta and the Database
 * speeds. Clicks and the over-selection check ray-cast through Utility.HitCheck. SetAnimation
 * sends an AnimData that keeps the position and turns toward the first selected object. A jump to
 * the main camera is redirected to the first-person camera.
 */
using UnityEngine;
using HomeTypeCore;

public class CameraMainController : CameraBase
{
	void OnPostRender()
	{
		if(Database.state.cameraName.ToString() == camera.name)
		{
			DrawLine.Draw();
		}
	}

	protected override void SetAnimation(object obj)
	{
		Camera c = obj as Camera;
		if(c != null && c.name == name)
		{
			AnimData data = new AnimData();
			data.name = name;
			data.targetTransform = c.transform;
			data.startPositions = c.transform.position;
			data.endPositions = c.transform.position;
			data.startRotation = c.transform.rotation;
			// Needs Database.selectedObjects to hold at least one entry, because index 0 is the
			// look target.
			data.endRotation = HomeTypeCore.Utility.LookAtRotation(c.transform, Database.selectedObjects[0].container.transform.position);
			sendAnimManager.SendSigna(this, data);
		}
	}

	protected override void TransformCamera(InputFilter input)
	{
		if(input.mouseDragValue == 1)
		{
			Vector3 forward = camera.transform.forward;
			// Flattening forward keeps the walk level even when the camera is pitched.
			forward.y = 0f;
			camera.transform.position += forward * input.my * input.deltaTime * Database.moveSpeed;
			camera.transform.RotateAroundLocal(Vector3.up, input.mx * input.deltaTime * Database.rotateSpeed);
		}
		else if(input.mouseDragValue == 2)	// 視野角の移動
		{
			Vector3 right = camera.transform.right;
			right.y = 0;
			camera.transform.position += right * input.mx * input.deltaTime * Database.moveSpeed;
			// Pitch turns about the camera's own right axis, while yaw in mode 1 turns about world
			// up.
			camera.transform.RotateAroundLocal(camera.transform.right, -input.my * input.deltaTime * Database.rotateSpeed);
		}
		else if(input.mouseDragValue == 3)
		{
			Vector3 velocity = Vector3.up * input.my * input.deltaTime * Database.moveSpeed + camera.transform.right * input.mx * input.deltaTime * Database.moveSpeed;
			camera.transform.position += velocity;
		}
	}

	protected override void SwithEditCamera()
	{
		sendViewSceneController.SendSigna(this, CameraName.CameraFirst);
	}

	protected override void CameraJump(CameraName target)
	{
		if(Database.state.cameraName.ToString() != camera.name)
		{
			return;
		}
		// Because a CameraMain target becomes CameraFirst, pressing Space from this camera
		// switches to first person.
		if(target == CameraName.CameraMain)
		{
			sendViewSceneController.SendSigna(this, CameraName.CameraFirst);
		}
		else
		{
			sendViewSceneController.SendSigna(this, target);
		}
	}

	protected override void CameraScrollWheel(InputFilter input)
	{
		float fieldOfView = camera.fieldOfView;
		fieldOfView -= input.scrollWheel * Database.scrollSpeed;
		// Keeps the field of view between fieldOfViewMin and fieldOfViewMax; a positive scroll
		// narrows it.
		fieldOfView = Mathf.Min(Database.fieldOfViewMax, Mathf.Max(Database.fieldOfViewMin, fieldOfView));
		camera.fieldOfView = fieldOfView;
	}

	protected override RaycastHit ClickHitCheck(InputFilter input)
	{
		return Utility.HitCheck(input);
	}
	protected override int OverObjectCheck(InputFilter input)
	{
		return SelectedObject.IsSelected(Utility.HitCheck(input), Database.selectedObjects);
	}
}
