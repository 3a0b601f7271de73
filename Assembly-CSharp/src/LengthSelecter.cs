/*
 * Clicks parse the button name without "extend" into Database.extendLineDir, so "extend2" gives 2,
 * then switch to ExtendLine.
 */
using HomeTypeCore;

public class LengthSelecter : PanelController {

	public override void Init() {
		OnClick(buttons[0]);
	}

	protected override void HandleEvent() {
		Database.extendLineDir = HomeTypeCore.Utility.ParseInt(curClick.name.Replace("extend", string.Empty));
		UnityEngine.Debug.Log(Database.extendLineDir);
		CameraDesignController.currentOperate = DesginOps.ExtendLine;
	}
}
