/*
 * Shows a render result as a clickable thumbnail and opens it either as an enlarged image or as a
 * six-faced panorama. Start or OnEnable downloads the icon from ida.iconUrl into this object's
 * UITexture and, once it has loaded, hooks OnZoom to both this button and its Zoom child. For the
 * Static type, OnZoom tweens the shared sample object from the thumbnail's bounds to the centre,
 * then LoadHighPrecision swaps in the full image and corrects its width. OnReturn plays the tweens
 * back, and OnTweenScaleFinished hides the sample once its scale is back to one. For the Pano
 * type, the panorama camera and cube are switched on and each pano image is loaded onto the cube
 * face whose name matches its position, while PanoReturnEvent clears those faces again.
 */
using UnityEngine;
using System.Collections;

public class NGUIStaticObjectImageController : MonoBehaviour
{
    /// <summary>
    /// Item data: iconUrl for the thumbnail, imageUrl for the full image, pano for the panorama
    /// faces, and isEnable, which marks that the icon has loaded.
    /// </summary>
    public RenderStaticListInfo ida;
    public RenderButtonType type;
    public GameObject sample;

    /// <summary>
    /// Thumbnail texture, copied to the sample at the start of a zoom so the enlarged view shows
    /// something before the full image arrives.
    /// </summary>
    private Texture tex;

    //pano
    public Texture2D uv;

    private UITexture texture;

    private UITexture sampleTexture;
    private TweenPosition tp;
    private TweenScale ts;
    /// <summary>
    /// Thumbnail bounds recorded by SetSample; OnReturn tweens the sample back to their centre.
    /// </summary>
    private Bounds pos;

    private NGUICommUIController nguiCommUIController;

    /// <summary>
    /// Holds the item data while the object is disabled, because OnDisable clears ida.
    /// </summary>
    private RenderStaticListInfo savedIda;

    public NGUIStaticObjectImageController()
    {
    }

    void OnDisable()
    {
        StopAllCoroutines();
        // ida is set aside and cleared so that OnEnable can restore it and decide whether the icon
        // still needs loading.
        savedIda = ida;
        ida = null;
        tex = null;
        texture = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }


    void OnEnable()
    {
        if (savedIda != null)
        {
            if (ida == null)
            {
                ida = savedIda;
            }
            texture = GetComponent<UITexture>();
            if (texture != null)
            {
                tex = texture.mainTexture;
            }
            // StopAllCoroutines in OnDisable may have ended a load early; if isEnable is still
            // false, the icon never arrived, so the load starts again.
            if (!ida.isEnable)
            {
                StartCoroutine(Load());
            }
        }
    }

    void Start()
    {
        if (ida != null)
        {
            StartCoroutine(Load());
        }


        // The shared controller supplies the panorama camera, pivot and cube, and raises
        // PanoReturnEvent when the panorama closes.
        nguiCommUIController = (NGUICommUIController)FindObjectOfType(typeof(NGUICommUIController));
        nguiCommUIController.PanoReturnEvent += new NGUICommUIController.ReturnEventHandler(OnPanoReturn);
    }

    IEnumerator Load()
    {
        // isEnable becomes true only after the icon loads; OnZoom ignores clicks until then.
        WWW www = new WWW(ida.iconUrl);

        yield return www;

        if (www.error == null)
        {

            texture = GetComponent<UITexture>();

            // The download is used only when this object has a UITexture to show it.
            Texture2D src = texture != null ? www.texture : null;
            if (src != null)
            {
                texture.mainTexture = tex = src;
            }

                // The child named "Zoom" must exist and have a UIButton, or this throws.
                UIButton buttonObj = transform.FindChild("Zoom").GetComponent<UIButton>();
                
                EventDelegate ed = new EventDelegate(this,"OnZoom");
                buttonObj.onClick.Add(ed);

            // Clicking the thumbnail itself also zooms, so this object is expected to carry a
            // UIButton.
            UIButton buttonTex = gameObject.GetComponent<UIButton>();

            EventDelegate edTex = new EventDelegate(this, "OnZoom");
            buttonTex.onClick.Add(edTex);

            ida.isEnable = true;
        }

        www = null;
    }

    public void OnZoom()
    {
        if (!ida.isEnable)
        {
            return;
        }
		Debug.Log ("zoom::::" + type);
        if (type == RenderButtonType.Static)
        {
            SetSample();
        }
        else if (type == RenderButtonType.Pano)
        {
            SetPanoCamera();
        }

    }

    //改camera pos
    void SetSample()
    {
        if (sample == null)
        {
            return;
        }

        tp = sample.GetComponent<TweenPosition>();
        ts = sample.GetComponent<TweenScale>();
        UIButton btn = sample.GetComponent<UIButton>();

        sampleTexture = sample.GetComponent<UITexture>();
        sampleTexture.mainTexture = tex;

        // The bounds are measured relative to transform.parent.parent and become the tween's
        // start, with Vector3.zero as its end.
        pos = texture.CalculateBounds(transform.parent.parent);
        tp.ResetToBeginning();
        tp.from = pos.center;
        tp.to = Vector3.zero;

        float height = pos.extents.y;
        // The scale is set so the image's half height grows to half the screen height. Example:
        // half height 100 on a 768 screen gives 3.84.
        float rate = (Screen.height / 2f) / (height);
        ts.ResetToBeginning();
        ts.from = Vector3.one;
        ts.to = Vector3.one * rate;

        //监听UIbutton
        EventDelegate doClick = new EventDelegate(this, "OnReturn");
        // Any earlier handlers are cleared, so a sample reused by several items returns only to
        // this one.
        btn.onClick.Clear();
        btn.onClick.Add(doClick);

        //监听TweenScale
        EventDelegate tsClick = new EventDelegate(this, "OnTweenScaleFinished");
        // This is added on every zoom without being removed, so the handler runs once more each
        // time.
        ts.onFinished.Add(tsClick);

        NGUITools.SetActive(sample, true);
        tp.PlayForward();
        ts.PlayForward();

        // The full image is fetched while the tweens play; LoadHighPrecision first waits one
        // move-tween duration.
        StartCoroutine(LoadHighPrecision());

    }

    private void SampleVisible(bool value)
    {
        NGUITools.SetActive(sample, value);
        if (value)
        {
            // Showing the sample also sets it as the root controller's pop layer, and hiding it
            // cancels that layer.
            transform.root.GetComponent<NGUICommUIController>().SetPopLayer(sample);
        }
        else
        {
             transform.root.GetComponent<NGUICommUIController>().CancelPopLayer(sample);
        }
    }

    /// <summary>
    /// 下载高清图，并开始混动
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayAnimation()
    {
        yield return new WaitForEndOfFrame();
        tp.PlayForward();
        ts.PlayForward();
        yield return new WaitForSeconds(tp.duration);
        StartCoroutine(LoadHighPrecision());
    }

    //从动画移动tween到下载
    IEnumerator LoadHighPrecision()
    {
        // The high-resolution download waits until the move tween has finished.
        yield return new WaitForSeconds(tp.duration);
        WWW www = new WWW(ida.imageUrl);
        yield return www;
        if (www.error == null)
        {
            Texture2D src = www.texture;
            if (src != null)
            {
                sample.GetComponent<UITexture>().mainTexture = src;

                Bounds pos = sample.GetComponent<UITexture>().CalculateBounds();

                float pw = src.width;
                float ph = src.height;
                //pw : ph = A / B
                float rate = (pw / ph) / (pos.size.x / pos.size.y);
                Vector3 scale = ts.to;
                ts.from = scale;
                scale.x *= rate;
                ts.to = scale;
                //原图状态
                ts.ResetToBeginning();

                ts.PlayForward();
            }
        }

        // The sample is shown and popped even when the download fails, in which case it keeps the
        // thumbnail texture.
        SampleVisible(true);
    }

    public void OnReturn()
    {
        Debug.Log("??????????????????Return");
        // Stops a high-resolution load that is still running, so it cannot restart the zoom during
        // the return.
        StopAllCoroutines();
           tp.ResetToBeginning();
           tp.from = tp.to;
           // pos is the field set in SetSample, not the local variable in LoadHighPrecision, so
           // the sample returns to the thumbnail's centre.
           tp.to = pos.center;

           ts.ResetToBeginning();
           ts.from = ts.to;
           // Scaling back to one makes OnTweenScaleFinished see a scale of one or less when the
           // tween ends, and that hides the sample.
           ts.to = Vector3.one;
           tp.PlayForward();
           ts.PlayForward();

    }

    IEnumerator ReturnState()
    {


        yield return new WaitForSeconds(tp.duration);
        SampleVisible(false);
    }

    public void OnTweenScaleFinished()
    {
         //缩到完全的时候隐藏层 
         //如果放大就不隐藏 
        if (ts.transform.localScale.x > 1)
        {
            //不管做什么
        }
        else {
            // Reached when the scale ends at one or below, as it does after OnReturn; the sample's
            // texture is dropped so the unused assets can be unloaded.
            SampleVisible(false);
            sampleTexture.mainTexture = null;
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
        Debug.Log("OnTweenScaleFinishedOnTweenScaleFinishedOnTweenScaleFinished");
        Debug.Log(ts.transform.localScale);
    }



    void SetPanoCamera()
    {
        nguiCommUIController.viewRenderPivot.SetActive(true);
        // The panorama uses a perspective camera with an 80 degree field of view, and mouse look
        // is enabled on both the pivot and the camera.
        nguiCommUIController.panoCamera.orthographic = false;
        nguiCommUIController.panoCamera.fieldOfView = 80;
        nguiCommUIController.viewRenderPivot.GetComponent<SysMouseLook>().enabled = true;
        nguiCommUIController.panoCamera.GetComponent<SysMouseLook>().enabled = true;

        nguiCommUIController.panoContainer.SetActive(true);
        Transform t = nguiCommUIController.viewRenderPivot.transform;
        Vector3 pos = Vector3.zero;
        // The camera and the pivot are both moved to the world origin.
        nguiCommUIController.panoCamera.transform.position = pos;
        t.position = pos;
        
        nguiCommUIController.SetPopLayer(null);
        //刚开始缩小视角到零点 
        //进入展示快速初始化6张图
        InitCubeTextures();

        // Each face first gets the uv placeholder. Then one coroutine per pano entry replaces its
        // face when that download finishes, so faces change in any order and a failed download
        // leaves the placeholder in place.
        foreach (RenderPanoListInfo p in ida.pano)
        {
            StartCoroutine(LoadPanoTexture(p));
        }
    }

    void InitCubeTextures()
    {
        //此物体下6个有序面
       foreach(Transform t in nguiCommUIController.panoContainer.transform )
       {
            Material material = t.renderer.material;
            if (material != null)
            {
                material.mainTexture = uv;
            }
       }
    }

    IEnumerator LoadPanoTexture(RenderPanoListInfo p)
    {
        WWW www = new WWW(p.imageUrl);
        yield return www;

        if (www.error == null)
        {
            Texture2D src = www.texture;
            if (src != null)
            {
                //加载完6张就进入了展示状态 高清切换也应该在此进行
                //缓存当前大厅
                SetCubeTexture(p.position, src);
            }
        }

        www = null;
    }

    void SetCubeTexture(int index, Texture2D tex)
    {
        //此物体下6个有序面
        foreach (Transform t in nguiCommUIController.panoContainer.transform)
        {
            Material material = t.renderer.material;
            // A face is matched by its child name, which must be the position number as text.
            if (material != null && t.name == index.ToString())
            {
                material.mainTexture = tex;
                // Clamp stops the edge pixels of each face from wrapping around to the opposite
                // edge.
                material.mainTexture.wrapMode = TextureWrapMode.Clamp;
            }
        }
    }

    private void OnPanoReturn(object sender)
    {
        foreach (Transform t in nguiCommUIController.panoContainer.transform)
        {
            Material material = t.renderer.material;
            if (material != null )
            {
                // Runs on PanoReturnEvent: every face drops its texture, the placeholder included,
                // so the downloaded images can be unloaded.
                material.mainTexture = null;
            }
        }
                Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
