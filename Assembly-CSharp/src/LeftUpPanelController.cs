/*
 * Every click sets the designer to LeftUp, and Init clicks the first button at start.
 */
using HomeTypeCore;

public class LeftUpPanelController : PanelController {

	public override void Init() {
		OnClick(buttons[0]);
	}

	protected override void HandleEvent() {
		CameraDesignController.currentOperate = DesginOps.LeftUp;
	}
}
