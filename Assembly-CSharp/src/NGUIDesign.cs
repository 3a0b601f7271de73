/*
 * Forwards menu actions to components found in the scene: picture import goes to
 * NGUICommUIController when one exists, and stencil show/hide goes to StencilManager. CreateRoom
 * only logs its argument.
 */
using UnityEngine;

public class NGUIDesign : MonoBehaviour {


    private void OnTagChange()
    {

    }
    public void CreateRoom(object obj) {
        Debug.Log(obj);
    }

    public void ImportPicture() {
        NGUICommUIController commController = FindObjectOfType<NGUICommUIController>();

        if (commController != null) {
            commController.ImportPicture();
        }
    }



    public void OnShowHideStencil()
    {
        StencilManager mgr = FindObjectOfType<StencilManager>();
        mgr.OnShowHide();
    }

    
}
