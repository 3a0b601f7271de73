using System;
using UnityEngine;

public class GUILayoutx {
	/// <summary>
	/// Receives the index of the item that was double-clicked.
	/// </summary>
	public delegate void DoubleClickCallback(int index);

	static public int SelectionList (int selected, GUIContent[] list)
	{
		// The "List Item" string converts implicitly to a GUIStyle looked up in the current skin.
		return SelectionList (selected, list, "List Item", null);
	}	
	
	static public int SelectionList (int selected, GUIContent[] list, GUIStyle elementStyle)
	{
		return SelectionList (selected, list, elementStyle, null);
	}
	
	static public int SelectionList (int selected, GUIContent[] list, DoubleClickCallback callback)
	{
		return SelectionList (selected, list, "List Item", callback);
	}
	
	static public int SelectionList (int selected, GUIContent[] list, GUIStyle elementStyle, DoubleClickCallback callback)
	{
		// Go through each element and draw a button which selects it.
		// But don't make Unity handle it, instead handle it ourselves.	
		
		for (int i = 0; i < list.Length; i++)
		{
			// Get the position the list item will be drawn at
			Rect r = GUILayoutUtility.GetRect (list[i], elementStyle);
			
			bool clicked = r.Contains (Event.current.mousePosition);
		
			// Handle selection
			if( clicked && Event.current.type == EventType.MouseDown && Event.current.clickCount == 1)
			{
				selected = i;
				// Use() marks the event as used, so later items and controls see it as handled and
				// cannot claim the same click.
				Event.current.Use ();
			}
			// Handle double-click
			else if( clicked && callback != null && Event.current.type == EventType.MouseDown && Event.current.clickCount == 2) {
				Debug.Log ("Works !");
				callback (i);
				Event.current.Use ();
			}
			// Just draw the button
			else if (Event.current.type == EventType.Repaint)
			{
				// Hover is shown while the pointer is over the item; "on" marks the selected one.
				elementStyle.Draw (r, list[i], clicked, false, i == selected, false);
			}
		}
		
		return selected;
	}
	
	static public int SelectionList (int selected, string[] list)
	{
		return SelectionList (selected, list, "List Item", null);
	}	
	
	static public int SelectionList (int selected, string[] list, GUIStyle elementStyle)
	{
		return SelectionList (selected, list, elementStyle, null);
	}
	
	static public int SelectionList (int selected, string[] list, DoubleClickCallback callback)
	{
		return SelectionList (selected, list, "List Item", callback);
	}
	
	static public int SelectionList (int selected, string[] list, GUIStyle elementStyle, DoubleClickCallback callback)
	{
		// Go through each element and draw a button which selects it.
		// But don't make Unity handle it, instead handle it ourselves.	
		
		for (int i = 0; i < list.Length; i++)
		{
			// Get the position the list item will be drawn at
			Rect r = GUILayoutUtility.GetRect (new GUIContent(list[i]), elementStyle);
			
			bool clicked = r.Contains (Event.current.mousePosition);
		
			// Handle selection
			if( clicked && Event.current.type == EventType.MouseDown && Event.current.clickCount == 1)
			{
				selected = i;
				Event.current.Use ();
			}
			// Handle double-click
			else if( clicked && callback != null && Event.current.type == EventType.MouseDown && Event.current.clickCount == 2) {
				callback (i);
				Event.current.Use ();
			}
			// Just draw the button
			else if (Event.current.type == EventType.Repaint)
			{
				elementStyle.Draw (r, list[i], clicked, false, i == selected, false);
			}
		}
		
		return selected;
	}
}
