/*
 * Drives the sliding left panel that lists model or material icons with paged navigation. Start
 * wires the slide-animation callback and closes the panel; SetImage and SetPageCodes rebuild the
 * icon grid, its GUI labels and the page buttons, and OnGUI draws those labels each frame. List
 * contents come from server requests sent through JSonManager, whose callbacks are named by string
 * and parse the reply into ImageData plus page counts. Whether curPartId is set decides whether a
 * page click asks for models of the current class or materials of the current part; GetPartList
 * saves the class and page so ReturnToClassList can go back.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

public class LeftPanelController: MonoBehaviour {
	
	/// <summary>
	/// Only CreateImageDatas reads these; its test list has one entry per URL.
	/// </summary>
	private string[] modelURLs = {"http://3d.assets.example/upload/unity3d/Browser/Contents/floorMaterial_1.unity3d",
	 						"http://3d.assets.example/upload/unity3d/Browser/Contents/floorMaterial_2.unity3d"};
	public GameObject topMenu;
	public GameObject dropListContainer;
	public GameObject dropList_class;
	public GameObject topClassMenu;
	public GameObject topMaterialMenu;
	public GameObject openButton;	// real Open Button
	
	public GameObject	objectImage;
	
	public Transform imageCanvas;
	
	public GameObject pageCode;
	
	public GameObject pageCodeSelect;
	
	public Transform pageCanvas;
	
	public GameObject[] titles;
	public GameObject[] buttons;
	
	private AnimManager anim;
	
	/// <summary>
	/// Set by ObjectImageController while the mouse is over an icon, from the icon's name; -1 means
	/// no icon is hovered.
	/// </summary>
	public int curSelectedIndex = -1;
	
	private string	curClassId = "1222";
	private int curPage = -1;
	private int totalPage = 0;
	private Vector2 iconListOffset = new Vector2(16.0f, 490.0f);
	private Vector2 pageListOffset = new Vector2(19.0f, 24);
	private List<ImageData> ids;
	private List<GameObject> iconObjs;
	private List<GameObject> pageObjs;
	/// <summary>
	/// Holds one label per icon in iconObjs, in the same order, so the index of an icon is also the
	/// index of its label.
	/// </summary>
	private List<LabelObjectData> lods;
	
	
	private JSonManager 	jsonManager;
	
	private SelectElementType type = SelectElementType.ModelObject;
	
	private string returnClassId ;
	private int returnPage ;
	#region === 材质下列表 ==
	private string curModelId;
	private string curPartName;
	private string curPartId;
	private List<PartData> pds;
	private SelectedObject curSel;
	#endregion
	
	void OnGUI() {
		// No labels are drawn while a popup window or the drop list is open, or in trip view.
		if(Database.isScreenWindowPop || dropListContainer.activeSelf || Database.state.curViewMode == ViewModeName.TripView) {
			return;
		}
		
		for(int i = 0; i < lods.Count; i ++) {
			// When the hovered icon has an even index, the label of the next icon is skipped;
			// hovering icon 2 hides label 3.
			if(curSelectedIndex != -1 && curSelectedIndex % 2 == 0 && i == curSelectedIndex + 1) {
				continue;
			}
			
			Rect rt = lods[i].rect;
			// Labels are stored relative to the panel, so the panel's current x is added each
			// frame and the labels follow the slide animation.
			rt.x = lods[i].rect.x + transform.position.x;
			GUI.Label(rt, lods[i].text);
		}
	}
	
	void Start () {
		
		anim = GetComponent<AnimManager>();
		
		// Subscribed before OnSwitchClose so the completion of that first close animation shows
		// the open button.
		anim.completed += OnCompleted;
		
		iconObjs = new List<GameObject>();
		
		lods = new List<LabelObjectData>();
		
		pageObjs = new List<GameObject>();
		
		OnSwitchClose();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnSwitchClose() {
		
		// Slides the panel to x = -240; once it ends, OnCompleted shows the open button again.
		OpenCloseAnim(new Vector3(-240f, 0, 0), "close");
		
		GetComponent<NGUIClassShowController>().popList_1.Close();
		
		topMenu.SetActive(false);
	}
	
	private void OnSwitchOpen() {
		
		openButton.SetActive(false);
		
		OpenCloseAnim(new Vector3(0, 0, 0), "open");
		
		// In alone view the panel opens without its top menu.
		if(Database.state.curViewMode != ViewModeName.AloneView)
		{topMenu.SetActive(true);}
		
	}
	
	private void OpenCloseAnim( Vector3 p, string type) {
		AnimData ad = new AnimData();
				
		ad.targetTransform = transform;
		ad.startPositions = transform.position;
		ad.endPositions = p;
		// Start and end rotation are equal, so the animation only moves the panel.
		ad.startRotation = transform.rotation;
		ad.endRotation = transform.rotation;
		
		ad.name = name;
		// The type string comes back unchanged in OnCompleted, which tells open from close by it.
		ad.type = type;
		
		anim.AddAnim(ad);
	}
	
	private void OnCompleted(string type) {
		if(type == "close") {
			openButton.SetActive(true);
		}
	}
	
	public void SetImage(List<ImageData> ids) {
		
		ClearImage();
		
		if(ids != null) {
			for(int i = 0; i < ids.Count; i ++) {
				// Places icon i in a grid of 96 x 96 cells; the result is offset by
				// iconListOffset.
				Vector2 v = HomeTypeCore.Utility.GetRank(i, new Vector2(96, 96), 2, 2, 40, 10);
				Vector2 pos = v + iconListOffset;
				GameObject obj = (GameObject)GameObject.Instantiate(objectImage);
				// The index is stored as the name; ObjectImageController parses it back into
				// curSelectedIndex.
				obj.name = i.ToString();
				obj.transform.parent = imageCanvas;
				obj.transform.localPosition = pos;
				obj.GetComponent<ObjectImageController>().ida = ids[i];
				
				iconObjs.Add(obj);
				
				LabelObjectData lod = new LabelObjectData();
				// GUI rects count y from the top of the screen, so the y is flipped; each label is
				// 170 x 30.
				lod.rect = new Rect(pos.x, Screen.height - pos.y, 170, 30);
				lod.text = ids[i].title;
				
				lods.Add(lod);
			}
		}
	}
	
	private void ClearImage() {
		if( iconObjs == null) return;
		
		foreach(GameObject obj in iconObjs) {
			GameObject.DestroyImmediate(obj);
		}
		
		iconObjs.Clear();
		
		// Clearing the labels with the icons keeps lods matching iconObjs.
		lods.Clear();
	}
	
	public void ClearPage() {
		if(pageObjs == null) return;
		
		foreach(GameObject obj in pageObjs) {
			GameObject.DestroyImmediate(obj);
		}
		
		pageObjs.Clear();
	}
	
	public void SetPageCodes(int num) {
		
		ClearPage();
		
		int p = 1;	// page counter
		
		// Builds the page-code objects; p is passed by reference and comes back as the number
		// shown on the first of them.
		pageObjs.AddRange(HomeTypeCore.Utility.SetPageCodes(curPage, num, 2, pageCode, pageCodeSelect, ref p));
		
		int index = 0 ;
		
		foreach(GameObject pageObj in pageObjs) {
			Vector2 v = HomeTypeCore.Utility.GetRank(index, new Vector2(10f, 15), 2,10, 15, 15);
			pageObj.transform.parent = pageCanvas;
			pageObj.transform.localPosition = v + pageListOffset;
			
			if(pageObj.GetComponent<tk2dTextMesh>() != null) {
				// Each page object shows p, and p rises by one per object, so the codes count up
				// from the value the utility returned.
				pageObj.GetComponent<tk2dTextMesh>().text = p.ToString();
				pageObj.GetComponent<tk2dTextMesh>().ForceBuild();
			}
			
			if(pageObj.GetComponent<tk2dButton>() != null) {
				pageObj.GetComponent<tk2dButton>().ButtonUpEvent += OnPageClick;
			}
			
			index ++;
			p ++;
		}
	}
	
	void OnPageClick(tk2dButton source) {
		// Button names are zero based, so a button named "2" requests page 3.
		int i = (int)HomeTypeCore.Utility.ParseInt(source.name) + 1; 
		if(curPage != i) {
			// A set part id means the list shows materials, so the request goes to the material
			// list instead of the class's models.
			if(!string.IsNullOrEmpty(curPartId)) {
				GetMaterialPage(i);
			} else {
				GetJsonData(curClassId, i);
			}
		}
	}
	
	void OnPageClick__(tk2dButton source) {
		Debug.Log(curPage.ToString() + "," + source.name);
		int i = (int)HomeTypeCore.Utility.ParseInt(source.name) + 1;	// real page is name + 1
		if(curPage.ToString() != source.name) {
			ids = CreateImageDatas((int)HomeTypeCore.Utility.ParseInt(source.name));
			SetImage(ids);
			curPage = (int)HomeTypeCore.Utility.ParseInt(source.name);
		}
	}
	
	private List<ImageData> CreateImageDatas(int p) {
		List<ImageData> ids = new List<ImageData>();
		
		string pg = string.Empty;
		if(p > 0) {
			pg = "x";
		}
		
		// Sets the current page as a side effect; ReLoad sets the same value again.
		curPage = p;
		
		string c = string.Empty;
		
		// The test icon URLs and titles gain a marker for the material view and another for any
		// page past 0.
		if(type == SelectElementType.Material) {
			c = "m";
		}	
		
		for(int i = 0; i < modelURLs.Length; i ++) {
			
			ImageData id = new ImageData();
			
			id.icon = "http://3d.assets.example/upload/unity3d/Browser/Contents/TestContent/" + c + i + pg + ".jpg";
			id.modelURL = modelURLs[i];
			id.dragIcon = id.icon;
			id.title = "aaaa家具" + i + c + pg;

			
			id.describe_title = "AAA 新款沙发" + i ;
			id.describe_price = "88.88";
			id.describe_spec = "20x30x40 cm";
			id.describe = "fjdkfjl 4833";
			id.type = ImageDataType.FixedMaterial;
			
			ids.Add(id);
		}
		return ids;		
	}
	
	private void OnClickMat() {
		titles[0].SetActive(false);
		buttons[1].SetActive(false);
		titles[1].SetActive(true);
		buttons[0].SetActive(true);
		// Switches the list to materials and reloads page 0; OnClickObj does the reverse.
		type = SelectElementType.Material;
		
		ReLoad(0);
	}
	
	private void OnClickObj() {
		titles[1].SetActive(false);
		buttons[0].SetActive(false);
		titles[0].SetActive(true);
		buttons[1].SetActive(true);
		type = SelectElementType.ModelObject;
		
		ReLoad(0);
	}
	
	private void ReLoad(int page) {
		ids = CreateImageDatas(page);
		SetImage(ids);
		curPage = page;
		// The test data always shows five page codes.
		SetPageCodes(5 );
	}
	
	#region === 列表条上的回调方法 ==

	void OnSelected(object obj) {
		
		// Any argument that is not ListData is ignored.
		ListData ld = obj as ListData;
		
		if(ld != null) {
			Debug.Log("OK--" + ld.cdata.id);
			curClassId = ld.cdata.id;
			GetJsonData(ld.cdata.id, 1);
			
			// A chosen class loads its first page and closes the drop list.
			GetComponentInChildren<DorpListController>().container.SetActive(false);
		}
	}
	#endregion 
	
	#region === 模型列表的JSON请求 ==
	public void GetJsonData(string classid,int page) {
		
		curClassId = classid;
		// Clearing the part id makes later page clicks ask for model pages again.
		curPartId = string.Empty;
		
		WWWForm ff = new WWWForm();
		ff.AddField("tradeId", Database.tradeId_queryModelList);
		ff.AddField("classId", classid );
		ff.AddField("currPage", page);
		
		jsonManager = (JSonManager)FindObjectOfType(typeof(JSonManager));
		// JSonManager calls back by method name, so renaming OnCallback_ModelList breaks the link.
		StartCoroutine(jsonManager.SendRequest(Database.jsonURL, ff, this, "OnCallback_ModelList"));
	}
	
	void OnCallback_ModelList() {
		
		// The list is only replaced when the reply parsed and its return code is the success
		// value; otherwise the old icons stay.
		if(jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success) {
			
			Debug.Log(jsonManager.rawString);
			// ----- update layout ---
			List<ImageData> ids = JSonManager.ParseModelList(jsonManager.jsonData, out totalPage, out curPage);
			SetImage(ids);
			SetPageCodes(totalPage);
			
		}
	}
		
	#endregion
	
	#region === 材质列表的JSON请求 ==
	
	public void GetPartList(SelectedObject sel) {
		// set left list null!!!
		ClearImage();
		ClearPage();
		
		if(sel != null) {
			// Remembers the class list position so ReturnToClassList can go back to it.
			returnClassId = curClassId;
			returnPage = curPage;
			
			
			curSel = sel;
			
			curModelId = sel.container.GetComponent<ObjectData>().lp.mid;
			// Only the first entry of the selection's sub list is used as the part name.
			curPartName = sel.subList[0].name;
			Debug.Log(curModelId + "," + curPartName);
			
			WWWForm ff = new WWWForm();
			ff.AddField("tradeId", Database.tradeId_queryPartList);
			ff.AddField("modelId", curModelId );
			
			jsonManager = (JSonManager)FindObjectOfType(typeof(JSonManager));
			StartCoroutine(jsonManager.SendRequest(Database.jsonURL, ff, this, "OnCallback_PartList"));
		}
	}
	
	void OnCallback_PartList() {
		
		Debug.Log(jsonManager.rawString);
		
		if(jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString( ) == Database.respond_success) {
			
			Debug.Log(jsonManager.rawString);
			// ----- update layout ---
			
			pds = JSonManager.ParseParts(jsonManager.jsonData) ;
			
			if(pds != null) {
				// The part list is fetched once per model; the materials shown are for the part
				// named by the first sub-list entry.
				ChangeMaterialList(curSel.subList[0].name);
			}
		}
	}
	
	public void ChangeMaterialList(string subName) {
		ClearImage();
		ClearPage();
		
		if(pds != null) {
			curPartId = PartData.FindPartIdByName(subName, pds);
			// A part name missing from pds leaves the list empty and sends no request.
			if(curPartId == string.Empty) {
				return;
			}
			Debug.Log("From ....." +subName + "," + curPartId);
			
			WWWForm ff = new WWWForm();
			ff.AddField("tradeId", Database.tradeId_queryMaterialList);
			ff.AddField("modelId", curModelId );
			ff.AddField("partId", curPartId);
			
			jsonManager = (JSonManager)FindObjectOfType(typeof(JSonManager));
			StartCoroutine(jsonManager.SendRequest(Database.jsonURL, ff, this, "OnCallback_MaterialList"));
		}
	}
	
	/// <summary>
	/// Repeats the ChangeMaterialList request for the stored model and part, adding the page
	/// number.
	/// </summary>
	private void GetMaterialPage(int page) {
		WWWForm ff = new WWWForm();
		ff.AddField("tradeId", Database.tradeId_queryMaterialList);
		ff.AddField("modelId", curModelId );
		ff.AddField("partId", curPartId);
		ff.AddField("currPage", page);
		
		jsonManager = (JSonManager)FindObjectOfType(typeof(JSonManager));
		StartCoroutine(jsonManager.SendRequest(Database.jsonURL, ff, this, "OnCallback_MaterialList"));
	}
	
	void OnCallback_MaterialList() {
		Debug.Log(jsonManager.rawString);
		
		if(jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success) {
			List<ImageData> ids = JSonManager.ParseMaterialList(jsonManager.jsonData, out totalPage, out curPage);
			SetImage(ids);
			SetPageCodes(totalPage);
		}
	}
	
	#endregion 
	
	public void SwitchClassAndMaterial(string type) {
		// Strings other than "Class" and "Material" change nothing.
		switch(type) {
		case "Class":
			
			dropList_class.SetActive(true);
			topClassMenu.SetActive(true);
			topMaterialMenu.SetActive(false);
			break;
		case "Material":
			dropList_class.SetActive(false);
			topClassMenu.SetActive(false);
			topMaterialMenu.SetActive(true);
			break;
		}
	}
	
	//--- view 中左侧材质点击按钮,列表更改
	public void ReturnToClassList() {
		// GetJsonData also clears the part id, so paging goes back to the class list.
		GetJsonData(returnClassId, returnPage);
	}
}
