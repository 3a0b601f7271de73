// Stand-in for NGUI's UIRect, UIWidget, UILabel, UISprite, UITexture and UIPanel (NGUI 3.x API surface used by this project); widgets keep their state, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Empty here: NGUI's UIRect carries the anchor settings and anchor update logic that its widgets
/// and panels share.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int depth;
    protected int mWidth = 100;
    protected int mHeight = 100;

    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }

    public void SetDimensions(int w, int h)
    {
        mWidth = w;
        mHeight = h;
    }

    // Local-space bounds of the widget, centred on its pivot.
    public Bounds CalculateBounds()
    {
        // Always centred on the local origin, where NGUI shifts a widget's bounds by its pivot,
        // which this stub does not have.
        return new Bounds(Vector3.zero, new Vector3(mWidth, mHeight, 0f));
    }

    // Bounds of the widget's corners in relativeParent's local space.
    public Bounds CalculateBounds(Transform relativeParent)
    {
        if (relativeParent == null) return CalculateBounds();
        Matrix4x4 toLocal = relativeParent.worldToLocalMatrix;
        Matrix4x4 toWorld = transform.localToWorldMatrix;
        Bounds b = new Bounds();
        for (int i = 0; i < 4; i++)
        {
            Vector3 corner = new Vector3((i % 2 == 0 ? -0.5f : 0.5f) * mWidth, (i < 2 ? -0.5f : 0.5f) * mHeight, 0f);
            Vector3 p = toLocal.MultiplyPoint(toWorld.MultiplyPoint(corner));
            if (i == 0) b = new Bounds(p, Vector3.zero);
            else b.Encapsulate(p);
        }
        return b;
    }

    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null) return;
        // The centre is always zero, while NGUI places the collider by the widget's pivot as well
        // as its size.
        box.center = Vector3.zero;
        box.size = new Vector3(mWidth, mHeight, box.size.z);
    }

    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;

    public override void MakePixelPerfect()
    {
        if (mainTexture != null) SetDimensions(mainTexture.width, mainTexture.height);
        base.MakePixelPerfect();
    }
}

public class UIPanel : UIRect
{
    /// <summary>
    /// Only stored: NGUI's panel clips its widgets to this region, which nothing here does.
    /// </summary>
    public Vector4 baseClipRegion;
    public Vector2 clipOffset;
}

public class UILabel : UIWidget
{
    string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }

    // The text laid out on one line, its glyphs spread evenly over the label's width: the url under a point.
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        List<string> urls = new List<string>();
        string printed = Printed(urls);
        int index = CharacterAt(worldPos, printed.Length);
        return index < 0 ? null : urls[index];
    }

    public string GetWordAtPosition(Vector3 worldPos)
    {
        string printed = Printed(null);
        int index = CharacterAt(worldPos, printed.Length);
        if (index < 0 || char.IsWhiteSpace(printed[index])) return null;
        int start = index, end = index;
        while (start > 0 && !char.IsWhiteSpace(printed[start - 1])) start--;
        while (end + 1 < printed.Length && !char.IsWhiteSpace(printed[end + 1])) end++;
        return printed.Substring(start, end - start + 1);
    }

    int CharacterAt(Vector3 worldPos, int length)
    {
        Vector3 p = transform.worldToLocalMatrix.MultiplyPoint(worldPos);
        float x = p.x + mWidth * 0.5f;
        if (length == 0 || x < 0f || x > mWidth || Mathf.Abs(p.y) > mHeight * 0.5f) return -1;
        return Mathf.Min(length - 1, (int)(x / mWidth * length));
    }

    // The text without its BBCode tags; urls (if given) receives, per printed character, the url around it.
    string Printed(List<string> urls)
    {
        StringBuilder sb = new StringBuilder();
        string url = null;
        for (int i = 0; i < mText.Length; i++)
        {
            int end = mText[i] == '[' ? mText.IndexOf(']', i) : -1;
            if (end > i)
            {
                string tag = mText.Substring(i + 1, end - i - 1);
                if (tag.StartsWith("url="))
                {
                    url = tag.Substring(4);
                    i = end;
                    continue;
                }
                if (tag == "/url") url = null;
                if (tag == "/url" || IsStyleTag(tag))
                {
                    i = end;
                    continue;
                }
            }
            sb.Append(mText[i]);
            if (urls != null) urls.Add(url);
        }
        return sb.ToString();
    }

    static bool IsStyleTag(string tag)
    {
        switch (tag)
        {
            case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
            case "sub": case "/sub": case "sup": case "/sup": case "c": case "/c":
                return true;
        }
        if (tag.Length != 6 && tag.Length != 8) return false;
        foreach (char c in tag)
        {
            if (!Uri.IsHexDigit(c)) return false;
        }
        return true;
    }
}
