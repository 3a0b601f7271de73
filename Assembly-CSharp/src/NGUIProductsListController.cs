/*
 * Shows one page of products for the class selected in NGUIClassShowController. GetJsonData clears
 * the tiles and page codes, shows the loading indicator and posts a request through JSonManager.
 * The named callback parses the reply into ImageData, writes the page totals into pageController
 * and builds one UI_Product tile per item. OnPageClick and OnGoto request again for lastSelectID.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

public class NGUIProductsListController : MonoBehaviour {

	public GameObject listContainer;
	public GameObject pageContainer;
	

	public bool noData = false;



	JSonManager jsonManager;
	NGUIClassShowController csController;
	NGUI3DLeftPanelController leftController;

	List<ImageData> ids;

	string lastSelectID;

	public NGUIPageCodeMaker pageController;

	string prefeb = "UI_Product";

	string pPrefab = "UI_PageCode";
	string psPrefab = "UI_PageCodeSelect";

	void Awake(){
		jsonManager = transform.root.GetComponent<JSonManager>();
		csController = transform.parent.GetComponent<NGUIClassShowController>();
		// Page buttons call OnPageClick; length 3 is the range width and sets the goto threshold
		// at 6 pages.
		pageController = new NGUIPageCodeMaker( pageContainer, this, "OnPageClick", 3);
		leftController = transform.parent.GetComponent<NGUI3DLeftPanelController>();
	}

	void OnEnable(){
		noData = false;

		// Reloads the current page only while the left pane shows classes and a class is selected.
		if( csController != null && ! string.IsNullOrEmpty( csController.selectID) && leftController.paneType == "Class")
			GetJsonData(csController.selectID, pageController.curPage);
	}

	public void Refresh ()
	{
		// A changed selection is requested fresh with page -1; an unchanged one just re-lays out
		// the existing tiles and page codes.
		if( lastSelectID != csController.selectID 
		   && ! string.IsNullOrEmpty( csController.selectID)){
			GetJsonData(csController.selectID, -1);
		}else {
			listContainer.GetComponent<UIGrid>().Reposition();
			pageController.SetPageCodes( pageController.totalPage, pageController.curPage);
		}
	}

	public void GetJsonData(string classid, int page)
	{
		ClearList();
		pageController.ClearPageCodeObj();

		Database.commLoadingProduct.OnChange(1, " ");

		noData = false;
		// Stops any request coroutine this component still has running before the next one starts.
		StopAllCoroutines();
		
		WWWForm wwwForm = new WWWForm();

		// The class at bigClassIDs[4] uses the skin-list request and parser; every other class
		// uses the model list filtered by class id.
		if( classid == Database.bigClassIDs[4]){
			wwwForm.AddField("tradeId", Database.tradeId_queryClientSkinList);
			wwwForm.AddField("currPage", page);
			if(jsonManager != null) {
				
				// lastSelectID changes only when a request is actually sent.
				lastSelectID = classid;
				StartCoroutine(jsonManager.SendRequest(Database.jsonURL, wwwForm, this, "OnCallback_SkinList"));
			}
			
		}else{
			wwwForm.AddField("tradeId", Database.tradeId_queryModelList);
			wwwForm.AddField("classId", classid);
			wwwForm.AddField("currPage", page);
			Debug.Log("jsonManager" + jsonManager);
			if( jsonManager != null) {
				
				lastSelectID = classid;
				StartCoroutine(jsonManager.SendRequest(Database.jsonURL, wwwForm, this, "OnCallback_ModelList"));
			}
		}
		
	}
	
	void OnCallback_ModelList () {

		Database.commLoadingProduct.OnChange(1, string.Empty);
		// noData stays true unless the reply succeeds with at least one item.
		noData = true;
		ids = null;

		if( jsonManager.jsonData != null && 
		    jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success){

			Debug.Log(jsonManager.rawString);
			// The parser writes totalPage and curPage straight into pageController, which
			// CreateList then renders.
			ids = JSonManager.ParseModelList(
				jsonManager.jsonData, out pageController.totalPage, out pageController.curPage);
			noData = ids.Count == 0;
			CreateList();
		}
	}
	
	void OnCallback_SkinList () {

		Database.commLoadingProduct.OnChange(1, string.Empty);

		noData = true;
		ids = null;
		if( jsonManager.jsonData != null && 
		   jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success){
			ids = JSonManager.ParseSkinList(
				jsonManager.jsonData, out pageController.totalPage, out pageController.curPage);
			
			noData = ids.Count == 0;
			CreateList();
		}
		
	}
	
	void CreateList()
	{
		if( ids == null) return;

		foreach (ImageData ida in ids) {

			GameObject ob = NGUITools.AddChild ( listContainer, 
			                                    Resources.Load(prefeb) as GameObject);

			// ida is set right after AddComponent, before the tile's Start runs, so Start finds
			// its data.
			NGUIProductUIController npuc = ob.AddComponent<NGUIProductUIController>();

			npuc.ida = ida;

			ob.transform.FindChild("DragIcon").gameObject.AddComponent<NGUIEventMask>();
		}
		listContainer.GetComponent<UIGrid>().Reposition();
		pageController.SetPageCodes( pageController.totalPage, pageController.curPage);
	}

	public void ClearList()
	{
		Debug.Log("ClearClearClearClearClearClearClearClearClearClearClearClear");
		int count = listContainer.transform.childCount;
		// DestroyImmediate detaches each child at once, so index 0 is removed count times.
		for(int i=0; i< count; i++)
			GameObject.DestroyImmediate(listContainer.transform.GetChild(0).gameObject);
	}

	void OnDisable(){
		StopAllCoroutines();

		pageController.ClearPageCodeObj();
		ClearList();
		Database.commLoadingProduct.OnChange(1, string.Empty);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public void OnPageClick ( GameObject obj)
	{
		// The page number comes from the button name set by NGUIPageCodeMaker.
		int page = int.Parse(obj.name);
		GetJsonData(lastSelectID, page);
	}

	public void OnGoto (GameObject obj)
	{

		UIInput uii = obj.transform.FindChild("Page").GetComponent<UIInput>();
		// Empty input and numbers outside 1..totalPage are ignored.
		if( !string.IsNullOrEmpty(uii.value)){
			int num = int.Parse(uii.value);
			if( num > 0 && num <= 	pageController.totalPage)
				GetJsonData(lastSelectID, num);
		}
	}
}
