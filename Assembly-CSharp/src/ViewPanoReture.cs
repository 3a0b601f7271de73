/*
 * Handles input while the panorama view is open. The scroll wheel zooms by changing the view
 * camera's field of view, kept between 40 and 100 degrees. A double click anywhere turns the view
 * off and tells the NGUI controller to close its pop-up layer and handle the return.
 */
using UnityEngine;

public class ViewPanoReture : MonoBehaviour {

    float last = 0;
    GameObject viewRenderPivot;
    Camera viewRenderCamera;
    NGUICommUIController nguiCommUIController;
    float min = 40;
    float max = 100;

	void Start () {
        this.viewRenderPivot = GameObject.Find("ViewRenderPivot").gameObject;
        this.viewRenderCamera = this.viewRenderPivot.transform.GetChild(0).camera;
        nguiCommUIController = (NGUICommUIController)FindObjectOfType(typeof(NGUICommUIController));

	}
	void Update () 
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Two left-button presses less than 0.3 seconds apart make a double click; last is
            // updated on every press.
            if (Time.time - this.last < 0.3f)
            {
                //双击连个 游戏空间外
                Debug.Log("Double *****************" + this.name);
                ReturnBack();
            }
            last = Time.time;
        }

        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // A field of view of 80 with a scroll of 0.1 gives 80.5, which is then clamped to
            // min..max.
            float  value =  this.viewRenderCamera.fieldOfView + Input.GetAxis("Mouse ScrollWheel") * 5;
            this.viewRenderCamera.fieldOfView = Mathf.Min(this.max, Mathf.Max(this.min, value));
        }


	}

    void ReturnBack()
    {
        this.viewRenderPivot.SetActive(false);
        this.viewRenderCamera.orthographic = false;
        // Turns off the free look that SetPanoCamera enabled.
        this.viewRenderPivot.GetComponent<SysMouseLook>().enabled = false;
        this.viewRenderCamera.GetComponent<SysMouseLook>().enabled = false;
        // Deactivating this object also stops its Update until it is enabled again.
        this.gameObject.SetActive(false);
        nguiCommUIController.CancelPopLayer(null);
        nguiCommUIController.OnPanoReturnEvent();
    }

    void OnDisable()
    {
        Debug.Log("#########################@@@@@@@@@@@@@@@@@@@");
    }
}
