/*
 * Plays every texture in a Resources folder as a looping frame animation on the UITexture, one
 * frame per 1/24 s. For example, with 10 frames, nowFram 25 shows anim[5]. The type field is not
 * read here.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class NGUIGIFcs : MonoBehaviour {
    public enum AnimPlayType {
        Sequence,
        SimpleRotate
    }

    public string textureResource;
    public AnimPlayType type;

    private Texture2D[] anim;
    private int nowFram;
    private int mFrameCount;
    private float fps = 24f;
    private float time;
    private int index;
    private UITexture uiTexture;

	// Use this for initialization
	public void Start () {
        anim = Resources.LoadAll<Texture2D>(textureResource);
        mFrameCount = anim.Length;
        uiTexture = GetComponent<UITexture>();
	}
	
	// Update is called once per frame
	public void Update () {
        // Nothing plays if the folder held no textures or there is no UITexture.
        if (anim == null || anim.Length == 0 || uiTexture == null) {
            return;
        }

        time += Time.deltaTime;
        if( time >= 1.0f/fps){
               nowFram ++;
               // Resetting to 0 drops any time beyond 1/24 s, so at most one frame advances per
               // Update.
               time = 0;
               index = nowFram % mFrameCount;
               uiTexture.mainTexture = anim[index];
        } 
	}
}
