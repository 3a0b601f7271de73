/*
 * Shows one page of pending render jobs as icons with GUI labels, plus a row of page-number
 * buttons. Start requests page 1. ConditionSearch posts a form through JSonManager, which calls
 * GetComplete back once jsonData is filled. On success GetComplete destroys the old icons and
 * labels, parses the page, and rebuilds the icons and then the page buttons. A page click posts
 * the form again for another page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;					       
using HomeTypeCore;

public class RenderQueryListController : MonoBehaviour {

	/// <summary>
	/// Read only by the first request from Start; later requests use curPage.
	/// </summary>
	int currPage = 1;
	Vector2 iconListOffset = new Vector2(90, 345);
	/// <summary>
	/// Added to every page button's grid position in SetPageCodes.
	/// </summary>
	Vector2 pageListOffset = new Vector2(227, 36);
	
	public GameObject objectImage;
	public GameObject pageCode;
	public GameObject pageCodeSelect;
	public Transform pageCanvas;
	
	private JSonManager jsonManager;
	/// <summary>
	/// Both are overwritten by ParseRenderLists on each successful response, so the server decides
	/// the current page.
	/// </summary>
	private int curPage,totalPage;
	
	private List<RenderListInfo> list;
	private List<LabelObjectData> lods;
	private List<GameObject> pageObjs, iconObjs;
	
	void OnGUI(){
		if(Database.popMessageWindow){
			return;
		}
		foreach(LabelObjectData lod in lods){ GUI.Label(lod.rect,lod.text); }
	}
	
	// Use this for initialization
	void Start () {
		jsonManager = (JSonManager)base.transform.root.GetComponent<JSonManager>();
		lods = new List<LabelObjectData>();
		pageObjs = new List<GameObject>();
		iconObjs = new List<GameObject>();
		ConditionSearch(currPage,null);
	}
	
	/// <summary>
	/// The list argument is not read; only the page number reaches the form.
	/// </summary>
	void ConditionSearch(int page, params string[] list){
        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryPendingRenderingList);
		form.AddField("currPage", page.ToString());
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
		// On any other return code nothing is cleared, so the previous page stays on screen.
		if(strRetCode==Database.respond_success){					
			ClearImage();
			list = JSonManager.ParseRenderLists(jsonManager.jsonData, out totalPage, out curPage);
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
	
	public void SetImage(List<RenderListInfo> list){
		if(list==null)
			return;
		for(int i=0; i<list.Count; i++){
			Vector2 rank = HomeTypeCore.Utility.GetRank(i,new Vector2(300,40),4,2,60,50);				
			Vector2 posvec = rank;
			
			GameObject go = (GameObject)Instantiate(objectImage);
			go.transform.parent = this.transform;
			go.transform.localPosition = posvec;
			SetButton(list[i],go);
			
			iconObjs.Add(go);
			
			Vector3 v3 = go.transform.position;
			LabelObjectData memo = new LabelObjectData();
			// GUI rects count y from the top, so the icon's world y is flipped with Screen.height,
			// and the label is then shifted 40 left and 45 up.
			memo.rect = new Rect(v3.x-40.0f, Screen.height-v3.y-45.0f, 400, 30);
			memo.text = "《"+list[i].renderingName+"》 - "+list[i].addTime;
			lods.Add(memo);
			Debug.Log(posvec);
		}
	}
	
	private void SetButton(RenderListInfo info, GameObject obj){
		// A child button is shown only when its content exists: video for a non-empty URL, and
		// panorama or static views for positive counts. A missing child is skipped.
		if(!string.IsNullOrEmpty(info.videoOggUrl)){
			Transform t = obj.transform.FindChild("viewOgg");
			if(t!=null){
				t.gameObject.SetActive(true);
				t.GetComponent<RenderViewController>().info = info;
			}
		}
		if(info.solidImageCount>0){
			Transform t = obj.transform.FindChild("viewPona");
			if(t!=null){
				t.gameObject.SetActive(true);
				t.GetComponent<RenderViewController>().info = info;
			}
		}
		if(info.imageCount>0){
			Transform t = obj.transform.FindChild("viewStatic");
			if(t!=null){
				t.gameObject.SetActive(true);
				t.GetComponent<RenderViewController>().info = info;
			}
		}	
	}
	
	public void SetPageCodes(int num){		
		ClearPageCodeObj();
		int start = 1;
		// start is passed by reference and then numbers the labels: the first returned object
		// shows start, and each later one shows one more.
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
				// The subscription goes away with its button, since ClearPageCodeObj destroys
				// every page object before new ones are added.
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
		// Button names are read as zero-based, so a button named "2" requests page 3. A click on
		// the current page sends nothing.
		int i = (int)HomeTypeCore.Utility.ParseInt(source.name) + 1;
		Debug.Log(curPage +","+i);
		if(curPage!=i){
			curPage = i;
			string[] list = new string[0];
			ConditionSearch(curPage, list);
		}
	}
}

public class RenderListInfo{
	public string renderingId;
	public string renderingName;
	public string renderingXmlFile;		
	public string roomId;
	public string roomName;		
	public string addTime;
	public string status;
	public string refuseDesc;
	public string startTime;
	public string finishTime;	
	
	public string videoOggUrl;
	/// <summary>
	/// RenderViewOggController divides elapsed play seconds by this to place its progress marker.
	/// </summary>
	public int videoOggLenght;
	public int imageCount;
	public int solidImageCount;
}
