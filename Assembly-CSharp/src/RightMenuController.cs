/*
 * Shows a right-click menu for skirting-line walls and ceiling objects and turns the user's choice
 * into semicolon-separated commands sent through sendComm. PopRightMenu classifies the clicked
 * collider, loads a matching prefab as the menu content, keeps the menu inside the screen and sets
 * the title that OnGUI draws. OnOK then reads that content. It either sends a skirting-height
 * change or asks AddTiling or DeleteTiling for a command. The type, currentObj and content fields
 * set by PopRightMenu must be in place before OnOK runs. Adding tiles subscribes to
 * CommScript.CeilingTilingEvent, so that once the batch load reports back, the clicked object is
 * selected and deleted.
 */
using System;
using UnityEngine;
using HomeTypeCore;

/// <summary>
/// 右键菜单
/// </summary>
public class RightMenuController : MonoBehaviour
{
    /// <summary>
    /// Empty means the collider gets no menu, and PopRightMenu returns early.
    /// </summary>
    public enum PopType
    {
        Empty,
        ModifyFootLineHeight,//修改踢脚线高度
        Ceiling//天花板平铺
    }

    public SignalSends sendComm;

    /// <summary>
    /// Read once in Awake and compared against screen pixels when clamping the menu.
    /// </summary>
    private Vector2 menuSize;//菜单尺寸
    private Rect ScreenRect;//屏幕矩形

    private Rect titleRect;
    private string windowTitle = string.Empty;

    private GameObject currentObj;
    private GameObject content;

    private PopType type;

    void Awake()
    {
        menuSize = GetComponent<tk2dSlicedSprite>().dimensions;//菜单尺寸
        // Captured once, so later resolution changes are not reflected.
        ScreenRect = new Rect(0, 0, Screen.width, Screen.height);//整个屏幕矩形
    }

    //绘制菜单项文本
    void OnGUI()
    {
        GUI.Label(titleRect, windowTitle);
    }

    /// <param name="mousePosition">右击的位置</param>
    /// <param name="collider">相应右键菜单的对象</param>
    public void PopRightMenu(Vector3 mousePosition, Collider collider)
    {
        Debug.Log(collider);
        // GetType also sets windowTitle as a side effect.
        type = GetType(collider);
        if (type == PopType.Empty)
        {
            return;
        }
        currentObj = collider.gameObject;
        LoadFrefab(type);
        this.gameObject.SetActive(true);
        Vector3 position = this.gameObject.transform.position;

        
        // Only x and y follow the mouse; z keeps the menu's own depth.
        position.x = mousePosition.x;
        position.y = mousePosition.y;

        
        Debug.Log("????????????" + this.gameObject.activeSelf);
        // Mouse y counts up from the bottom, while Rect counts down from the top. With screen
        // height 768, mouse y 100 and menu height 200, the top is 668 and yMax is 868, so the
        // bottom check below fires.
        Rect thisRect = new Rect(position.x, Screen.height - position.y, menuSize.x, menuSize.y);//菜单屏幕矩形
        if (ScreenRect.xMax - thisRect.xMax < 0)//超出右边界
        {
            // Opens the menu to the left of the cursor instead.
            position.x -= menuSize.x;
        }
        if (ScreenRect.yMax - thisRect.yMax < 0)
        {

            // Raises the menu by its height; in the example, y becomes 300, so its GUI top is 468
            // and its bottom is 668.
            position.y += menuSize.y;
        }
        this.gameObject.transform.position = position;
        // The title sits 10 px inside the menu's top-left corner, in GUI coordinates.
        titleRect = new Rect(position.x + 10, Screen.height - position.y + 10, 100, 30);
    }

    public PopType GetType(Collider collider)
    {
        PopType type = PopType.Empty;
        // Matches any collider whose name contains the skirting-line marker.
        if (collider.name.IndexOf("wall_footLine") >= 0)//修改踢脚线高度
        {
            type = PopType.ModifyFootLineHeight;
            windowTitle = "修改脚线高度";
        }
        else
        {
            // A collider without a parent throws here; the exception is logged and the type stays
            // Empty.
            try
            {
                //天花板
                ObjectData od = collider.transform.parent.GetComponent<ObjectData>();
                if (od != null)
                {
                    // Only posFlag "3" yields Ceiling, but the ceiling title is set for any object
                    // that has ObjectData.
                    if (od.lp.posFlag == "3")//贴墙
                    {
                        type = PopType.Ceiling;
                    }
                    windowTitle = "平铺天花板";
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }
        return type;
    }

    private void LoadFrefab(PopType type)
    {
        if (content != null)
        {
            // Removes the previous content first, so the menu holds at most one content child.
            DestroyImmediate(content);
        }
        string path = string.Empty;
        if (type == PopType.ModifyFootLineHeight)
        {
            path = "Prefabs/ModifyFootHeight";
        }
        else if (type == PopType.Ceiling)
        {
            path = "Prefabs/TilingCeiling";
        }

        if (!string.IsNullOrEmpty(path))
        {
            // The path is relative to a Resources folder; the clone is parented to the menu so
            // OnClickTitle can destroy it.
            content = Instantiate(Resources.Load(path)) as GameObject;
            content.transform.parent = this.transform;
            Debug.Log("content=" + content);
        }
    }

    /// <summary>
    /// 当鼠标点击菜单项时隐藏菜单
    /// </summary>
    public void OnClickTitle()
    {
        if (content != null)
        {
            DestroyImmediate(content);
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 确定
    /// </summary>
    private void OnOK()
    {
        // Returns quietly when no menu was opened for an object.
        if (currentObj == null)
        {
            return;
        }
        string command = string.Empty;
        if (type == PopType.ModifyFootLineHeight)
        {
            // The url and mid slots are "_"; homeId comes from the parent's name and wallName from
            // the clicked object.
            command = "command=modifyFootLine";
            command += ";url=_";
            command += ";mid=_";
            command += ";objectId=" + currentObj.GetInstanceID().ToString();
            command += ";homeId=" + currentObj.transform.parent.name;
            command += ";wallName=" + currentObj.name;
            // The slider value is divided by 100, e.g. 12 becomes 0.12.
            float value = content.GetComponent<ModifyFootHeight>().Value / 100f;
            command += ";value=" + value;
            Debug.Log("修改高度" + value);
        }
        else if (type == PopType.Ceiling)
        {
            TilingCeiling.Type t = content.GetComponent<TilingCeiling>().type;
            Debug.Log(t);
            if (t == TilingCeiling.Type.Add)
            {
                command = AddTiling();
            }
            else if (t == TilingCeiling.Type.Delete)
            {
                command = DeleteTiling();
            }
        }

        Debug.Log(command);

        this.sendComm.SendSigna(this, command);
    }

    /// <summary>
    /// Returns an empty string when the object has no adhere id or the adhere objects cannot be
    /// found.
    /// </summary>
    private string AddTiling()
    {
        string tilingCommands = string.Empty;

        GameObject parentP=null,adhereP=null;
        
        string adhereID = currentObj.GetComponent<ModelData>().adhere;
        if (!string.IsNullOrEmpty(adhereID))
        {
            Utility.FindAdhereObjects(adhereID, out parentP, out adhereP);
        }
        if (parentP != null && adhereP != null)
        {
            Vector3 scale = Vector3.one;
            LoadParams lp = currentObj.transform.parent.GetComponent<ObjectData>().lp;

            // The room area comes from the adhere object's world-space renderer bounds and the
            // tile size from the module's unitBounds. The clicked object's height fixes y, and
            // CalculateTiling also outputs one shared scale.
            Bounds roomBounds = adhereP.renderer.bounds;
            Bounds moduleBounds = currentObj.transform.parent.GetComponent<ObjectData>().unitBounds;
            Vector3[] vec3s = Utility.CalculateTiling(roomBounds, moduleBounds,currentObj.transform.position.y, out scale);

            
            // Each tile adds a content=(...) segment that repeats mid, url, adhere, rotation and
            // scale and differs only in position.
            tilingCommands  ="command=BatchLoad;";
            foreach (Vector3 v in vec3s)
            {
                tilingCommands += "content=(mid=" + lp.mid +
                                ";url=" + lp.url +
                                ";adhere=" + currentObj.GetComponent<ModelData>().adhere +
                                ";position=" + HomeTypeCore.Utility.Vector3ToString(v, Database.floatPrecision) +
                                ";rotation=" + lp.rotation +
                                ";scale=" + HomeTypeCore.Utility.Vector3ToString(scale, Database.floatPrecision) +
                                ");";
            }
            Database.batchReturnInfo = "Ceiling_Tiling_Success_Batch";
            CommScript comm = (CommScript)FindObjectOfType(typeof(CommScript));
            if (comm != null)
            {
                // Without a CommScript, no handler is added and the clicked object is never
                // deleted.
                comm.CeilingTilingEvent += OnCeilingTilingComplete;
            }
        }
        return tilingCommands;
    }

    /// <summary>
    /// Unsubscribes on its first call, so each AddTiling produces one deletion.
    /// </summary>
    void OnCeilingTilingComplete(object sender,string info)
    {
        CommScript comm = (CommScript)FindObjectOfType(typeof(CommScript));
        if (comm != null)
        {
            comm.CeilingTilingEvent -= OnCeilingTilingComplete;
        }
        Debug.Log("here....");
        SelectedObject so = new SelectedObject();
        // Selects the clicked template object, so the new tiles replace it. This relies on
        // currentObj not having changed since AddTiling.
        so.container = currentObj.transform.parent.gameObject;
        so.model = currentObj;
        so.modeBounds = null;
        Database.selectedObjects.Add(so);

        string cmd = "command=Delete;type=selected;";
        this.sendComm.SendSigna(this, cmd);
    }

    /// <summary>
    /// Adds every sibling that shares the clicked object's adhere id, the clicked object included,
    /// to the existing selection. Each child needs a ModelData.
    /// </summary>
    private string DeleteTiling()
    {
        string adhereID = currentObj.GetComponent<ModelData>().adhere;
        Transform go_parent = currentObj.transform.parent;
       
        foreach (Transform go_child in go_parent.transform)
        {
            
            Debug.Log(go_child.GetComponent<ModelData>().adhere+","+adhereID);
            if (go_child.GetComponent<ModelData>().adhere == adhereID)
            {
                SelectedObject so = new SelectedObject();
                so.container = go_parent.gameObject;
                so.model = go_child.gameObject;
                so.modeBounds = null;
                Database.selectedObjects.Add(so);
            }
        }
        // Deletes the whole selection, with the extra speed=fast flag.
        string cmd = "command=Delete;type=selected;speed=fast;";
        return cmd;
    }
   
}
