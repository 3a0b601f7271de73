/*
 * Drives a paged room-file browser. SetType picks the request trade id for the chosen listing.
 * ConditionSearch turns a ten-slot parameter array into a form, and GetJsonData sends it through
 * JSonManager, which calls GetComplete back by name. GetComplete parses the reply, maps it to
 * image data, and SetImage and SetPageCodes rebuild the icon grid and page buttons, while OnGUI
 * draws titles and two text fields. Page clicks and OnSearch rebuild the parameters from the
 * parent's SelectHomeTypeWindow and ProvinceCityAreaController. The static selectedHomeTypeData is
 * read by OnOpenFile and the delete handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class FileListController : MonoBehaviour {
	public GameObject deleteFileButton;
	public GameObject deleteConfirm;

	public GUISkin skin;

	/// <summary>
	/// Local-space offset added to every grid slot that GetRank computes in SetImage;
	/// pageListOffset plays the same role for page buttons in SetPageCodes.
	/// </summary>
	private Vector2 iconListOffset = new Vector2(90, 345);
	private Vector2 pageListOffset = new Vector2 (227, 36);

	/// <summary>
	/// Image data of the current page, rebuilt in GetComplete; it is null when the reply held no
	/// rooms.
	/// </summary>
	private List<HomeTypeCore.ImageData> ids;
	/// <summary>
	/// Icons and page-code objects created here; ClearImage and ClearPageCodeObj destroy them and
	/// empty these lists.
	/// </summary>
	private List<GameObject> iconObjs;
	private List<GameObject> pageObjs;

	private OpenFileType curOpenFlieType;

	/// <summary>
	/// Overwritten from the reply by ParseRoomList, and set by OnPageClick before searching;
	/// ConditionSearch sends it as currPage only when it is not zero.
	/// </summary>
	private int curPage;
	private int totalPage;

	/// <summary>
	/// Trade id sent with every list request; SetType switches it between the my-room and general
	/// room-list ids.
	/// </summary>
	private string curTradeId;

	public static HomeTypeCore.ImageData selectedHomeTypeData;
	public GameObject objectImage;
	public Transform imageCanvas;
	public GameObject pageCode;
	public GameObject pageCodeSelect;
	public Transform pageCanvas;

	//Keyword
	private string searchKey = string.Empty;
	/// <summary>
	/// Both text fields are edited in OnGUI; OnSearch and OnPageClick send searchKey trimmed as
	/// keyword (slot 5) and areaName trimmed as address (slot 6).
	/// </summary>
	private string areaName = string.Empty;
	private Rect searchKeyRect;
	private Rect areaNameRect;
	public Transform keyPos;
	public Transform areaPos;

	/// <summary>
	/// One label per visible icon, in GUI coordinates; cleared together with the icons.
	/// </summary>
	private List<LabelObjectData> lods;

	//Data
	private JSonManager jsonManager;
	private List<RoomListData> roomListData;

	//--------Search Param
	private string curRoomType = "0";
	/// <summary>
	/// Last-sent filter values; ConditionSearch resets them to these defaults and copies in only
	/// the slots it sends, so SetType resends the previous filters. "0", empty and, for region
	/// slots, "-1" mean no filter.
	/// </summary>
	private string curRoomDesign = string.Empty;
	private string curFurniture = string.Empty;
	private string curRoomStyle = "0";
	private string curRoomSpace = "0";
	private string curKeyword = string.Empty;
	private string curAddress = string.Empty;
	private string curProvince = string.Empty;
	private string curCity = string.Empty;
	private string curArea = string.Empty;

	private CameraDesignController cameraDesignController;
	private CommUIController commUIController;
	private View3dUIController view3duiController;

	void OnGUI() {
		// Returning early hides the labels and fields, so they cannot be edited while the flag is
		// set.
		if(Database.popMessageWindow) {
			return;
		}
		foreach(LabelObjectData d in lods) {
			GUI.Label(d.rect, d.text);
		}
		// GUI.TextField returns the edited text every frame; assigning it back is what keeps what
		// the user types.
		areaName = GUI.TextField(areaNameRect, areaName, skin.GetStyle("TextField"));
		searchKey = GUI.TextField(searchKeyRect, searchKey, skin.GetStyle("TextField"));
	}

	void Start () {
		searchKeyRect = new Rect(672f, 42f, 100f, 27f);
		areaNameRect = new Rect(458f, 42f, 100f, 27f);

		// IMGUI measures y downward from the top, so the anchor's y is subtracted from
		// Screen.height. With an anchor at y 500 on a 768-pixel screen, the field's top is 768 -
		// 500 - 20 = 248.
		searchKeyRect = new Rect(keyPos.position.x + 20f, Screen.height - keyPos.position.y - 20f, 100f, 27f);
		areaNameRect = new Rect(areaPos.position.x + 20f, Screen.height - areaPos.position.y - 20f, 100f, 27f);

		SpriteLayout.msg = areaPos.position.ToString();

		Debug.Log("????????????????" + areaNameRect);
		jsonManager = FindObjectOfType(typeof(JSonManager)) as JSonManager;
		cameraDesignController = FindObjectOfType(typeof(CameraDesignController)) as CameraDesignController;
		commUIController = FindObjectOfType(typeof(CommUIController)) as CommUIController;
		view3duiController = FindObjectOfType(typeof(View3dUIController)) as View3dUIController;

		iconObjs = new List<GameObject>();
		pageObjs = new List<GameObject>();

		lods = new List<LabelObjectData>();

		// The first search filters on the default province and city; ConditionSearch drops them if
		// they are empty or "-1".
		curProvince = Database.defaultProvinceId;
		curCity = Database.defaultCityId;
	}

	void Update() {
		// Looked up again every frame, so OnOpenFile uses whichever designer controller exists at
		// that moment; each lookup yields null when none is present.
		cameraDesignController = FindObjectOfType(typeof(CameraDesignController)) as CameraDesignController;
		commUIController = FindObjectOfType(typeof(CommUIController)) as CommUIController;
		view3duiController = FindObjectOfType(typeof(View3dUIController)) as View3dUIController;
	}

	public void SetType(OpenFileType type) {
		// OpenPanelController passes Empty for an unknown button or a logged-out "myRoom" click;
		// the current list is then left as it is.
		if(type == OpenFileType.Empty) {
			return;
		}

		transform.parent.GetComponent<SelectHomeTypeWindow>().OnTSSDrop(null);
		curOpenFlieType = type;
		// Stored globally so OnOpenFile and OnDeleteFile can tell whether the listing is the
		// user's own.
		Database.curOpenFileType = type;

		// Only the user's own listing uses the my-room trade id and shows the delete button.
		if(type == OpenFileType.Myself) {
			curTradeId = Database.tradeId_queryMyRoomList;
			deleteFileButton.SetActive(true);
		}else{
			curTradeId = Database.tradeId_queryRoomList;
			deleteFileButton.SetActive(false);
		}

		string[] tmpParam;
		// Slot order must match ConditionSearch: roomType, roomDesign, furniture, roomStyle,
		// roomSpace, keyword, address, province, city, area.
		tmpParam = new string[] {curRoomType, curRoomDesign, curFurniture, curRoomStyle, curRoomSpace, curKeyword, curAddress, curProvince, curCity, curArea};
		ConditionSearch(curPage, tmpParam);
	}

	//Search
	private void ConditionSearch(int page, params string[] list) {
		// Old icons go before the request, so nothing stale is shown while it is pending or after
		// a failed reply.
		ClearImage();

		// Resetting first means a slot that is missing or holds its no-filter value drops the
		// previous filter, rather than keeping it.
		curRoomType = "0";
		curRoomDesign = string.Empty;
		curFurniture = string.Empty;
		curRoomStyle = "0";
		curRoomSpace = "0";
		curKeyword = string.Empty;
		curAddress = string.Empty;
		curProvince = string.Empty;
		curCity = string.Empty;
		curArea = string.Empty;

		WWWForm form = new WWWForm();
		form.AddField("tradeId", curTradeId);
		// Page 0 leaves currPage out of the form; OnSearch uses this to request the server's
		// default page.
		if(page != 0) {
			form.AddField("currPage", page);
		}

		// The Length checks let shorter arrays through; absent slots keep their defaults and add
		// no field.
		if(list.Length > 0 && list[0] != "0") {
			curRoomType = list[0];
			form.AddField("roomType", list[0]);
		}

		if(list.Length > 1 && list[1] != string.Empty) {
			curRoomDesign = list[1];
			form.AddField("roomDesign", list[1]);
		}

		if(list.Length > 2 && list[2] != string.Empty) {
			curFurniture = list[2];			
			form.AddField("furniture", list[2]);
		}

		if(list.Length > 3 && list[3] != "0") {
			curRoomStyle = list[3];			
			form.AddField("roomStyle", list[3]);
		}

		if(list.Length > 4 && list[4] != "0") {
			curRoomSpace = list[4];			
			form.AddField("roomSpace", list[4]);
		}

		if(list.Length > 5 && list[5] != string.Empty) {
			curKeyword = list[5];			
			form.AddField("keyword", list[5]);
		}


		if(list.Length > 6 && list[6] != string.Empty) {
			curAddress = list[6];			
			form.AddField("address", list[6]);
		}

		// Region slots treat "-1" as unset as well; for example, list[7] = "-1" leaves curProvince
		// empty and adds no province field.
		if(list.Length > 7 && list[7] != string.Empty && list[7] != "-1") {
			curProvince = list[7];			
			form.AddField("province", list[7]);
		}

		if(list.Length > 8 && list[8] != string.Empty && list[8] != "-1") {
			curCity = list[8];			
			form.AddField("city", list[8]);
		}

		if(list.Length > 9 && list[9] != string.Empty && list[9] != "-1") {
			curArea = list[9];			
			form.AddField("area", list[9]);
		}

		StartCoroutine(GetJsonData(form));
	}

	private IEnumerator GetJsonData(WWWForm form) {
		Debug.Log("here");
		// The request goes out at the end of the frame. GetComplete is passed as a string, so
		// renaming it means changing this call too.
		yield return new WaitForEndOfFrame();
		StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "GetComplete"));
	}

	private void GetComplete() {
		string retCode = jsonManager.jsonData[Database.retCode].ToString();
		// Only a success code updates the list. On failure the grid stays empty and the old page
		// buttons remain.
		if(retCode == Database.respond_success) {
			Debug.Log(jsonManager.rawString);
			// ParseRoomList also sets totalPage and curPage from the reply, which SetPageCodes
			// then uses.
			roomListData = JSonManager.ParseRoomList(jsonManager.jsonData, out totalPage, out curPage);
			ids = CreateImageDatas();
			SetImage(ids);
			SetPageCodes(totalPage);
		}
	}

	private List<HomeTypeCore.ImageData> CreateImageDatas() {
		// Returning null rather than an empty list is fine for SetImage, which treats null as an
		// empty grid.
		if(roomListData == null || roomListData.Count == 0) {
			return null;
		}

		List<HomeTypeCore.ImageData> data = new List<HomeTypeCore.ImageData>();
		foreach(RoomListData t in roomListData) {
			HomeTypeCore.ImageData ida = new HomeTypeCore.ImageData();
			ida.icon = t.imageUrl;
			ida.homeFile = t.xmlUrl;
			// title (shown as the label) and roomName (used when opening) both come from roomName.
			ida.title = t.roomName;
			ida.roomId = t.roomId;
			ida.roomName = t.roomName;
			data.Add(ida);
		}
		return data;
	}

	//----------------Doesn't Use............................................
	private IEnumerator GetDatas(int page) {
		yield return new WaitForEndOfFrame();
		curPage = page;
		totalPage = 5;
		ids = CreateImageDatas("0", string.Empty);	
		SetImage(ids);
	}
	//----------------Doesn't Use............................................

	private List<HomeTypeCore.ImageData> CreateImageDatas(string p, string type) {
		List<HomeTypeCore.ImageData> data = new List<HomeTypeCore.ImageData>();
		string pstr = string.Empty;
		if(p != "0") {
			pstr = "x";
		}		

		for(int i = 0; i < 8; i++ ) {
			HomeTypeCore.ImageData ida = new HomeTypeCore.ImageData();
			ida.icon = "http://3d.homeplanner.example/upload/unity3d/Browser/Contents/TestContent/h" + i + pstr + ".jpg";	
			ida.homeFile = "http://3d.homeplanner.example/upload/unity3d/Browser/Contents/home.xml";
			ida.title = "中国广东深圳 " + i;
			data.Add(ida);
		}
		return data;
	}

	public void SetImage(List<HomeTypeCore.ImageData> ids) {
		// The grid is rebuilt from scratch, so repeated calls never stack icons.
		ClearImage();
		if(ids == null) {
			return;
		}
		
		int idCounter = 0;
		foreach(HomeTypeCore.ImageData id in ids) {

			// GetRank turns the running index into a grid position with 173-unit cells, and
			// iconListOffset then shifts that position.
			Vector2 tmpPos = HomeTypeCore.Utility.GetRank(idCounter, new Vector2(173, 173), 2, 4, 50, 50);
			Vector2 finalPos = tmpPos + iconListOffset; 

			GameObject tmpObj = Instantiate(objectImage) as GameObject;
			// The parent is set before localPosition so the position is taken relative to
			// imageCanvas.
			tmpObj.transform.parent = imageCanvas;
			tmpObj.transform.localPosition =finalPos;
			tmpObj.GetComponent<ObjectImageController>().ida = id as HomeTypeCore.ImageData;
			iconObjs.Add(tmpObj);

			//----------
			LabelObjectData lod = new LabelObjectData();
			Vector3 wpos = tmpObj.transform.position;
			// The label sits at the icon's world position with y flipped for IMGUI, as in Start.
			lod.rect = new Rect(wpos.x, Screen.height - wpos.y, 170, 30);
			lod.text = id.title;
			lods.Add(lod);
			//----------
			idCounter++;
		}
	}

	private void ClearImage() {
		if(iconObjs == null) {
			return;
		}
		foreach(GameObject g in iconObjs) {
			// DestroyImmediate removes the icons at once, so they are gone before the new ones are
			// created.
			GameObject.DestroyImmediate(g);
		}
		iconObjs.Clear();
		lods.Clear();
	}

	public void SetPageCodes(int num) {
		ClearPageCodeObj();
		// SetPageCodes sets start, by reference, to the number of the first page shown. Each
		// button is then labelled start, start+1 and so on: start 3 with four objects gives labels
		// 3 to 6.
		int start = 1;
		pageObjs.AddRange(HomeTypeCore.Utility.SetPageCodes(curPage, num, 2, pageCode, pageCodeSelect, ref start));
		Debug.Log(curPage + "," + num + "start=" + start);
		int i = 0;
		foreach(GameObject g in pageObjs) {
			
			Vector2 tmpPos = HomeTypeCore.Utility.GetRank(i, new Vector2(10, 15), 2, 10, 15, 15);
			g.transform.parent = pageCanvas;
			g.transform.localPosition =tmpPos + pageListOffset;
			// start still advances for objects without a text mesh, so numbering follows object
			// order.
			if(g.GetComponent<tk2dTextMesh>() != null) {
				g.GetComponent<tk2dTextMesh>().text = start.ToString();
				g.GetComponent<tk2dTextMesh>().ForceBuild();
			}
			//page click-------
			if(g.GetComponent<tk2dButton>() != null) {
				// Each rebuild creates new objects, so handlers are attached to fresh buttons and
				// the old ones go with their objects.
				g.GetComponent<tk2dButton>().ButtonUpEvent += new tk2dButton.ButtonHandlerDelegate(OnPageClick);
			}
			//-----------------
			i++;
			start++;
		}
	}

	//---------
	private void OnPageClick(tk2dButton source) {
		// Button names are zero-based, so the name "2" selects page 3.
		int page = HomeTypeCore.Utility.ParseInt(source.name) + 1;
		Debug.Log(curPage + "," + page);

		// Clicking the page already shown sends no request.
		if(curPage != page) {
			curPage = page;
			// Filters are re-read from the live UI rather than from the cur fields; slots 1 and 2
			// are always empty here.
			string[] tmpParam = new string[] {transform.parent.GetComponent<SelectHomeTypeWindow>().curRoomType.ToString(), 
											  string.Empty, 
											  string.Empty, 
											  transform.parent.GetComponent<SelectHomeTypeWindow>().curRoomStyle.ToString(), 
											  transform.parent.GetComponent<SelectHomeTypeWindow>().curRoomSpace.ToString(), 
											  searchKey.Trim(), 
											  areaName.Trim(), 
											  transform.parent.GetComponent<ProvinceCityAreaController>().curProvinceKey, 
											  transform.parent.GetComponent<ProvinceCityAreaController>().curCityKey, 
											  transform.parent.GetComponent<ProvinceCityAreaController>().curAreaKey
			};
			ConditionSearch(curPage, tmpParam);
		}
	}

	private void OnPageClick__(tk2dButton source) {
		if(curPage.ToString() != source.name) {
			ids = CreateImageDatas(source.name, string.Empty);	
			SetImage(ids);
			curPage = HomeTypeCore.Utility.ParseInt(source.name);
		}
	}

	public void ClearPageCodeObj() {
		if(pageObjs == null) {
			return;
		}
		foreach(GameObject g in pageObjs) {
			// Entries destroyed elsewhere compare equal to null in Unity and are skipped.
			if(g != null) {
				GameObject.DestroyImmediate(g);
			}
		}
		pageObjs.Clear();
	}

	//--------------------
	public void OnOpenFile() {
		// With nothing selected, the window stays open and nothing loads.
		if((object)selectedHomeTypeData == null) {
			return;
		}
		commUIController.OnCloseWindow();
		Database.userInfo.roomName = selectedHomeTypeData.roomName;
		// Only a room opened from the user's own listing keeps its room id in curSaveRoomId; any
		// other listing clears it.
		if(Database.curOpenFileType != OpenFileType.Myself) {
			Database.userInfo.curSaveRoomId = string.Empty;
		}else{
			Database.userInfo.curSaveRoomId = selectedHomeTypeData.roomId;
			Database.debugInfo = string.Empty + Database.userInfo.curSaveRoomId;
		}

		// CameraDesignController takes precedence; if neither controller exists, the window closes
		// but no file is opened.
		if(cameraDesignController != null) {
			cameraDesignController.HandleOnOpen(selectedHomeTypeData.homeFile);
		}else if(view3duiController != null) {
			view3duiController.OnOpen(selectedHomeTypeData.homeFile);
		}
	}

	private void OnSearch() {
		transform.parent.GetComponent<SelectHomeTypeWindow>().OnTSSDrop(null);
		Debug.Log("Here...");
		Debug.Log(transform.parent.GetComponent<ProvinceCityAreaController>().curProvinceKey);
		Debug.Log(transform.parent.GetComponent<ProvinceCityAreaController>().curCityKey);
		Debug.Log(transform.parent.GetComponent<ProvinceCityAreaController>().curAreaKey);
		Debug.Log(searchKey);
		Debug.Log(areaName);
		Debug.Log(transform.parent.GetComponent<SelectHomeTypeWindow>().curRoomType);
		Debug.Log(transform.parent.GetComponent<SelectHomeTypeWindow>().curRoomStyle);
		Debug.Log(transform.parent.GetComponent<SelectHomeTypeWindow>().curRoomSpace);

		string[] tmpParam = new string[] {transform.parent.GetComponent<SelectHomeTypeWindow>().curRoomType.ToString(), 
										  string.Empty, 
										  string.Empty, 
										  transform.parent.GetComponent<SelectHomeTypeWindow>().curRoomStyle.ToString(), 
										  transform.parent.GetComponent<SelectHomeTypeWindow>().curRoomSpace.ToString(), 
										  searchKey.Trim(), 
										  areaName.Trim(), 
										  transform.parent.GetComponent<ProvinceCityAreaController>().curProvinceKey, 
										  transform.parent.GetComponent<ProvinceCityAreaController>().curCityKey, 
										  transform.parent.GetComponent<ProvinceCityAreaController>().curAreaKey
		};

		// Page 0 omits currPage, so a fresh search starts at the server's default page.
		ConditionSearch(0, tmpParam);
	}

	private void OnDeleteFile() {
		if((object)selectedHomeTypeData == null) {
			return;
		}
		// Deletion is offered only for the user's own listing.
		if(Database.curOpenFileType != OpenFileType.Myself) {
			return;
		}
		// The CommUIController sits two levels up, on the grandparent.
		transform.parent.parent.GetComponent<CommUIController>().OnCloseWindowButOpen_DeleteFile();
	}

	private void CancelDeleteFile() {
		transform.parent.parent.GetComponent<CommUIController>().OnCloseDeleteFile_Restore();
	}

	private void OnConfirmDeleteFile() {
		Debug.Log("OK");
		WWWForm form = new WWWForm();
		form.AddField("tradeId", Database.tradeId_deleteRoom);
		// Relies on selectedHomeTypeData, which OnDeleteFile checked before the confirm dialog
		// opened.
		form.AddField("roomId", selectedHomeTypeData.roomId);
		StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_DeleteFile"));
	}

	private void OnCallback_DeleteFile() {
		Debug.Log("@@@@@" + jsonManager.rawString);
		Database.debugInfo += jsonManager.rawString;
		// jsonData is checked for null before it is indexed; on success the stored save name and
		// room id are cleared before the dialog closes.
		if(jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success) {
			Database.userInfo.saveFileName = string.Empty;
			Database.userInfo.curSaveRoomId = string.Empty;
			Debug.Log("OK");
			transform.parent.parent.GetComponent<CommUIController>().OnCloseDeleteFile_Restore();
		}else{
			transform.parent.parent.GetComponent<CommUIController>().OnDeleteFile_Fail();
		}
	}
}

/// <summary>
/// One IMGUI label that OnGUI draws: a rectangle in GUI coordinates and its text.
/// </summary>
public class LabelObjectData {
	public Rect rect;
	public string text;
	public int index;
}
