/*
 * Loads the material choices for the first selected object in two requests. GetPartList asks for
 * the parts of the object's model; its callback finds the part whose name matches the first
 * sub-object and ChangeMaterialList asks for one page of that part's materials. The second
 * callback reads the image data and the page counts, then builds one UI_Product item per material
 * and the page codes. Page buttons repeat the second request for the same sub-part. noData is set
 * whenever a step gets no usable reply or an empty list.
 */
using System.Collections.Generic;
using UnityEngine;


public class NGUIMaterialsListController : MonoBehaviour
{
	public GameObject listContainer;
	public GameObject pageContainer;
	public bool noData = false;
	
	private string prefeb = "UI_Product";
	private JSonManager jsonManager;
	private NGUIClassShowController csController;
    private NGUIPageCodeMaker pageController;
	private NGUI3DLeftPanelController leftController;
	
	private string returnClassId;
	private int returnPage ;
	private string curModelId;
	private string curPartName;
	private string curPartId;
	private List<PartData> pds;
	private HomeTypeCore.SelectedObject curSel;
	private List<HomeTypeCore.ImageData> ids;
	private string curSubName;
	
	void Awake ()
	{
		jsonManager = transform.root.GetComponent<JSonManager>();
		csController = transform.parent.GetComponent<NGUIClassShowController>();
		pageController = new NGUIPageCodeMaker(pageContainer, this, "OnPageClick", 3);
		leftController = transform.parent.GetComponent<NGUI3DLeftPanelController>();
	}
	
	void OnEnable ()
	{
		pageController.ClearPageCodeObj();
		ClearList();
		// Only the Material panel fetches anything, and only for the first selected object.
		if(leftController.paneType == "Material" && Database.selectedObjects.Count>0)
			GetPartList(Database.selectedObjects[0]);
		
	}
	private void ClearList()
	{
		int count = listContainer.transform.childCount;
		for (int i = 0; i < count; i++)
		{
			DestroyImmediate(listContainer.transform.GetChild(0).gameObject);
		}
	}
	
	void OnDisable()
	{
		StopAllCoroutines();
		
		// After stopping pending requests, OnEnable is reused to clear the list and the page
		// codes.
		OnEnable();
	}
	
	public void GetPartList(HomeTypeCore.SelectedObject sel)
	{
		if (sel != null && gameObject.activeSelf)
		{
			// The selection and model id are kept in fields because the callbacks run later and
			// read them.
			curSel = sel;
			curModelId = sel.container.GetComponent<ObjectData>().lp.mid;
			
			curPartName = sel.subList[0].name;
			Debug.Log(curModelId + "," + curPartName);
			
			WWWForm form = new WWWForm();
            form.AddField("tradeId", Database.tradeId_queryPartList);
			form.AddField("modelId", curModelId);
			StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_PartList"));
		}
	}
	
	private void OnCallback_PartList()
	{
		// A null reply or any code other than success leaves noData set and the list empty.
		if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
		{
			pds = JSonManager.ParseParts(jsonManager.jsonData);
			
			if (pds != null)
			{
				curSubName = curSel.subList[0].name;
				ChangeMaterialList(curSubName, 1);
			}
			
			else noData = true;
			
		}
		else
		{
			noData = true;
		}
	}
	
	public void ChangeMaterialList(string subName, int page)
	{
		ClearList();        
		pageController.ClearPageCodeObj();  
		
		if (pds != null)
		{
			curPartId = PartData.FindPartIdByName(subName, pds);
			// An unknown part name stops here with noData set, and the list stays cleared.
			if (curPartId == string.Empty)
			{
				noData = true;
				return;
			}
			WWWForm form = new WWWForm();
            form.AddField("tradeId", Database.tradeId_queryMaterialList);
			form.AddField("modelId", curModelId);
			form.AddField("partId", curPartId);
			form.AddField("currPage", page);
			StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_MaterialList"));
		}
		
	}
	
	private void OnCallback_MaterialList()
	{
		// noData starts true, so only a successful reply with at least one material clears it.
		noData=true;
        if (jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
		{
			// The total and current page numbers are written straight into the page-code maker for
			// CreateList.
			ids = JSonManager.ParseMaterialList(jsonManager.jsonData, out pageController.totalPage, out pageController.curPage);
            noData = ids.Count == 0;
			CreateList();
		}
		
	}
	
	private void CreateList()
	{
		if (ids == null)return;
		ClearList();
		
		foreach (HomeTypeCore.ImageData ida in ids)
		{
			GameObject go = NGUITools.AddChild (listContainer, Resources.Load (prefeb)as GameObject);
			// Each product item gets its own image data through an added NGUIProductUIController.
			NGUIProductUIController npc = go.AddComponent <NGUIProductUIController>();
			npc.ida = ida;
			
		}
		
		listContainer.GetComponent<UIGrid>().Reposition();
		pageController.SetPageCodes(pageController.totalPage, pageController.curPage);
		
	}
	
	public void OnPageClick (GameObject obj)
	{
		// Page buttons are named by their page number.
		int curPage = int.Parse(obj.name);
		
		ChangeMaterialList(curSubName,curPage);		
	}
}
