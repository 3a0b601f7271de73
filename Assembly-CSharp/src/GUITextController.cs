using UnityEngine;

public class GUITextController : MonoBehaviour {

	private TextMesh textMesh;
	private BoxCollider box;
	private Rect rect;
	
	public GUISkin skin;
	
	private string inputText = string.Empty;
	
	// Use this for initialization
	void Start () {
		textMesh = GetComponent<TextMesh> ();
		box = GetComponent<BoxCollider> ();
		// Collider world bounds are projected to screen pixels, with y flipped because GUI space counts
		// from the top; set once, so the field doesn't follow later moves.
		rect = new Rect(Camera.main.WorldToScreenPoint(box.bounds.min).x,Screen.height - Camera.main.WorldToScreenPoint(box.bounds.max).y,200f,30f);
		Debug.Log("box"+ box.bounds.max.y);
	}
	
	private void OnMouseUp()
	{
		Debug.Log("???"+Input.mousePosition);
		Debug.Log(textMesh.text);
	}

	void OnGUI() {
	  inputText = GUI.TextField (rect,inputText,skin.GetStyle("Label"));
		// The mesh mirrors the field on every GUI event, overwriting text set elsewhere.
		textMesh.text = inputText;
	}
}
