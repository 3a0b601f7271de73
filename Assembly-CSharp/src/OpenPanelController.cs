/*
 * Maps the clicked button to a listing type for FileListController. existRoom gives Exist, and
 * myRoom gives Myself when logged in. Otherwise the window closes, login opens, and Empty leaves
 * the list unchanged.
 */
using HomeTypeCore;
using UnityEngine;

public class OpenPanelController : PanelController {

	protected override void HandleEvent() {
		Debug.Log(curClick);
		OpenFileType flieType = OpenFileType.Empty;
		if(curClick.name == "existRoom") {
			flieType = OpenFileType.Exist;
		}else if(curClick.name == "myRoom") {
			if(Database.userInfo.isLogin) {
				flieType = OpenFileType.Myself;
			}else{
				GameObject.Find("CommUI").GetComponent<CommUIController>().OnCloseWindow();
				GameObject.Find("CommUI").GetComponent<CommUIController>().OnLogin();
			}
		}
		GetComponent<FileListController>().SetType(flieType);
	}
}
