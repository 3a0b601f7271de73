/*
 * Shows a follow icon at the mouse during a drag. On release, it sends a command string through a
 * SignalSends that has a single receiver: the object named Manager, with action OnDragDrop.
 */
using UnityEngine;

public class DragController : MonoBehaviour {

	public SignalSends sendManager;
	public GUITexture followIcon;
	//title command topic  mid
	private string comm = string.Empty;

	// Use this for initialization
	void Start () {
		sendManager = new SignalSends();
		sendManager.receives = new ReceiverItem[1];
		sendManager.receives[0] = new ReceiverItem();
		sendManager.receives[0].receiver = GameObject.Find("Manager");
		sendManager.receives[0].action = "OnDragDrop";
		// Fills in a default command made of semicolon-separated key=value fields when none has
		// been set.
		if(comm == string.Empty) {
			comm = "command=LoadObject;mid=abcde-12345;url=http://models.example/upload/unity3d/demo/model3dfile/keting_shafa_1.unity3d";
		}
	}

	// Update is called once per frame
	void Update () {

	}

	void OnMouseDown() {
		Debug.Log("Down*****************");
	}

	void OnMouseDrag() {
		if(followIcon != null) {
			followIcon.gameObject.SetActive(true);
			// Only the inset's x and y change, so the icon keeps its size and its lower-left
			// corner follows the pointer.
			Rect rectTemp = followIcon.pixelInset;
			Vector3 pos = Input.mousePosition;
			rectTemp.x = pos.x;
			rectTemp.y = pos.y;
			followIcon.pixelInset = rectTemp;
		}
	}

	void OnMouseUp() {
		Debug.Log("UP****************");
		if(followIcon != null) {
			followIcon.gameObject.SetActive(false);
		}
		if(sendManager != null) {
			// The command is sent on every release, whether or not the pointer moved.
			sendManager.SendSigna(this, comm);
		}
	}
}
