/*
 * Shows the static or panorama images of one render job as a paged grid of labelled icons. Init
 * picks the trade id from the view type and requests page 1 for the job's renderingId. JSonManager
 * calls GetComplete back, which clears the grid, parses with the parser matching the type, and
 * rebuilds the icons and page buttons. Page clicks repeat the request for another page, and
 * OnCloseWindow tears everything down and returns to the render query list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;

public class RenderViewStaticListController : MonoBehaviour {
	
	public GameObject objectImage;
	public GameObject pageCode;
	public GameObject pageCodeSelect;
	public Transform pageCanvas;
	
	/// <summary>
	/// Found anywhere in the scene, not read from the root as the query list controller does.
	/// </summary>
	private JSonManager jsonManager;
	
	private RenderListInfo info;	
	private List<RenderStaticListInfo> list;		
	private int curPage,totalPage;
	private List<GameObject> pageObjs, iconObjs;
	private List<LabelObjectData> lods;
	Vector2 iconListOffset = new Vector2(90, 345);
	Vector2 pageListOffset = new Vector2(227, 36);
	private ViewType type;
	
	public Texture2D uv;
	
	/// <summary>
	/// Set by Init and sent with every request from this controller.
	/// </summary>
	private string tradeId_query;
	
	void OnGUI(){
		if(Database.popMessageWindow){
			return;
		}
		foreach(LabelObjectData lod in lods){ GUI.Label(lod.rect,lod.text); }
	}
	
	void Start () {
		jsonManager = (JSonManager)FindObjectOfType(typeof(JSonManager));
		list = new List<RenderStaticListInfo>();
		lods = new List<LabelObjectData>();
		pageObjs = new List<GameObject>();
		iconObjs = new List<GameObject>();						
	}		
	
	public void Init(RenderListInfo info, ViewType type){
		this.info = info;
		this.type = type;
		// Any type other than Static uses the solid-image query.
		if(type==ViewType.Static)
			tradeId_query = Database.tradeId_queryPendingRenderingImage;
		else
			tradeId_query = Database.tradeId_queryPendingRenderingSolidImage;
		ConditionSearch(1, null);
	}
	
	public void ConditionSearch(int page, params string[] list){
        WWWForm form = new WWWForm();
        form.AddField("tradeId", tradeId_query);
		form.AddField("currPage", page.ToString());
		// Init must have set info before any search, since its renderingId goes into every form.
		form.AddField("renderingId", info.renderingId);
        StartCoroutine(GetJsonData(form));
    }
	
	IEnumerator GetJsonData(WWWForm form){
		Debug.Log("here");
		yield return new WaitForEndOfFrame();
        // The callback is passed by name as a string, so renaming GetComplete must be matched
        // here.
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "GetComplete"));
    }
	
	void GetComplete(){
		string strRetCode=jsonManager.jsonData[Database.retCode].ToString();
		if(strRetCode==Database.respond_success){					
			ClearImage();						
			// Only Static and Pano have a parser; for any other type, list keeps its previous
			// contents.
			if(type==ViewType.Static){
				list = JSonManager.ParseRenderStaticLists(jsonManager.jsonData, out totalPage, out curPage);
			}else if(type==ViewType.Pano){				
				list = JSonManager.ParseRenderPanoLists(jsonManager.jsonData, out totalPage, out curPage);
			}
			SetImage(list);
			
			SetPageCodes(totalPage);
		}
    }				  
	
	void ClearImage(){		
		if(iconObjs==null){ return; }
		foreach(GameObject obj in iconObjs){ DestroyImmediate(obj); }
		iconObjs.Clear();
		lods.Clear();
	}
	
	public void SetImage(List<RenderStaticListInfo> list){
		if(list==null)
			return;
		for(int i=0; i<list.Count; i++){
			// Gives the cell position for item i in a grid of 173-unit square cells.
			Vector2 rank = HomeTypeCore.Utility.GetRank(i,new Vector2(173,173),2,4,50,50);				
			Vector2 posvec = rank;
			
			GameObject go = (GameObject)Instantiate(objectImage);
			go.transform.parent = this.transform;
			go.transform.localPosition = posvec;
			// Each icon gets its data, the view type and the shared uv texture.
			go.GetComponent<StaticObjectImageController>().ida = list[i];
			go.GetComponent<StaticObjectImageController>().type = type;
			go.GetComponent<StaticObjectImageController>().uv = uv;
			iconObjs.Add(go);
			
			Vector3 v3 = go.transform.position;
			LabelObjectData memo = new LabelObjectData();
			// World y is flipped with Screen.height for GUI coordinates, and the 180 by 50 rect
			// holds the two-line label.
			memo.rect = new Rect(v3.x-40.0f, Screen.height-v3.y-45.0f, 180, 50);
			memo.text = "《"+list[i].imageId+"》 " +Environment.NewLine+list[i].addTime;
			lods.Add( memo );
		}
	}	
	
	public void SetPageCodes(int num){		
		ClearPageCodeObj();
		int start = 1;
		pageObjs.AddRange( HomeTypeCore.Utility.SetPageCodes(curPage,num,2,pageCode, pageCodeSelect, ref start) );
		Debug.Log(curPage+","+num+"start="+start);
		int index = 0;			
		foreach(GameObject obj in pageObjs){
			Vector2 rank = HomeTypeCore.Utility.GetRank(index,new Vector2(10,15),2,10,15,15);
			obj.transform.parent = pageCanvas;
			obj.transform.localPosition = (rank+pageListOffset);
			if(obj.GetComponent<tk2dTextMesh>()!=null){
				obj.GetComponent<tk2dTextMesh>().text = start.ToString();
				obj.GetComponent<tk2dTextMesh>().ForceBuild();
			}
			if(obj.GetComponent<tk2dButton>()!=null){
				obj.GetComponent<tk2dButton>().ButtonUpEvent += OnPageClick;
			}
			index++;
			start++;
		}
	}
	
	public void ClearPageCodeObj(){
		if(pageObjs==null)
			return;
		foreach(GameObject obj in pageObjs){
			if(obj!=null)
				DestroyImmediate(obj);
		}
		pageObjs.Clear();
	}
	
	private void OnPageClick(tk2dButton source){
		// Names are zero-based, so "0" means page 1. A click on the current page sends nothing.
		int i = (int)HomeTypeCore.Utility.ParseInt(source.name) + 1;
		Debug.Log(curPage +","+i);
		if(curPage!=i){
			curPage = i;
			string[] list = new string[0];
			ConditionSearch(curPage, list);
		}
	}
	
	void OnCloseWindow(){
		Debug.Log("############");
		// Page buttons, icons and labels are all cleared before control is handed back.
		ClearPageCodeObj();
		ClearImage();
		CommUIController cuic = FindObjectOfType<CommUIController>();
		if(cuic!=null)
			cuic.OnRenderQuery();
	}
}

/// <summary>
/// One image entry of a list response. SetImage shows its imageId and addTime, and the whole object
/// is handed to StaticObjectImageController.
/// </summary>
public class RenderStaticListInfo{
	public string imageId;
	public string imageUrl;
	public string iconUrl;
	public string addTime;
	public string solidId;
	public RenderPanoListInfo[] pano;
	public bool isEnable;
}

public class RenderPanoListInfo{
	public string imageId;
	public string imageUrl;
	public string addTime;
	public int position;	
}
