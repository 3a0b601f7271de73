/*
 * Turns a click on a view button into a camera mode: the button's name picks the view, which is
 * saved as the last view mode and passed to the CameraViewController, and the panel toggles
 * itself. Alone view needs a selected object; without one it falls back to the last view and
 * clicks the top or bird button.
 */
using UnityEngine;

public class ViewPanelController : PanelController {

	
	public override void Init ()
	{
		Debug.Log("初始化时，显示鸟瞰");
		// Clicks the second button at start, which the log message names as the bird view.
		OnClick(buttons[1]);
	}
	
	protected override void	HandleEvent() {
		
		CameraViewController cameraController = FindObjectOfType(typeof(CameraViewController)) as CameraViewController;
		
		if(cameraController == null) {
			return;
		}
		
		ViewModeName vm = ViewModeName.Empty;
		if(curClick.name == "viewNormal") {
			vm = ViewModeName.NormalView;
		} else if(curClick.name == "viewTop") {
			vm = ViewModeName.TopView;
		} else if(curClick.name == "viewBird") {
			vm = ViewModeName.BirdView;
		} else if(curClick.name == "viewRoom") {
			vm = ViewModeName.TripView;
		} else if(curClick.name == "viewAlone") {
			if(Database.selectedObjects != null && Database.selectedObjects.Count > 0 )
			{
				vm = ViewModeName.AloneView;
			} else {
				vm = Database.lastViewModeName;
				if(Database.lastViewModeName == ViewModeName.TopView) {
					ClickButton("viewTop");
				}else {
					ClickButton("viewBird");
				}
			}
		}

		if(vm != ViewModeName.Empty) {
			Debug.Log(name);
			Debug.Log(transform.parent);
			Debug.Log("????????" + Database.lastViewModeName);
			Database.lastViewModeName = vm;
			cameraController.CameraSwitch(vm);
			gameObject.SetActive(!gameObject.activeSelf);
		}
	}
}
