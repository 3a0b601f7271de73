/*
 * Controls one icon in the list panel. Start loads the icon and drag-icon textures, counting
 * pending loads so hover, drag and drop only work once every load has finished. Hovering reports
 * the icon's index to LeftPanelController and raises its description; a click highlights it, and
 * two presses within 0.3 seconds open the file through FileListController. Dragging moves a
 * GUITexture with the mouse, and releasing it outside the panel builds a semicolon-separated
 * command string from the ImageData and sends it to the "Manager" object's OnDragDrop.
 */
using UnityEngine;
using System.Collections;
using HomeTypeCore;

public class ObjectImageController : MonoBehaviour {

	public GameObject describe ;
	
	public bool enterDescribe;
	
	public ImageData ida = null;
	
	public bool EnabledClick ;
	
	/// <summary>
	/// Set only when loadNum returns to zero.
	/// </summary>
	private bool loaded;
	
	private Transform plane;
	
	public SignalSends sendManager;
	
	//icon for drag model icon
	public GUITexture followIcon ;
	
	/// <summary>
	/// Number of texture loads still pending.
	/// </summary>
	private int loadNum ;
	
	private tk2dSprite sprite;
	
	private Color overColor = new Color(1.0f,82.0f/255,244.0f/255);
	
	private Color exitColor = Color.white;
	
	private LeftPanelController leftController;
	
	//BUG3D-33
	private float last;
	
	private string comm = string.Empty;
	
	// Use this for initialization
	void Start () {
		
		// The icon sits under the image canvas, so the panel controller is found on its
		// grandparent.
		leftController = transform.parent.parent.GetComponent<LeftPanelController>();
		
		sendManager = new SignalSends();
		
		sendManager.receives = new ReceiverItem[1];
		sendManager.receives[0] = new ReceiverItem();
		sendManager.receives[0].receiver = GameObject.Find("Manager");
		sendManager.receives[0].action = "OnDragDrop";
		
		// test for put mode
		if(comm == string.Empty) {
			comm = "command=LoadObject;mid=abcde-12345;url=http://3d.assets.example/upload/unity3d/demo/model3dfile/keting_shafa_1.unity3d";
		}
		
		plane = transform.Find("Plane");
		
		followIcon = transform.Find("DragIcon").guiTexture;
		
		sprite = GetComponent<tk2dSprite>();
		
		if(ida != null && plane != null) {
			
			
			if(ida.icon != string.Empty) {
				// The count is raised before each coroutine starts, so loaded only turns true
				// after both loads are done.
				loadNum ++;
				StartCoroutine(StartLoadIcon(ida.icon,ida.update));
			}
			
			if(ida.dragIcon != string.Empty) {
				loadNum ++;
				StartCoroutine(StartLoadDragIcon(ida.dragIcon,ida.update));
			}
		}
	}
	
	IEnumerator StartLoadIcon(string url, bool update) {
		WWW www = new WWW(Utility.GetPath(url));
		
		yield return www;
		Texture2D tex = www.error == null ? www.texture : null;
		if(tex != null) {
				
			plane.renderer.material.mainTexture = tex;
			
			//----- local file
			if(update) {
				// When the data is flagged for update, the downloaded bytes are saved to the local
				// file cache under the same URL.
				Database.lfc.Save(www.bytes, url);
			}
			
			loadNum --;
			
			Completed();
		}
		else  {
			Debug.Log("load Error " + www.error);
		}
		www = null;
	}
	
	IEnumerator StartLoadDragIcon(string url, bool update) {
		WWW www = new WWW(Utility.GetPath(url));
		
		yield return www;
		
		Texture2D tex = www.error == null ? www.texture : null;
		if(tex != null && followIcon!= null) {
			followIcon.texture = tex;
			//----- local file
			if(update) {
				Database.lfc.Save(www.bytes, url);
			}
			loadNum --;
			
			Completed();
		}
		
		www = null;
	}
	
	private void Completed() {
		if(loadNum == 0) {
			loaded = true;
		}
	}
	
	void OnMouseDown() {
		// BUG3D-33
		if(Time.time - last < 0.3f) {
			Debug.Log("Double *****************" + name);
			FileListController ff = transform.parent.parent.GetComponent<FileListController>();
			if(ff != null) {
				ff.OnOpenFile();
			}
		}
		
		last = Time.time;
	}
	
	void OnClick() {
		if (EnabledClick)
		FileListController.selectedHomeTypeData = ida;
		Debug.Log("Click *****************" + name);
		SelectIt();
	}
	
	void SelectIt() {
		// hide others
		
		foreach(Transform child in transform.parent) {
			Transform plane = child.transform.FindChild("PlaneBg");
			if(plane != null) {
				// Every sibling's highlight is switched off, this icon's included, before its own
				// is switched back on.
				plane.gameObject.SetActive(false);
			}
		}
		
		if(transform.FindChild("PlaneBg") != null) {
			transform.FindChild("PlaneBg").gameObject.SetActive(true);
		}
		
	}
	
	void OnMouseOver() {
		
		Database.overInPanel = true;
		
		if(leftController != null) {
			// The name is the index SetImage gave the icon.
			leftController.curSelectedIndex = (int)HomeTypeCore.Utility.ParseInt(name);
		}
			
		if(describe != null && loaded)	{
			
			// The description is pulled 10 units along -z and moved to the PopUI layer;
			// OnMouseExit restores both unless enterDescribe is set.
			describe.transform.localPosition = describe.GetComponent<NGUIDescribeController>().pos - Vector3.forward * 10;
			
			HomeTypeCore.Utility.FindChildSetLayer(describe.transform, LayerMask.NameToLayer(LayerName.PopUI.ToString()));
		}
		
		sprite.color = overColor;
	}
	
	void OnMouseExit() {
		
		if(leftController != null) {
			leftController.curSelectedIndex = -1;
		}
		if(describe != null && !enterDescribe) {
			describe.transform.localPosition = describe.GetComponent<NGUIDescribeController>().pos;
			
			HomeTypeCore.Utility.FindChildSetLayer(describe.transform, LayerMask.NameToLayer(LayerName.Default.ToString()));
		}
		
		sprite.color = exitColor;
	}
	
	void OnMouseDrag() {
		if(followIcon != null && followIcon.texture != null && loaded) {
			// A mouse x above 233 pixels counts as outside the panel, where a release places the
			// item.
			if(Input.mousePosition.x > 233) {
				Database.overInPanel = false;
			} else {
				Database.overInPanel = true;
			}
			followIcon.gameObject.SetActive(true);
			Vector3 p = Input.mousePosition;
			Vector3 pos = Vector3.zero;
			
			// GUITexture positions are in 0 to 1 screen fractions, so the mouse at (640, 360) on a
			// 1280 x 720 screen gives (0.5, 0.5).
			pos.x = p.x /Screen.width;
			pos.y = p.y /Screen.height;
			
			followIcon.transform.position = pos;
		}
	}
	
	void OnMouseUp() {
		
		if(!loaded) {
			return;
		}
		
		// A release over the panel only hides the drag icon.
		if(Database.overInPanel) {
			if(followIcon != null) {
				followIcon.gameObject.SetActive(false);
			}
			return;
		}
		
		Debug.Log("UP****************" + sendManager.receives[0].action);
		Debug.Log("UP****************" + ida.type);
		if(followIcon != null) {
			followIcon.gameObject.SetActive(false);
		}

		comm = string.Empty;
		
		// Alone view takes precedence over the item type; types with no case leave the command
		// empty, so nothing is sent.
		if(Database.state.curViewMode == ViewModeName.AloneView) {
			comm = PutMaterial();

		} else if(ida.type == ImageDataType.Model) {
			comm = PutModelObject();
		} else if(ida.type == ImageDataType.FixedMaterial) {

			comm = PutFixedMaterial();
		} else if(ida.type == ImageDataType.GroupModels) {

			comm = PutGroupModels();
		} else if(ida.type == ImageDataType.Window) {

			comm = PutWindow();
		} else if(ida.type == ImageDataType.Door) {
			Debug.Log("--- ImageDataType.Door");
			comm = PutDoor();
		}
		
		Debug.Log(comm);
		
		if(comm != string.Empty && sendManager != null) {
			sendManager.SendSigna(this, comm);
		}
	}
	
	private string PutModelObject() {
		string comm = string.Empty;
		// Remote URLs also pass the update flag; local ones leave it out.
		if(ida.modelURL.IndexOf("http://") >= 0) {
			comm = "command=LoadObject;mid=" + ida.modelId + ";url=" + ida.modelURL +";title=" + ida.title +";update=" + ida.update + ";posFlag="+ ida.posFlag;
		}else {
			comm = "command=LoadObject;mid=" + ida.modelId + ";url=" + ida.modelURL +";title=" + ida.title +  ";posFlag="+ ida.posFlag;
		}
		
		return comm;		
	}
	
	// for drag single object
	private string PutMaterial() {
		string comm = string.Empty;
		
		if(ida.modelURL.IndexOf("http://") >= 0) {
			// The new material replaces the material named by the first material entry of the
			// first selected object.
			string matName = Database.selectedObjects[0].matList[0].name;
			comm = "command=ReplaceMaterial;maturl=" + ida.modelURL +";maturlName=" + matName + ";" ;
		} else {
			comm = "command=LoadObject;mid=abcde-12345;url=http://3d.assets.example/upload/unity3d/demo/model3dfile/" + ida.modelURL;
		}
		
		return comm;
	}
	
	private string PutFixedMaterial() {
		string comm = string.Empty;
		//// put material for all model and room .maybe 阳台 - 一个 material - 一个挡板material, 2 个UiButtom
		comm = "command=ReplaceFixedMaterial;maturl=" + ida.matURL;		
		return comm;
	}
	
	private string PutGroupModels() {
		
		if(ida.groupString != null && ida.groupString != string.Empty) {
			// An inline group string is sent at once; otherwise the group text is fetched from
			// groupUrl and sent by LoadGroupUrl, and the empty return keeps OnMouseUp from sending
			// anything.
			return "command=BatchLoad;" + ida.groupString;
		}
		if(ida.groupUrl != null) {
			StartCoroutine(LoadGroupUrl(ida.groupUrl));
		}
		
		return string.Empty;
		
	}
	
	IEnumerator LoadGroupUrl(string url) {
		
		WWW www = new WWW(url);
		
		yield return www;
		
		if(www.error == null) {
			if(sendManager != null) {
				sendManager.SendSigna(this, "command=BatchLoad;" + www.text);
			}			
		}
		
		www = null;
	}
	
	private string PutDoor() {
		string comm = string.Empty;
		// Size is passed as width, height and rise, separated by commas.
		comm = "command=PutDoor;url=" + ida.modelURL + ";mid=" + ida.modelId +";size=" + ida.modelWidth + "," + ida.modelHeight + "," + ida.modelRise ;
		
		comm += ";animType=" + FurnitureAnimType.Lateral.ToString() +";objLayer=" + LayerName.Bolck.ToString();
		
		comm += ";dirction=" + ida.dirction.ToString();
		comm += ";holeType=" + ida.holeType.ToString();
		
		comm += ";iconMatResource=" + ida.iconMatResource;
		
		return comm;
	}
	
	private string PutWindow() {
		// Windows use the same PutDoor command and fields as doors.
		return PutDoor();
	}
	
	private void OnBuy() {
		if(ida.gotoURL != string.Empty) {
			
			// Opens the item's link through the hosting web page; an empty link does nothing.
			Application.ExternalCall("window.open", ida.gotoURL);
		}
	}
	
	private void OnDetails() {
		Application.ExternalEval("window.open('http://www.baidu.com')");
	}
}
