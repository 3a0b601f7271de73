/*
 * Base class for the scene cameras. UserAction takes an InputFilter and, only when this object's
 * name matches Database.state.cameraName, dispatches mouse and key events to virtual hooks that
 * subclasses override. The base hooks do nothing: ClickHitCheck returns an empty hit and
 * OverObjectCheck returns -1. Database.isOverSelected is set on mouse down and reset to -1 on
 * mouse up, which links a press to the drag handling, so dragging over a selected object does not
 * move the camera.
 */
using UnityEngine;
using HomeTypeCore;

public class CameraBase : MonoBehaviour
{
	public SignalSends sendViewSceneController;
	public SignalSends sendAnimManager;

	void UserAction(object obj)
	{
		InputFilter input = obj as InputFilter;
		if(input == null || name != Database.state.cameraName.ToString())
		{
			return;
		}
		// At most one branch of this chain runs per call; the scroll, movement and look handling
		// below runs after it either way.
		if(input.mouseDownValue > 0)
		{
			Database.isOverSelected = OverObjectCheck(input);
			Debug.Log(Database.isOverSelected);
		}
		else if(input.mouseUpValue > 0)
		{
			Debug.Log("UUUUUUUUUUUUUUUUUU");
			// A release that follows a press on a selected object, with a selection present,
			// pushes the selection onto Database.undo.
			if(Database.isOverSelected >= 0 && Database.selectedObjects.Count > 0)
			{
				Debug.Log("Write Undo");
				Database.undo.Push(Database.selectedObjects);
			}
			Database.isOverSelected = -1;
		}
		else if(input.mouseEvent == MouseEvent.SingleClick)
		{
			Debug.Log("@@@");
			input.SetHit(ClickHitCheck(input));
		}
		else if(input.mouseEvent == MouseEvent.DoubleClick)
		{
			input.SetHit(ClickHitCheck(input));
			Debug.Log("DoubleClick " + camera.name);
			Debug.Log("DoubleClick " + input.hit.collider);
			// A double click on any collider jumps to the alone camera, unless this camera is
			// already the alone camera.
			if(input.hit.collider != null && camera.name != CameraName.CameraAlone.ToString())
			{
				CameraJump(CameraName.CameraAlone);
			}
		}
		else if(input.mouseEvent == MouseEvent.RightClick)
		{
			if(camera.name == CameraName.CameraAlone.ToString())
			{
				ReturnEditCamera();
			}
		}
		else if(input.mouseDragValue > 0 && Database.isOverSelected < 0)	// 重なっている3DObjectがない場合
		{
			TransformCamera(input);
		}
		else if(input.keyCodeUp == KeyCode.Space)
		{
			// The key is cleared on the filter object, so later reads of this same input see no
			// key.
			input.keyCodeUp = KeyCode.None;
			CameraJump(CameraName.CameraMain);
		}
		else if(input.keyCodeUp == KeyCode.P || input.keyCodeUp == KeyCode.Escape)
		{
			Debug.Log("@@@@@@@@@@@@" + input.keyCodeUp);
			input.keyCodeUp = KeyCode.None;
			// P or Escape toggles the view: from any camera other than the ortho camera it jumps
			// to ortho, and from ortho it jumps to main.
			if(Database.state.cameraName != CameraName.CameraOrtho)
			{
				CameraJump(CameraName.CameraOrtho);
			}
			else
			{
				CameraJump(CameraName.CameraMain);
			}
		}
		if(input.scrollWheel != 0)
		{
			CameraScrollWheel(input);
		}
		if(input.moveH != 0f || input.moveV != 0f)
		{
			CharacterMove(input);
		}
		CharacterWatch(input);
	}

	protected virtual RaycastHit ClickHitCheck(InputFilter input)
	{
		return new RaycastHit();
	}
	protected virtual int OverObjectCheck(InputFilter input)
	{
		return -1;
	}
	protected virtual void CameraScrollWheel(InputFilter input)
	{
	}
	protected virtual void CharacterMove(InputFilter input)
	{
	}
	protected virtual void CharacterWatch(InputFilter input)
	{
	}
	protected virtual void CameraJump(CameraName target)
	{
	}
	protected virtual void ReturnEditCamera()
	{
	}
	protected virtual void SwithEditCamera()
	{
	}
	protected virtual void SetAnimation(object obj)
	{
	}
	protected virtual void TransformCamera(InputFilter input)
	{
	}
	protected virtual void RightClick()
	{
	}
}
