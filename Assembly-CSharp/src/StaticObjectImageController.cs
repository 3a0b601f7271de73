/*
 * Turns a clickable object into a viewer for a larger image. Start loads an icon onto the child
 * "Plane" and finds the shared view-render pivot, its camera and the panorama container under the
 * root. Once the icon has loaded, a double click toggles between spreading and gathering. For
 * Static views, spreading moves the object to the ViewRender layer, aims an orthographic camera at
 * the plane and loads the full image onto it. For Pano views, it enables a free-look perspective
 * camera and loads each panorama face onto the container's children.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StaticObjectImageController : MonoBehaviour {

    /// <summary>
    /// Supplies iconUrl, imageUrl and the list of pano faces.
    /// </summary>
    public RenderStaticListInfo ida;
    public ViewType type;
    /// <summary>
    /// Texture placed on each cube face until that face's own image arrives.
    /// </summary>
    public Texture2D uv;
    Transform plane;
    /// <summary>
    /// Double clicks do nothing until the icon texture has loaded.
    /// </summary>
    bool iconEnable = false;
    /// <summary>
    /// Decides whether the next double click calls SpreadImage or GatherImage.
    /// </summary>
    bool isSpread = false;
    AnimManager anim;

    GameObject viewRenderPivot;
    Camera viewRenderCamera;
    GameObject panoContainer;


    void Start()
    {
        this.plane = this.transform.Find("Plane");
        if (ida != null && plane != null)
        {
            StartCoroutine(StartLoadIcon(ida.iconUrl));
        }

        this.viewRenderPivot = this.transform.root.Find("ViewRenderPivot").gameObject;
        this.viewRenderCamera = this.viewRenderPivot.transform.GetChild(0).camera;
        this.panoContainer = this.transform.root.Find("PanoContainer").gameObject;
        this.anim = this.GetComponent<AnimManager>();
        // Needs an AnimManager on the same object; that component's Awake, which runs before this
        // Start, creates the delegate being added to.
        anim.completed += OnCompleted;
    }

    IEnumerator StartLoadIcon(string url)
    {
        WWW www = new WWW(Utility.GetPath(url));
        yield return www;
        // A texture is used only when the request reports no error.
        Texture2D tex = www.error == null ? www.texture : null;
        if (tex != null)
        {
            this.plane.renderer.material.mainTexture = tex;
            iconEnable = true;
        }
        else
        {
            Debug.Log("load Error " + www.error.ToString());
        }
        www = null;
    }
    float last = 0;
    void OnMouseDown()
    {
        // Two clicks less than 0.3 seconds apart count as a double click; last is updated on every
        // click.
        if (Time.time - this.last < 0.3f)
        {
            if (iconEnable)
            {
                Debug.Log("Double *****************" + this.name);
                if (!isSpread)
                {
                    SpreadImage();
                }
                else
                {
                    GatherImage();
                }
            }
        }
        last = Time.time;
    }
    void SpreadImage()
    {
        isSpread = true;
        if (type == ViewType.Static)
        {
            // Moves the object and all its children to the ViewRender layer; GatherImage moves
            // them back to UI.
            Utility.SetLayerWithChild(this.gameObject, LayerMask.NameToLayer("ViewRender"));
            SetOrthoCamera();
        }
        else if (type == ViewType.Pano)
        {
            SetPanoCamera();
        }
    }
    void GatherImage()
    {
        isSpread = false;
        if (type == ViewType.Static)
        {
            this.viewRenderPivot.SetActive(false);
            Utility.SetLayerWithChild(this.gameObject, LayerMask.NameToLayer("UI"));
            Vector3 s = plane.transform.localScale;
            // Undoes the aspect stretch from LoadStaticTexture by setting x back to z, which
            // assumes the plane's x and z scales started equal.
            s.x = s.z;
            this.plane.transform.localScale = s;
            // Shows the parent mesh again, which LoadStaticTexture hid.
            this.plane.transform.parent.GetComponent<MeshRenderer>().enabled = true;


        }
        else if (type == ViewType.Pano)
        {
            this.viewRenderPivot.SetActive(false);
        }
    }
    void OnCompleted(string type)
    {
    }
    void SetOrthoCamera()
    {
        this.viewRenderPivot.SetActive(true);
        this.viewRenderCamera.orthographic = true;
        this.viewRenderPivot.GetComponent<SysMouseLook>().enabled = false;
        this.viewRenderCamera.GetComponent<SysMouseLook>().enabled = false;
        Transform p = this.transform.FindChild("Plane");
        // orthographicSize is half the visible height; for a standard 10-unit Unity plane, 5 times
        // the x scale is half the plane's width.
        this.viewRenderCamera.orthographicSize = 5 * p.localScale.x;
        // Puts the camera 50 units above the plane along its up axis, looking back at it.
        this.viewRenderCamera.transform.position = p.position + p.up * 50f;
        this.viewRenderCamera.transform.LookAt(p);
        StartCoroutine(LoadStaticTexture(this.ida.imageUrl));
    }
    void SetPanoCamera()
    {
        this.viewRenderPivot.SetActive(true);
        this.viewRenderCamera.orthographic = false;
        this.viewRenderCamera.fieldOfView = 80;

        this.viewRenderPivot.GetComponent<SysMouseLook>().enabled = true;
        this.viewRenderCamera.GetComponent<SysMouseLook>().enabled = true;
        this.panoContainer.SetActive(true);

        Transform t = this.viewRenderPivot.transform;
        Vector3 v3 = Vector3.zero;
        this.viewRenderCamera.transform.position = v3;
        t.position = v3;
        // Every face gets the uv texture first, so faces whose download fails or is still pending
        // show it.
        InitCubeTextures();
        foreach (RenderPanoListInfo r in ida.pano)
        {
            StartCoroutine(LoadPanoTexture(r));
        }
    }

    void InitCubeTextures()
    {
        foreach (Transform t in this.panoContainer.transform)
        {
            Material  m  = t.renderer.material;
            if (m != null)
            {
                m.mainTexture = this.uv; 
            }
        }
    }

    void SetCubeTexture(int index, Texture2D tex)
    {
        foreach (Transform t in this.panoContainer.transform)
        {
            Material m = t.renderer.material;
            // Faces are matched by child name, which must equal the decimal index; position 3
            // selects the child named "3".
            if (m != null && t.name == index.ToString())
            {
                m.mainTexture = tex;
                m.mainTexture.wrapMode = TextureWrapMode.Repeat;
            }
        }
    }

    IEnumerator LoadPanoTexture(RenderPanoListInfo p)
    {
        WWW www = new WWW(p.imageUrl);
        yield return www;
        Texture2D tex = www.error == null ? www.texture : null;
        if (tex != null)
        {
            // A failed download leaves that face on the uv texture.
            SetCubeTexture(p.position, tex);
        }
        www = null;
    }
    IEnumerator LoadStaticTexture(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        Texture2D tex = www.error == null ? www.texture : null;
        if (tex != null)
        {
            // 平面贴图 
            this.plane.renderer.material.mainTexture = tex;
            float w = tex.width;
            float h = tex.height;
            // A 1600×900 image gives a rate of about 1.78, so the plane's x scale grows by that
            // factor; GatherImage reverses this.
            float rate = w / h;
            Vector3 scale = this.plane.transform.localScale;
            scale.x = scale.x * rate;
            this.plane.transform.localScale = scale;
            // Hides the parent's mesh while the full image is shown.
            this.plane.transform.parent.GetComponent<MeshRenderer>().enabled = false;
            

        }
        www = null;
    }

    void OnDisable()
    {
        // Stops pending downloads so none complete onto a disabled object.
        this.StopAllCoroutines();
        Debug.Log("OnDisable()");
    }
}
