/*
 * Drives a loading bar, centring a background sprite on screen and stretching its child sprite
 * "LoadProgress" to show a value from 0 to 1.
 */
using UnityEngine;

public class LoadProgressController : MonoBehaviour {
    private tk2dSprite loadCanvas = null;
    private tk2dSlicedSprite loadProgress = null;
    /// <summary>
	/// 设置进度条的长度
	/// </summary>
	private float width;
    private float height;
    /// <summary>
    /// 进度条长度
    /// </summary>
    private float length = 0;

    /// <summary>
    /// 当前的进度
    /// </summary>
    private float value = 0;

    /// <summary>
    /// 设置进度值
    /// </summary>
    /// <param name="value"></param>
    public void SetValue(float value)
    {
        // Only values strictly between 0 and 1 show the bar; width is length times value,
        // truncated and capped at 390. With length 500, 0.5 gives 250 and 0.9 gives 390.
        if (value > 0 && value < 1)
        {
            this.width = Mathf.Min((int)(this.length * value), 390);
            this.gameObject.SetActive(true);
        }
        else
        {
            this.width = 0;
            this.gameObject.SetActive(false);
        }
    }
    void Awake()
    {
        loadCanvas = this.GetComponent<tk2dSprite>();
        loadProgress = this.transform.FindChild("LoadProgress").GetComponent<tk2dSlicedSprite>();
        // The full bar length is the background sprite's width.
        length = loadCanvas.GetBounds().size.x;
        width = 0;
        height = loadProgress.dimensions.y;
    }

	
	void Start () {
        Vector3 p = this.transform.position;
        p.x = Screen.width / 2f;
        p.y = Screen.height / 2f;
        this.transform.position = p;
	}
	
	// Update is called once per frame
	void Update () {
        // A zero width is never applied, so the sprite keeps its last size while hidden.
        if (width != 0)
        {
            loadProgress.dimensions = new Vector2(width, height);
        }
    }
}
