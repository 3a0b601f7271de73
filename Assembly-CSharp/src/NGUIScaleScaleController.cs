/*
 * Maps a horizontally dragged slider handle to one local scale axis of the first selected object,
 * chosen by type. Awake turns the track ends into world x and builds a line that maps minX to 0.5
 * and maxX to 1.5. Update pins y and clamps x every frame, and each drag move writes the mapped
 * value to the label and to the object. ReSet places the handle for a given scale.
 */
using UnityEngine;

public class NGUIScaleScaleController : UIDragDropItem
{
    public enum ScaleType
    {
        Empty = 0,
        X,
        Y,
        Z,
    }

    public ScaleType type;

    private float fixy;
    private float localMinX = -188.1367f;
    private float localMaxX = 188.4875f;
    private float minX;
    private float maxX;

    // y = ax + b
    private float a = 0;
    private float b = 0;
    private UILabel label;

    private Vector3 locals = new Vector3();

    public void ReSet(Vector3 scale)
    {
        Debug.LogError(scale);
        // Inverse of the line. For example, minX 0 and maxX 2 give a = 0.5 and b = 0.5, so scale
        // 1.2 puts the handle at x 1.4.
        float x = (scale.x - b) / a;
        float y = (scale.y - b) / a;
        float z = (scale.z - b) / a;
        Vector3 position = this.transform.position;
        // Only the component that matches type moves the handle; Empty leaves both position and
        // label unchanged.
        switch (type)
        {
            case ScaleType.X:
                position.x = x;
                this.label.text = scale.x.ToString("f2");
                break;
            case ScaleType.Y:
                position.x = y;
                this.label.text = scale.y.ToString("f2");
                break;
            case ScaleType.Z:
                position.x = z;
                this.label.text = scale.z.ToString("f2");
                break;
        }
        this.transform.position = position;
    }

    void Awake()
    {
        this.fixy = this.transform.position.y;
        this.minX = this.transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(localMinX, 0, 0)).x;
        this.maxX = this.transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(localMaxX, 0, 0)).x;
        this.label = this.GetComponentInChildren<UILabel>();
        // 计算参数
        a = 1 / (maxX - minX);
        b = 1.5f - a * maxX;
    }

    void Update()
    {
        Vector3 position = this.transform.position;
        position.y = fixy;
        position.x = Mathf.Clamp(position.x, minX, maxX);

        this.transform.position = position;
    }

    private void HandleScale(float scale)
    {
        if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
        {
            // The other two axes keep the object's current scale.
            this.locals = Database.selectedObjects[0].model.transform.localScale;
            switch (type)
            {
                case ScaleType.X:
                    this.locals.x = scale;
                    break;
                case ScaleType.Y:
                    this.locals.y = scale;
                    break;
                case ScaleType.Z:
                    this.locals.z = scale;
                    break;
            }
            Database.selectedObjects[0].model.transform.localScale = this.locals;
        }
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
    }

    protected override void OnDragDropMove(Vector3 delta)
    {
        // Read before the base handler runs, so the value comes from the handle's position as this
        // move begins.
        float value = a * this.transform.position.x + b;
        this.label.text = value.ToString("f2");
        this.HandleScale(value);
        base.OnDragDropMove(delta);
    }
}
