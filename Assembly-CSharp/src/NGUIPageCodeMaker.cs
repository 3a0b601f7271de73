/*
 * Builds page-number buttons inside a UITable from Resources prefabs. Each button is named after
 * its page, and a click calls the receiver method named by callback with the button object, so the
 * receiver reads the page from that name. The owner sets curPage, totalPage and useGoto before
 * SetPageCodes, which clears the old buttons, builds new ones and repositions the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIPageCodeMaker  {
	public int curPage;
	public int totalPage;
	public bool useGoto;
	public string onGoto;

	GameObject pageContainer;
	int length;
	MonoBehaviour receiver;
	string callback;

	int startPage;
	int endPage;

	string pPrefab = "UI_PageCode";
	string psPrefab = "UI_PageCodeSelect";
	string gotoPrefab = "UI_PageGoto";

	public NGUIPageCodeMaker( GameObject pageContainer, MonoBehaviour receiver, string callback, int length){
		this.pageContainer = pageContainer;
		this.receiver = receiver;
		this.callback = callback;
		this.length = length;
	}

	/// <summary>
	/// The range is built from the curPage field, with num as the page total.
	/// </summary>
	public void SetPageCodes( int num, int cur){
		ClearPageCodeObj();

		CreatePageCodes(curPage, num, length);
		if( useGoto)
			CreateGoto();

		pageContainer.GetComponent<UITable>().Reposition();
	}

	void CreateGoto(){
		// The goto box appears only beyond length*2 pages (more than 6 with length 3) and shows
		// text such as "3/12".
		if( totalPage > length * 2){
		
			GameObject go = NGUITools.AddChild ( pageContainer, 
			                                    Resources.Load(gotoPrefab) as GameObject);
			UIButton b = go.transform.FindChild("Button").GetComponent<UIButton>();
			EventDelegate del = new EventDelegate(receiver, onGoto);
			EventDelegate.Parameter parameter = new EventDelegate.Parameter();
			parameter.obj = go;
			del.parameters = new EventDelegate.Parameter[]{ parameter };
			b.onClick.Add( del );
			
			UILabel lbl = go.transform.FindChild("Num").GetComponent<UILabel>();
			lbl.text = curPage + "/" + totalPage;
		}
	}

	public void ClearPageCodeObj()
	{
		if(pageContainer == null) return;
		int count = pageContainer.transform.childCount;
		// DestroyImmediate detaches a child at once, so index 0 is taken count times.
		for(int i=0; i< count; i++)
			GameObject.DestroyImmediate(pageContainer.transform.GetChild(0).gameObject);

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	List<GameObject> CreatePageCodes( int curPage, int totlePage, int showPage){
		
		HomeTypeCore.Utility.GetPageRange(curPage, totlePage, 
		                     showPage, ref startPage, ref endPage);
		
		List<GameObject> pageCodeList = new List<GameObject>();
		
		for (int i = startPage; i <= endPage; i++){
			GameObject pageCode = null;
			string prefab;
			// The current page gets the highlighted prefab.
			if( curPage == i)
				prefab = psPrefab;
			else 
				prefab = pPrefab;
			
			pageCode = NGUITools.AddChild ( pageContainer, 
			                                    Resources.Load(prefab) as GameObject);
			pageCode.name = i.ToString();

			UILabel lbl = pageCode.GetComponentInChildren<UILabel>();
			if( lbl != null)
				lbl.text = pageCode.name;

			UIButton b = pageCode.GetComponent<UIButton>();
			if( b != null){
				EventDelegate del = new EventDelegate(receiver, callback);
				EventDelegate.Parameter parameter = new EventDelegate.Parameter();
				parameter.obj = pageCode;
				del.parameters = new EventDelegate.Parameter[]{ parameter };
				b.onClick.Add( del );
			}
			
			pageCodeList.Add(pageCode);
		}

		return pageCodeList;
	}
}
