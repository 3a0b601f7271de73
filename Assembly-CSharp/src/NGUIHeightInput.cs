/*
 * When the attached input loses selection (OnSelect with false), CameraDesignController recomputes
 * the stair length and the default light height. Selecting the input does nothing.
 */
using UnityEngine;

public class NGUIHeightInput : MonoBehaviour {
    private CameraDesignController cameraDesignController;
    private NGUICommUIController commController;
    // Use this for initialization
    void Awake()
    {
        cameraDesignController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
        commController = UnityEngine.Object.FindObjectOfType<NGUICommUIController>();
    }

    public void OnSelect(bool selected)
    {
        Debug.Log("OnSelectOn"+selected);
        if (!selected)
        {
            Debug.Log("OnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelectOnSelect " + selected);
            cameraDesignController.RefreshStairsLength();
            cameraDesignController.RefreshDefaultLightHeight();
        }
    }
}
