/*
 * isOver stays true on the DorpListController two levels up while the mouse is over this collider;
 * it does nothing if that controller is absent.
 */
using HomeTypeCore;

public class ListBackgroundScript : UnityEngine.MonoBehaviour {
	private void OnMouseOver() {
		DorpListController dlc = transform.parent.parent.GetComponent<DorpListController>();
		if(dlc != null) {
			dlc.isOver = true;
		}
	}

	private void OnMouseExit() {
		DorpListController dlc = transform.parent.parent.GetComponent<DorpListController>();
		if(dlc != null) {
			dlc.isOver = false;
		}
	}
}
