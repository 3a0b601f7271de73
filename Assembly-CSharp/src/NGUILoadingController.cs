/*
 * Shows a loading message and a progress bar whose pointer width follows OnChange's progress, on
 * top of the NGUIGIFcs animation.
 */
using UnityEngine;

public class NGUILoadingController : NGUIGIFcs
{	
	public UISprite panel;
	public UISprite pointer;
	public UILabel message;

	private int height;
	private int length = 290;
		
	private int curLenth;
	private string curMessage;
	// Use this for initialization
	void Start () {
		base.Start();
		// The bar height is read once here and kept fixed while SetDimensions changes only the
		// width.
		height = (int)pointer.CalculateBounds().size.y;
	}
		
	// Update is called once per frame
	void Update ()
	{
		if(!gameObject.activeSelf)return;
		base.Update();
		
		
	}
	void SetShow___()
	{
		Debug.Log ("-------------------------------------------------------==========="+curLenth);
		bool showMess = string.IsNullOrEmpty(curMessage)?false : true;
		bool showProg = curLenth>0?true : false;
		
		NGUITools.SetActive(panel.gameObject, showProg);
		NGUITools.SetActive(pointer.gameObject, showProg);
		
		StopAllCoroutines();
		if (gameObject.activeSelf)
		{
			pointer.SetDimensions(curLenth, height);
			message.text = curMessage;
			Debug.Log ("------------------------------------------------------->>>>>>>>>>>>>>>>" + curLenth);
		}
	}
	private Rect rect;
	void SetShow()
	{
		bool showMess = string.IsNullOrEmpty(curMessage)?false : true;
		// A length of 0 still counts as progress, so the bar shows with zero width; only -1 hides
		// it.
		bool showProg = curLenth != -1?true : false;
				
		// The whole object is hidden when there is neither a message nor progress.
		NGUITools.SetActive(gameObject, showMess || showProg);
		
		if (gameObject.activeSelf)
		{
			NGUITools.SetActive(panel.gameObject, showProg);
			NGUITools.SetActive(pointer.gameObject, showProg);
			
			pointer.SetDimensions(curLenth, height);
			message.text = curMessage;
		}
	}
	public void OnChange(float progress, string message)
	{
		// Progress in [0, 1) maps onto the 290-pixel length, so 0.5 gives 145; 1, anything above
		// it and negative values give -1.
		curLenth = progress >= 0f && progress < 1f ? (int)(progress * length) : -1;
		curMessage = message;
		SetShow();
	}
}
