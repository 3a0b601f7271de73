/*
 * Draws a labelled text field for a height in centimetres, next to the parent's position. It keeps
 * the entered value as an integer and exposes it through Value.
 */
using UnityEngine;
using HomeTypeCore;

public class ModifyFootHeight : MonoBehaviour {

    private Rect labelRect;
    private Rect heighRect;
    private int height = 0;

    public float Value {
        get {
            return this.height;
        }
    }
    void Start() {
            if (transform.parent != null)
            {
                Vector3 v3 = transform.parent.position;
                // The parent's position is used directly as screen pixels. Y is flipped because
                // GUI space counts from the top.
                heighRect = new Rect(v3.x + 100, Screen.height - v3.y + 36, 50, 25);
                labelRect = new Rect(v3.x+25,Screen.height-v3.y+36,80,25);
        }
    }

    void OnGUI() {
        if (transform.parent != null && transform.parent.gameObject.activeSelf)
        {
            GUI.Label(labelRect, "高度cm：");
            // Each GUI pass parses the field's text back into the integer height.
            height = (int)HomeTypeCore.Utility.ParseInt(GUI.TextField(heighRect, height.ToString()));
        }
     
    }
}
