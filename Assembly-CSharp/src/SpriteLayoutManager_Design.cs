/*
 * Design-scene layout: the Massage panel is stretched full screen and centred, GJMJ_UI sits
 * top-left 30 units below the top, and DownPanel sits bottom-right.
 */
using UnityEngine;

public class SpriteLayoutManager_Design:SpriteLayoutManager{
	/**
	 * 布局
	 */
    protected override void Layout(Component comp){		
		switch(comp.name){
			case "Massage":
				 SpriteLayout.Layout(comp.gameObject,AlignMode.Middle|AlignMode.Center,new Vector4(), Vector2.zero, true, true);
				break;
			case "GJMJ_UI":
				 SpriteLayout.Layout(comp.gameObject,AlignMode.Left|AlignMode.Upper,new Vector4(),new Vector2(0,30));
				break;
			case "DownPanel":
				 SpriteLayout.Layout(comp.gameObject,AlignMode.Right| AlignMode.Below,new Vector4(),Vector2.zero);
				break;		
		}
	}
}
