/*
 * Holds one selected element: its GameObject, vertex group, controlling Polygon and ElementType.
 * Only the longer constructor sets stairsID and labelID, and neither sets rootId, so these
 * otherwise stay 0. Print joins the object's instance id, the object, the controller and the type
 * with commas, and needs both se and obj to be non-null.
 */
using UnityEngine;
using HomeTypeCore;

// 存储选中的Element元素
public class SelectedElement {
    public GameObject obj;		// 该Element GameObject
    public VectorIndex[] vis;	// 该Element顶点组
    public Polygon controller;	// 控制Element
    public ElementType type;		// 元素的类型

    public int rootId;			// in Label
    public int stairsID;		// 该Element的所属楼梯ID

    public int labelID;			// 设置分层的高度所属ID

    public SelectedElement(GameObject obj, VectorIndex[] vis, Polygon controller, ElementType type)
    {
        this.obj = obj;
        this.vis = vis;
        this.controller = controller;
        this.type = type;
    }

    public SelectedElement(GameObject obj, VectorIndex[] vis, Polygon controller, ElementType type, int stairsID, int labelID)
    {
        this.obj = obj;
        this.vis = vis;
        this.controller = controller;
        this.type = type;
        this.stairsID = stairsID;
        this.labelID = labelID;
    }

    public static string Print(SelectedElement se)
    {
        return se.obj.GetInstanceID() + "," + se.obj + "," + se.controller + "," + se.type;
    }

}
