/*
 * A click puts CameraDesignController into HomeType mode and records the button's name; once the
 * mode changes, Update resets the panel once.
 */
using HomeTypeCore;

public class HomeTypePanelController : PanelController {

	protected override void HandleEvent() {
		AgreeReset = true;
		CameraDesignController.currentOperate = DesginOps.HomeType;
		CameraDesignController.curHomeName = curClick.name;
	}

	private void Update() {
		if(AgreeReset && CameraDesignController.currentOperate != DesginOps.HomeType) {
			AgreeReset = false;
			Reset();
		}
	}
}
