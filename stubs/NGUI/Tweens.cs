// Stand-in for NGUI's UITweener, TweenPosition, TweenScale and TweenColor (NGUI 3.x API surface used by this project): linear tweens advanced by Update with Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    [System.NonSerialized] float mFactor;
    [System.NonSerialized] int mDirection = 1;

    // An enabled tween plays; on reaching its end it samples the end, disables itself and runs onFinished.
    protected void Update()
    {
        mFactor += mDirection * (duration > 0f ? Time.deltaTime / duration : 1f);
        if ((mDirection > 0 && mFactor >= 1f) || (mDirection < 0 && mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else
        {
            OnUpdate(mFactor);
        }
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1 : -1;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void ResetToBeginning()
    {
        mFactor = mDirection < 0 ? 1f : 0f;
        OnUpdate(mFactor);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = from * (1f - factor) + to * factor;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }
}

// Tints the widget on this object, else the renderer's material.
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        Color c = Color.Lerp(from, to, factor);
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = c;
        else if (GetComponent<Renderer>() != null) GetComponent<Renderer>().material.color = c;
    }
}
