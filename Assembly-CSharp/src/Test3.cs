/*
 * At start, builds and plays once an animation that turns cube from no rotation to 45 degrees
 * about y over two seconds. Each quaternion component gets its own linear curve from the identity
 * value (0, 0, 0, 1) to the target's component. The four curves are bound to localRotation of
 * cube's own Transform, and newCurve keeps the w curve.
 */
using UnityEngine;

public class Test3 : MonoBehaviour
{
    public GameObject cube;

    public AnimationCurve curve;
    public AnimationCurve newCurve;

    void Start()
    {
        Animation anim = cube.GetComponent<Animation>();
        AnimationClip clip = new AnimationClip();

        anim.cullingType = AnimationCullingType.AlwaysAnimate;
        anim.playAutomatically = false;
        Quaternion q = Quaternion.Euler(0f, 45f, 0f);
        Debug.Log(q);
        // define a curve over 2 seconds for each quaternion component
        AnimationCurve rotationX = AnimationCurve.Linear(0f, 0f, 2f, q.x);
        AnimationCurve rotationY = AnimationCurve.Linear(0f, 0f, 2f, q.y);
        AnimationCurve rotationZ = AnimationCurve.Linear(0f, 0f, 2f, q.z);
        // w starts at 1, so the first key is the identity quaternion. For 45 degrees about y, the
        // end values are about y 0.383 and w 0.924.
        AnimationCurve rotationW = AnimationCurve.Linear(0f, 1f, 2f, q.w);

        newCurve = rotationW;
        // feed the 4 quaternion curves to the clip
        clip.SetCurve(string.Empty, typeof(Transform), "localRotation.x", rotationX);
        clip.SetCurve(string.Empty, typeof(Transform), "localRotation.y", rotationY);
        clip.SetCurve(string.Empty, typeof(Transform), "localRotation.z", rotationZ);
        clip.SetCurve(string.Empty, typeof(Transform), "localRotation.w", rotationW);
        clip.wrapMode = WrapMode.Once;
        Debug.Log(clip.frameRate);
        // add the clip to your animation component
        anim.AddClip(clip, "aaa");

        // Also set as the default clip. playAutomatically is off, so only the explicit Play below
        // starts it.
        anim.clip = clip;
        // play the animation
        anim.Play("aaa");
        Debug.Log(clip);
    }

    void Update()
    {

    }
}
