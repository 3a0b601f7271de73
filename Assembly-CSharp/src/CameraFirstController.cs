/*
 * First-person camera mounted under a parent that holds a CharacterController. Movement input
 * moves the parent along the camera's horizontal facing. The mouse axes turn the camera, with
 * pitch clamped between minimumY and maximumY. The scroll wheel changes the field of view within
 * the Database limits. Jumps are forwarded to the view scene controller only while this camera is
 * the active one.
 */
using UnityEngine;
using HomeTypeCore;

public class CameraFirstController : CameraBase 
{
	public float minimumX = -360F;
	public float maximumX = 360F;

	public float minimumY = -60F;
	public float maximumY = 60F;
	
	/// <summary>
	/// Pitch is accumulated here rather than read back from the Euler angles, because those wrap
	/// into 0 to 360 and would defeat the clamp.
	/// </summary>
	private float rotationY = 0F;

	private CharacterController character;
	private RotationAxes axes;
	private float sensitivityX;
	private float sensitivityY;

	void Awake()
    {
		character = transform.parent.GetComponent<CharacterController>();
		// axes is private and set only here, so the MouseXAndY branch of CharacterWatch is the one
		// that runs.
		axes = RotationAxes.MouseXAndY;
		sensitivityX = 15F;
		sensitivityY = 10F;
    }

	protected override void CharacterMove(InputFilter input)
	{
		if(Database.state.cameraName.ToString() != camera.name)
		{
			return;
		}
		Vector3 velocity = camera.transform.forward * input.moveV + camera.transform.right * input.moveH;
		// Zeroing y keeps movement level when the camera looks up or down.
		velocity.y = 0;
		velocity *= Database.stepSpeed;
		character.Move(velocity);
		// Height is pinned at 0.66 after each move, so the character stays at one eye level.
		character.transform.position = new Vector3(character.transform.position.x, 0.66f, character.transform.position.z);
	}

	protected override void CharacterWatch(InputFilter input)
	{
		if(axes == RotationAxes.MouseXAndY)
		{
			float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
			
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
		}
		else if(axes == RotationAxes.MouseX)
		{
			transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
		}
		else
		{
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
		}
	}

	protected override void CameraJump(CameraName target)
	{
		if(Database.state.cameraName.ToString() != camera.name)
		{
			return;
		}
		sendViewSceneController.SendSigna(this, target);
	}
	protected override void CameraScrollWheel(InputFilter input)
	{
		float fieldOfView = camera.fieldOfView;
		fieldOfView -= input.scrollWheel * Database.scrollSpeed;
		// Clamps the value to the range fieldOfViewMin to fieldOfViewMax; a positive scroll
		// narrows the view.
		fieldOfView = Mathf.Min(Database.fieldOfViewMax, Mathf.Max(Database.fieldOfViewMin, fieldOfView));
		camera.fieldOfView = fieldOfView;
	}
}
