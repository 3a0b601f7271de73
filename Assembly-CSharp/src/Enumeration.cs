using UnityEngine;

public enum OpenFileType {

	Empty = 0,
	None = 0,	// no file type chosen
	Exist = 1,	// 已存储户型
	Myself = 2,	// 自已的户型文件 --- 任意 path ...
 }

public enum FileBrowserType {
	File,
	Directory,
}

public enum RenderButtonType {
	Ogg = 0,
	Static =1,
	Pano =2,
}

public enum ViewType {
	Ogg = 0,
	Static = 1,
	Pano = 2,
}

/// <summary>
/// Numeric values may be stored or compared elsewhere, so existing members keep their numbers.
/// </summary>
public enum ViewModeName {
	Empty = 0,
	NormalView = 1,
	BirdView = 2,
	RoomView = 3,
	TopView = 4,
	AloneView = 5,	// select one object
	TripView = 6,
}

public enum FaceTypeName {
	Empty = 0,
	Face_Full = 1,
	Face_Balcony = 2,
	Face_Sub = 3,
	wall_inner = 4,
	wall_outer = 5,
	wall_footLine = 6,
}

internal struct ObjMaterial {
	//object materialName
	public string name;
	//材质的关联贴图名字
	public string textureName;
	//材质的关联贴图 Tiling
	public string textureTiling;
}

public enum AnimTypeEnum {
	Empty = 0,
	Rotation = 1,
	Move = 2,
	x = 3,
	y = 4,
	z = 5,
}

public enum HomeTypeDataState {
	Empty = 0,
	NoFace		= 1,
	Error  = 2,
	Success = 3,
	// HandleHomeTypeData reports a plan without rooms as Empty, which both names test for.
	Invalid = Empty,
	NoContent = Empty,
}

public enum HoleState {
	Empty = 0,
	Inside = 1,
	Outside = 2,
	Border = 3,
}

public enum SelectElementType {
	Empty = 0,
	ModelObject , 
	Material ,
}

public enum RotationAxes
{
    MouseXAndY = 0,
    MouseX = 1,
    MouseY = 2
}

public enum AtPosition {
	Empty = 0, AtWall = 1, AtCeiling = 2, AtFloor = 3, AtOther = 4
}

/// <summary>
/// The flags occupy bits 24 to 26, leaving the lower 24 bits free for other data in the same int.
/// </summary>
[System.FlagsAttribute]
public enum tk2dTileFlags {
    None = 0, // No flags
    FlipX = 1 << 24,
    FlipY = 1 << 25,
    Rot90 = 1 << 26
}

public enum TagType {
	Empty = 0,
	Furnishing  , // 家具  cube  border isn't fit
	Ornament ,    // 饰品  包括卡片吧 ...  cube  border isn't fit
	BuildingMaterials ,  // 壁板，地板材料    
	Background ,   // 背景 墙 地 fit
}

public enum PolyPositionState
{
	Empty = 0,
	OutsideSeparate,
	OutsideAdjoin,
	InsideSeparate,
	InsideAdjoin,
	Overlapping,
	ReverseInsideAdjoin,
}

/// <summary>
/// Operations applied to two polygons; the first is the subject and the second the clip.
/// </summary>
public enum SegmentClipType
{
	ctIntersection,   // The interection of the two polygons
	ctUnion,	      // The union of the two polygons
	ctDifference,     // The difference of the two polygons, i.e. as the first polygon less NOT overlapping areas of the second suubteet
	ctXor,            // An exculsive or of the two polygons, i.e it will be as the union less the overlapping areas of the two polygons
};

/// <summary>
/// Loop closes back on its start point and NoLoop does not.
/// </summary>
public enum SegmentType
{
	Loop,       // 循环 （径向 或者 Mesh 的循环拉伸）A polygon that url , an url that !!start point == end point!
	NoLoop,		// 不循环 ( url 类型 ... 栅格 遇到障碍) A sequence of contiguous contour poins describing an url , an url that !!start point != end point!
	Subject,   // A polygon points that is not loop
	Clip       // A polygon points this is loop
}
