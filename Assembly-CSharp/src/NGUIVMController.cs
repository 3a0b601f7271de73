/*
 * Counts down ten seconds from each enable, exposing the remaining seconds in timeString, and then
 * returns the shared UI to its stored return state.
 */
using UnityEngine;

public class NGUIVMController : MonoBehaviour
{
    JSonManager jsonManager;
    NGUICommUIController controller;

    public string timeString;
    private float startTime;
    private float interval = 10;

    private void OnEnable()
    {
        startTime = Time.time;
    }

    void Awake()
    {
        jsonManager = transform.root.GetComponent<JSonManager>();
        controller = transform.root.GetComponent<NGUICommUIController>();
    }

    public void OnReturn()
    {
        controller.SetState(NGUICommUIController.UIState.Normal);
        // An Empty return state leaves the UI at Normal.
        if (controller.v_returnState != NGUICommUIController.UIState.Empty)
        {
            controller.SetState(controller.v_returnState);
        }
    }

    void Update()
    {
        float crtTime = Time.time - startTime;
        float time = interval - crtTime;

        // The remaining time is rounded: 3.4 seconds after enabling it is 6.6, shown as "7".
        timeString = time.ToString("f0");
        if (time <= 0)
        {
            OnReturn();
        }
    }


    public void OnCancel()
    {
        controller.SetState(NGUICommUIController.UIState.Normal);
    }
}
