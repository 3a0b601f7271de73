/*
 * Sizes the frame and texture to height 120 at the screen's aspect ratio; a 1920×1080 screen gives
 * 213×120.
 */
using UnityEngine;

public class NGUIRenderFrame : MonoBehaviour
{

    public UITexture texture;
    public UISprite frame;

    int fixHeight = 120;
    void Awake()
    {
        float ratio = Screen.width / (float)Screen.height;


        int width = (int)(fixHeight * ratio);
        frame.SetDimensions(width, fixHeight);
        texture.SetDimensions(width, fixHeight);
    }
}
