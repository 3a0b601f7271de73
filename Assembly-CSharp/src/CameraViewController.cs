/*
 * Drives the main scene camera of a building viewer. Start turns the polygons in Database.pd into
 * Model3D meshes, aims the orbit camera at their combined bounds, places the first-person
 * controller and starts a batch load. CameraSwitch moves between bird, normal, top, alone and trip
 * view modes, showing or hiding NGUI panels and setting the culling mask. Each frame, Update reads
 * input for the current mode and mostly only sets the "To" targets. LateUpdate, which Unity runs
 * after Update, eases the matching "From" values toward those targets and writes them to the
 * camera. Update also adds, inserts, replaces and deletes user render cameras, and OnPostRender
 * draws GL lines over the finished frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

/// <summary>
/// MonoBehaviour that sits on the orbit camera itself: the inherited camera property used
/// throughout is this GameObject's Camera, and NormalView also moves that camera's parent
/// transform.
/// </summary>
public class CameraViewController : MonoBehaviour
{
    public static ViewOps currentOperate = ViewOps.Normal;
    /// <summary>
    /// Point the bird and alone views orbit around and look at. Start sets it to the centre of
    /// allRenderBounds, and LateUpdate overwrites it every frame with the eased hoverCenterFrom.
    /// </summary>
    public Vector3 hoverCenter = Vector3.zero;
    public UIButton button_A;
    public UIButton button_Q;
    public UIButton button_W;
    public UIButton button_E;
    public UIButton button_D;
    public UIButton button_S;

    /// <summary>
    /// Holds Database.cameraCurves[0] after LinkCameras; LinkCameras evaluates that curve as the x
    /// coordinate of the path.
    /// </summary>
    public UnityEngine.AnimationCurve cX;
    /// <summary>
    /// Item 0 is the show-all entry, followed by one entry per storey. OnStoreyChange subtracts one
    /// from the selected index to get a build layer, so show-all maps to -1.
    /// </summary>
    public UIPopupList storeyList;

    public NGUI3DLeftPanelController nguiLeftPanelController;
    public GameObject cameraSpace;

    public Camera renderCamera;
    public GameObject renderCameraFrame;
    public NGUIRenderCameraController nguiRenderCameraController;

    public GameObject nguiSmallMapFrame;

    public UIPopupList nguiStoreyList;

    public GameObject nguiNavigation;
    public GameObject nguiBottomPanel;
    private NGUICommUIController commController;
    private GameObject nguiTopmenu;

    public UIPopupList viewPopList;
    public GameObject nguiRotationScale;
    public GameObject nguiScaleScale;

    public GameObject viewModelCanvas;
    public ViewPanelController viewPanelController;

    public ShowController showController;

    public GameObject firstPersonController;

    public SignalSends sendComm;
    public LoadObjectController loc;

    public SmallMapController smc;
    public Camera smallCamera;

    public Material floorMat;
    public Material innerWallMat;
    public Material outerWallMat;
    public Material ceilingMat;

    /// <summary>
    /// One Model3D per polygon, built in Start. OnPostRender draws each one's line set, and
    /// SetShowStorey switches their roots on and off by build layer.
    /// </summary>
    public List<Model3D> model3ds;

    public Transform sphere;

    private GLDrawLine glDrawLine;

    /// <summary>
    /// Receives the red sampled path through the user render cameras, and the green segment from
    /// the selected camera to its target.
    /// </summary>
    private GLDrawLine glDrawLineCameraPath;

    /// <summary>
    /// Index i here pairs with buttons[i] built in Awake (A, D, W, S, Q, E), so DetectKeyState(4)
    /// covers only A, D, W and S.
    /// </summary>
    private KeyCode[] keycodes = new KeyCode[] { KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.S, KeyCode.Q, KeyCode.E };

    /// <summary>
    /// Orbit easing pair. The direction from hoverCenter to the eased hoverFrom decides where the
    /// camera sits on its sphere; hoverTo is set by right-drag, the Q/E keys and the QE axis.
    /// </summary>
    private Vector3 hoverFrom;
    private Vector3 hoverTo;

    private Vector3 hoverForwardFrom;
    private Vector3 hoverForwardTo;

    private Vector3 hoverTraveFrom;
    private Vector3 hoverTraveTo;

    /// <summary>
    /// Current orbit radius, copied from distanceFrom each LateUpdate; scroll and vertical-axis
    /// zoom clamp its target to 0.5–20.
    /// </summary>
    private float hoverDistance;

    /// <summary>
    /// Easing pair for the orbit radius; LateUpdate moves distanceFrom toward distanceTo.
    /// </summary>
    private float distanceFrom;
    private float distanceTo;

    /// <summary>
    /// Easing pair for the orbit centre; LateUpdate moves hoverCenterFrom toward hoverCenterTo and
    /// copies the result into hoverCenter.
    /// </summary>
    public Vector3 hoverCenterFrom;
    public Vector3 hoverCenterTo;

    /// <summary>
    /// NormalView pitch pair, applied to the camera's local rotation.
    /// </summary>
    private Quaternion normalFrom;
    private Quaternion normalTo;

    /// <summary>
    /// NormalView yaw pair, applied to the camera parent's rotation.
    /// </summary>
    private Quaternion playerFrom;
    private Quaternion playerTo;

    /// <summary>
    /// NormalView position pair, applied to the camera parent's position.
    /// </summary>
    private Vector3 nFrom;
    private Vector3 nTo;

    /// <summary>
    /// TopView position pair.
    /// </summary>
    private Vector3 tfrom;
    private Vector3 tto;

    /// <summary>
    /// TopView orthographic-size pair.
    /// </summary>
    private float tsfrom;
    private float tsto;


    /// <summary>
    /// Camera that HitRay casts from, and whose pose, fov and projection P captures. CameraSwitch
    /// sets it to this camera, or in TripView to the first-person "FirstCamera" child.
    /// </summary>
    private Camera curCamera;

    /// <summary>
    /// Union of every model's render bounds, computed in Start. It places the top view and resets
    /// the small map.
    /// </summary>
    public Bounds allRenderBounds;
    /// <summary>
    /// Unity calls this after the camera has rendered, so the GL lines appear over the scene. The
    /// camera path is drawn only in bird or top view, and only while camera icons are not hidden.
    /// </summary>
    void OnPostRender()
    {
        if (glDrawLine != null)
        { glDrawLine.Draw(); }

        if (model3ds != null) { foreach (var m in model3ds) { m.glDrawLine.Draw(); } }

        DrawLine.Draw(); //画线条
        if (!Database.hideCameraIcons && glDrawLineCameraPath!=null)
        {
            if (Database.state.curViewMode == ViewModeName.BirdView||Database.state.curViewMode == ViewModeName.TopView)
            {
             glDrawLineCameraPath.Draw(); 
            }
         }
    }

    /// <summary>
    /// Runs before any Start, so the shared Database lists and state exist before other components
    /// read them. It also fills the storey popup from the layer data.
    /// </summary>
    void Awake()
    {
        model3ds = new List<Model3D>();

        glDrawLine = new GLDrawLine();

        // Seeds the hover points at the current camera position. The first orbit easing then
        // starts from where the camera already is.
        hoverFrom = hoverTo = hoverForwardFrom = hoverForwardTo = camera.transform.position;

        // A new State on every wake, so the viewer always opens in bird view.
        Database.state = new State();
        Database.state.cameraName = CameraName.BirdView;
        Database.state.curViewMode = ViewModeName.BirdView;

        Database.MD5List = new List<string>();

        Database.selectedObjects = new List<SelectedObject>();
        // Copies the lightmap mode held in Database into Unity's global LightmapSettings.
        LightmapSettings.lightmapsMode = Database.lightmapsMode;
        Debug.Log("lightmapsModestring" +  Database.lightmapsMode);

        // Creates the "aaa" helper object with identity rotation and stores it in Database.
        Database.aaa = new GameObject("aaa");
        Database.aaa.transform.rotation = Quaternion.identity;

        glDrawLineCameraPath = new GLDrawLine();

        Database.curSelectCameraInfos = new List<int>();

        // Order must match keycodes so that key i lights button i.
        buttons = new UIButton[] { button_A, button_D, button_W, button_S, button_Q, button_E };

        int len = Database.layerHeights.Count;
        // The popup is shown only with two or more layers. Three layers, for example, give four
        // items: show-all, then one label per storey taken from Database.layerNumers[0..2]. That
        // list needs at least as many entries as layerHeights.
        if (len > 1)
        {
            NGUITools.SetActive(storeyList.gameObject, true);

            List<string> layers = new List<string>();
            layers.Add("显示全部");
            for (int i = 0; i < len; i++)
            {
                layers.Add("显示第" + Database.layerNumers[i] + "层");
            }
            storeyList.items = layers;
            storeyList.value = layers[0];
        }
        else
        {
            NGUITools.SetActive(storeyList.gameObject, false);
        }
        // All easing here scales by Time.deltaTime, which is 0 when timeScale is 0, so a paused
        // time scale would freeze every camera move.
        Time.timeScale = 1;
        Database.commLoading.OnChange(1, string.Empty);
    }

    void OnGUI()
    {
    }

    /// <summary>
    /// Rebuilds the camera path overlay and animation curves. Two or more cameras are needed. The x
    /// curve is sampled every 0.1 time units up to its last key, so a last key at 2.0 gives about
    /// 20 points, and y and z come from curves 1 and 2. The rotation curves, or nulls, go to the
    /// render-camera UI together with the position curves.
    /// </summary>
    public void LinkCameras()
    {
        glDrawLineCameraPath.Clear();

        // Cleared first so that with zero or one camera no stale curves are handed to SetAnim.
        Database.cameraCurves = null;
        Database.cameraRotationCurves = null;
        if (Database.userRenderCameras.Count > 1)
        {
            Database.cameraCurves = CameraInfo.CreateCameraAnimationCurve(Database.userRenderCameras, "camera");
            cX = Database.cameraCurves[0];

            List<Vector3> points = new List<Vector3>();

            float time = 0;
            while (time < Database.cameraCurves[0][Database.cameraCurves[0].length - 1].time)
            {
                float x = Database.cameraCurves[0].Evaluate(time);
                float y = Database.cameraCurves[1].Evaluate(time);
                float z = Database.cameraCurves[2].Evaluate(time);

                points.Add(new Vector3(x, y, z));

                time += 0.1f;
            }

            glDrawLineCameraPath.SetLines(points, Color.red);

            Database.cameraRotationCurves = CameraInfo.CreateCameraAnimationCurve(Database.userRenderCameras, "cameraRotation");
        }
        LinkTarget();

        nguiRenderCameraController.SetAnim(Database.cameraCurves, Database.cameraRotationCurves);
    }

    /// <summary>
    /// Adds a green segment from the selected camera's position to its target point. It does
    /// nothing when the index is -1 or past the end of the list.
    /// </summary>
    private void LinkTarget()
    {
        if (Database.userRenderCameras.Count > 0)
        {
            if ((Database.curSelectCameraIndex != -1) && Database.curSelectCameraIndex < Database.userRenderCameras.Count)
            {
                CameraInfo p = Database.userRenderCameras[Database.curSelectCameraIndex];

                List<Vector3> points = new List<Vector3>();

                points.Add(p.position);
                points.Add(p.targetPosition);

                glDrawLineCameraPath.SetLines(points, Color.green);
            }
        }
    }

    /// <summary>
    /// Coroutine that exports the scene. It moves every ObjectAnimController to its end pose and
    /// waits for the frame to end. It then restores visibility and exports an FBX with arch, floor,
    /// ceiling and furniture models, the scene XML and the user cameras. After another frame it
    /// returns all controllers to their start pose.
    /// </summary>
    IEnumerator PreScene()
    {
        // 升起所有门窗

        UnityEngine.Object[] scripts = GameObject.FindObjectsOfType(typeof(ObjectAnimController)); ;

        foreach (ObjectAnimController oc in scripts)
        {
            if (oc != null)
            {
                oc.GotoEnd();
            }
        }

        // Resumes after the current frame finishes, so the export runs in a later frame than the
        // GotoEnd calls.
        yield return new WaitForEndOfFrame();

        bool isShow = true;

        showController.RecoverShow(isShow);

        // Flags are combined with OR into one RenderTypes value, which Database.GetRenderTypes
        // converts for the exporter.
        RenderTypes rts = 0;
        rts |= RenderTypes.ArchModel;
        rts |= RenderTypes.FloorModel;
        rts |= RenderTypes.CeilingModel;
        rts |= RenderTypes.FurnitureModel;


        FBXExportController fec = (FBXExportController)GameObject.FindObjectOfType(typeof(FBXExportController));

        if (fec != null)
        {
            // Export runs only when an FBXExportController exists in the scene.
            fec.Export(string.Empty, Database.GetRenderTypes(rts), Database.xmlManager.SaveContent(Database.pd.polygons, Database.pd, XMLManager.SceneType.D3, false), Database.userRenderCameras);
        }
        Debug.Log(fec);

        yield return new WaitForEndOfFrame();

        // 恢复门窗
        scripts = GameObject.FindObjectsOfType(typeof(ObjectAnimController)); ;

        foreach (ObjectAnimController oc in scripts)
        {
            if (oc != null)
            {
                oc.GotoStart();
            }
        }
    }

    /// <summary>
    /// Plays the animation that LinkCameras handed to the render-camera controller through SetAnim.
    /// </summary>
    public void ShowRenderCamera()
    {
        nguiRenderCameraController.PlayAnim();
    }

    /// <summary>
    /// Subscribed in Start to the first receiver's ModifyEvent. It clears batchReturnInfo, which
    /// Start sets to "CompleteHomeCreate" just before BATCHLOAD. It then works out the first camera
    /// position from the models and forwards the user cubemap when one is set.
    /// </summary>
    public void OnCreateComplete(object sender, string info)
    {
        Database.batchReturnInfo = string.Empty;
        Debug.Log("@@@@@@######*************");
        Utility.GetFirstCameraPosition(model3ds);

        if (Database.userCubmeap != null)
        {
            sendComm.SendSigna(this, Database.userCubmeap);
        }
    }


    /// <summary>
    /// Wires events, then builds the whole 3D scene from Database.pd when it is present. Order
    /// matters: models first, then the combined bounds and orbit setup, then first-person
    /// placement, extra staggered wall strips, the batch load and the material swap. Input handling
    /// starts only at the end, when nguiEventIntercept is cleared.
    /// </summary>
    void Start()
    {
        // Expects sendComm.receives to have at least one entry whose receiver carries a
        // CommScript.
        CommScript script = sendComm.receives[0].receiver.GetComponent<CommScript>();
        script.ModifyEvent += OnCreateComplete;

        commController = FindObjectOfType<NGUICommUIController>();
        nguiTopmenu = commController.transform.FindChild("Topmenu").gameObject;

        // Added at runtime and shared through Database; StartReplace is called at the end of the
        // polygon branch.
        Database.commHMModifer = gameObject.AddComponent<HomeMaterialModifer>();

        if (Database.pd != null)
        {
            foreach (Polygon p in Database.pd.polygons)
            {
            }
            int height = 0;

            List<Bounds> renderBounds = new List<Bounds>();

            List<Bounds> floorBounds = new List<Bounds>();
            List<float> floorAreas = new List<float>();

            foreach (Polygon p in Database.pd.polygons)
            {
                // A polygon id of 0 falls back to its rootId as the model id.
                int modelId = p.id == 0 ? p.rootId : p.id;
                Model3D m3d = new Model3D(camera, p.vs, modelId);
                m3d.subvs = p.subvs;
                m3d.subvsColor = p.subvsColor;

                // Gives every model the same floor, inner wall, outer wall and ceiling materials.
                m3d.SetMaterials(floorMat, innerWallMat, outerWallMat, ceilingMat);

                m3d.isLoop = p.isLoop;

                m3d.isBalcony = p.isBalcony;
                m3d.balconyVsIndex = p.balconyVsIndex;
                m3d.balconyFaceVS = p.balconyFaceVS;
                m3d.gc = p.gc;
                m3d.holes = p.holes;
 				m3d.commBorders = p.commBorders;

                m3d.faceObjMat = p.faceObjMat;
                m3d.faceSubObjsMat = p.faceSubObjsMat;

                m3d.balconyfaceObjMat = p.balconyfaceObjMat;

                m3d.wallInnerObjsMat = p.wallInnerObjsMat;
                m3d.wallOutterObjsMat = p.wallOutterObjsMat;
                m3d.wallLineObjsMat = p.wallLineObjsMat;
                m3d.wallLineOutsideObjsMat = p.wallLineOutsideObjsMat;
                m3d.wallLineOtherObjsMat = p.wallLineOtherObjsMat;
                m3d.wallLineHeights = p.wallLineHeights;
                m3d.wallLineHeightsOutside = p.wallLineHeightsOutside;
                m3d.wallLineHeightsOther = p.wallLineHeightsOther;

                m3d.buildLayer = p.buildLayer;
                m3d.layerHeight = p.layerHeight;

                m3d.stairsData = p.stairsData;

                m3d.labelData = p.labelData;

                m3d.pd = p.pd;

                m3d.isPost = p.isPost;
                m3d.faceObjMatMid = p.faceObjMatMid;
                m3d.faceSubObjsMatMid = p.faceSubObjsMatMid;

                m3d.balconyfaceObjMatMid = p.balconyfaceObjMatMid;

                m3d.wallInnerObjsMatMid = p.wallInnerObjsMatMid;
                m3d.wallOutterObjsMatMid = p.wallOutterObjsMatMid;
                m3d.wallLineObjsMatMid = p.wallLineObjsMatMid;
                m3d.wallLineOutsideObjsMatMid = p.wallLineOutsideObjsMatMid;
                m3d.wallLineOtherObjsMatMid = p.wallLineOtherObjsMatMid;

                m3d.isStaggered = p.isStaggered;
                m3d.staggeredHeight = p.staggeredHeight;

                m3d.isSubStaggered = p.isSubStaggered;
                m3d.subStaggeredHeight = p.subStaggeredHeight;

                m3d.divideWallsVs = p.divideWallsVs;


                // Staggered data copied just above is cleared on the main model before
                // CreateDatas, so each main model is built without it.
                m3d.isStaggered = false;
                m3d.staggeredHeight = 0;
                m3d.isSubStaggered = null;
                m3d.subStaggeredHeight = null;
                m3d.divideWallsVs = null;

                List<Vector3[]> fhs;
                List<Vector3[]> chs;

                // Floor and ceiling openings for this polygon's build layer, worked out from every
                // polygon in the plan.
                Utility.GetFloorHolesAndCeilingHoles(p.buildLayer, Database.pd.polygons, out fhs, out chs);

                m3d.floorHoles = fhs;
                m3d.ceilingHoles = chs;

                // Builds the meshes from all the fields set above, so it has to come after them.
                m3d.CreateDatas();

                foreach (GameObject goSub in m3d.faceObjSubs)
                {
                    hoverCenter += goSub.renderer.bounds.center;
                    height++;
                }

                renderBounds.Add(m3d.renderBounds);

                // Only closed, non-post loops that have floor bounds become spawn candidates.
                // floorAreas is appended in step with floorBounds, so index i refers to the same
                // floor in both lists.
                if (m3d.isLoop && !m3d.isPost && m3d.floorBounds != null && m3d.floorBounds.Count > 0)
                {
                    floorBounds.AddRange(m3d.floorBounds);
                    floorAreas.AddRange(m3d.floorAreas);
                }

                model3ds.Add(m3d);
            }

            foreach (Model3D m in model3ds)
            {
                Debug.Log("m3d.buildLayer=============" + m.buildLayer);
            }

            // Seeded from the first entry rather than a default Bounds, so the world origin is not
            // pulled into the union. This needs at least one polygon.
            allRenderBounds = renderBounds[0];
            foreach (Bounds b in renderBounds)
            {
                allRenderBounds.Encapsulate(b);
            }

            float extend = 1.5f;
            // Radius is 1.5 times the largest bounds dimension, capped at 100. For example, a size
            // of (12, 6, 8) gives max(18, 9, 12) = 18, while a width of 80 gives 120, which is
            // capped to 100.
            float camDis = Mathf.Min(100, Mathf.Max(allRenderBounds.size.x * extend, Mathf.Max(allRenderBounds.size.y * extend, allRenderBounds.size.z * extend)));
            Debug.Log ("@@@@@@@@@@@@@" + camDis);
            hoverCenter = allRenderBounds.center;
            camera.transform.LookAt(hoverCenter);

            hoverDistance = camDis;

            distanceFrom = distanceTo = hoverDistance;

            hoverCenterFrom = hoverCenter;

            //总高
            float height2 = 0;
            foreach (float h in Database.layerHeights)
            {
                height2 += h;
            }


            // Total building height is the sum of the layer heights. The orbit centre then eases
            // from the top down to mid-height: layers of 3 and 3 start the centre at y 6 and move
            // it toward y 3.
            Vector3 c1 = hoverCenter;
            Vector3 c2 = hoverCenter;

            c1.y = height2;
            c2.y = height2 / 2;

            hoverCenterTo = c2;

            hoverCenterFrom = c1;

            Debug.Log("距离" + camDis);
            Debug.Log("中心" + hoverCenter);

            //起始点
            Vector3 firstPos = firstPersonController.transform.position;
            firstPos.x = hoverCenter.x;
            firstPos.z = hoverCenter.z;
            firstPersonController.transform.position = firstPos;

            // A stored non-zero pose, saved by GetFirstCameraInfo, wins. Otherwise the spawn is
            // the centre of the largest candidate floor: areas [12, 30, 8] pick index 1.
            if (Database.u_cameraPosition != Vector3.zero)
            {
                firstPersonController.transform.position = Database.u_cameraPosition;
                firstPersonController.transform.rotation = Database.u_cameraBodyRotaion;
                firstPersonController.transform.GetComponentInChildren<Camera>().transform.rotation = Database.u_cameraRotaion;
            }
            else
            {
                if (floorBounds.Count > 0)
                {
                    float maxFloorArea = -1;
                    int maxFloorAreaIndex = -1;
                    for (int i = 0; i < floorAreas.Count; ++i)
                    {
                        if (floorAreas[i] > maxFloorArea)
                        {
                            maxFloorArea = floorAreas[i];
                            maxFloorAreaIndex = i;
                        }
                    }
                    firstPos.x = floorBounds[maxFloorAreaIndex].center.x;
                    firstPos.z = floorBounds[maxFloorAreaIndex].center.z;
                    firstPersonController.transform.position = firstPos;
                    // Stored so later readers of Database.u_cameraPosition see the chosen spawn
                    // point.
                    Database.u_cameraPosition = firstPos;

                    smc.GetValidFirstPos(floorBounds[maxFloorAreaIndex]);

                }
            }
            Debug.Log("firstpos===>" + firstPos);
            Rect r = HomeTypeCore.Utility.GetRenderInSceneRect(camera, allRenderBounds);

            // Adds wall strips where divide-wall segments cross staggered sub-areas. Models are
            // skipped when any staggered list is missing or when the per-sub lists do not match
            // subvs in count.
            foreach (Model3D m3d in model3ds)
            {
                if (m3d.divideWallsVs == null || m3d.isSubStaggered == null
                    || m3d.subStaggeredHeight == null
                    || m3d.staggeredLines == null
                    || m3d.isSubStaggered.Count != m3d.subvs.Count ||
                    m3d.subStaggeredHeight.Count != m3d.subvs.Count)
                {
                    continue;
                }

                Debug.Log("m3d.divideWallsVs长度=" + m3d.divideWallsVs.Count);

                foreach (List<Vector3> lwv in m3d.divideWallsVs)
                {
                    List<Vector3> lws = new List<Vector3>();

                    float lower = 0;

                    // Looks at each consecutive vertex pair as one segment. Endpoints of staggered
                    // segments are collected once each, and lower keeps the last non-zero stagger.
                    // For example, results 0, 30, 0 leave the two points of the middle segment and
                    // lower = 30.
                    for (int i = 0; i < lwv.Count - 1; i++)
                    {
                        float stagger = Utility.IsStaggeredSweep(lwv[i], lwv[i + 1], m3d.subvs, m3d.isSubStaggered, m3d.subStaggeredHeight);

                        if (stagger != 0)
                        {
                            if (!lws.Contains(lwv[i]))
                            {
                                lws.Add(lwv[i]);
                            }
                            if (!lws.Contains(lwv[i + 1]))
                            {
                                lws.Add(lwv[i + 1]);
                            }

                            lower = stagger;
                        }
                    }

                    if (lws.Count > 0 && lower != 0)
                    {
                        // First strip: an open wall over the collected points, forced to the
                        // stagger height minus Database.lenDeviation. Neither strip is added to
                        // model3ds, so storey filtering and line drawing leave them out.
                        Model3D m3d1 = new Model3D(camera, lws, -1);
                        m3d1.isLoop = false;
                        m3d1.forceLayerHeight = lower - Database.lenDeviation;
                        m3d1.buildLayer = m3d.buildLayer;
                        m3d1.SetMaterials(floorMat, innerWallMat, outerWallMat, ceilingMat);
                        m3d1.isCeilingBorder = false;
                        m3d1.CreateDatas();
                    }

                    if (lws.Count > 0 && lower != 0)
                    {
                        // Second strip over the same points as a ceiling border, hung at
                        // layerHeights[layer] * 100 minus the stagger. A layer height of 3 with
                        // lower = 40 gives 260.
                        Model3D m3d2 = new Model3D(camera, lws, -1);
                        m3d2.isLoop = false;
                        m3d2.forceLayerHeight = lower - Database.lenDeviation;
                        m3d2.buildLayer = m3d.buildLayer;
                        m3d2.SetMaterials(floorMat, innerWallMat, outerWallMat, ceilingMat);
                        m3d2.isCeilingBorder = true;
                        m3d2.hangInTheAirHeight = Database.layerHeights[m3d.buildLayer] * 100 - lower;
                        m3d2.CreateDatas();
                    }
                }
            }
            // Builds a key=value command string, parses it into lists of values per key, and hands
            // it to the batch loader. batchReturnInfo is set first so OnCreateComplete can clear
            // it.
            string commandStr = "command=BatchLoad;";
            commandStr += Utility.CreateLoadDWParam(Database.pd.polygons, model3ds);
            Debug.Log(commandStr);
            Dictionary<string, List<string>> values = HomeTypeCore.Utility.ParseKeyValueRegex(commandStr);
            Database.batchReturnInfo = "CompleteHomeCreate";
            loc.BATCHLOAD(values, true);

            // Resets the small map to the building bounds and clears the render camera selection.
            // The preview camera stays off until Update sees a selection again.
            smc.Reset(allRenderBounds);

            Database.curSelectCameraInfos.Clear();

            renderCamera.gameObject.SetActive(false);

            Database.commHMModifer.StartReplace();
        }

        // Runs whether or not a plan was loaded; clearing nguiEventIntercept is what lets Update
        // start handling input.
        Utility.AddIntercept(new string[] { "UI_View_Root" });
        Database.nguiEventIntercept = false;
    }
    /// <summary>
    /// Saves the first-person body position, body rotation and head rotation to Database.
    /// CameraSwitch calls it on every switch, so leaving trip view keeps the walk pose, and Start
    /// restores that pose on a later load when the position is non-zero.
    /// </summary>
    private void GetFirstCameraInfo()
    {
        var cam = firstPersonController.transform.GetComponentInChildren<Camera>();
        if (cam != null)
        {
            Database.u_cameraPosition = firstPersonController.transform.position;

            Database.u_cameraRotaion = cam.transform.rotation;
            Database.u_cameraBodyRotaion = firstPersonController.transform.rotation;
        }
    }
    /// <summary>
    /// Resets to a baseline (orbit camera on, first-person off, all main panels shown, render
    /// markers cleared), then adjusts for the requested mode. Finally it records the mode, sets the
    /// culling mask and closes the view popup.
    /// </summary>
    public void CameraSwitch(ViewModeName modeName)
    {
        GetFirstCameraInfo();
        Database.state.cameraName = CameraName.BirdView;
        camera.enabled = true;
        firstPersonController.SetActive(false);
        curCamera = GetComponent <Camera>();

        NGUITools.SetActive(nguiBottomPanel, true);
        NGUITools.SetActive(nguiNavigation, true);
        NGUITools.SetActive(nguiLeftPanelController.gameObject, true);
        NGUITools.SetActive(nguiTopmenu, true);

        // Markers are cleared for every mode; only bird and top view create them again.
        nguiRenderCameraController.Clear();


        switch (modeName)
        {
            case ViewModeName.BirdView:
                camera.orthographic = false;
                nguiRenderCameraController.Create(Database.userRenderCameras);
                NGUITools.SetActive(cameraSpace, true);
                // The storey list is shown again only when there is more than one layer, as in
                // Awake.
                if (Database.layerHeights.Count > 1)
                {
                    NGUITools.SetActive(storeyList.gameObject, true);
                }
			    NGUITools.SetActive(nguiSmallMapFrame,true);
                break;
            case ViewModeName.NormalView:
                Bounds b = camera.transform.parent.renderer.bounds;
	
                // Seeds each NormalView easing pair with the current rotation or position, so the
                // view starts still. This mode needs the camera to have a parent transform.
                normalTo = normalFrom = camera.transform.rotation;
                playerTo = playerFrom = camera.transform.parent.transform.rotation;
                nTo = nFrom = camera.transform.parent.transform.position;
                break;

            case ViewModeName.TopView:
                camera.orthographic = true;
                // Looks straight down (pitch 90) from y 50 above the bounds centre, with
                // orthographic size 5. Both top-view easing pairs are seeded from these values.
                camera.orthographicSize = 5;
                camera.transform.position = new Vector3(allRenderBounds.center.x, 50, allRenderBounds.center.z);
                camera.transform.rotation = Quaternion.Euler(90, 0, 0);

                tto = tfrom = camera.transform.position;

                tsfrom = tsto = camera.orthographicSize;

                nguiRenderCameraController.Create(Database.userRenderCameras);
                NGUITools.SetActive(cameraSpace, false);
                if (Database.layerHeights.Count > 1)
                {
                    NGUITools.SetActive(storeyList.gameObject, true);
                }
                break;

            case ViewModeName.AloneView:
                camera.orthographic = false;
                Debug.LogError("??????????????");
                // Without a selection, only the projection changes, yet the mode is still recorded
                // as AloneView.
                if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
                {

                    var so = Database.selectedObjects[0];
                    var od = so.container.GetComponent<ObjectData>();
                    if (od != null)
                    {
                        // Moves the selected model to the UI_View_Plane layer, which
                        // SetCameraLayer then makes the only object layer drawn besides Ground.
                        od.ModifyLayer(LayerName.UI_View_Plane, ModifyType.Select, so.model);
                    }
               

                    Database.state.cameraName = CameraName.AloneView;
                    nguiLeftPanelController.SwitchClassAndMaterial("Material");
                    nguiLeftPanelController.GetPartList(Database.selectedObjects[0]);

                    hoverCenterFrom = hoverCenter;
                    // Eases the orbit centre onto the first sub-object of the selection, with a
                    // radius of twice its width: a 0.8-wide piece gives 1.6.
                    hoverCenterTo = Database.selectedObjects[0].subList[0].renderer.bounds.center;

                    distanceFrom = hoverDistance;
                    distanceTo = Database.selectedObjects[0].subList[0].renderer.bounds.size.x * 2;

                    NGUITools.SetActive(nguiBottomPanel, false);
                    NGUITools.SetActive(nguiNavigation, false);
                    NGUITools.SetActive(cameraSpace, false);
                    NGUITools.SetActive(storeyList.gameObject, false);
                    NGUITools.SetActive(nguiSmallMapFrame, false);

                }
                break;

            case ViewModeName.TripView:
                // Hands control to the first-person rig: the orbit camera is disabled, and the
                // rig's FirstCamera child, with its local rotation reset, becomes curCamera.
                camera.enabled = false;
                firstPersonController.SetActive(true);
                showController.RecoverShow();
                NGUITools.SetActive(nguiLeftPanelController.gameObject, false);

                curCamera = firstPersonController.transform.FindChild("FirstCamera").camera;

                curCamera.transform.localRotation = Quaternion.identity;

                NGUITools.SetActive(cameraSpace,true);
                NGUITools.SetActive(nguiBottomPanel, false);
                NGUITools.SetActive(nguiNavigation, false);
                NGUITools.SetActive(nguiTopmenu, false);
                NGUITools.SetActive(storeyList.gameObject, false);
			    NGUITools.SetActive(nguiSmallMapFrame,true);

                // Sets nguiStoreyList to the first entry of storeyList when that list has items.
                if (storeyList.items.Count > 0)
                {
                    nguiStoreyList.value = storeyList.items[0];
                }
                break;
        }


        Database.state.curViewMode = modeName;

        SetCameraLayer(modeName);

        viewPopList.Close();
    }

    /// <summary>
    /// Builds the culling mask by OR-ing one bit per named layer. AloneView draws only
    /// UI_View_Plane and Ground; every other mode draws the seven scene layers listed below.
    /// </summary>
    private void SetCameraLayer(ViewModeName modeName)
    {
        if (modeName == ViewModeName.AloneView)
        {
            camera.cullingMask = 1 << LayerMask.NameToLayer(LayerName.UI_View_Plane.ToString()) |
            1 << LayerMask.NameToLayer(LayerName.Ground.ToString());
        }
        else
        {
                     camera.cullingMask = 1 << LayerMask.NameToLayer(LayerName.FaceObj.ToString()) |
            1 << LayerMask.NameToLayer(LayerName.FurnitureModel.ToString()) |
            1 << LayerMask.NameToLayer(LayerName.WallLineObj.ToString()) |
            1 << LayerMask.NameToLayer(LayerName.Ground.ToString()) |
            1 << LayerMask.NameToLayer(LayerName.FloorModel.ToString()) |
            1 << LayerMask.NameToLayer(LayerName.Pic.ToString()) |
            1 << LayerMask.NameToLayer(LayerName.WallModel.ToString());
        }
    }

    /// <summary>
    /// Skips everything while a screen window is open or NGUI has taken the input. Otherwise it
    /// handles right-click, then mode input, preview camera visibility, P capture, Delete and
    /// marker placement, in that order.
    /// </summary>
    void Update()
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }

        if (Database.nguiEventIntercept)
        {
            return;
        }

        RightClick();

        Vector3 mousePosition = Input.mousePosition;

        switch (Database.state.curViewMode)
        {
            case ViewModeName.BirdView:
                HandleBirdView(mousePosition);
                break;
            case ViewModeName.NormalView:
                HandleNormalView(mousePosition);
                break;
            case ViewModeName.TopView:
                HandleTopView(mousePosition);
                break;
            case ViewModeName.AloneView:
                // Alone view reuses the bird view input, so orbit, zoom and pan all act around the
                // selected object.
                HandleBirdView(mousePosition);
                break;
            case ViewModeName.TripView:
                HandleTripView(mousePosition);
                break;
        }

        if (Database.isScreenWindowPop)
        {
            smallCamera.gameObject.SetActive(false);
        }
        else
        {
            smallCamera.gameObject.SetActive(true);
        }

        // The render preview and its frame show only when no popup is open, at least one user
        // camera exists and at least one is selected.
        if (Database.isScreenWindowPop)
        {
            renderCamera.gameObject.SetActive(false);
		    NGUITools.SetActive(renderCameraFrame,false);
        }
        else if (Database.userRenderCameras.Count == 0)
        {
            renderCamera.gameObject.SetActive(false);
		    NGUITools.SetActive(renderCameraFrame,false);
        }
        else if (Database.curSelectCameraInfos.Count==0)
        {
            renderCamera.gameObject.SetActive(false);
		    NGUITools.SetActive(renderCameraFrame,false);
        }
        else if (Database.curSelectCameraInfos.Count > 0)
        {
            renderCamera.gameObject.SetActive(true);
		    NGUITools.SetActive(renderCameraFrame,true);
        }

        // P stores the current view as a render camera, with its target point 2 units ahead, in
        // bird or trip view only.
        if (Input.GetKeyUp(KeyCode.P) && !Database.isScreenWindowPop)
        {
            if (Database.state.curViewMode == ViewModeName.BirdView || Database.state.curViewMode == ViewModeName.TripView)
            {
                Debug.Log("*****" + Database.state.curViewMode + "," + curCamera);
                CameraInfo camera1 = new CameraInfo();
                camera1.position = curCamera.transform.position;
                camera1.rotation = curCamera.transform.rotation;
                camera1.fov = curCamera.fieldOfView;
                camera1.isOrtho = curCamera.isOrthoGraphic;
                camera1.targetPosition = curCamera.transform.position + curCamera.transform.forward * 2;

                bool change = false;
                int type = 0;

                // Works on the last selected index. Holding Insert puts the new camera before that
                // index while the count is below limitRender; otherwise the camera there is
                // replaced. With selection [1, 4], for example, Insert+P places the new camera at
                // index 4. With no selection it is appended while below the limit.
                if (Database.curSelectCameraInfos.Count > 0)
                {
                    int index = Database.curSelectCameraInfos.Count;

                    if (Input.GetKey(KeyCode.Insert))
                    {
                        if (Database.userRenderCameras.Count < Database.limitRender)
                        {
                            Database.userRenderCameras.Insert(Database.curSelectCameraInfos[index - 1], camera1);
                            change = true;
                            type = 1;
                        }
                    }
                    else
                    {
                        Database.userRenderCameras[Database.curSelectCameraInfos[index - 1]] = camera1;
                        change = true;
                        type = 2;
                    }
                }
                else
                    if (Database.userRenderCameras.Count < Database.limitRender)
                    {
                        Database.userRenderCameras.Add(camera1);
                        change = true;
                        type = 3;
                    }

                // Type 1, 2 and 3 mean insert, replace and create; each is shown as a status
                // message.
                if (change)
                {
                    nguiRenderCameraController.Create(Database.userRenderCameras);
                }
                if (change)
                {
                    string str = string.Empty;
                    switch (type)
                    {
                        case 1:
                            str = "插入相机";
                            break;
                        case 2:
                            str = "重置相机";
                            break;
                        case 3:
                            str = "创建相机";
                            break;
                    }
                    if (str != string.Empty)
                    {
                        commController.SetSweepInfo(str);
                    }
                }

            }
        }

        // Collects the selected CameraInfo objects before removing any of them. Removing by index
        // would shift later indices: with selection [1, 3], deleting index 1 first would move the
        // old index 3 to 2.
        if ((Database.curSelectCameraInfos.Count > 0) && Input.GetKeyUp(KeyCode.Delete))
        {
            List<CameraInfo> cs = new List<CameraInfo>();
            foreach (var i in Database.curSelectCameraInfos)
            {
                cs.Add(Database.userRenderCameras[i]);
            }

            foreach (var c in cs)
            {
                Database.userRenderCameras.Remove(c);
            }
            Database.curSelectCameraInfos.Clear();

            nguiRenderCameraController.Create(Database.userRenderCameras);

            commController.SetSweepInfo("删除相机");

        }

        // Marker positions are refreshed every frame in which input is not blocked.
        nguiRenderCameraController.SetPosition(Database.userRenderCameras);
        nguiRenderCameraController.SetEye();

    }

    /// <summary>
    /// Casts from the centre of curCamera's viewport, up to 1000 units, against the furniture,
    /// floor and UI_View_Plane layers. A hit counts only when the surface faces the viewer within
    /// Database.eventAngle (a head-on hit is 0 degrees) and lies closer than
    /// Database.eventDistance.
    /// </summary>
    private Collider HitRay()
    {
        StopAllAnim();

        Ray ray = curCamera.ViewportPointToRay(Vector3.one * 0.5f);
        RaycastHit hit;

        int i1 = LayerMask.NameToLayer(LayerName.FurnitureModel.ToString());
        int i2 = LayerMask.NameToLayer(LayerName.FloorModel.ToString());
        int i3 = LayerMask.NameToLayer(LayerName.UI_View_Plane.ToString());
        if (Physics.Raycast(ray, out hit, 1000, 1 << i1 | 1 << i2 | 1 << i3))
        {
            float angle = Vector3.Angle(hit.normal, -ray.direction);
            if (angle < Database.eventAngle)
            {
                if (hit.distance < Database.eventDistance)
                {
                    return hit.collider;
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Applies the easing for the current mode after Update has set the targets. It has no TripView
    /// case, and it does not check the popup flag, so easing toward existing targets goes on while
    /// input is blocked.
    /// </summary>
    void LateUpdate()
    {
        switch (Database.state.curViewMode)
        {
            case ViewModeName.BirdView:
                HandleBirdView();
                break;
            case ViewModeName.NormalView:
                HandleNormalView();
                break;
            case ViewModeName.TopView:
                HandleTopView();
                break;
            case ViewModeName.AloneView:
                HandleBirdView();
                break;
        }
    }

    /// <summary>
    /// Bird view only: pans the orbit-centre target half a unit to the camera's left.
    /// </summary>
    public void OnKeyA()
    {
        switch (Database.state.curViewMode)
        {
            case ViewModeName.BirdView:
                Vector3 pan = hoverCenter - camera.transform.right * 0.5f;
                hoverCenterFrom = hoverCenter;
                hoverCenterTo = pan;
                break;
            case ViewModeName.NormalView:
                break;
            case ViewModeName.TopView:
                break;
            case ViewModeName.AloneView:
                break;
        }
    }


    /// <summary>
    /// Bird view only: pushes the radius target out by one unit. Unlike the scroll path, there is
    /// no 0.5–20 clamp here.
    /// </summary>
    public void OnKeyS()
    {
        switch (Database.state.curViewMode)
        {
            case ViewModeName.BirdView:
                distanceFrom = hoverDistance;
                distanceTo = hoverDistance + 1;
                break;
            case ViewModeName.NormalView:
                break;
            case ViewModeName.TopView:
                break;
            case ViewModeName.AloneView:
                break;
        }

    }


    /// <summary>
    /// Bird view only: pans the orbit-centre target half a unit to the camera's right.
    /// </summary>
    public void OnKeyD()
    {
        switch (Database.state.curViewMode)
        {
            case ViewModeName.BirdView:
                Vector3 pan = hoverCenter + camera.transform.right * 0.5f;
                hoverCenterFrom = hoverCenter;
                hoverCenterTo = pan;
                break;
            case ViewModeName.NormalView:
                break;
            case ViewModeName.TopView:
                break;
            case ViewModeName.AloneView:
                break;
        }

    }


    /// <summary>
    /// Bird view only: pulls the radius target in by one unit, without the clamp used by scroll
    /// zoom.
    /// </summary>
    public void OnKeyW()
    {
        switch (Database.state.curViewMode)
        {
            case ViewModeName.BirdView:
                distanceFrom = hoverDistance;
                distanceTo = hoverDistance - 1;
                break;
            case ViewModeName.NormalView:
                break;
            case ViewModeName.TopView:
                break;
            case ViewModeName.AloneView:
                break;
        }

    }


    /// <summary>
    /// Bird view only: aims the orbit at a point 20 units to the camera's left.
    /// </summary>
    public void OnKeyQ()
    {
        switch (Database.state.curViewMode)
        {
            case ViewModeName.BirdView:
                hoverFrom = camera.transform.position;
                // Maps the camera-space point (-20, 0, 0) to world space. Because LateUpdate keeps
                // the camera at hoverDistance from the centre, easing toward this point orbits the
                // camera rather than moving it sideways.
                hoverTo = camera.transform.localToWorldMatrix.MultiplyPoint(new Vector3(-1, 0, 0) * 20);
                break;
            case ViewModeName.NormalView:
                break;
            case ViewModeName.TopView:
                break;
            case ViewModeName.AloneView:
                break;
        }
    }



    public void OnKeyE()
    {
        switch (Database.state.curViewMode)
        {
            case ViewModeName.BirdView:
                hoverFrom = camera.transform.position;
                hoverTo = camera.transform.localToWorldMatrix.MultiplyPoint(new Vector3(1, 0, 0) * 20);
                break;
            case ViewModeName.NormalView:
                break;
            case ViewModeName.TopView:
                break;
            case ViewModeName.AloneView:
                break;
        }

    }

    //鼠标，键盘控制状态
    private void HandleBirdView(Vector3 mousePosition)
    {
        // Right-drag orbits. A Mouse X of 0.5 becomes x = 1, so the target is the camera-space
        // point (-20, 0, 0), 20 units to the left of the camera.
        if (Input.GetMouseButton(1))
        {
            float x = Input.GetAxis("Mouse X") * 2;
            float y = Input.GetAxis("Mouse Y") * 2;

            hoverFrom = camera.transform.position;
            hoverTo = camera.transform.localToWorldMatrix.MultiplyPoint(new Vector3(-x, -y, 0) * 20);
        }

        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // Scroll zoom: step by one, then by ln of the new distance, clamped to 0.5–20. From
            // 10, scrolling in gives 9 - ln 9 ≈ 6.80, and scrolling out gives 11 + ln 11 ≈ 13.40,
            // so steps grow with distance.
            int flag = (int)Mathf.Sign(Input.GetAxis("Mouse ScrollWheel"));

            distanceFrom = hoverDistance;
            distanceTo = hoverDistance - 1 * (flag);
            if (distanceTo > 0)
            {
                distanceTo -= Mathf.Log(distanceTo) * (flag);
            }
            distanceTo = Mathf.Max(0.5f, Mathf.Min(distanceTo, 20));
        }
        else
            if (Input.GetAxis("Vertical") != 0)
            {
                if ((Database.selectedObjects != null) && (Database.selectedObjects.Count > 0))
                {
                    sendComm.SendSigna(this, new Vector3(0,0,Input.GetAxis("Vertical")));
                }
                else
                {
                    int flag = (int)Mathf.Sign(Input.GetAxis("Vertical"));

                    distanceFrom = hoverDistance;
                    distanceTo = Mathf.Max(0.5f, Mathf.Min(hoverDistance - 1 * (flag), 20));
                }
            }

        // With a selection, the horizontal axis moves the objects along x. Otherwise it pans the
        // centre target one unit along the camera's right, in the sign of the axis.
        if (Input.GetAxis("Horizontal") != 0)
        {
            if ((Database.selectedObjects != null) && (Database.selectedObjects.Count > 0))
            {
                sendComm.SendSigna(this, new Vector3(Input.GetAxis("Horizontal"),0,0));
            }
            else
            {
                int flag = -(int)Mathf.Sign(Input.GetAxis("Horizontal"));

                Vector3 pan = hoverCenter - camera.transform.right * flag;
                hoverCenterFrom = hoverCenter;
                hoverCenterTo = pan;
            }
        }


        // Analogue version of Q/E: the orbit target is flag times 20 units along the camera's x
        // axis.
        if (Input.GetAxis("QE") != 0)
        {
            float flag = Input.GetAxis("QE");
            hoverFrom = camera.transform.position;
            hoverTo = camera.transform.localToWorldMatrix.MultiplyPoint(new Vector3(flag, 0, 0) * 20);
        }

        // Field of view changes by the axis value every frame, clamped to 10–140, and is applied
        // at once without easing.
        if (Input.GetAxis("ZC") != 0)
        {
            float flag = Input.GetAxis("ZC");

            float fov = Mathf.Clamp(curCamera.fov + flag, 10, 140);

            curCamera.fov = fov;
        }

        if (Input.GetKeyUp(KeyCode.Escape) || (Input.GetMouseButtonUp(1)))
        {
            viewModelCanvas.SetActive(false);
        }


        // Middle-drag pans from the centre recorded at the press. The screen pixel offset, times
        // 0.01, is taken as a world offset, so a 100-pixel drag to the right moves the target one
        // unit toward world -x, whatever way the camera faces.
        if (Input.GetMouseButtonDown(2))
        {
            startPanPos = mousePosition;
            hoverCenterInit = hoverCenter;
        }

        if (Input.GetMouseButton(2))
        {
            Vector3 pan = (mousePosition - startPanPos) * 0.01f;
            Vector3 dest = hoverCenterInit;
            dest -= pan;
            hoverCenterTo = dest;
        }

        // Right-button press time is stored in last, the same field RightClick writes. A release
        // within 0.3 seconds counts as a click rather than a drag, and it hides the rotation and
        // scale widgets.
        if (Input.GetMouseButtonDown(1))
        {
            last = Time.time;
        }

        if (Input.GetMouseButtonUp(1) && Time.time - last < 0.3f)
        {
            NGUITools.SetActive(nguiRotationScale, false);
            NGUITools.SetActive(nguiScaleScale, false);
            viewPopList.Close();
        }


        // Highlights all six on-screen keys, then opens any animated object the view centre rests
        // on.
        DetectKeyState(6);
        PlayAnim(HitRay());

    }

    /// <summary>
    /// Sets the paired button to Hover on key down and to Normal on key up, for the first len key
    /// and button pairs.
    /// </summary>
    private void DetectKeyState(int len)
    {
        for (int i = 0; i < len; i++)
        {
            if (Input.GetKeyDown(keycodes[i]))
            {
                buttons[i].SetState(UIButtonColor.State.Hover);
            }

            if (Input.GetKeyUp(keycodes[i]))
            {
                buttons[i].SetState(UIButtonColor.State.Normal);
            }
        }
    }

    private UIButton[] buttons;

    private bool startPan;
    /// <summary>
    /// Mouse position and orbit centre at the moment the middle button was pressed; middle-drag
    /// panning measures from these.
    /// </summary>
    private Vector3 startPanPos;
    private Vector3 hoverCenterInit;


    /// <summary>
    /// Runs in every mode before the mode handler. A right click shorter than 0.3 seconds clears
    /// the render camera selection and resets the markers.
    /// </summary>
    void RightClick()
    {
        if (Input.GetMouseButtonDown(1))
        {
            last = Time.time;
        }

        if (Input.GetMouseButtonUp(1) && Time.time - last < 0.3f)
        {
            NGUITools.SetActive(nguiRotationScale, false);
            NGUITools.SetActive(nguiScaleScale, false);

            Database.curSelectCameraInfos.Clear();

            nguiRenderCameraController.Reset();

        }
    }

    /// <summary>
    /// Time of the latest right-button press, shared by RightClick and HandleBirdView.
    /// </summary>
    private float last;

    private float rotationY = 0;

    /// <summary>
    /// Right-drag yaws the parent about the world up axis (rotation applied on the left) and
    /// pitches the camera about its local x axis, 20 degrees per unit of mouse delta. WS and AD
    /// move the parent half a unit per axis unit along its back and right vectors with y flattened,
    /// so height is kept; scroll moves it forward 5 units per unit.
    /// </summary>
    private void HandleNormalView(Vector3 mousePosition)
    {
        if (Input.GetMouseButton(1))
        {
            float x = Input.GetAxis("Mouse X");
            float y = Input.GetAxis("Mouse Y");

            playerTo = Quaternion.Euler(0, -x * 20, 0) * camera.transform.parent.rotation;
            normalTo = Quaternion.Euler(y * 20, 0, 0) * camera.transform.localRotation;
        }

        if (Input.GetAxis("AD") != 0 || Input.GetAxis("WS") != 0 || Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            Vector3 dir = -camera.transform.parent.forward;
            dir.y = 0;
            Vector3 rg = camera.transform.parent.right;
            rg.y = 0;

            nTo = camera.transform.parent.position + dir * Input.GetAxis("WS") * 0.5f + rg * Input.GetAxis("AD") * 0.5f - dir * Input.GetAxis("Mouse ScrollWheel") * 5;
        }

        PlayAnim(HitRay());
    }

    /// <summary>
    /// Escape or right-button release presses the view panel's "viewBird" button and hides the view
    /// canvas. Scroll changes the field of view at once, clamped to 30–100.
    /// </summary>
    private void HandleTripView(Vector3 mousePosition)
    {
        if (Input.GetKeyUp(KeyCode.Escape) || (Input.GetMouseButtonUp(1)))
        {
            if (viewPanelController != null)
            {
                viewPanelController.ClickButton("viewBird");
            }
            viewModelCanvas.SetActive(false);
        }

        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            float fov = Mathf.Clamp(curCamera.fieldOfView + Input.GetAxis("Mouse ScrollWheel"), 30, 100);

            curCamera.fieldOfView = fov;
        }

        PlayAnim(HitRay());
    }
    private void HandleNormalView__(Vector3 mousePosition)
    {
        if (Input.GetMouseButton(1))
        {
            float x = Input.GetAxis("Mouse X");
            float y = Input.GetAxis("Mouse Y");

            Quaternion q = Quaternion.FromToRotation(new Vector3(0, 0, 1), new Vector3(x, y, 1) * Time.deltaTime);
            q *= camera.transform.rotation;

            Vector3 euler = q.eulerAngles;
            euler.z = 0;

            normalTo = Quaternion.Euler(euler);
        }

        if (Input.GetAxis("AD") != 0 || Input.GetAxis("WS") != 0 || Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            Vector3 dir = -camera.transform.forward;
            dir.y = 0;
            Vector3 rg = camera.transform.right;
            rg.y = 0;

            nTo = camera.transform.position + dir * Input.GetAxis("WS") + rg * Input.GetAxis("AD") - dir * Input.GetAxis("Mouse ScrollWheel") * 5;
        }

        PlayAnim(HitRay());

    }

    /// <summary>
    /// Right-drag sets the position target 10 units per unit of mouse delta against the drag, in
    /// world x and z. The arrow axes either move the selection or shift the target from the current
    /// position. Scroll shrinks the orthographic size target by 5 per unit, clamped to 0.1–20: 5
    /// with a scroll of 0.1 gives 4.5.
    /// </summary>
    private void HandleTopView(Vector3 mousePosition)
    {
        if (Input.GetMouseButton(1))
        {
            float x = Input.GetAxis("Mouse X");
            float y = Input.GetAxis("Mouse Y");
            tto = camera.transform.position - new Vector3(x, 0, y) * 10;
        }

        if ((Input.GetAxis("Horizontal") != 0) || (Input.GetAxis("Vertical") != 0)
        || (Input.GetAxis("Mouse ScrollWheel") != 0))
        {
            if ((Database.selectedObjects != null) && (Database.selectedObjects.Count > 0))
            {
                sendComm.SendSigna(this, new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")));
            }
            else
            {
                tto = camera.transform.position - new Vector3(Input.GetAxis("Horizontal"), 0, -Input.GetAxis("Vertical"));
            }
            tsto = camera.orthographicSize - Input.GetAxis("Mouse ScrollWheel") * 5;
            tsto = Mathf.Max(0.1f, Mathf.Min(tsto, 20));
        }

        if (Input.GetMouseButtonUp(1))
        {
            viewModelCanvas.SetActive(false);
        }

        // Only the A, D, W and S buttons are highlighted in top view.
        DetectKeyState(4);

    }

    /// <summary>
    /// Each frame covers a deltaTime share of the remaining gap: a radius going from 10 toward 5 at
    /// dt 0.02 becomes 9.9. The camera is placed at hoverCenter plus the unit direction toward
    /// hoverFrom, times hoverDistance, then turned to look at the centre.
    /// </summary>
    private void HandleBirdView()
    {
        hoverCenterFrom = Vector3.Slerp(hoverCenterFrom, hoverCenterTo, Time.deltaTime);
        hoverCenter = hoverCenterFrom;
        distanceFrom = (distanceTo - distanceFrom) * Time.deltaTime + distanceFrom;
        hoverDistance = distanceFrom;


        //内插相机视角到视点方向量单位圆球上
        if ((hoverFrom - hoverTo).magnitude < 0.001f)
        {
            hoverFrom = hoverTo;
        }
        hoverFrom = Vector3.Lerp(hoverFrom, hoverTo, Time.deltaTime);
        Vector3 dir = (hoverFrom - hoverCenter).normalized;
        dir.Scale(Vector3.one * hoverDistance);

        //将视角中心内插到所要点上
        if ((hoverCenterFrom - hoverCenterTo).magnitude < 0.001f)
        {
            hoverCenterFrom = hoverCenterTo;
        }

        //内插相机单位圆球半径位置
        if (Mathf.Abs(distanceTo - distanceFrom) < 0.001f)
        {
            distanceFrom = distanceTo;
        }

        //绕中心旋转
        dir += hoverCenter;
        camera.transform.position = dir;
        camera.transform.LookAt(hoverCenter);
    }

    /// <summary>
    /// Freezes every bird-view easing where it is by making each target equal its current value.
    /// </summary>
    public void StopSlowAction()
    {
        hoverTo = hoverFrom;
        distanceTo = distanceFrom;
        hoverCenterTo = hoverCenterFrom;
    }

    /// <summary>
    /// Eases parent yaw, camera pitch and parent position by a deltaTime share of each remaining
    /// gap.
    /// </summary>
    private void HandleNormalView()
    {
        playerFrom = Quaternion.Lerp(playerFrom, playerTo, Time.deltaTime);
        camera.transform.parent.transform.rotation = playerFrom;

        normalFrom = Quaternion.Lerp(normalFrom, normalTo, Time.deltaTime);
        camera.transform.localRotation = normalFrom;

        nFrom = Vector3.Lerp(nFrom, nTo, Time.deltaTime);
        camera.transform.parent.position = nFrom;
    }

    private void HandleNormalView__()
    {
        normalFrom = Quaternion.Lerp(normalFrom, normalTo, Time.deltaTime);
        camera.transform.rotation = normalFrom;

        nFrom = Vector3.Lerp(nFrom, nTo, Time.deltaTime);
        camera.transform.position = nFrom;
    }

    /// <summary>
    /// Eases top-view position and orthographic size. The Vector2 lerp on x alone gives a clamped
    /// linear interpolation of the size.
    /// </summary>
    private void HandleTopView()
    {
        tfrom = Vector3.Lerp(tfrom, tto, Time.deltaTime);
        camera.transform.position = tfrom;

        tsfrom = Vector2.Lerp(new Vector2(tsfrom, 0), new Vector2(tsto, 0), Time.deltaTime).x;
        camera.orthographicSize = tsfrom;
    }

    public void StopAllAnim()
    {
        GameObject[] ds = GameObject.FindGameObjectsWithTag(LayerName.FurnitureModel.ToString());

        foreach (GameObject d in ds)
        {
            foreach (Transform t in d.transform)
            {
            }
        }
    }

    /// <summary>
    /// Looks for an Animation on the hit object, then on its parent; the result may be null.
    /// Callers must make sure a parent exists, as PlayAnim does.
    /// </summary>
    private UnityEngine.Animation GetModelAnimation(Collider collider)
    {
        UnityEngine.Animation ani = collider.transform.GetComponent<UnityEngine.Animation>();
        if (ani == null)
        {
            ani = collider.transform.parent.GetComponent<UnityEngine.Animation>();
        }
        return ani;
    }


    /// <summary>
    /// Called every frame with the HitRay result. An animation that is not yet playing starts
    /// through ObjectAnimController, on every transform TransformFindFull returns or otherwise on
    /// the animated object itself. Each of those is expected to carry an ObjectAnimController.
    /// </summary>
    public void PlayAnim(Collider collider)
    {
        if (collider == null)
        { return; }

        if (collider.transform.parent == null)
        {
            return;
        }

        UnityEngine.Animation ani = GetModelAnimation(collider);

        if (ani) { Debug.Log(ani + "," + !ani.isPlaying); }

        if (ani && !ani.isPlaying)
        {
            Debug.Log("OK___Open" + collider.name + "," + ani);
            Debug.Log(ani.clip);

            List<Transform> transforms = Utility.TransformFindFull(ani.transform);

            if (transforms.Count > 0)
            {
                foreach (Transform t in transforms)
                {
                    t.GetComponent<ObjectAnimController>().Play();
                }
            }
            else
            {
                ani.GetComponent<ObjectAnimController>().Play();
            }

        }
    }

    //楼层切换//////////////////////////////////////////
    public void OnStoreyChange()
    {
        // Selected index minus one is the build layer: show-all gives -1, and the second item
        // gives layer 0. The object selection and undo are cleared first.
        int index = storeyList.items.IndexOf(storeyList.value);
        Debug.Log(index);

        Database.selectedObjects.Clear();
        Database.undo = null;
 
        SetShowStorey(index - 1);

        StoreyChangeCameraCenter(index - 1);

    }

    /// <summary>
    /// For a single layer, the centre target rises to the layer's base offset plus half its height,
    /// keeping x and z from hoverCenterFrom: an offset of 3 and a height of 3 give y = 4.5. For
    /// show-all it goes to half the total height, as in Start.
    /// </summary>
    private void StoreyChangeCameraCenter(int layer)
    {
        if (layer >= 0)
        {
            float yOff = Utility.GetBuilderUpOffset(layer, Database.layerHeights).y;

            Vector3 v = hoverCenterFrom;
            v.y = yOff + Database.layerHeights[layer] / 2;

            hoverCenterTo = v;
            Debug.Log("hhhhhhhhhhhhhhhh = " + yOff);
          
        }
        else
        {
            float height = 0;
            foreach (float h in Database.layerHeights)
            {
                height += h;
            }
            Vector3 v3 = hoverCenter;
            Vector3 v4 = hoverCenter;
            v3.y = height;
            v4.y = height / 2;
            hoverCenterTo = v4;
        }
 
    }

    /// <summary>
    /// Shows model roots on the given build layer, or all of them for -1. It then applies the same
    /// filter to stacked items, furniture and pictures.
    /// </summary>
    private void SetShowStorey(int layer)
    {

        //单层
        foreach (Model3D m in model3ds)
        {
            if (m.buildLayer == layer || (layer == -1))
            {
                m.root.SetActive(true);
            }
            else
            {
                m.root.SetActive(false);
            }
        }

        //家具
        SetGoods(LayerMask.NameToLayer(LayerName.StackModel.ToString()), layer);
        SetGoods(LayerMask.NameToLayer(LayerName.FurnitureModel.ToString()), layer);
        SetGoods(LayerMask.NameToLayer(LayerName.Pic.ToString()), layer);

    }

    /// <summary>
    /// name is a Unity layer index. For each object on that layer that has ObjectData with a
    /// non-null lp, every direct child is shown or hidden by its ModelData.atBuildLayer, so each
    /// such child needs a ModelData.
    /// </summary>
    private void SetGoods(int name, int layer)
    {
        object[] allObjects = Utility.GetSceneAllObjects(typeof(GameObject), name);
        foreach (GameObject go in allObjects)
        {
            ObjectData od = go.GetComponent<ObjectData>();
            if (od != null)
            {
                if (od.lp != null)
                {
                    foreach (Transform t in go.transform)
                    {
                        if ((layer == -1) || t.GetComponent<ModelData>().atBuildLayer == layer)
                        {
                            t.gameObject.SetActive(true);
                        }
                        else
                        {
                            t.gameObject.SetActive(false);
                        }
                        Debug.Log(t.name + "-------" + t.GetComponent<ModelData>().atBuildLayer);
                    }
                }
            }
        }
    }
}
