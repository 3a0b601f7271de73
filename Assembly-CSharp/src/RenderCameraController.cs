/*
 * Builds and drives the UI for a list of render cameras. Create makes two numbered button copies
 * per CameraInfo from the templates b and b_, SetPosition moves each pair to its camera's screen
 * point, and Clear destroys them. SetAnim fills a looping clip named cameraPath on renderCamera's
 * Animation with position and rotation curves. PlayAnim starts that clip or toggles its speed
 * between 1 and 0. Clear, Reset and HandleEvent all stop the clip, so a rebuild or a handled click
 * halts playback.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

public class RenderCameraController : PanelController
{
    public tk2dTextMesh numberText; //显示生成的相机数量
    public GameObject b;            //每个相机的标识物体
    public GameObject b_;            //每个相机的标识物体
    public Camera cameraUI;         //UI摄像机
    public tk2dCamera tk2dCamera;   //二维摄像机
    public Camera renderCamera;     //渲染摄像机
    /// <summary>
    /// Shown and hidden together with renderCamera by SetRenderCamera and Reset.
    /// </summary>
    public GameObject renderCameraFrame;   

    /// <summary>
    /// Keep the four rotation curves last given to SetAnim, in x, y, z, w order.
    /// </summary>
    public AnimationCurve x;
    public AnimationCurve y;
    public AnimationCurve z;
    public AnimationCurve w;

    public void ChangeNumber()
    {
        // Shows the count of Database.userRenderCameras, which is not necessarily the number of
        // buttons Create built. ForceBuild runs after the text is set so the mesh reflects the new
        // value.
        numberText.text = Database.userRenderCameras.Count.ToString();
        numberText.ForceBuild();
    }

    /// <summary>
    /// 设置动画
    /// </summary>
    /// <param name="path">路径标识</param>
    /// <param name="rotation">角度标识</param>
    public void SetAnim(List<AnimationCurve> path, List<AnimationCurve> rotation)
    {
        Animation animation = renderCamera.GetComponent<Animation>();
        animation.Stop();

        // An existing cameraPath clip is reused with its curves cleared, so repeated calls never
        // add a second clip of that name. A newly made clip loops.
        AnimationClip clip = animation.GetClip("cameraPath");

        if (clip != null)
        {
            clip.ClearCurves();
        }
        else
        {
            clip = new AnimationClip();
            clip.wrapMode = WrapMode.Loop;
            animation.AddClip(clip, "cameraPath");
        }

        // If either list is null, the clip stays empty. path needs at least three curves and
        // rotation at least four, or the indexing below throws.
        if (path != null && rotation != null)
        {
            // The empty path binds each curve to renderCamera's own Transform, driving
            // localPosition and localRotation one float channel at a time.
            clip.SetCurve(string.Empty, typeof(Transform), "localPosition.x", path[0]);
            clip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", path[1]);
            clip.SetCurve(string.Empty, typeof(Transform), "localPosition.z", path[2]);

            clip.SetCurve(string.Empty, typeof(Transform), "localRotation.x", rotation[0]);
            clip.SetCurve(string.Empty, typeof(Transform), "localRotation.y", rotation[1]);
            clip.SetCurve(string.Empty, typeof(Transform), "localRotation.z", rotation[2]);
            clip.SetCurve(string.Empty, typeof(Transform), "localRotation.w", rotation[3]);

            x = rotation[0];
            y = rotation[1];
            z = rotation[2];
            w = rotation[3];

            // The four rotation components are keyed independently, so this keeps neighbouring
            // keys from flipping sign and turning the camera the long way round.
            clip.EnsureQuaternionContinuity();
        }
    }

    public void PlayAnim()
    {
        // Nothing plays unless at least one camera info is selected in
        // Database.curSelectCameraInfos.
        if (Database.curSelectCameraInfos.Count == 0)
        {
            return;
        }

        Animation animation = renderCamera.GetComponent<Animation>();

        Debug.Log(animation.isPlaying);

        if (animation.isPlaying)
        {
            // While playing, speed cycles between 1 and 0. (1 + 1) % 2 = 0 pauses the clip and (0
            // + 1) % 2 = 1 resumes it.
            animation["cameraPath"].speed = (animation["cameraPath"].speed + 1) % 2;
        }
        else
        {
            animation.Play("cameraPath");
        }
    }

    /// <summary>
    /// 根据相机生成按钮，初始化必要的数据
    /// </summary>
    public void Create(List<CameraInfo> cis)
    {
        // Old buttons are destroyed first, so repeated calls don't stack copies.
        Clear();

        if (cis != null && cis.Count > 0)
        {
            // Parallel arrays indexed like cis, so buttons[i] and buttons_[i] both belong to
            // cis[i].
            buttons = new tk2dButton[cis.Count];
            buttons_ = new tk2dButton[cis.Count];

            for (int i = 0; i < cis.Count; i++)
            {
                GameObject go = Instantiate(b) as GameObject;
                // The object name is the 0-based index, while the label is 1-based. With three
                // infos, the names are 0..2 (the second copy gets a trailing underscore) and the
                // labels are 1..3.
                go.name = i.ToString();
                go.SetActive(true);
                tk2dButton button = go.GetComponent<tk2dButton>();
                buttons[i] = button;
                tk2dTextMesh buttonText = go.GetComponentInChildren<tk2dTextMesh>();
                buttonText.text = (i + 1).ToString();
                buttonText.ForceBuild();

                GameObject go_ = Instantiate(b_) as GameObject;
                go_.SetActive(true);
                go_.name = i.ToString() + "_";
                tk2dButton button_ = go_.GetComponent<tk2dButton>();
                buttons_[i] = button_;
                tk2dTextMesh buttonText_ = go_.GetComponentInChildren<tk2dTextMesh>();
                buttonText_.text = (i + 1).ToString();
                buttonText_.ForceBuild();
            }

            ForceBuild();
            ChangeNumber();
        }
        // A CameraViewController must exist in the scene. LinkCameras runs whether or not any
        // buttons were built.
        CameraViewController cvc = FindObjectOfType(typeof(CameraViewController)) as CameraViewController;
        cvc.LinkCameras();
    }

    public void Clear()
    {
        if (buttons != null && buttons.Length > 0)
        {
            foreach (tk2dButton button in buttons)
            {
                // DestroyImmediate removes the objects within this call, so Create can build
                // replacements straight after.
                DestroyImmediate(button.gameObject);
            }
        }
        if (buttons_ != null && buttons_.Length > 0)
        {
            foreach (tk2dButton button in buttons_)
            {
                DestroyImmediate(button.gameObject);
            }
        }

        buttons = null;
        buttons_ = null;

        Animation animation = renderCamera.GetComponent<Animation>();
        animation.Stop();
    }

    //摆放相机位置
    public void SetPosition(List<CameraInfo> cis)
    {
        // Does nothing until Create has built both arrays. cis must have no more entries than
        // those arrays.
        if (cis == null || buttons == null || buttons_ == null)
        {
            return;
        }

        for (int i = 0; i < cis.Count; i++)
        {
            Vector3 worldPosition = cis[i].position;
            // The camera's world position is projected through cameraUI to screen space (pixels,
            // with depth in z), and both buttons of pair i are placed at that same point.
            Vector3 uiImageWorldPosition = cameraUI.WorldToScreenPoint(worldPosition);
            buttons[i].gameObject.transform.position = uiImageWorldPosition;
            buttons_[i].gameObject.transform.position = uiImageWorldPosition;
        }
    }

    public void Reset()
    {
        // Undoes SetRenderCamera by hiding the camera and its frame, and stops the path animation.
        renderCamera.gameObject.SetActive(false);
        renderCameraFrame.SetActive(false);
        Animation animation = renderCamera.GetComponent<Animation>();
        animation.Stop();
    }

    //响应点击动作
    protected override void HandleEvent()
    {
        // Any click the panel handles stops the path animation. curClick is only logged here.
        Animation animation = renderCamera.GetComponent<Animation>();
        animation.Stop();
        Debug.Log("Hele...." + curClick);
    }

    //对齐相机
    void SetRenderCamera(CameraInfo ci)
    {
        // Places renderCamera at the stored position, aims it at targetPosition and copies the
        // field of view, then shows it with its frame.
        renderCamera.transform.position = ci.position;
        renderCamera.transform.LookAt(ci.targetPosition);
        renderCamera.fov = ci.fov;
        renderCamera.gameObject.SetActive(true);
        renderCameraFrame.SetActive(true);

        Debug.Log("ci.position = " + ci.position);
    }

}
