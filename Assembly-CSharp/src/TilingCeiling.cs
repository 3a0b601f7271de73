/*
 * Draws two mutually exclusive toggles next to its parent and sets type to Add or Delete to match
 * the chosen one. The toggles appear only while the parent is active and has been set up.
 */
using UnityEngine;

public class TilingCeiling : MonoBehaviour {
    public enum Type
    {
        Empty,
        Add,
        Delete

    }
    public Type type = Type.Empty;
    Rect rect;
    int radioInt = 0;
    string[] radioName = new string[] { "添加平铺", "删除平铺" };
    bool[] radioValue = new bool[] { true, false};
	// Use this for initialization
	void Start () {
	    if(transform.parent != null)
        {
            Vector3 v = transform.parent.position;
            // The parent's position is treated as screen pixels with y flipped for GUI; the
            // toggles sit 10 pixels right of it and 36 below.
            rect = new Rect(v.x+10,Screen.height - v.y+36,100,25);
            type = Type.Add;
        }
	}
    void OnGUI()
    {
        if(transform.parent != null && transform.parent.gameObject.activeSelf)
        for (int i = 0; i < radioName.Length; i++)
        {
            Rect r = rect;
            // The toggles are stacked 30 pixels apart.
            r.y += i * 30;
            // A returned value that differs from the stored one means toggle i was clicked; it is
            // marked, the previous choice is cleared, and type follows the new index.
            if (radioValue[i] != GUI.Toggle(r, radioValue[i], radioName[i]))
            {
                radioValue[i] = true;
                radioValue[radioInt] = false;
                radioInt = i;
                if (radioInt == 0)
                {
                    type = Type.Add;
                }
                else if (radioInt == 1)
                {
                    type = Type.Delete;
                }
            }
        }

    }

}
