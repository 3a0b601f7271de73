/*
 * Manages a panel of operation toggles: selecting one clears the others, turns the toggle's name
 * into a DesginOps operation and an optional index, and sets CameraDesignController's static
 * operation and placement parameters. Those parameters come from Database's default door, window,
 * stair or post tables. Toggle names therefore follow the form Operation_index. Once such an
 * operation has started, Update clears every toggle when the current operation returns to Empty.
 */
using HomeTypeCore;
using UnityEngine;

/// <summary>
/// 面板控制器（处理面板上按钮选择事件）
/// </summary>
public class ToggleGroupController : MonoBehaviour
{
    /// <summary>
    /// Each panel sets this through cType, and SetOperate uses it to choose which parameter setup
    /// runs; Empty and Staggered only get the brush.
    /// </summary>
    public enum PanelType
    {
        Empty = 0,
        Room = 1,
        Door = 2,
        Window = 3,
        Stairs = 4,
        Post = 5,
        Staggered = 6,
        Label = 7//底纹

    }
    public PanelType cType;
    public GUITexture brush;
    /// <summary>
    /// Start fills this once with the UIToggle of each direct child; deeper descendants are not
    /// included.
    /// </summary>
    private BetterList<UIToggle> toggles;

    /// <summary>
    /// 是否执行清除左侧选择菜单操作
    /// </summary>
    private bool agreeReset = false;
    void Update()
    {
        // Only SetOperate sets agreeReset, and only for panel types that also set currentOperate,
        // so the panel's toggles clear once that operation ends.
        if (agreeReset && CameraDesignController.currentOperate == DesginOps.Empty)
        {
            agreeReset = false;
            RemoveSelectAllToggles(null);
        }
    }

    void Start()
    {
        toggles = new BetterList<UIToggle>();
        foreach (Transform item in transform)
        {
            UIToggle toggle = item.GetComponent<UIToggle>();
            if (toggle != null)
            {
                toggles.Add(toggle);
            }
        }
    }

    public void TriggleEvent(GameObject obj)
    {
        Debug.Log("===========" + obj);
        UIToggle toggle = obj.GetComponent<UIToggle>();
        // Only a toggle that is not already on is handled; clicking an active one does nothing
        // here.
        if (toggle != null && !toggle.value)
        {
            // nguiEventIntercept is cleared before the new operation is set up.
            Database.nguiEventIntercept = false;
            SelectTarget(toggle);
        }
    }

    /// <summary>
    /// 当前选择指定按钮
    /// </summary>
    /// <param name="target"></param>
    private void SelectTarget(UIToggle target)
    {
        // Clearing the others first leaves the target as the only toggle in the list that is on.
        RemoveSelectAllToggles(target);
        if (!target.value)
        {
            Debug.Log(".========" + target + "," + target.value);
            target.value = true;
            SetOperate(target);
        }
    }

    /// <summary>
    /// 去除所有按钮的选择状态，noCahngeTarget按钮除外
    /// </summary>
    public void RemoveSelectAllToggles(UIToggle noCahngeTarget)
    {
        foreach (var toggle in toggles)
        {
            // Passing null clears every toggle, as Update does.
            if (!object.Equals(toggle, noCahngeTarget))
            {
                toggle.value = false;
            }
        }
    }

    /// <summary>
    /// 操作执行
    /// </summary>
    /// <param name="target"></param>
    private void SetOperate(UIToggle target)
    {
        // The name splits on underscores: for a toggle named Op_2, where Op is a DesginOps member,
        // dOps is Op and index is "2". Enum.Parse throws when the first part is not a member name.
        string[] strs = target.name.Split(new char[] { '_' });
        DesginOps dOps = (DesginOps)System.Enum.Parse(typeof(DesginOps), strs[0]);
        // A name without an underscore yields an empty index, which the door, window, stairs,
        // label and post branches cannot parse: int.Parse throws a FormatException.
        string index = strs.Length > 1 ? strs[1] : string.Empty;
        Debug.Log("???????????? " + dOps);

        if (cType == PanelType.Room)
        {
            agreeReset = true;
            CameraDesignController.currentOperate = dOps;
            // Adding or amending a room shows the brush texture and sets it as mouseFollow; any
            // other room operation stores the name's suffix as curHomeName.
            if (dOps == DesginOps.AddRoom || dOps == DesginOps.AmendRoom)
            {
                CameraDesignController.mouseFollow = brush;
                brush.gameObject.SetActive(true);
            }
            else if (index != null)
            {
                CameraDesignController.curHomeName = index;
            }
        }
        else if (cType == PanelType.Door)
        {
            agreeReset = true;
            CameraDesignController.currentOperate = dOps;
            SetDoorParam(int.Parse(index));
        }
        else if (cType == PanelType.Window)
        {
            agreeReset = true;
            CameraDesignController.currentOperate = dOps;
            SetWindowParam(int.Parse(index));
        }
        else if (cType == PanelType.Stairs)
        {
            agreeReset = true;
            CameraDesignController.currentOperate = dOps;
            SetStairsParam(int.Parse(index));
        }
        else if (cType == PanelType.Label)
        {
            agreeReset = true;
            CameraDesignController.currentOperate = dOps;
            SetLabelParam(int.Parse(index));
        }
        else if (cType == PanelType.Post)
        {
            agreeReset = true;
            CameraDesignController.currentOperate = dOps;
            SetPostParam(int.Parse(index));
        }
        else
        {
            // Panel types without their own branch leave currentOperate and agreeReset unchanged
            // and only show the brush.
            CameraDesignController.mouseFollow = brush;
            brush.gameObject.SetActive(true);
        }
    }

    private void SetDoorParam(int index)
    {
        // Door values are copied from Database.defaultDoors at the parsed index, so the index must
        // be within that list.
        CameraDesignController.curDWProperty = new DoorWindowProperty()
        {
            width = Database.defaultDoors[index].width,
            height = Database.defaultDoors[index].height,
            rise = Database.defaultDoors[index].rise,
            mid = "abc",
            modelurl = Database.defaultDoors[index].url,
            maturls = Database.defaultDoors[index].maturls,
            iconMatResource = Database.defaultDoors[index].iconMatResource,
            mnames = Database.defaultDoors[index].mnames,
            animType = FurnitureAnimType.DoorAnim,
            setLayer = LayerName.ItemBase,
            dirction = Database.defaultDoors[index].dirction
        };
        // Any mouse-follow texture is hidden and its inset is moved to the origin, with the
        // previous x and y used as width and height.
        if (CameraDesignController.mouseFollow != null)
        {
            CameraDesignController.mouseFollow.gameObject.SetActive(false);
            CameraDesignController.mouseFollow.pixelInset = new Rect(0, 0, CameraDesignController.mouseFollow.pixelInset.x, CameraDesignController.mouseFollow.pixelInset.y);
        }
    }

    private void SetWindowParam(int index)
    {
        // Works like the door setup but reads from defaultWindows, uses the window animation and
        // sets no direction.
        CameraDesignController.curDWProperty = new DoorWindowProperty()
        {
            width = Database.defaultWindows[index].width,
            height = Database.defaultWindows[index].height,
            rise = Database.defaultWindows[index].rise,
            mid = "edf",
            modelurl = Database.defaultWindows[index].url,
            maturls = Database.defaultWindows[index].maturls,
            iconMatResource = Database.defaultWindows[index].iconMatResource,
            mnames = Database.defaultWindows[index].mnames,
            animType = FurnitureAnimType.WindowAnim,
            setLayer = LayerName.ItemBase
        };
        if (CameraDesignController.mouseFollow != null)
        {
            CameraDesignController.mouseFollow.gameObject.SetActive(false);
            CameraDesignController.mouseFollow.pixelInset = new Rect(0, 0, CameraDesignController.mouseFollow.pixelInset.x, CameraDesignController.mouseFollow.pixelInset.y);
        }
    }

    private void SetStairsParam(int index)
    {
        // Stairs have two parts, a step and a base, each with its own size and model URL.
        DoorWindowProperty dw = new DoorWindowProperty();
        dw.width = Database.defaultStairs[index].width;
        dw.height = Database.defaultStairs[index].height;
        dw.length = Database.defaultStairs[index].length;
        dw.rise = Database.defaultStairs[index].rise;
        dw.mid = "Step";
        dw.modelurl = Database.defaultStairs[index].url;
        dw.maturls = Database.defaultStairs[index].maturls;
        dw.iconMatResource = Database.defaultStairs[index].iconMatResource;

        dw.width2 = Database.defaultStairs[index].width2;
        dw.height2 = Database.defaultStairs[index].height2;
        dw.length2 = Database.defaultStairs[index].length2;
        dw.rise2 = Database.defaultStairs[index].rise2;
        dw.mid2 = "Base";
        dw.modelurl2 = Database.defaultStairs[index].url2;
        dw.mnames = Database.defaultStairs[index].mnames;

        dw.animType = FurnitureAnimType.StairAnim;
        dw.setLayer = LayerName.ItemBase;
        dw.drawRect = new Rect();
        dw.drawRect.width = dw.width;
        // The step count is the current layer height divided by the rise, truncated: a 3.0 height
        // with a 0.25 rise gives 12 steps, and with a length of 0.3 the drawn rectangle is 12 ×
        // 0.3 = 3.6 long. A rise of 0 skips the division and leaves tilingNum unchanged.
        if (dw.rise != 0)
        {
            dw.tilingNum = (int)(Database.layerHeights[Database.curBuildLayer] / dw.rise);
        }
        dw.drawRect.height = dw.tilingNum * dw.length;
        Debug.Log(dw.rise);
        Debug.Log(dw.tilingNum);
        CameraDesignController.curDWProperty = dw;
    }

    private void SetLabelParam(int index)
    {
        // Labels use no default table; index 3, for example, gives the material resource
        // LabelMaterial_3 and mid "3".
        CameraDesignController.curDWProperty = new DoorWindowProperty()
        {
            iconMatResource = "LabelMaterial_" + index,
            mid = index.ToString(),
        };
    }

    private void SetPostParam(int index)
    {
        DoorWindowProperty dw = new DoorWindowProperty();
        dw.width = Database.defaultPost[index].width;
        dw.height = Database.defaultPost[index].height;
        dw.length = Database.defaultPost[index].length;
        dw.rise = Database.defaultPost[index].rise;
        dw.modelurl = Database.defaultPost[index].url;
        dw.mid = "Post";
        dw.iconMatResource = Database.defaultPost[index].iconMatResource;
        dw.radius = Database.defaultPost[index].radius;
        dw.postType = Database.defaultPost[index].postType;
        // The post's footprint rectangle is its width by its length, so width 0.4 and length 0.4
        // give a 0.4 × 0.4 square.
        dw.drawRect = new Rect();
        dw.drawRect.width = dw.width;
        dw.drawRect.height = dw.length;
        Debug.Log("dwp.iconMatResource " + dw.iconMatResource);
        Debug.Log(dw.drawRect);
        CameraDesignController.curDWProperty = dw;
    }
}
