/*
 * Holds a list entry's index, path and icon number as public fields.
 */
using UnityEngine;

public class NGUIListItemInfo : MonoBehaviour
{
	public int itemIndex;
	public string path;
	public int icon;
}
