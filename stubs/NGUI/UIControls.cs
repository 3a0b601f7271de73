// Stand-in for NGUI's UIWidgetContainer, UIButtonColor, UIButton, UIToggle, UIInput, UIPopupList (with the company's additions), UIEventListener, UIEventTrigger and UIDragDropItem (NGUI 3.x API surface used by this project). UICamera's messages (OnClick, OnDoubleClick, OnHover, OnPress, OnScroll, OnDragStart/OnDrag/OnDragEnd) drive them.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    public Color defaultColor = Color.white;
    public Color hover = Color.white;
    public Color pressed = Color.gray;
    public Color disabledColor = Color.gray;
    [field: System.NonSerialized] public State state { get; private set; }

    // Tints the widget on this object with the colour of the state.
    public virtual void SetState(State state, bool instant)
    {
        // The colour is applied at once and the instant argument is ignored; NGUI instead tweens
        // the colour over the button's duration unless instant is true.
        this.state = state;
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : defaultColor;
    }

    protected void OnHover(bool isOver)
    {
        if (enabled) SetState(isOver ? State.Hover : State.Normal, false);
    }

    protected void OnPress(bool isPressed)
    {
        if (enabled) SetState(isPressed ? State.Pressed : State.Normal, false);
    }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>
    /// Here isEnabled only reads and switches the script's own enabled flag and never looks at a
    /// collider; in NGUI the getter also needs an enabled collider, and the setter switches that
    /// collider.
    /// </summary>
    public bool isEnabled
    {
        get { return enabled; }
        set
        {
            enabled = value;
            SetState(value ? State.Normal : State.Disabled, true);
        }
    }

    public void SetState(State state)
    {
        SetState(state, false);
    }

    public void SetState(int state)
    {
        SetState((State)state, false);
    }

    protected void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIToggle : UIWidgetContainer
{
    public int group;
    public bool optionCanBeNone;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [System.NonSerialized] bool mValue;
    [System.NonSerialized] bool mStarted;

    // Before Start the value is only remembered; Start applies it and runs onChange. In a group, a toggle
    // can't be turned off by hand unless optionCanBeNone: only turning another one on turns it off.
    public bool value
    {
        get { return mStarted ? mValue : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    protected void Start()
    {
        if (mStarted) return;
        mStarted = true;
        mValue = !startsActive;
        Set(startsActive);
    }

    void Set(bool state)
    {
        if (mValue == state) return;
        if (state && group != 0)
        {
            foreach (Object o in FindObjectsOfType(typeof(UIToggle)))
            {
                UIToggle t = (UIToggle)o;
                if (t != this && t.group == group && t.mStarted) t.Set(false);
            }
        }
        mValue = state;
        EventDelegate.Execute(onChange);
    }

    protected void OnClick()
    {
        if (enabled) value = !value;
    }
}

public class UIInput : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            if (value == null) value = "";
            if (mValue == value) return;
            mValue = value;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UIPopupList : UIWidgetContainer
{
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public bool NoAutoClose;
    public bool isAddCloseListMono;
    public bool isScroll;
    public bool press;
    public float ScrollDelta;
    public List<EventDelegate> onClickItem = new List<EventDelegate>();
    public List<EventDelegate> onHover = new List<EventDelegate>();
    public List<EventDelegate> onCloseList = new List<EventDelegate>();
    public List<EventDelegate> onScroll = new List<EventDelegate>();
    string mSelected;

    [field: System.NonSerialized] public bool isOpen { get; private set; }

    public string value
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            mSelected = value;
            EventDelegate.Execute(onChange);
        }
    }

    public void RefreshContent(List<string> list)
    {
        items = new List<string>(list);
    }

    public void Open()
    {
        isOpen = true;
    }

    public void Close()
    {
        if (!isOpen) return;
        isOpen = false;
        press = false;
        EventDelegate.Execute(onCloseList);
    }

    // What a click on one entry of the open list does (the drop-down itself is not built here).
    public void ClickItem(string item)
    {
        value = item;
        EventDelegate.Execute(onClickItem);
        if (!NoAutoClose) Close();
    }

    protected void OnClick()
    {
        if (isOpen) Close();
        else Open();
    }

    protected void OnScroll(float delta)
    {
        if (!isOpen || !isScroll) return;
        ScrollDelta = delta;
        EventDelegate.Execute(onScroll);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;

    public static UIEventListener Get(GameObject go)
    {
        return NGUITools.AddMissingComponent<UIEventListener>(go);
    }

    protected void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    protected void OnDoubleClick()
    {
        if (onDoubleClick != null) onDoubleClick(gameObject);
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onDoubleClick = new List<EventDelegate>();
    public List<EventDelegate> onHoverOver = new List<EventDelegate>();
    public List<EventDelegate> onHoverOut = new List<EventDelegate>();

    protected void OnClick()
    {
        EventDelegate.Execute(onClick);
    }

    protected void OnHover(bool isOver)
    {
        EventDelegate.Execute(isOver ? onHoverOver : onHoverOut);
    }

    protected void OnDoubleClick()
    {
        EventDelegate.Execute(onDoubleClick);
    }
}

public class UIDragDropItem : MonoBehaviour
{
    [System.NonSerialized] protected bool mDragging;

    protected void OnDragStart()
    {
        if (!enabled) return;
        mDragging = true;
        OnDragDropStart();
    }

    // The screen delta in pixels becomes UI units through the root's pixel size adjustment.
    protected void OnDrag(Vector2 delta)
    {
        if (!mDragging) return;
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        OnDragDropMove((Vector3)delta * (root != null ? root.pixelSizeAdjustment : 1f));
    }

    protected void OnDragEnd()
    {
        if (!mDragging) return;
        mDragging = false;
        OnDragDropRelease(UICamera.hoveredObject);
    }

    protected virtual void OnDragDropStart()
    {
    }

    protected virtual void OnDragDropMove(Vector3 delta)
    {
        transform.localPosition += delta;
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
    }
}
