/*
 * On mouse release over this object, casts a ray from camera under the cursor and passes the hit's
 * texture coordinate to SmallMapController.Move as a viewport point.
 */
using UnityEngine;

public class SmallMapEventter : MonoBehaviour
{
    public Camera camera;
    private SmallMapController smController;

    void Start()
    {
        smController = FindObjectOfType(typeof(SmallMapController)) as SmallMapController;
        Debug.Log(smController);
    }

    void OnMouseUp()
    {
        Ray ray = camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            smController.Move(hit.textureCoord);
        }
    }
}
