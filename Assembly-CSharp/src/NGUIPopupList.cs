/*
 * Holds a popup list reference set in the inspector; it adds no behaviour.
 */
using UnityEngine;

public class NGUIPopupList : MonoBehaviour {

	public UIPopupList popList;
}
