// Stand-in for NGUI's NGUITools (NGUI 3.x API surface used by this project).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    // Activating keeps the Unity 3.5 habit: when no child is active the children are activated too, recursively.
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf) return;
        }
        for (int i = 0; i < t.childCount; i++) Activate(t.GetChild(i));
    }

    public static GameObject AddChild(GameObject parent)
    {
        return Attach(parent, new GameObject());
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return Attach(parent, Object.Instantiate(prefab) as GameObject);
    }

    static GameObject Attach(GameObject parent, GameObject go)
    {
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        return comp;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
    }

    public static void Destroy(Object obj)
    {
        // Outside play mode this still calls Object.Destroy, whereas NGUI calls
        // Object.DestroyImmediate when the application is not playing.
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    // Bounds of every widget under content (content included), in the local space of relativeTo.
    internal static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        Bounds b = new Bounds();
        bool any = false;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
        {
            Bounds wb = w.CalculateBounds(relativeTo);
            if (any) b.Encapsulate(wb);
            else b = wb;
            any = true;
        }
        return b;
    }

    // Active children (all when includeInactive), optionally sorted by name.
    internal static List<Transform> GetChildList(Transform t, bool includeInactive, bool sorted)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (includeInactive || child.gameObject.activeSelf) list.Add(child);
        }
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return list;
    }
}
