/*
 * Drives a camera that orbits a look-at point, with a pop-up info window. Update turns mouse drags
 * and the scroll wheel into clamped target angles, height and distance. LateUpdate eases the
 * current values toward those targets and places the camera on a sphere around the point. OnGUI
 * draws the window while the static PopWindow flag is set.
 */
using UnityEngine;
[RequireComponent (typeof (Camera))]
public class HoverController : MonoBehaviour{ 
	public static bool PopWindow = false;
	public Vector3 lookAtAim;
	public float distance;
	public float hSpeed;
	public float vSpeed;
	public float mSpeed;
	
	public float hDamping;
	public float vDamping;
	public float dDamping;
	public float yDamping;
	
	public float hAngle;
	public float vAngle;
	public float vminLimit;
	public float vmaxLimit;
	public float dminLimit;
	public float dmaxLimit;
	public float mminLimit;
	public float mmaxLimit;
	
	public float wheelDelta;
	
	private float curHAngle;
	private float curVAngle;
	private float curDistance;
	private float curHeight;
	private Vector3 curLookAtAim;
	
	public  Rect windowRect =new Rect(20,20,120,50);
		
	private float lastClick;
	private bool  zoom = false;
	private Vector3 downPos;
	
	private float lastAuto;
	
	public static bool dragEnabled = true;
	
	// Use this for initialization
	void  Start() {
	    
		int 	scrWidth=Screen.width;
		int 	scrHeight=Screen.height;
		// The window fills the screen, leaving a 20-pixel margin on each side.
		windowRect=new Rect(20,20,(scrWidth-40),(scrHeight-40));
	}
	
	void OnGUI()
	{
		if (PopWindow) 
		{
			windowRect = GUI.Window (0,windowRect  , DoMyWindow, "Computer Info");
		}
		
	}
	
	// Update is called once per frame
    float useAuto = 0;
	
	void  Update (){
		if (Input.GetAxis("Fire1")==1)
	    {
			lastAuto=Time.time;
			
			if (Input.anyKeyDown){
				downPos =Input.mousePosition;
			}
			// The drag is measured from downPos, which LateUpdate resets to the current mouse
			// position every frame, so each frame adds only that frame's movement.
			hAngle +=(downPos.x-Input.mousePosition.x)*hSpeed;
			vAngle +=(downPos.y-Input.mousePosition.y)*vSpeed;
			vAngle =Mathf.Clamp(vAngle,vminLimit,vmaxLimit);
			// Height moves faster when zoomed out: at distance 20 the same drag lifts the point
			// twice as far as at distance 10.
			lookAtAim.y +=(downPos.y-Input.mousePosition.y)*mSpeed*(distance/10);
			lookAtAim.y = Mathf.Clamp(lookAtAim.y,mminLimit,mmaxLimit);
			hAngle = hAngle % 360;
			useAuto = 0;
		}
		
		// A positive wheel axis shrinks the distance, which zooms in.
		distance = distance -Input.GetAxis("Mouse ScrollWheel")*wheelDelta;
		distance = Mathf.Clamp(distance,dminLimit,dmaxLimit);
	}
	
	void  LateUpdate (){
		// Once all four values are within 0.0001 of their targets, the camera is left where it is.
		if(SubAbs(curVAngle,vAngle)&&SubAbs(curHAngle,hAngle)&&SubAbs(curDistance,distance)&&SubAbs(curHeight,lookAtAim.y)){
			return;
		}
    	curVAngle = Mathf.LerpAngle(curVAngle, vAngle, Time.deltaTime * vDamping);
    	curHAngle = Mathf.LerpAngle(curHAngle, hAngle, Time.deltaTime * hDamping);
    	curDistance = Mathf.Lerp(curDistance, distance, Time.deltaTime * dDamping);
    	curHeight = Mathf.Lerp(curHeight,lookAtAim.y,Time.deltaTime * yDamping);
    	
	 	// 0.0174532924 converts degrees to radians. For example, vAngle 30 and distance 10 give
	 	// height 5 and horizontal radius about 8.66.
	 	float r1 = Mathf.Cos(curVAngle*0.0174532924f)*curDistance;
		float y = Mathf.Sin(curVAngle*0.0174532924f)*curDistance;
		
		float x =Mathf.Cos(curHAngle*0.0174532924f)*r1;
		float z =Mathf.Sin(curHAngle*0.0174532924f)*r1;
		
		Vector3 newPos = new Vector3(x,y,z)+new Vector3(lookAtAim.x,curHeight,lookAtAim.z);
		camera.transform.position = newPos;
		camera.transform.LookAt (new Vector3(lookAtAim.x,curHeight,lookAtAim.z));
		downPos =Input.mousePosition;
	}
	
	bool SubAbs(float a,float b){
		if(Mathf.Abs(a-b)<0.0001f){
			return true;
		}
		return false;
		
	}
	
	public void AutoRotate(int dir,float speed){
		// The stored value is speed times dir, so the sign of dir picks the direction.
		useAuto = speed * dir;
		
	}
	
	void DoMyWindow (int windowID) {
		if (GUI.Button(new Rect (10, 20, 100, 20), "Close Window")){
			// Clearing the shared flag makes OnGUI stop drawing the window.
			PopWindow=false;
		}
        
	}
	
}
