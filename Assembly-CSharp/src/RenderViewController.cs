/*
 * Forwards a view-button press, with its view type and render job, to the scene's CommUIController
 * if one exists.
 */
using UnityEngine;

public class RenderViewController : MonoBehaviour {
	
	public ViewType type;
	public RenderListInfo info;
		
	void OnViewButton(){
		Debug.Log(type);
		Debug.Log(info);
		CommUIController cuic = FindObjectOfType<CommUIController>();
		Debug.Log(cuic);
		if(cuic!=null)
			cuic.OnRenderViewStatic(type, info);
	}
}
