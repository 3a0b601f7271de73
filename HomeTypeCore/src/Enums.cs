// HomeTypeCore enums, written from their callers. Names are a persisted format (ToString / Enum.Parse), so they
// are spelt as the callers spell them. A second spelling that the callers put into and test on the same variable
// is the same value. ToString gives one of the names of a value (not always the first-declared one); each parses back to it.
using System;

namespace HomeTypeCore
{
    // Plan-editor element kinds (ElementController.type, SelectedElement.type). PL_PolygonDraw tags wall lines
    // Segment and openings Door/Window, which ElementController tests as Line and Hole/HoleR.
    public enum ElementType
    {
        None, Empty, Point, Line, Face, Polygon, BigPolygon, Door, Window, Stairs, Label, Post, Ceiling, Floor, home, layer,
        none = None, point = Point, line = Line, Segment = Line, face = Face, polygon = Polygon,
        door = Door, Hole = Door, window = Window, HoleR = Window, stairs = Stairs, label = Label
    }

    // Names of the scene's cameras (ViewSceneController parses Camera.name, State.GetCurrentCamera compares it).
    public enum CameraName
    {
        MainView, BirdView, TopView, AloneView,
        topCamera, viewCamera, fixedCamera, perspCamera, cullingCamera,
        CameraMain, CameraAlone, CameraOrtho, CameraFirst, CameraFloating, Camera3D,
        MAIN_CAMERA, ALONE_CAMERA, HALF_ROTATE_CAMERA, NGUI_CAMERA,
        Camera_Perspective, Camera_SelectedPerspective, Camera_Bird, Camera_Camera_Bird, Bird,
        player, first_person, third_person, UGUI_Model
    }

    // Unity layer names (ToString feeds LayerMask.NameToLayer).
    public enum LayerName
    {
        Default, Bolck, Building, DoorWinodw, FaceObj, Facet, Floor, FloorModel, Furnish, FurnitureModel,
        Furniture_Invisible, Ground, InvisibleCollider, ItemBase, LightMaskSelectable, MOVEABLE, MeshCollider,
        Model, Model1, Model3DMesh, ModifyCore, NGUI, NGUIEventIntercept, NGUIShield, OBJECT, ObjectLevel, Obstacle,
        Pic, PolygonChild, PopUI, PreDeleteLayer, Ray, SceneObject, ShadowMaskSelectable, Sky, StackModel, Stairs,
        TargetContainer, UI_Level_2, UI_Popup, UI_Screen, UI_View_Plane, UI_Window, Wall, WallEditLevel, WallFace,
        WallLineObj, WallModel, Windows, buildLayer, ceiling, floorMeshC, object3DLayer, prefab, wallCeiling
    }

    // Plan-editor tool modes (CameraDesignController.currentOperate, parsed from toggle names). The editor's select
    // mode is set as selectObject (ClearOp) and Selecting (the select toggle) and tested as selectObject (Update) and
    // Select (ElementController); its move mode is set as Moving and handled as camera; ClearOp's none is the Empty
    // the tool panels wait for.
    public enum DesginOps
    {
        Empty, camera, selectObject, brushStraight, brushFree, door, window,
        dragHome, Stairs, Label, Post, Hole, HoleModify, Balcony, Texture, AddRoom, AmendRoom, HomeType,
        DisplayWindow, ExtendLine, LeftUp, TYPE_HOME_STENCILEDIT,
        stairs = Stairs, label = Label, post = Post, none = Empty, Select = selectObject, Selecting = selectObject,
        Move = camera, Moving = camera
    }

    // Plan-editor undo kinds; MOVE (a rotation with an angle) and Move (an offset) are different entries. The editor
    // pushes each step under its own name and DesignUndo undoes it under the name of its undo, with the data that
    // push records: a new polygon or a dropped template (NEW, DRAGHOME) is removed, an added point (ADDPOINT) taken
    // off the end, a closing (POINTEND) reopened, a deleted point, line or room (DELETEPOINT, DELETeLINE, DeletePoly)
    // put back, a changed length (MODLEN) and a rotation (MOVE) restored, a placed door or window (DOOR) removed.
    public enum DesignOperateType
    {
        AddPolygon, DeletePolygon, PastePolygon, AddLine, CloseLine, CloseLoop, RemoveLastPoint, RemovePoint,
        RemoveLine, MovePoint, MoveLine, Move, Rotate, RemoveHole, ChangeDoorDirction, ChangeWindowRate, ChangeIsLoop,
        NEW = AddPolygon, DRAGHOME = AddPolygon, ADDPOINT = RemoveLastPoint, POINTEND = CloseLoop, DELETEPOINT = AddLine,
        DELETeLINE = RemoveLine, DeletePoly = PastePolygon, MODLEN = MoveLine, MOVE = Rotate, DOOR = RemoveHole
    }

    // Door swing: one in/out bit and one hinge-side bit (ElementController swaps only the in/out bit); bit 2 (OUT)
    // turns the model 180 degrees (Model3D.AddRotationByDoorDirction). Top/Down: how a window opens.
    [Flags]
    public enum DoorDirction
    {
        inner = IN, BIN = IN, outter = OUT, BOUT = OUT, left = LEFT, right = RIGHT,
        NONE = 0, IN = 1, OUT = 2, LEFT = 4, RIGHT = 8, Top = 16, Down = 32, center = 64, Others = 128
    }

    // The plan editor places Door and Window, the catalogue Space (a window down to the floor) and Hole (a window in
    // the wall); Model3D cuts iDoor (a notch from the floor) and iWindow: the same kinds.
    public enum HoleType
    {
        Door, Window, Post, iWindow_Balcony, openDoor,
        iDoor = Door, Space = Door, iWindow = Window, Hole = Window
    }

    public enum PostType
    {
        Rectangle, Circular, rectangle = Rectangle, circular = Circular, CircularPost = Circular
    }

    // Database.GetRenderTypes / ParseRenderTypes read the first four; the submit window sets their other names.
    [Flags]
    public enum RenderTypes
    {
        VideoFrame = Animation, PanoramaFrame = Panorama, Stereogram = Stereo,
        None = 0, StaticFrame = 1, Animation = 2, Panorama = 4, Stereo = 8,
        ArchModel = 16, FloorModel = 32, CeilingModel = 64, FurnitureModel = 128
    }

    public enum FurnitureAnimType
    {
        NONE, REVOLVE, Lateral, DoorAnim, WindowAnim, WindowPermanent, StairAnim
    }

    // Catalogue item kinds: JSonManager sets Furniture/Material/Group/FixWindow/SkinRoom, the drag controllers
    // test the other names of the same kinds (Model is the name LoadObject's "type" carries, Utility.IsFurniture).
    public enum ImageDataType
    {
        Model, Material, Group, Window, Door, SkinRoom,
        ModelObject = Model, Furniture = Model, FixedMaterial = Material, FixedMterial = Material,
        GroupModel = Group, GroupModels = Group, FixWindow = Window, BackgroundSkin = SkinRoom
    }

    // InputFilter.mouseEvent; the older handlers name the same events LeftClick/Click, OnMouseDoubleClick and
    // KeyUp (right button released).
    public enum MouseEvent
    {
        Unused, SingleClick, DoubleClick, RightClick, LostFocus,
        LeftClick = SingleClick, Click = SingleClick, OnMouseDoubleClick = DoubleClick, KeyUp = RightClick
    }

    public enum ModifyType
    {
        ALL, Select, Up
    }

    [Flags]
    public enum AngleDefinition
    {
        Inner = 1, Outter = 2, Border = 4, Vectex = 8
    }
}
