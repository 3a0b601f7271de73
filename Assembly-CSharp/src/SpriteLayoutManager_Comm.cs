/*
 * Lays out the shared UI by child name. The logo goes top-left and the top menu top-right, while
 * each named pop-up window and message panel is stretched over the whole screen and centred. Any
 * child whose name matches no case stays where it is. OnGUI shows SpriteLayout.msg, which holds
 * the last placed position or a stretch error.
 */
using UnityEngine;

public class SpriteLayoutManager_Comm : SpriteLayoutManager{
	/// <summary>
	/// Holds the position returned for Logo or TopMenu, whichever was laid out last.
	/// </summary>
	Vector3 pos;
	
	void OnGUI()
	{
	    // Drawn every GUI pass in a fixed 200 by 200 rect.
	    GUI.TextArea( new Rect(200, 200, 200, 200), SpriteLayout.msg);	
	}
	/**
	 * 公共布局
	 */
    protected override void Layout(Component comp){
		
		// Names must match exactly, including case. Several children with the same name are each
		// laid out.
		switch(comp.name){
			
			case "Logo":
				// With no offset, the sprite's bounds extents keep it flush inside the top-left
				// corner.
				pos= SpriteLayout.Layout(comp.gameObject,AlignMode.Left|AlignMode.Upper,new Vector4(),Vector2.zero);
				break;
			case "TopMenu":
				pos= SpriteLayout.Layout(comp.gameObject,AlignMode.Right|AlignMode.Upper,new Vector4(),Vector2.zero);
				break;
			case "PopWindows":
				// Stretching on both axes with an empty edge fills the full width and height
				// before the panel is centred.
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(),Vector2.zero, true, true);
				break;
			case "PopSaveAs":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;
			case "PopRender":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(),  Vector2.zero, true, true);
				break;
			case "PopNewHintWindow":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;
			case "PopLogin":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;
			case "PopFeedback":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;
			case "Massage_SaveAsSuccess":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;
			case "Massage_SaveAsing":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;
			case "Massage_SaveAsFail":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;
			case "Massage_Feedback":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;
			case "Massage_ExitLogin":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;
			case "Massage_DeleteFile":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;
			
			case "RenderQueryWindow":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;
			case "RenderViewStaticWindow":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;
			case "RenderViewPanoWindow":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;
			case "RenderViewOggWindow":
				SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;

		}
	}
			
	
}
