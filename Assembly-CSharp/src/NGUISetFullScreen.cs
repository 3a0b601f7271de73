/*
 * Sets full screen at the largest resolution and loads the update scene, or shows a sprite whose
 * Close action quits when that resolution is below 1024×768.
 */
using UnityEngine;

public class NGUISetFullScreen : MonoBehaviour {

    public UISprite sprite;
    private Resolution[] res;

    public NGUISetFullScreen()
    {
    }

    void Start()
    {
        res = Screen.resolutions;
        // Unity lists resolutions from lowest to highest, so the last entry is the highest; an
        // empty list throws here.
        Resolution r = res[res.Length - 1];
        Screen.SetResolution(r.width, r.height, true);        

        if (r.width >= 1024 && r.height >= 768)
        {
            // The scene name is Database.isTouch followed by "Update".
            Application.LoadLevel(Database.isTouch + "Update");
            
        }
        else {
            NGUITools.SetActive(sprite.gameObject, true);        
        }

    }

    public void Close()
    {
        Application.Quit();
    }
}
