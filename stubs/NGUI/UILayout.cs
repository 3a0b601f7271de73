// Stand-in for NGUI's UIGrid, UITable, UIScrollView and UIScrollBar (NGUI 3.x API surface used by this project); positions are computed for real.
using System.Collections.Generic;
using UnityEngine;

// The stand-in's own base of UIGrid and UITable (not an NGUI type): children are laid out on Start and when
// repositionNow is set.
public abstract class UILayoutContainer : UIWidgetContainer
{
    public bool sorted;
    public bool hideInactive = true;
    public bool repositionNow;

    protected void Start()
    {
        Reposition();
    }

    protected void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public abstract void Reposition();
}

public class UIGrid : UILayoutContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    // Cells run along the arrangement, maxPerLine (0: no limit) to a line, lines going down or right.
    public override void Reposition()
    {
        int x = 0, y = 0;
        foreach (Transform t in NGUITools.GetChildList(transform, !hideInactive, sorted))
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

public class UITable : UILayoutContainer
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    // Children fill rows of `columns` cells (0: one row) going down; a column is as wide as its widest child,
    // a row as high as its highest, each cell padded on every side.
    public override void Reposition()
    {
        List<Transform> children = NGUITools.GetChildList(transform, !hideInactive, sorted);
        int cols = columns > 0 ? columns : Mathf.Max(1, children.Count);
        Bounds[] bounds = new Bounds[children.Count];
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[(children.Count + cols - 1) / cols];
        for (int i = 0; i < children.Count; i++)
        {
            bounds[i] = NGUITools.CalculateRelativeWidgetBounds(transform, children[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
        }
        float x = 0f, y = 0f;
        for (int i = 0; i < children.Count; i++)
        {
            if (i > 0 && i % cols == 0)
            {
                x = 0f;
                y += rowHeight[i / cols - 1] + padding.y * 2f;
            }
            Transform t = children[i];
            Vector3 p = t.localPosition;
            p.x += x + padding.x - bounds[i].min.x;
            p.y += -y - padding.y - bounds[i].max.y;
            t.localPosition = p;
            x += colWidth[i % cols] + padding.x * 2f;
        }
    }
}

public class UIScrollBar : UIWidgetContainer
{
    float mValue;
    public float barSize = 1f;

    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }

    // Redraws the thumb in NGUI; nothing is drawn here.
    public void ForceUpdate()
    {
    }
}

// The content is the widgets under this object; the view is the clip region of the UIPanel on it.
public class UIScrollView : MonoBehaviour
{
    public UIScrollBar horizontalScrollBar;
    public UIScrollBar verticalScrollBar;

    // Sets the bars from where the view is over the content.
    public void UpdateScrollbars(bool recalculateBounds)
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel == null) return;
        Bounds b = NGUITools.CalculateRelativeWidgetBounds(transform, transform);
        Rect view = View(panel);
        if (horizontalScrollBar != null) SetBar(horizontalScrollBar, b.size.x, view.width, view.xMin - b.min.x);
        if (verticalScrollBar != null) SetBar(verticalScrollBar, b.size.y, view.height, b.max.y - view.yMax);
    }

    static void SetBar(UIScrollBar bar, float content, float view, float offset)
    {
        bar.barSize = content > view ? view / content : 1f;
        bar.value = content > view ? offset / (content - view) : 0f;
    }

    // Moves the content so the view is where the bars say (the panel moves one way, its clip the other).
    public void UpdatePosition()
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel == null) return;
        Bounds b = NGUITools.CalculateRelativeWidgetBounds(transform, transform);
        Rect view = View(panel);
        Vector2 shift = Vector2.zero;
        if (horizontalScrollBar != null) shift.x = b.min.x + horizontalScrollBar.value * Mathf.Max(0f, b.size.x - view.width) - view.xMin;
        if (verticalScrollBar != null) shift.y = b.max.y - verticalScrollBar.value * Mathf.Max(0f, b.size.y - view.height) - view.yMax;
        panel.clipOffset += shift;
        transform.localPosition -= new Vector3(shift.x, shift.y, 0f);
    }

    static Rect View(UIPanel panel)
    {
        Vector4 c = panel.baseClipRegion;
        return new Rect(c.x + panel.clipOffset.x - c.z * 0.5f, c.y + panel.clipOffset.y - c.w * 0.5f, c.z, c.w);
    }
}
