/*
 * Builds and drives a legacy Animation clip named open that turns or slides the object, then plays
 * it backward after a delay. SetAnim must run first: it rewrites the clip's curves and adds two
 * events. Play runs the clip forward, and its end event pauses it, starts the delay timer and asks
 * the controller on the transform from Utility.TransformFindParent to play too, so opening spreads
 * up the hierarchy. Update plays the clip backward once wTime has passed, and the start event
 * clears isEnd so Play works again.
 */
using UnityEngine;
using HomeTypeCore;

/// <summary>
/// 脚本挂载物体上，运用标准的Unity动画系统。
/// </summary>
public class ObjectAnimController : MonoBehaviour
{
    public AnimationCurve newCurve;
    private Animation anim;
    private AnimationClip clip;
    private float timer = 0;
    private bool startup;

    /// <summary>
    /// Set when the forward run ends; while it is set, Play does nothing.
    /// </summary>
    private bool isEnd = false;

    //动画时长
    public float aTime = 0;
    //延迟时长
    public float wTime = 0;
    public void SetAnim(AnimType animType, float aTime, float wTime)
    {
        this.aTime = aTime;
        this.wTime = wTime;
        anim = gameObject.GetComponent<Animation>();
        // Needs an Animation component that already holds a clip named open; the old curves are
        // cleared first so repeated calls don't pile up.
        clip = anim.GetClip("open");
        clip.ClearCurves();

        Vector3 euler = gameObject.transform.localRotation.eulerAngles;
        Vector3 position = gameObject.transform.localPosition;

        if (animType.act == AnimTypeEnum.Rotation)
        {
            // Axis times range gives Euler angles in degrees: axis (0,1,0) with range 90 ends at
            // the quaternion (0, 0.707, 0, 0.707). Each component eases on its own from the
            // identity (0,0,0,1), not from the current rotation.
            Quaternion endValue = Quaternion.Euler(animType.Axis * animType.range);
            AnimationCurve curveX = AnimationCurve.EaseInOut(0, 0, aTime, endValue.x);
            AnimationCurve curveY = AnimationCurve.EaseInOut(0, 0, aTime, endValue.y);
            AnimationCurve curveZ = AnimationCurve.EaseInOut(0, 0, aTime, endValue.z);
            AnimationCurve curveW = AnimationCurve.EaseInOut(0, 1, aTime, endValue.w);

            clip.SetCurve(string.Empty, typeof(Transform), "localRotation.x", curveX);
            clip.SetCurve(string.Empty, typeof(Transform), "localRotation.y", curveY);
            clip.SetCurve(string.Empty, typeof(Transform), "localRotation.z", curveZ);
            clip.SetCurve(string.Empty, typeof(Transform), "localRotation.w", curveW);
        }
        else if (animType.act == AnimTypeEnum.Move)
        {
            // Moves from the current local position by range units along Axis.
            Vector3 endValue = position + animType.Axis * animType.range;
            AnimationCurve curveX = AnimationCurve.EaseInOut(0, position.x, aTime, endValue.x);
            AnimationCurve curveY = AnimationCurve.EaseInOut(0, position.y, aTime, endValue.y);
            AnimationCurve curveZ = AnimationCurve.EaseInOut(0, position.z, aTime, endValue.z);
            clip.SetCurve(string.Empty, typeof(Transform), "localPosition.x", curveX);
            clip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", curveY);
            clip.SetCurve(string.Empty, typeof(Transform), "localPosition.z", curveZ);
        }

        // The end event fires at aTime, when the forward run finishes.
        AnimationEvent evt = new AnimationEvent();
        evt.time = aTime;
        evt.functionName = "OnAnimComplete";
        clip.AddEvent(evt);

        // The start event at time 0 clears isEnd once the clip is back at its start.
        AnimationEvent evt2 = new AnimationEvent();
        evt2.time = 0;
        evt2.functionName = "OnAnimReturnStart";
        clip.AddEvent(evt2);


    }

    private void Update()
    {
        //当倒计时开始并且时间一到，反转动画！
        if (startup && Time.time - timer >= wTime)
        {
            Debug.Log("反转动画" + wTime);
            startup = false;
            AnimationState currentState = animation["open"];
            currentState.speed = -1;
            animation.Play("open");

        }
    }

    public void Play()
    {
        Debug.Log("?????????????");
        AnimationState currentState = animation["open"];
        if (isEnd == false)
        {
            currentState.speed = 1;
            animation.Play("open");
        }
    }

    void OnAnimReturnStart()
    {
        isEnd = false;

    }
    void OnAnimComplete()
    {
        AnimationState currentState = animation["open"];



        isEnd = true;

        // The delay that Update checks is measured from this moment.
        timer = Time.time;
        startup = true;
        //此时动画应该是暂停状态
        currentState.speed = 0;

        Debug.Log("?????????" + Utility.TransformFindParent(this.transform));

        Transform root = Utility.TransformFindParent(this.transform);

        // Without a parent transform the chain stops here.
        if (root != null)
        {
            root.GetComponent<ObjectAnimController>().Play();
        }
    }

    //直接跳转到动画的结束状态
    public void GotoEnd()
    {
        // Speed 0 holds the clip on its last frame.
        animation["open"].normalizedTime = 1;

        animation["open"].speed = 0;
        animation.Play("open");
    }

    //直接跳转到动画的初始状态
    public void GotoStart()
    {
        animation["open"].normalizedTime = 0f;
        animation["open"].speed = -1;
        animation.Play("open");
    }

    /// <summary>
    /// 当用户已经点击过某一个按钮并播放过动画之后想执行反向动画，使用此方法；名字切换更容易理解。
    /// </summary>
    public void Switch()
    {
        // A clip left at speed 1 or -1 by Play, Update or GotoStart jumps to the end; a paused one
        // at speed 0 jumps to the start.
        if (animation["open"].speed == -1 || animation["open"].speed == 1)
        {
            GotoEnd();
        }
        else
        {
            GotoStart();
        }
    }
}
/// <summary>
/// Describes one animation: the action kind, a direction axis and a size, which SetAnim multiplies
/// together.
/// </summary>
public class AnimType
{
    public AnimTypeEnum act;
    public Vector3 Axis = Vector3.zero;
    public float range = 0;
}
