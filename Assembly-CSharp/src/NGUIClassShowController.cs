/*
 * Drives a two-level category picker built from two popup lists. ChangeBigClass fills the first
 * list with the subclasses of a chosen top-level class, clears the second and refreshes the
 * product list. Clicking a first-list item looks up its subclasses, moves the second list to the
 * click height and opens it. Clicking a second-list item stores that entry's id in selectID and
 * refreshes products. Hovering a different first-list item, or closing the first list, clears and
 * closes the second. Awake wires the handlers by method name, so it must run before any list
 * events arrive.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NGUIClassShowController : MonoBehaviour {

	public UIPopupList popList_1;
	public UIPopupList popList_2;

	public List<string> bindingData_1;
	public List<string> bindingData_2;

	/// <summary>
	/// Keeps show in step with the data: null hides, any list, even an empty one, shows.
	/// </summary>
	public List<string> BindingData_2{

		set{
			bindingData_2 = value;
			if (value == null) {
				show = false;
			} else {
				show = true;
			}
		}
	}

	public bool show;

	private string lastItem_1;
	private string selectItem;
	/// <summary>
	/// Also writes the value into the first popup's label, so Init's empty string blanks that
	/// label.
	/// </summary>
	private string SelectItem{
	
		set{ 
		
			selectItem = value;
			popList_1.GetComponentInChildren<UILabel>().text = selectItem;
		}
	}

	public string selectID;
	private List<ClassListData> original_1;

	private List<ClassListData> original_2;

	private JSonManager jsonManager;
	private NGUIProductsListController plc;

	void Awake(){
	
		jsonManager = transform.root.GetComponent<JSonManager>();
		
		plc = GetComponentInChildren<NGUIProductsListController>();

		SetList_1();
		SetList_2();
	}

	private void SetList_1(){

		popList_1.NoAutoClose = true;

		// Delegates bind by method name string, so these public handlers must keep these exact
		// names.
		EventDelegate ed_1 = new EventDelegate(this,"OnPopListClickItem_1");
		popList_1.onClickItem.Add(ed_1);

		EventDelegate ed_2 = new EventDelegate(this, "OnPopListHover_1");
		popList_1.onHover.Add(ed_2);

		EventDelegate ed_3 = new EventDelegate(this,"OnPopListClose_1");
		popList_1.onCloseList.Add(ed_3);

		popList_1.isAddCloseListMono = true;
	}

	private void SetList_2(){

		popList_2.NoAutoClose = true;

		EventDelegate ed_1 = new EventDelegate(this, "OnPopListClickItem_2");
		popList_2.onClickItem.Add(ed_1);
	}

	public void ChangeBigClass(int index){

		Init ();

		original_1 = ClassListData.Find(Database.classListData,string.Empty,Database.bigClassIDs[index]);

		original_2 = null;//reset second popList.

		bindingData_1 = SetBindingData(original_1);

		// SetBindingData returns null when Find gives null and an empty list when the class has no
		// subcategories (the skins' 5703), so value is only set when entries exist.
		if (bindingData_1 != null && bindingData_1.Count > 0) {
		
			popList_1.value = bindingData_1[0];
		}

		BindingData_2 = null;

		selectID = Database.bigClassIDs[index];

		plc.Refresh();
	}

	private void Init(){

		SelectItem = string.Empty;

		popList_1.Close();
		popList_2.Close();
	}

	private List<string> SetBindingData(List<ClassListData> original){

		List<string> binding = null;

		if (original != null) {
			
			binding = new List<string>();
			
			foreach (ClassListData classData in original) {
				
				binding.Add(classData.name);
			}
		}
		
		return binding;
	}
	
	public void OnPopListClickItem_1(){

		Debug.Log("============="+(lastItem_1 == popList_1.value));

		Vector2 screenPoint = UICamera.lastTouchPosition;

		// Adds 20 screen pixels to y before converting to world space; only popList_2's y changes,
		// its x and z stay.
		screenPoint.y += 20f;

		Camera cam = UICamera.current.GetComponent<Camera>();
		
		Vector3 worldPos = cam.ScreenToWorldPoint(screenPoint);
		
		Vector3 pos = popList_2.transform.position;
		
		pos.y = worldPos.y;
		
		popList_2.transform.position = pos;
		
		lastItem_1 = popList_1.value;

		// Works because SetBindingData adds names in original_1's order, so a name's index is also
		// its entry's index.
		int index = bindingData_1.IndexOf(lastItem_1);

		string bigClassID = original_1[index].id;

		original_2 = ClassListData.Find(Database.classListData,string.Empty,bigClassID);

		BindingData_2 = SetBindingData(original_2);

		if (bindingData_2 != null) {

			popList_2.value = bindingData_2[0];
		}

		popList_2.Open();
	}

	public void OnPopListHover_1 () {
		
		// Only hovering onto an item other than the last clicked one clears the second list.
		if (lastItem_1 != popList_1.value) {
			
			// NOTE: When a pressed UIItemList disappears, it won't get a chance to send OnHover(false) message.
			popList_1.press = false;
			
			lastItem_1 = string.Empty;

			popList_2.Close();

			BindingData_2 = null;
		}
	}

	public void OnPopListClose_1(){

		BindingData_2 = null;

		popList_2.Close();
	}

	public void OnPopListClickItem_2(){
	
		if (bindingData_2 != null) {
			
			SelectItem = popList_2.value;

			// selectItem was just set from popList_2.value, so IndexOf maps the shown name back to
			// its entry in original_2.
			int index = bindingData_2.IndexOf(selectItem);

			selectID = original_2[index].id;

			plc.Refresh();

			// After a pick, the second list's data is cleared and both lists close.
			BindingData_2 = null;
			popList_1.Close();
			popList_2.Close();
		}

	}
}
