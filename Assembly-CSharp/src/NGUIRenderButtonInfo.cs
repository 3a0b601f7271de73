/*
 * Turns one render-list button into a clickable one when its RenderListInfo has content of its
 * type: an Ogg video URL, static images or panoramic images. info, type, receiver and callback
 * must be set before Start runs, as NGUIRenderListController.SetButton does right after adding the
 * component.
 */
using System;

using System.Linq;
using UnityEngine;

public class NGUIRenderButtonInfo : MonoBehaviour
{

    public RenderListInfo info;

    public RenderButtonType type;

    public MonoBehaviour receiver;

    public string callback;

    void Start()
    {
        bool show = false;

        switch (type)
        {
            case RenderButtonType.Ogg:
                show = !string.IsNullOrEmpty(info.videoOggUrl);
                break;
            case RenderButtonType.Static:
                show = info.imageCount > 0;
                break;
            case RenderButtonType.Pano:
                show = info.solidImageCount > 0;
                break;
            default:
                break;
        }
        if (show)
        {
            UISprite s = GetComponent<UISprite>();
            // Stripping underscores swaps to the sprite whose name lacks them; without content the
            // original sprite stays and no button or collider is added.
            s.spriteName = s.spriteName.Replace("_", string.Empty);

            UIButton b = NGUITools.AddMissingComponent<UIButton>(this.gameObject);

            b.defaultColor = Color.white;
            TweenColor tc = GetComponent<TweenColor>();
            tc.from = Color.white;
            tc.to = Color.white;
            tc.PlayForward();

            NGUITools.AddMissingComponent<BoxCollider>(this.gameObject);
            s.ResizeCollider();
            // Calls the receiver's method named by callback with this GameObject as its only
            // argument.
            EventDelegate e = new EventDelegate(receiver, callback);
            EventDelegate.Parameter p = new EventDelegate.Parameter();
            p.obj = this.gameObject;
            e.parameters = new EventDelegate.Parameter[] { p };
            b.onClick.Add(e);

        }
    }


    void OnDestroy()
    {
        info = null;
        receiver = null;
    }

    void OnDisable()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
