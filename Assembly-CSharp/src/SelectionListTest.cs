/*
 * A test harness that draws a three-item selection list with the assigned skin and logs whichever
 * item is double-clicked.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectionListTest : MonoBehaviour
{

	int currentSelection = 0;
	private string[] myList = {"First" , "Second" , "Third"};
	
	// Assign a "GUI Skin With 2 List Styles" here
	public GUISkin skinWithListStyle;
	
	protected void OnGUI ()
	{
		
		GUI.skin = skinWithListStyle;
	    // Keeps the returned index for the next GUI pass.
	    currentSelection = GUILayoutx.SelectionList(currentSelection, myList, DoubleClickItem);
	    
	}
	
	//callback
	protected void DoubleClickItem ( int index )
	{
		Debug.Log ( "Clicked "+ myList[index] );
	}
}
