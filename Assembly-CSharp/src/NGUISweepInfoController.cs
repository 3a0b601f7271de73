/*
 * Plays a zoom-in effect, scaling from 40 times size down to normal in 0.4 seconds, then hides the
 * object one second after OnFinished is called.
 */
using UnityEngine;

public class NGUISweepInfoController : MonoBehaviour
{
    public TweenScale scale;
    public UILabel label;

    public void OnRun()
    {
        runTimer = false;
        scale.ResetToBeginning();
        scale.from = Vector3.one * 40;
        scale.to = Vector3.one;
        scale.duration = 0.4f;
        scale.PlayForward();

        Debug.Log("***************************");
    }

    void Start()
    {
    }

    bool runTimer = false;
    float startTime = 0;
    float interval = 1;
    void Update()
    {
        // The timer runs only while runTimer is set, and OnRun clears it.
        if (runTimer && (Time.time - startTime) > interval)
        {
            runTimer = false;
            NGUITools.SetActive(this.gameObject, false);
        }
    }

    public void OnFinished()
    {
        runTimer = true;
        startTime = Time.time;
    }
}
