/*
 * Controls a reference image plane in the design view that can be selected, dragged, scaled and
 * removed. It is selected on mouse release while in stencil-edit mode. While selected, dragging
 * moves it and the scroll wheel scales it, and each result is written to Database. Releasing the
 * right button deselects it, and Delete hides it. Every input handler returns early while a screen
 * window is open or NGUI is intercepting events.
 */
using UnityEngine;

public class StencilImagePlaneController : MonoBehaviour {
	public  Material mat;

	//记录鼠标按下图片和图片中心位置的偏移量
	Vector3 offset;
    Camera camera = null;
	
	public StencilState State
	{
		get
		{
			return state;
		}
		set
		{
			// Without a material the assignment is ignored and state keeps its old value.
			if (mat != null)
			{
				state = value;
				SetState(value);
			}
		}
	}

	void SetState(StencilState value)
	{
		if (mat == null)
			
			return;
		
		
		if (value == StencilState.Selected)
		{
			// The tint goes onto the shared material, so every renderer using that material
			// changes colour with it.
			mat.color = Color.red;
		}
		else
		{
			mat.color = Color.white;
		}
	}

	//空；高亮选择（选中）状态
	public enum StencilState{Empty,Selected,User_Operating=Empty}	// User_Operating: the stencil is not selected, so clicks, wheel and Delete go to the plan

	/// <summary>
	/// Starts as Empty, the first enum value.
	/// </summary>
	StencilState state;

	void Start () 
	{
		

		mat = renderer.sharedMaterial;//mat 贴的图片
		this.State = StencilState.Empty;
        // Needs a scene object named CameraDesign with a camera; grab offsets and drag positions
        // are computed through it.
        camera =  GameObject.Find("CameraDesign").camera;
		this.State = StencilState.Empty;

	}
	
	void OnMouseUp()
	{
        if (CameraDesignController.currentOperate != HomeTypeCore.DesginOps.TYPE_HOME_STENCILEDIT)
        {
            return;
        }
        if (Database.isScreenWindowPop )
        {
            return;
        }
        if (Database.nguiEventIntercept)
        {
            return;
        }
		// Selecting the stencil also clears any element selected in the design controller.
		this.State = StencilState.Selected;
		//按下或松开鼠标时，高亮显示object
        FindObjectOfType<CameraDesignController>().CancelSelectElement();
	}

	void OnMouseDown()
	{

        if (Database.isScreenWindowPop )
        {
            return;
        }
        if (Database.nguiEventIntercept)
        {
            return;
        }
        // Keeps the offset from the cursor's world point to the plane, so the plane does not jump
        // to the cursor when a drag starts.
        offset = transform.position - camera.ScreenToWorldPoint(Input.mousePosition);
	}
	
	void OnMouseDrag()
	{
        if (state == StencilState.Empty)
        {
            return;
        }
        if (CameraDesignController.currentOperate != HomeTypeCore.DesginOps.TYPE_HOME_STENCILEDIT)
        {
            return;
        }
        if (Database.isScreenWindowPop )
        {
            return;
        }
        if (Database.nguiEventIntercept)
        {
            return;
        }


		// The position is also stored in Database, and StencilManager restores it on a later load.
		transform.position = camera.ScreenToWorldPoint(Input.mousePosition) + offset;
        Database.stencilPosition = transform.position;

	}

    public void CancelSelect()
    {
        this.State = StencilState.Empty;
    }

	void Update()
	{
        if (Database.isScreenWindowPop )
        {
            return;
        }
        if (Database.nguiEventIntercept)
        {
            return;
        }
        if (Input.GetMouseButtonUp(1))
        {
            this.State = StencilState.Empty;
        }
        if (state == StencilState.Empty)
        {
            return;
        }

		if (Input.GetAxis("Mouse ScrollWheel") != 0) 
		{

			// Scrolling one way shrinks the plane and the other way grows it; an axis value of 0.1
			// multiplies the scale by 0.9.
			transform.localScale = (1 - Input.GetAxis("Mouse ScrollWheel")) * transform.localScale;
            Database.stencilScale = transform.localScale;

		}

        if (Input.GetKeyUp(KeyCode.Delete))
        {
            Delete();
        }
	}

    public void Delete()
    {
        if (state == StencilState.Empty)
        {
            return;
        }
        // Clearing the texture keeps StencilManager's show/hide toggle from showing the plane
        // until a new picture loads.
        mat.mainTexture = null;
        this.State = StencilState.Empty;
        this.gameObject.SetActive(false);

        CameraDesignController c = FindObjectOfType<CameraDesignController>();
        if (c != null)
        {
            // The design grid is shown again once the stencil is gone.
            c.showGrid = true;
        }
        Database.stencilFileName = string.Empty;
    }
}
