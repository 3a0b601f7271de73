/*
 * Counts down ten seconds from creation and shows the remaining seconds and a hint text. When the
 * count rounds to zero it asks the parent's CommUIController to close the window. CloseTime stops
 * the countdown and hides the number.
 */
using UnityEngine;

public class MessagePanelController : MonoBehaviour {

	private Rect rect;
	
	private float st;
	
	private string time = string.Empty;
	
	private  float limitTime = 10;
	
	private bool useTime = true;
	
	private Rect hintRect;
	
	private string hintInfo = string.Empty;
	// Use this for initialization
	void Awake () {
		StartTime();
	}
	
	void Start () {
		rect = new Rect(700, 320, 20, 30);
		hintRect = new Rect(387, 374, 300, 30);
	}
	
	// Update is called once per frame
	void Update () {
		if(!useTime) {
			return;
		}
		// st is set in Awake, so the count starts when the panel is created.
		float t = limitTime - (Time.time - st);
		
		time = t.ToString("f0");
		
		
		// The format has no decimals, so closing starts once the remaining time rounds to 0.
		if(time == "0") {
			transform.parent.GetComponent<CommUIController>().OnCloseWindow();
		}
	}
	
	public void StartTime() {
		st = Time.time;
	}
	
	public void CloseTime() {
		useTime = false;
	}
	
	public void	SetHintInfo(string h) {
		hintInfo = h;
	}
	
	void OnGUI () {
		
		if(useTime) {
			
			GUI.Label(rect, time);
		}
		
		GUI.Label(hintRect, hintInfo);
	}
}
