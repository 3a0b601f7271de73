// Stand-in for 2D Toolkit's tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dTextMesh, tk2dButton and tk2dCamera (legacy tk2d API surface used by this project); state is kept, nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    // Rebuilds the sprite mesh in tk2d; there is no sprite art here.
    public virtual void ForceBuild()
    {
    }

    // Local bounds of the mesh on this object, else of the sprite's own size times its scale.
    public Bounds GetBounds()
    {
        MeshFilter mf = GetComponent<MeshFilter>();
        if (mf != null && mf.sharedMesh != null) return mf.sharedMesh.bounds;
        Vector2 size = SpriteSize;
        return new Bounds(Vector3.zero, new Vector3(size.x * scale.x, size.y * scale.y, 0f));
    }

    // A sprite without art counts as one unit square.
    protected virtual Vector2 SpriteSize { get { return Vector2.one; } }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(50f, 50f);

    protected override Vector2 SpriteSize { get { return dimensions; } }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";

    // Rebuilds the text mesh in tk2d; nothing is drawn here.
    public void ForceBuild()
    {
    }
}

public class tk2dCamera : MonoBehaviour
{
}

// A mouse press then release on the button (the OnMouseDown/OnMouseUp messages, or Click) raises ButtonUpEvent then ButtonPressedEvent.
public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);

    public event ButtonHandlerDelegate ButtonUpEvent;
    public event ButtonHandlerDelegate ButtonPressedEvent;

    public Camera viewCamera;
    public string buttonPressedSprite;
    [System.NonSerialized] bool mDown;

    // Looks the sprite names up in the sprite collection in tk2d; there is no collection here.
    public void UpdateSpriteIds()
    {
    }

    public void Click()
    {
        OnMouseDown();
        OnMouseUp();
    }

    protected void OnMouseDown()
    {
        if (enabled) mDown = true;
    }

    protected void OnMouseUp()
    {
        if (!mDown) return;
        mDown = false;
        if (ButtonUpEvent != null) ButtonUpEvent(this);
        if (ButtonPressedEvent != null) ButtonPressedEvent(this);
    }
}
