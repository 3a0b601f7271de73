/*
 * While the object is dragged, it asks the CameraDesignController to drag a home as long as the
 * pointer is inside that controller's camera view, and clears the current operation when the
 * pointer leaves.
 */
using UnityEngine;

public class DragContent : MonoBehaviour 
{
	private CameraDesignController cdc;
	private bool drag ;

	// Use this for initialization
	void Start () 
	{
		cdc = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
	}
	

	
	void OnMouseDrag()
	{
		Vector3 pos = cdc.camera.ScreenToViewportPoint(Input.mousePosition);
		// Viewport coordinates run from 0 to 1 across the view. For example, (0.5, 0.5) keeps
		// dragging, while (1.2, 0.5) clears.
		if(pos.x >0 && pos.x<1 && pos.y>0 && pos.y<1)
		{
			cdc.OnDragHome("aaaaaa");
		}
		else
		{
			cdc.ClearOp();
		}
	}
	
	void OnMouseUp()
	{
		
	}
}
