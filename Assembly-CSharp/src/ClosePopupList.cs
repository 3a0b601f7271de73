/*
 * Closes the parent popup list when this object loses selection, unless the parent is pressed.
 */
using UnityEngine;

public class ClosePopupList : MonoBehaviour {

	public UIPopupList parent;

	void OnSelect (bool isSelected){
	
		Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@"+isSelected);
		if (parent != null && !isSelected) {
		
			if (!parent.press) {
			
				parent.Close();
			}
		}
	}

}
