/*
 * Places one numbered icon over the 3D view for each CameraInfo and lets the user select render
 * cameras through them. Create builds the icons, SetPosition projects each camera's world position
 * into NGUI space, and OnIconClick keeps the selection in Database.curSelectCameraInfos and
 * Database.curSelectCameraIndex, moves renderCamera to the chosen camera and shows its frame.
 * SetAnim fills a looping "cameraPath" clip that PlayAnim plays or pauses. Start must run first,
 * since cvc, tp and ts are only set there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class NGUIRenderCameraController : MonoBehaviour
{

    public GameObject iconContainer;
    public Camera nguiCamera;
    public Camera screenCamera;
    public Camera renderCamera;
    public GameObject renderCameraFrame;
    public GameObject eye;
    private CameraViewController cvc;

    string cameraIconPrefab = "UI_RenderCameraIcon";

    private List<GameObject> icons;

    public AnimationCurve x;
    public AnimationCurve y;
    public AnimationCurve z;
    public AnimationCurve w;


    public string numberText;

    private TweenPosition tp;
    private TweenScale ts;

    Vector3 initPosition = Vector3.zero;
    Vector3 targetPosition;

    public void Start()
    {
        cvc = (CameraViewController)FindObjectOfType(typeof(CameraViewController));
        tp = renderCameraFrame.GetComponent<TweenPosition>();
        ts = renderCameraFrame.GetComponent<TweenScale>();

    }

    public void Create(List<HomeTypeCore.CameraInfo> cis)
    {
        // ShowHide flips Database.hideCameraIcons only when userRenderCameras is not empty, so
        // with no cameras the container stays hidden.
        if (!iconContainer.gameObject.activeSelf)
            ShowHide();

        Debug.Log("Create....");
        Clear();
        if (cis != null && cis.Count > 0)
        {
            icons = new List<GameObject>();
            for (int i = 0; i < cis.Count; i++)
            {
                GameObject obj = NGUITools.AddChild(iconContainer, Resources.Load(cameraIconPrefab) as GameObject);
                // The icon's name is its index, parsed back in OnIconClick and CancelSelect; the
                // label is one-based, so the third camera is named "2" and shows "3".
                obj.name = i.ToString();

                UILabel label = obj.GetComponentInChildren<UILabel>();
                label.text = (i + 1).ToString();

                UIButton btn = obj.GetComponent<UIButton>();
                EventDelegate ed = new EventDelegate(this, "OnIconClick");
                EventDelegate.Parameter p = new EventDelegate.Parameter();
                p.obj = obj;
                ed.parameters = new EventDelegate.Parameter[] { p };

                btn.onClick.Add(ed);
                NGUICameraIconDragDrop dragDrop = obj.GetComponent<NGUICameraIconDragDrop>();
                dragDrop.screenCamera = screenCamera;
                dragDrop.nguiCamera = nguiCamera;
                dragDrop.controller = this;

                icons.Add(obj);
            }
        }

        cvc.LinkCameras();

        ChangeNumber();
    }

    public void Clear()
    {
        int count = iconContainer.transform.childCount;

        // Always destroys child 0: DestroyImmediate removes it at once, so the next child moves to
        // index 0 until all count children are gone.
        for (int i = 0; i < count; i++)
        {
            DestroyImmediate(iconContainer.transform.GetChild(0).gameObject);
        }
        // With icons null, SetPosition does nothing until the next Create.
        icons = null;

        renderCamera.GetComponent<Animation>().Stop();
        Debug.Log("Stop");
    }

    public void SetPosition(List<HomeTypeCore.CameraInfo> cis)
    {
        if (cis == null || icons == null) return;

        // While an icon is being dragged its position is left to the drag component.
        if (Database.incnDraging) return;

        // cis[i] is matched to icons[i] by creation order, so cis must not hold more entries than
        // icons.
        for (int i = 0; i < cis.Count; i++)
        {
            Vector3 wordPos = cis[i].position;
            // World position to screen through screenCamera, then screen to NGUI world through
            // nguiCamera; the resulting z becomes the drag component's depth.
            Vector3 screenPos = screenCamera.WorldToScreenPoint(wordPos);

            screenPos = nguiCamera.ScreenToWorldPoint(screenPos);
            icons[i].transform.position = screenPos;
            icons[i].GetComponent<NGUICameraIconDragDrop>().depth = screenPos.z;
        }

        if (Database.iconHasChange)
        {
            cvc.LinkCameras();
            // The flag is consumed here, so LinkCameras runs once per change.
            Database.iconHasChange = false;
        }
    }

    public void Reset()
    {
        Debug.Log(renderCameraFrame);
        renderCamera.gameObject.SetActive(false);
        renderCamera.GetComponent<Animation>().Stop();
        Debug.Log("Stop");

        NGUITools.SetActive(renderCameraFrame, false);
        ResetToggle();
        ChangeFrameSize(0);
    }

    void ResetToggle()
    {
        int count = iconContainer.transform.childCount;
        Debug.Log(count);
        for (int i = 0; i < count; i++)
        {
            UIToggle toggle = iconContainer.transform.GetChild(i).GetComponent<UIToggle>();
            toggle.value = false;
            Debug.Log(toggle.value);
        }

        // Clearing the selection and index makes SetEye hide the eye.
        Database.curSelectCameraInfos.Clear();
        Database.curSelectCameraIndex = -1;
        SetEye();
    }

    public void SetAnim(List<AnimationCurve> path, List<AnimationCurve> rotation)
    {
        Animation animation = renderCamera.GetComponent<Animation>();

        // The clip is reused under the name "cameraPath": an existing one has its curves cleared,
        // a new one is created looping.
        AnimationClip clip = animation.GetClip("cameraPath");
        if (clip != null)
            clip.ClearCurves();
        else
        {
            clip = new AnimationClip();
            clip.wrapMode = WrapMode.Loop;//循环

            animation.AddClip(clip, "cameraPath");
        }
        // path needs three curves (x, y, z) and rotation four quaternion components (x, y, z, w);
        // if either is null the clip stays empty.
        if (path != null && rotation != null)
        {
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

            // Adjusts quaternion key signs so the rotation interpolates along the short path
            // between keys.
            clip.EnsureQuaternionContinuity();
        }
    }

    public void PlayAnim()
    {
        // With no camera selected the path is not played.
        if (Database.curSelectCameraInfos.Count == 0)
            return;
        Animation animation = renderCamera.GetComponent<Animation>();
        Debug.Log("anim.isPlaying" + animation.isPlaying);

        if (animation.isPlaying)
        {
            // (speed + 1) % 2 turns 1 into 0 and 0 into 1, so calling this while playing pauses
            // and resumes the path.
            animation["cameraPath"].speed = (animation["cameraPath"].speed + 1) % 2;
        }
        else
        {
            animation.Play("cameraPath");
            ChangeFrameSize(1);
        }


    }

    public void CancelSelect(int exclusive)
    {
        foreach (var item in icons)
        {
            int index = int.Parse(item.name);
            if (index != exclusive)
            {
                UIToggle toggle = item.GetComponent<UIToggle>();
                toggle.value = false;
            }
        }
    }

    public void OnIconClick(GameObject obj)
    {

        renderCamera.GetComponent<Animation>().Stop();
        Debug.Log("Stop");

        UIToggle toggle = obj.GetComponent<UIToggle>();
        int index = int.Parse(obj.name);

        int newindex = -1;
        // Reset first so that, if nothing stays selected, SetEye hides the eye.
        Database.curSelectCameraIndex = -1;
        if (toggle.value)
        {
            // Without LeftShift a click selects only this icon; holding it adds the icon to the
            // selection.
            if (!Input.GetKey(KeyCode.LeftShift))
            {
                CancelSelect(index);
                Database.curSelectCameraInfos.Clear();
            }

            if (!Database.curSelectCameraInfos.Contains(index))
                Database.curSelectCameraInfos.Add(index);

            newindex = index;

        }
        else
        {
            int toremove = Database.curSelectCameraInfos.IndexOf(index);
            if (toremove >= 0)
                Database.curSelectCameraInfos.RemoveAt(toremove);
        }

        if (Database.curSelectCameraInfos.Count > 0)
        {
            // After an icon is unchecked, the most recently added remaining index becomes current;
            // e.g. selection [1, 4] with 4 unchecked leaves [1], so camera 1 is shown.
            if (newindex == -1)
            {
                newindex = Database.curSelectCameraInfos[Database.curSelectCameraInfos.Count - 1];
            }
            Debug.Log(newindex + "," + Database.curSelectCameraInfos.Count);
            Debug.Log(newindex + "," + Database.userRenderCameras.Count);
            // Icon indices are used directly as indices into Database.userRenderCameras.
            SetRenderCamera(Database.userRenderCameras[newindex]);
            Database.curSelectCameraIndex = newindex;
        }
        Debug.Log(obj);
        SetEye();
    }

    public void SetEye()
    {
        // The eye marks the current camera's target, projected into NGUI space the same way
        // SetPosition projects the icons.
        if (Database.userRenderCameras.Count > 0 && Database.curSelectCameraIndex != -1)
        {
            NGUITools.SetActive(eye, true);
            HomeTypeCore.CameraInfo ci = Database.userRenderCameras[Database.curSelectCameraIndex];
            Vector3 wordPos = ci.targetPosition;
            Vector3 screenPos = screenCamera.WorldToScreenPoint(wordPos);
            screenPos = nguiCamera.ScreenToWorldPoint(screenPos);
            eye.transform.position = screenPos;
            eye.GetComponent<NGUICameraIconDragDrop>().depth = screenPos.z;
        }
        else
        {
            NGUITools.SetActive(eye, false);
        }

        cvc.LinkCameras();
    }

    public void SetRenderCamera(HomeTypeCore.CameraInfo ci)
    {

        renderCamera.transform.position = ci.position;

        renderCamera.transform.LookAt(ci.targetPosition);
        renderCamera.fov = ci.fov;
        renderCamera.gameObject.SetActive(true);

        NGUITools.SetActive(renderCameraFrame, true);
    }

    // 1 plays the frame's tweens to the large frame shown while the camera path plays; 0 stops them
    // and puts the frame back at their start.
    void ChangeFrameSize(int size)
    {
        if (size == 1)
        {
            tp.PlayForward();
            ts.PlayForward();
        }
        else
        {
            tp.ResetToBeginning();
            ts.ResetToBeginning();
            // Disabling after the reset keeps both tweens at their start until the next
            // PlayForward.
            tp.enabled = false;
            ts.enabled = false;
        }
    }

    public void ChangeNumber()
    {
        numberText = Database.userRenderCameras.Count.ToString();
    }

    public void ShowHide()
    {
        // Icons and eye are shown or hidden together, and only while at least one camera exists.
        if (Database.userRenderCameras.Count > 0)
        {
            Database.hideCameraIcons = !Database.hideCameraIcons;

            NGUITools.SetActive(iconContainer, !Database.hideCameraIcons);
            NGUITools.SetActive(eye, !Database.hideCameraIcons);
        }

    }
}
