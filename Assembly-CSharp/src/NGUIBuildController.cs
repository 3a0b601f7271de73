/*
 * Manages building floors: lData holds one entry per floor, Database.layerHeights one height per
 * floor, and Database.curBuildLayer indexes both as the current floor. The popup list shows floor
 * names built from Database.layerNumers. Adding or deleting a floor shifts the floor number of
 * every polygon above the current one in CameraDesignController, then refreshes the list, the
 * height input and the total label. Init must be called after Awake, since Awake creates lData and
 * finds the camera and message controllers.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUIBuildController : MonoBehaviour
{
    public UIPopupList list;
    public GameObject uiAdd;
    public GameObject uiDelete;
    public UIInput input;
    public UILabel label;

    private List<int> lData;
    public List<string> contentList;

    private CameraDesignController cameraDesignController;
    private NGUICommUIController commController;

    void Awake()
    {
        cameraDesignController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
        commController = FindObjectOfType<NGUICommUIController>();

        lData = new List<int>();
    }

    /// <summary>
    /// Appends total entries without clearing lData, so a second call adds floors to the ones
    /// already there.
    /// </summary>
    public void Init(int total)
    {
        Debug.Log("Init Init Init Init Init Init Init Init Init Init===" + total);
        for (int i = 0; i < total; i++)
        {
            lData.Add(i);
        }

        Refresh();
        RefreshInput();
        SetLabel();
    }

    /// <summary>
    /// 更新ui
    /// </summary>
    private void Refresh()
    {
        // Any exception here, such as curBuildLayer being past the end of contentList, is caught
        // and ignored, which also skips GetAllArea.
        try
        {
            contentList = ModifyData(lData);
            Debug.Log(Database.curBuildLayer);
            list.value = contentList[Database.curBuildLayer];
            cameraDesignController.GetAllArea();
        }
        catch { }
    }

    /// <summary>
    /// 更新高度
    /// </summary>
    private void RefreshInput()
    {
        // Shows the current floor's height with two decimals, e.g. 3 becomes 3.00.
        input.value = Database.layerHeights[Database.curBuildLayer].ToString("f2");
        cameraDesignController.RefreshStairsLength();
        cameraDesignController.RefreshDefaultLightHeight();
    }

    /// <summary>
    /// 点击提交按钮时，在input onSubmit事件触发时
    /// </summary>
    public void OnInputSubmit()
    {
        RefreshInput();
    }

    /// <summary>
    /// 当输入发生改变后，在input onChange事件触发时
    /// </summary>
    public void OnInputChange()
    {
        try
        {
            // Text that does not parse is ignored; a parsed value is clamped between
            // Database.minLayerHeight and maxLayerHeight before it is stored, so typing a value
            // above the maximum stores the maximum.
            float height = float.Parse(input.value);
            height = Mathf.Clamp(height, Database.minLayerHeight, Database.maxLayerHeight);
            Database.layerHeights[Database.curBuildLayer] = height;
        }
        catch {}
    }

    /// <summary>
    /// 设定当前楼层101
    /// </summary>
    public void ListChange()
    {
        // Maps the chosen label back to its floor index; an unknown label leaves the current floor
        // unchanged.
        int i = contentList.IndexOf(list.value);
        if (i != -1)
        {
            Database.curBuildLayer = i;

            cameraDesignController.ShowHidePolygonsByLayer();
            cameraDesignController.GetAllArea();
            RefreshInput();
        }
    }

    /// <summary>
    /// 添加层
    /// </summary>
    public void Add()
    {
        cameraDesignController.CancelSelectElement(); //添加、删除楼层时取消当前选中元素
        // Comparing counts before and after lets totalBuilder rise only when the floor limit did
        // not block the insert.
        int countBefore = lData.Count;
        AddPolyonsLayer();
        if (lData.Count > countBefore)
            Database.totalBuilder++;
    }

    /// <summary>
    /// 删除层
    /// </summary>
    public void Delete()
    {
        cameraDesignController.CancelSelectElement(); //添加、删除楼层时取消当前选中元素
        // totalBuilder drops only when a floor was really removed, not when deleting the last
        // remaining floor was refused.
        int countBefore = lData.Count;
        DeletePolyonsLayer();
        if (lData.Count < countBefore)
            Database.totalBuilder--;
    }

    /// <summary>
    /// 添加本层以上的关联到上一层
    /// </summary>
    private void AddPolyonsLayer()
    {
        // Refuses the insert with a warning message once one more floor would exceed
        // Database.layerLimit.
        if (lData.Count + 1 > Database.layerLimit)
        {
            commController.v_joy = false;
            commController.v_angry = false;
            commController.v_warn = true;
            commController.v_message = "本系统只支持" + Database.layerLimit + "层！";
            commController.v_cancelbutton = false;
            commController.SetState(NGUICommUIController.UIState.Normal);
            commController.SetState(NGUICommUIController.UIState.VersatileMessage);
            return;
        }

        //先取出比本层大的所有层
        List<Polygon> pGreater = Utility.GetPolygonsFromLayerGreater(cameraDesignController.polygons, Database.curBuildLayer);
        if (pGreater.Count > 0)
        {
            Debug.Log("是插入！！" + Database.curBuildLayer + "," + lData.Count);
            foreach (Polygon polygon in pGreater)
            {
                polygon.buildLayer = polygon.buildLayer + 1;
            }
        }

        // Example with floors 0, 1, 2 and current floor 1: polygons on floor 2 move to 3, a new
        // entry is inserted at index 2 with the default height, copies of floor 1's polygons are
        // added, and the current floor becomes 2.
        lData.Insert(Database.curBuildLayer + 1, 0);
        Database.layerHeights.Insert(Database.curBuildLayer + 1, Database.defaultLayerHeight);
        // Rewrites lData to 0..Count-1 after the insert, so each value matches its position again.
        for (int i = 0; i < lData.Count; i++)
        { lData[i] = i; }

        List<Polygon> p = Utility.GetPolygonsFromLayer(cameraDesignController.polygons, Database.curBuildLayer);
        if (p.Count > 0)
        {
            foreach (Polygon polygon in p)
            {
                cameraDesignController.polygons.Add(Polygon.Copy(polygon));//添加层时将下层轮廓复制到当前新增加层
            }
        }
        // Moves to the newly inserted floor before the list and label are refreshed.
        Database.curBuildLayer++;

        Refresh();
        commController.SetSweepInfo("创建第" + Database.layerNumers[Database.curBuildLayer] + "层");//创建第**层
        SetLabel();
    }

    /// <summary>
    /// 删除关联层
    /// </summary>
    private void DeletePolyonsLayer()
    {
        if (lData.Count == 1)
        {
            commController.v_joy = false;
            commController.v_angry = false;
            commController.v_warn = true;
            commController.v_message = "不能删除基本层！";
            commController.v_cancelbutton = false;
            commController.SetState(NGUICommUIController.UIState.Normal);
            commController.SetState(NGUICommUIController.UIState.VersatileMessage);
            return; //最少还有一层
        }

        // Removes the current floor's entry and height first; polygons still on that floor are
        // then deleted one by one by making each the static selection and calling OnDelete.
        lData.RemoveAt(Database.curBuildLayer);
        Database.layerHeights.RemoveAt(Database.curBuildLayer);
        //先取出当前层所有的轮廓并删除
        List<Polygon> p = Utility.GetPolygonsFromLayer(cameraDesignController.polygons, Database.curBuildLayer);
        if (p.Count > 0)
        {
            foreach (Polygon polygon in p)
            {
                CameraDesignController.selected = new SelectedElement(null, null, polygon, HomeTypeCore.ElementType.Polygon, 0, 0);
                cameraDesignController.OnDelete();
            }
        }

        //再将其他下一层及以上的层号减1
        List<Polygon> pGreater = Utility.GetPolygonsFromLayerGreater(cameraDesignController.polygons, Database.curBuildLayer);
        if (pGreater.Count > 0)
        {
            Debug.Log("是中间删除层！！" + Database.curBuildLayer + "," + lData.Count);
            foreach (Polygon polygon in pGreater)
            {
                polygon.buildLayer = polygon.buildLayer - 1;
            }
        }

        // Example with floors 0, 1, 2 and current floor 1: floor 1's polygons are deleted, floor
        // 2's polygons move to 1, and the current floor becomes 0; deleting floor 0 keeps the
        // index at 0.
        if (Database.curBuildLayer != 0)
            Database.curBuildLayer--;

        Refresh();
        RefreshInput();
        // When the current floor was moved down by one, index curBuildLayer + 1 names the floor
        // that was removed.
        commController.SetSweepInfo("删除第" + Database.layerNumers[Database.curBuildLayer + 1] + "层");//删除第**层
        SetLabel();
    }

    /// <summary>
    /// 从lData中取出所有101，放入contentList中
    /// </summary>
    /// <param name="ls">lData</param>
    /// <returns>contentList</returns>
    private List<string> ModifyData(List<int> ls)
    {
        // Only the count of ls is used; position j gets its name from Database.layerNumers[j], so
        // the list has one entry per floor.
        List<string> contents = new List<string>();
        for (int j = 0; j < ls.Count; j++)
        {
            contents.Add("第" + Database.layerNumers[j] + "层");
        }
        return contents;
    }

    public void SetLabel()
    {
        // The total comes from the number of heights, e.g. three heights show the name at
        // layerNumers[2].
        label.text = "共" + Database.layerNumers[Database.layerHeights.Count - 1] + "层";
    }
}
