/*
 * Orthographic overview camera. Drag mode 1 pans across the ground plane along the camera's yaw.
 * Drag mode 2 yaws around world up and zooms by changing orthographicSize, which never goes below
 * 0.01. Jumps are ignored while Database.HomeMD5List is empty, and a main target is sent as
 * CameraFloating instead.
 */
using UnityEngine;
using HomeTypeCore;

public class CameraOrthoController : CameraBase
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
			Vector3 v = new Vector3(input.mx, 0, input.my) * input.deltaTime * Database.moveSpeed;
			// Only the yaw is kept, so a drag pans horizontally whatever the tilt: at yaw 90 a
			// drag of (1, 0) becomes about world (0, 0, -1) before it is subtracted.
			Quaternion q = Quaternion.Euler(0, camera.transform.localRotation.eulerAngles.y, 0);
			v = q * v;
			camera.transform.position -= v;
			from = camera.transform.position;
			to = v;
		}
		else if(input.mouseDragValue == 2)
		{
			camera.transform.RotateAroundLocal(Vector3.up, input.mx * input.deltaTime * Database.rotateSpeed);
			// A vertical drag of my units shrinks the size by that amount, which zooms in.
			float orthographicSize = Mathf.Max(0.01f, camera.orthographicSize - input.my);
			camera.orthographicSize = orthographicSize;
		}
	}

	protected override void CameraJump(CameraName target)
	{
		if(Database.state.cameraName.ToString() != camera.name)
		{
			return;
		}
		if(Database.HomeMD5List.Count == 0)
		{
			return;
		}
		if(target == CameraName.CameraMain)
		{
			sendViewSceneController.SendSigna(this, CameraName.CameraFloating);
		}
		else
		{
			sendViewSceneController.SendSigna(this, target);
		}
	}

	protected override RaycastHit ClickHitCheck(InputFilter input)
	{
		return Utility.HitCheck(input);
	}
	protected override int OverObjectCheck(InputFilter input)
	{
		return SelectedObject.IsSelected(Utility.HitCheck(input), Database.selectedObjects);
	}

	void LateUpdate()
	{
		from = Vector3.Lerp(from, to, Time.deltaTime * 3);
	}
}
