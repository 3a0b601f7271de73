/*
 * Positions a tk2d sprite against a screen size held in the static width and height, optionally
 * first scaling it to span that size minus edge margins. Alignment flags pick one horizontal and
 * one vertical anchor, and the result is written to the object's transform and to msg.
 */
using UnityEngine;

/// <summary>
/// These are bit flags combined with |. Center and Middle centre horizontally and vertically, while
/// Left, Right, Upper and Below anchor to edges.
/// </summary>
public enum AlignMode{
	None=0x00000000,  //无标志：就不对齐
	Left=0x00000010,  //居左
	Right=0x00000020, //居右
	Center=0x00000002, //居中
	Upper=0x00000004, //居上
	Below=0x00000008, //居下
	Middle=0x00000040, //居中
	ScaleHorizontal=0x00000080, //stretched over the screen width
	ScaleVertical=0x00000100, //stretched over the screen height
}

public class SpriteLayout {

 public static string msg=string.Empty;	
 /// <summary>
 /// The screen size that every Layout call places and stretches against; both start at 0.
 /// </summary>
 public static int width=0;
 public static int height=0;

 // A sprite stretched over the whole screen width or height is centred on that axis, like the
 // full-screen Middle|Center panels of SpriteLayoutManager_Comm.
 public static Vector3 Layout(GameObject obj,AlignMode align)	{
	 bool w=(align & AlignMode.ScaleHorizontal)==AlignMode.ScaleHorizontal;
	 bool h=(align & AlignMode.ScaleVertical)==AlignMode.ScaleVertical;
	 if(w) align|=AlignMode.Center;
	 if(h) align|=AlignMode.Middle;
	 return Layout(obj,align,new Vector4(),Vector2.zero,w,h);
 }

 public static Vector3 Layout(GameObject obj,AlignMode align,Vector4 edge)	{
	 return Layout(obj,align,edge,Vector2.zero,false,false);
 }
 
 /**
  * Sprite布局
  * @参数 
  * obj:sprite对象
  * align:对齐方式
  * edge:sprite上，下，左右距离边界的距离
  * offset:偏差
  */
 public static Vector3 Layout(GameObject obj,AlignMode align,Vector4 edge,Vector2 offset)	{
	 return Layout(obj,align,edge,offset,false,false);
 }
 
 public static Vector3 Layout(GameObject obj,AlignMode align,Vector4 edge,Vector2 offset,bool stretchW,bool stretchH)	{
	 tk2dSprite sprite=obj.GetComponent<tk2dSprite>();	 
	 if(sprite!=null){
		if(stretchW || stretchH){	
			try{
				Bounds bounds=sprite.GetBounds();			
				Vector3 scale=sprite.scale;			
				if(stretchW){
				   float screenWidth= width-edge.z-edge.w;
				   // The new scale makes the sprite's width equal the space between the side
				   // margins. For example, scale 1, width 200, a 1024 screen and no margins give
				   // 5.12.
				   scale.x =(sprite.scale.x/(bounds.extents.x*2))* screenWidth;			
				}   
			    if(stretchH){
				   float screenHeight= height-edge.x-edge.y;
				   scale.y =(sprite.scale.y/(bounds.extents.y*2))* screenHeight;			
				}   
				sprite.scale=scale;
				sprite.ForceBuild();
			}catch(System.Exception ex){
				msg = ex.ToString();			
			}
		}
	}
	
	Bounds mBounds=new Bounds();
	if(sprite!=null){
		// Read after any stretch, so the new size is used. Without a sprite the bounds are zero.
		mBounds = sprite.GetBounds();		
	}

	Vector3 pos=obj.transform.position;
 	// Center wins over Left and Right, and Middle over Upper and Below, because they are tested
 	// first.
 	if((align & AlignMode.Center)==AlignMode.Center){
		pos.x=width/2f;
	}else if((align & AlignMode.Left)==AlignMode.Left){
		pos.x=mBounds.extents.x-offset.x;
	}else if((align & AlignMode.Right)==AlignMode.Right){
		pos.x=width-mBounds.extents.x-offset.x;
	}	
	
	if((align & AlignMode.Middle)==AlignMode.Middle){
		pos.y=height/2f;
	}else if((align & AlignMode.Upper)==AlignMode.Upper){
		// Upper puts the sprite's top edge at the screen top, moved down by offset.y.
		pos.y=height-mBounds.extents.y-offset.y;
	}else if((align & AlignMode.Below)==AlignMode.Below){
		pos.y=mBounds.extents.y-offset.y;
	}
	obj.transform.position=pos;
	msg= pos.ToString();	
	return pos;	
 }
}
