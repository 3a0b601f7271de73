/*
 * Lets the user select, highlight and drag placed models, and draws their bound boxes and axis
 * lines every frame. UserAction takes each input object, handles presses, releases, clicks and
 * right-click menus, then always passes the same input to UserAction__, which selects the hit
 * object, clears the selection on right-click or Escape, drags on button one and pops undo on
 * Ctrl+Z. A press over a selected object captures hitObj, backups, mat, mat2, objXZplane,
 * objNormal and offset; the later drag in MoveObject reads them, so a press must come before its
 * drag. Selection lives in Database.selectedObjects, with Database.undo rebuilt whenever the
 * selection changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NGUIObjectTransform : MonoBehaviour
{
    public SignalSends signalSends;
    public SignalSends sendAnim;
    public SignalSends sendComm;
    public GameObject rightMenu;
    public GameObject nguiRightMenu;
    public GameObject sel;
    public LeftPanelController leftPanelController;
    public ViewPanelController viewPanelController;
    public NGUI3DLeftPanelController nguiLeftPanelController;
    public NGUIRotationScaleController nguirsc;
    public NGUIScaleScaleController nguisscX;
    public NGUIScaleScaleController nguisscY;
    public NGUIScaleScaleController nguisscZ;
    /// <summary>
    /// Space.Self when exactly one object is selected and Space.World for several; Update sets it
    /// each frame and the translate and rotate helpers pass it on.
    /// </summary>
    Space selectSpace;
    Space lastSelectSpace;
    Vector3 lockAxis;
    int asixIndex;
    /// <summary>
    /// World-space bound vertices of each selected object, rebuilt from scratch in every Update.
    /// </summary>
    List<Vector3[]> matrixVss;
    CameraViewController cameraViewController;
    private Vector3 mouseDownPosition;

    public Material highLight;
    /// <summary>
    /// Model that was last pressed and wears the highlight material; ReturnToTheOriginal restores
    /// it through backups.
    /// </summary>
    private GameObject hitObj;
    /// <summary>
    /// Original shared material of each highlighted renderer, or null when nothing is highlighted;
    /// Select also reads it so a highlighted part still reports its own material.
    /// </summary>
    private Dictionary<MeshRenderer, Material> backups;
    /// <summary>
    /// Local-to-world and world-to-local matrices of hitObj, taken once on the press and not
    /// refreshed while dragging.
    /// </summary>
    private Matrix4x4 mat;
    private Matrix4x4 mat2;
    /// <summary>
    /// Object position minus the plane point under the cursor at the press, so a drag keeps the
    /// grab point under the cursor instead of snapping the pivot to it.
    /// </summary>
    Vector3 offset;
    private int moveableLayer;
    bool isObjectOver;
    Camera camera;

    /// <summary>
    /// Stores every child renderer's shared material, then swaps in highlLight. A new dictionary
    /// replaces any earlier one, so UserAction restores the old highlight before calling this.
    /// Backing all renderers up before assigning any keeps the stored values original.
    /// </summary>
    private void ChangeMaterials(GameObject obj)
    {
        if (obj != null)
        {
            backups = new Dictionary<MeshRenderer, Material>();
            MeshRenderer[] meshRs = obj.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer mr in meshRs)
            {
                backups.Add(mr, mr.sharedMaterial);
            }
            foreach (MeshRenderer mr in meshRs)
            {
                mr.sharedMaterial = highLight;
            }
        }
    }

    /// <summary>
    /// Walks backups and puts each stored material back; obj is only tested for null. Renderers
    /// destroyed meanwhile test equal to null and are skipped. Setting backups to null makes a
    /// second call do nothing.
    /// </summary>
    private void ReturnToTheOriginal(GameObject obj)
    {
        if (obj != null && backups != null)
        {
            foreach (KeyValuePair<MeshRenderer, Material> item in backups)
            {
                if (item.Key != null)
                {
                    item.Key.material = item.Value;
                }
            }
            backups = null;
        }
    }
    /// <summary>
    /// World direction of the object's local up, from its rotation alone.
    /// </summary>
    Vector3 objNormal;
    /// <summary>
    /// Three world points (pivot, local right, local forward) spanning the object's local XZ plane
    /// through its pivot.
    /// </summary>
    Vector3[] objXZplane;

    #region

    /// <summary>
    /// Shifts the first selected model by offset times 0.005 measured in its own local axes. For
    /// example, with no rotation and scale 2, offset (1,0,0) maps local point (0.005,0,0) to world,
    /// moving it 0.01 along x.
    /// </summary>
    void FineTuningMove(Vector3 offset)
    {
        float s = 0.005f;
        if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
        {
            hitObj = Database.selectedObjects[0].model;
            Matrix4x4 mat1 = hitObj.transform.localToWorldMatrix;
            Vector3 tmpP = mat1.MultiplyPoint(offset * s);
            hitObj.transform.position = tmpP;

        }
    }

    /// <summary>
    /// Moves the first selected model so the cursor stays on the plane captured at the press, plus
    /// offset. The caller checks that the selection is not empty before the [0] index here.
    /// </summary>
    private void MoveObject()
    {
        hitObj = Database.selectedObjects[0].model;
        if (hitObj == null)
        {
            return;
        }

        Vector3 localMouse = Input.mousePosition;
        Vector3 PA = objXZplane[0];
        Vector3 PB = objXZplane[1];
        Vector3 PC = objXZplane[2];

        // A perspective camera, or an object whose up is exactly world up or down, uses the mouse
        // ray; two points along it define the line for the plane test.
        if (!camera.orthographic || objNormal == -Vector3.up || objNormal == Vector3.up)
        {
            Ray ray = camera.ScreenPointToRay(localMouse);
            Vector3 L1 = ray.GetPoint(0);
            Vector3 L2 = ray.GetPoint(1);
            float[] ponint = JiaoDianZuoBiao(L1.x, L1.y, L1.z, L2.x, L2.y, L2.z, PA.x, PA.y, PA.z, PB.x, PB.y, PB.z, PC.x, PC.y, PC.z);
            if (ponint != null)
            {
                Vector3 pponint = new Vector3(ponint[0], ponint[1], ponint[2]);
                // Going to local space, zeroing local y and returning to world space drops any
                // rounding drift off the object's plane.
                pponint = mat2.MultiplyPoint(pponint);
                pponint.y = 0;
                pponint = mat.MultiplyPoint(pponint);
                hitObj.transform.position = pponint + offset; 
            }
        }
        else
        {
            // For an orthographic camera and a tilted object, a horizontal line through the cursor
            // point is built along the horizontal part of objNormal and intersected with the
            // plane; the object keeps its current height.
            Vector3 U1 = camera.ScreenToWorldPoint(localMouse);
            U1.y = 0;
            Vector3 U2 = HomeTypeCore.Utility.MovePointAlongDir(U1, objNormal, 2);
            U2.y = 0;
            float[] ponint = JiaoDianZuoBiao(U1.x, U1.y, U1.z, U2.x, U2.y, U2.z, PA.x, PA.y, PA.z, PB.x, PB.y, PB.z, PC.x, PC.y, PC.z);
            if (ponint != null)
            {
                Vector3 pponint = new Vector3(ponint[0], hitObj.transform.position.y, ponint[2]);
                hitObj.transform.position = pponint + offset; 
            }
        }
    }

    /// <summary>
    /// Intersects the line through L1 and L2 with the plane through P1, P2 and P3. A, B and C are
    /// the expanded cross product (P2-P1)x(P3-P1), the plane normal, and D places the plane so
    /// Ax+By+Cz+D=0. Returns null when the denominator is exactly zero: a line parallel to the
    /// plane, or collinear plane points. Example: plane points (0,0,0),(1,0,0),(0,0,1) give A=0,
    /// B=-1, C=0, D=0; line (0,5,0)-&gt;(0,4,0) gives denominator 1, t=5, point (0,0,0).
    /// </summary>
    float[] JiaoDianZuoBiao(float Lx1, float Ly1, float Lz1, float Lx2, float Ly2, float Lz2, float Px1, float Py1, float Pz1, float Px2, float Py2, float Pz2, float Px3, float Py3, float Pz3)
    {
        float[] tmp = new float[3];
        float Xd = Lx2 - Lx1;
        float Yd = Ly2 - Ly1;
        float Zd = Lz2 - Lz1;

        float A = Py1 * Pz2 + Py2 * Pz3 + Py3 * Pz1 - Py1 * Pz3 - Py2 * Pz1 - Py3 * Pz2;
        float B = -(Px1 * Pz2 + Px2 * Pz3 + Px3 * Pz1 - Px3 * Pz2 - Px2 * Pz1 - Px1 * Pz3);
        float C = Px1 * Py2 + Px2 * Py3 + Px3 * Py1 - Px1 * Py3 - Px2 * Py1 - Px3 * Py2;
        float D = -(Px1 * Py2 * Pz3 + Px2 * Py3 * Pz1 + Px3 * Py1 * Pz2 - Px1 * Py3 * Pz2 - Px2 * Py1 * Pz3 - Px3 * Py2 * Pz1);

        if (A * Xd + B * Yd + C * Zd == 0)
        {
            return tmp = null;
        }
        else
        {
            float t = -(Lx1 * A + Ly1 * B + Lz1 * C + D) / (A * Xd + B * Yd + C * Zd);
            tmp[0] = Lx1 + Xd * t;
            tmp[1] = Ly1 + Yd * t;
            tmp[2] = Lz1 + Zd * t;
            return tmp;
        }
    }

    #endregion

    void Awake()
    {
        // Needs a GameObject named CameraView with a CameraViewController; the camera on it serves
        // the drag plane tests.
        cameraViewController = GameObject.Find("CameraView").GetComponent<CameraViewController>();
        camera = cameraViewController.GetComponent<Camera>();
    }
    void Update()
    {
        // Runs before the pop-up check so the sel marker follows the selection even while a screen
        // window is open.
        NGUITools.SetActive(sel, Database.selectedObjects.Count > 0);

        if (Database.isScreenWindowPop)
        {
            return;
        }

        // Lines are cleared and redrawn every frame, so only the current selection's boxes stay
        // visible.
        HomeTypeCore.DrawLine.Clear();
        if (Database.selectedObjects.Count > 0 && Database.state.cameraName != HomeTypeCore.CameraName.AloneView)
        {
            selectSpace = Database.selectedObjects.Count == 1 ? Space.Self : Space.World;
            matrixVss = new List<Vector3[]>();
            for (int i = 0; i < Database.selectedObjects.Count; i++)
            {
                HomeTypeCore.SelectedObject so = Database.selectedObjects[i];
                Vector3[] mbs = HomeTypeCore.Utility.MatrixVertices(so.modeBounds, so.model.transform.localToWorldMatrix);
                if (mbs != null)
                {
                    HomeTypeCore.Utility.DrawBoundLine(mbs);
                    // mbs goes in by ref, so the array stored below is whatever DrawAxisLine
                    // leaves in it.
                    HomeTypeCore.Utility.DrawAxisLine(ref mbs, selectSpace);
                    matrixVss.Add(mbs);
                }
            }

        }
        else if (Database.selectedObjects.Count == 1 && Database.state.cameraName == HomeTypeCore.CameraName.AloneView)
        {
            // In AloneView, each picked sub-part name is looked up in conchData.subs, and that
            // index picks its box from meshBounds; names not found are skipped.
            HomeTypeCore.SelectedObject so = Database.selectedObjects[0];
            ObjectData od = so.container.GetComponent<ObjectData>();
            if (od.conchData != null)
            {
                foreach (string str in so.subNameList)
                {
                    int index = od.conchData.subs.IndexOf(str);
                    if (index >= 0)
                    {
                        Vector3[] mbs = HomeTypeCore.Utility.MatrixVertices(HomeTypeCore.Utility.GetBoundsVertices(od.meshBounds[index]), so.model.transform.localToWorldMatrix);
                        HomeTypeCore.Utility.DrawBoundLine(mbs);
                    }
                }

            }
        }

        if (Database.selectedObjects.Count > 0 && Database.selectedObjects[0].modeBounds != null)
        {
            Database.selectedObjects[0].Print();
        }

    }

    /// <summary>
    /// Merges the unitBounds of every selected object's container into one Bounds and returns its
    /// corner vertices; null when nothing is selected.
    /// </summary>
    Vector3[] GetBoundHandles()
    {
        if (Database.selectedObjects.Count == 0)
        {
            return null;
        }
        Bounds b = new Bounds();

        foreach (HomeTypeCore.SelectedObject so in Database.selectedObjects)
        {
            ObjectData od = so.container.GetComponent<ObjectData>();
            b.Encapsulate(od.unitBounds);
        }
        return HomeTypeCore.Utility.GetBoundsVertices(b, true);
    }

    /// <summary>
    /// Returns early while a screen window or the main NGUI panel holds the input; otherwise every
    /// path ends in UserAction__.
    /// </summary>
    private void UserAction(object obj)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }

        //主UI弹出，事件被拦截。
        if (Database.nguiEventIntercept)
        {
            return;
        }

        HomeTypeCore.InputFilter input = obj as HomeTypeCore.InputFilter;

        if (input.mouseDownValue == 1)
        {
            // With Left Shift held the press neither picks nor selects; the click that follows toggles once in UserAction__.
            if (Database.state.cameraName != HomeTypeCore.CameraName.AloneView && input.keyCodes.IndexOf(KeyCode.LeftShift) < 0)
            {
                // On a press without Shift, the object under the cursor is raycast into input.hit
                // and selected at once, replacing the selection; the returned value is not used.
                OnClick(input);
                HomeTypeCore.SelectedObject so = Select(input.hit, false, Database.state.cameraName);
            }

            // Index of the selected object under the cursor, or -1 when the press is not on one;
            // the drag in UserAction__ runs only while it is 0 or more.
            Database.isOverSelected = HomeTypeCore.SelectedObject.IsSelected(Utility.HitCheck(input), Database.selectedObjects);
            Debug.Log(Database.isOverSelected);
            mouseDownPosition = input.mouseDowmPosition;

            // The previous highlight is restored before a new one can be applied.
            ReturnToTheOriginal(hitObj);

            //在选中状态下拖动
            if (Database.isOverSelected != -1)
            {
                cameraViewController.StopSlowAction();
                isObjectOver = true;

                // Captures everything MoveObject reads during the drag, from the pressed selected
                // object.
                hitObj = Database.selectedObjects[Database.isOverSelected].model;
                ChangeMaterials(hitObj);
                mat = hitObj.transform.localToWorldMatrix;
                mat2 = hitObj.transform.worldToLocalMatrix;
                Vector3 PA = hitObj.transform.position;
                Vector3 PB = mat.MultiplyPoint(Vector3.right);
                Vector3 PC = mat.MultiplyPoint(Vector3.forward);
                objXZplane = new Vector3[] { PA, PB, PC };

                // A TRS with unit scale makes objNormal depend on rotation only; MultiplyVector
                // ignores the translation.
                Matrix4x4 matCopy = new Matrix4x4();
                matCopy.SetTRS(hitObj.transform.position, hitObj.transform.rotation, Vector3.one);
                objNormal = matCopy.MultiplyVector(Vector3.up);

                Vector3 localMouse = Input.mousePosition;

                // Same plane test as MoveObject, here used to fix offset. Example: object at
                // (2,0,3) and cursor hit (2.5,0,3) give offset (-0.5,0,0); a later hit at (4,0,3)
                // puts the object at (3.5,0,3).
                if (!camera.orthographic || objNormal == -Vector3.up || objNormal == Vector3.up)
                {
                    Ray ray = camera.ScreenPointToRay(localMouse);
                    Vector3 L1 = ray.GetPoint(0);
                    Vector3 L2 = ray.GetPoint(1);
                    float[] ponint = JiaoDianZuoBiao(L1.x, L1.y, L1.z, L2.x, L2.y, L2.z, PA.x, PA.y, PA.z, PB.x, PB.y, PB.z, PC.x, PC.y, PC.z);
                    if (ponint != null)
                    {
                        Vector3 pponint = new Vector3(ponint[0], ponint[1], ponint[2]);
                        offset = hitObj.transform.position - pponint;
                    }
                }
                else
                {
                    Vector3 U1 = camera.ScreenToWorldPoint(localMouse);
                    U1.y = 0;
                    Vector3 U2 = HomeTypeCore.Utility.MovePointAlongDir(U1, objNormal, 2);
                    U2.y = 0;
                    float[] ponint = JiaoDianZuoBiao(U1.x, U1.y, U1.z, U2.x, U2.y, U2.z, PA.x, PA.y, PA.z, PB.x, PB.y, PB.z, PC.x, PC.y, PC.z);
                    if (ponint != null)
                    {
                        Vector3 pponint = new Vector3(ponint[0], hitObj.transform.position.y, ponint[2]);
                        offset = hitObj.transform.position - pponint;
                    }
                }

            }
        }
        else if (input.mouseUpValue > 0)
        {
            //写undo
            if (Database.isOverSelected >= 0 && Database.selectedObjects.Count > 0)
            {
                Debug.Log("Write Undo");
                Database.undo.Push(Database.selectedObjects);
            }

            Database.isOverSelected = -1;

            ReturnToTheOriginal(hitObj);
        }
        else if (input.mouseEvent == HomeTypeCore.MouseEvent.LeftClick)
        {
            // A left click restores the highlight and refreshes input.hit so UserAction__ selects,
            // or toggles with Shift.
            ReturnToTheOriginal(hitObj);
            OnClick(input);
        }
        else if (input.mouseEvent == HomeTypeCore.MouseEvent.DoubleClick)
        {
            ReturnToTheOriginal(hitObj);
            // The double-click hit makes UserAction__ switch to AloneView when a new object gets
            // selected.
            input.SetHit(Utility.HitCheck(input));
        }
        else if (input.mouseEvent == HomeTypeCore.MouseEvent.RightClick)
        {
            Debug.Log("MouseEvent.RightClick" + Utility.HitCheck(input).collider);
            // Any layer is raycast; hits on colliders other than MeshCollider are cleared to an
            // empty hit.
            Ray ray = Database.state.GetCurrentCamera().ScreenPointToRay(input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {
                if (!(hit.collider is MeshCollider))
                {
                    hit = new RaycastHit();
                }
            }

            NGUIRightMenuController ctl = nguiRightMenu.GetComponent<NGUIRightMenuController>();

            // When the menu controller knows the hit and the view is BirdView, the selection is
            // cleared and the event is marked Unused. UserAction__ then does not treat it as a
            // right-click cancel.
            if (hit.collider != null && ctl != null && ctl.GetType(hit.collider) != NGUIRightMenuController.PopType.Empty && Database.state.curViewMode == ViewModeName.BirdView)
            {
                Debug.LogError(">>>>>>>>>>>>>>>>>>");
                CancelSelectAll();
                input.mouseEvent = HomeTypeCore.MouseEvent.Unused;
                ctl.PopRightMenu(input.mousePosition, hit.collider);
            }
        }
        else if (input.mouseDragValue > 0 && Database.isOverSelected < 0)
        {

        }

        UserAction__(input);

    }

    /// <summary>
    /// Outside AloneView, hits on the WallEditLevel layer leave input.hit unchanged. In AloneView
    /// only ModifyCore is raycast, and the hit, even an empty one, always replaces input.hit.
    /// </summary>
    private void OnClick(HomeTypeCore.InputFilter input)
    {

        if (Database.state.cameraName != HomeTypeCore.CameraName.AloneView)
        {
            RaycastHit hit = Utility.HitCheck(input);
            if (hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer(HomeTypeCore.LayerName.WallEditLevel.ToString()))
            {
                return;
            }
            input.SetHit(hit);
        }
        else
        {
            Debug.Log("@@@ changeSelect");
            Ray ray = Database.state.GetCurrentCamera().ScreenPointToRay(input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer(HomeTypeCore.LayerName.ModifyCore.ToString())))
            {
                if (!(hit.collider is MeshCollider))
                {
                    hit = new RaycastHit();
                }
            }
            input.SetHit(hit);

            if (hit.collider != null)
            {
                Debug.Log(hit.collider.name);
                // Relies on at least one selected object, which AloneView needs anyway.
                if (Database.selectedObjects[0].subList.Count > 0)
                {
                    Debug.Log(Database.selectedObjects[0].subList[0]);
                }
                // The left panel gets the name of the clicked part's collider to show its
                // materials.
                nguiLeftPanelController.ChangeMaterialList(hit.collider.name);
            }
        }

    }

    private void UserAction__(object obj)
    {
        HomeTypeCore.InputFilter input = obj as HomeTypeCore.InputFilter;

        #region 将物体Select

        if (input != null && input.hit.collider != null)
        {
            // Left Shift makes the selection toggle instead of replace.
            bool isMultipl = input.keyCodes.IndexOf(KeyCode.LeftShift) >= 0 ? true : false;
            HomeTypeCore.SelectedObject so = Select(input.hit, isMultipl, Database.state.cameraName);

            // so is non-null only when an object was newly added in MainView or BirdView; a
            // removal or an AloneView pick returns null.
            if (so != null && input.mouseEvent == HomeTypeCore.MouseEvent.DoubleClick)
            {
                Debug.Log("Here...");
                cameraViewController.CameraSwitch(ViewModeName.AloneView);
                string str = LoadParams.GetObjectInfoString(Database.selectedObjects, HomeTypeCore.CameraName.AloneView);
                sendComm.SendSigna(this, str);
                Database.info = str;

            }
            else if (so != null && input.mouseEvent != HomeTypeCore.MouseEvent.DoubleClick)
            {
                // Sends the model position to sendAnim, then refreshes the rotation and scale
                // panels from the first selected object if those panels are shown.
                sendAnim.SendSigna(this, so.model.transform.position);
                string str = LoadParams.GetObjectInfoString(Database.selectedObjects, Database.state.cameraName);
                sendComm.SendSigna(this, str);
                Database.info = str;
                Debug.Log(str);

                if (nguirsc != null && nguirsc.transform.parent.gameObject.activeSelf)
                {
                    nguirsc.ReSet(Database.selectedObjects[0].model.GetComponent<ModelData>().curRotationAngle);
                }

                if (nguisscX != null && nguisscX.transform.parent.gameObject.activeSelf)
                {
                    // Each axis controller receives the whole localScale; only nguisscX's parent
                    // is checked for being active.
                    nguisscX.ReSet(Database.selectedObjects[0].model.transform.localScale);
                    nguisscY.ReSet(Database.selectedObjects[0].model.transform.localScale);
                    nguisscZ.ReSet(Database.selectedObjects[0].model.transform.localScale);
                }
            }
        }
        #endregion

        if (input != null)
        {
            // The two camera checks run in order: a right-click or Escape in AloneView only
            // returns to MainView and keeps the selection; the next one clears it.
            if (input.mouseEvent == HomeTypeCore.MouseEvent.RightClick || input.keyCodeUp == KeyCode.Escape)
            {
                if (Database.state.cameraName == HomeTypeCore.CameraName.MainView || Database.state.cameraName == HomeTypeCore.CameraName.BirdView)
                {
                    CancelSelectAll();
                    // The info string is built after clearing, so it describes an empty selection.
                    string str = LoadParams.GetObjectInfoString(Database.selectedObjects, HomeTypeCore.CameraName.AloneView);
                    sendComm.SendSigna(this, str);
                    Database.info = string.Empty;
                }
                if (Database.state.cameraName == HomeTypeCore.CameraName.AloneView)
                {
                    Database.state.cameraName = HomeTypeCore.CameraName.MainView;
                    if (Database.lastViewModeName == ViewModeName.TopView)
                    {
                        viewPanelController.ClickButton("viewTop");
                    }
                    else
                    {
                        viewPanelController.ClickButton("viewBird");
                    }
                    nguiLeftPanelController.SwitchClassAndMaterial("Class");

                    foreach (HomeTypeCore.SelectedObject so in Database.selectedObjects)
                    {
                        ObjectData od = so.container.GetComponent<ObjectData>();
                        if (od != null)
                        {
                            // Each selected model's layer is raised back to ObjectLevel when
                            // leaving AloneView.
                            od.ModifyLayer(HomeTypeCore.LayerName.ObjectLevel, HomeTypeCore.ModifyType.Up, so.model);
                        }
                    }
                }

            }

        }

        // Button one drags only when the press began on a selected object; button two does nothing
        // yet.
        if (input.mouseDragValue > 0 && Database.isOverSelected >= 0 && Database.selectedObjects.Count > 0)
        {
            if (input.mouseDragValue == 1)
            {
                MoveObject();

            }
            else if (input.mouseDragValue == 2)
            {
            }

        }
        else if (input.mouseUpValue > 0)
        {
            lockAxis = Vector3.zero;

        }

        // Ctrl+Z is read straight from Unity's Input, not from the input object, and hands the
        // selection to the undo's Pop.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyUp(KeyCode.Z))
        {
            Debug.Log("#####");
            if (Database.undo != null)
            {
                Database.undo.Pop(Database.selectedObjects);
            }
        }
    }

    /// <summary>
    /// Resolves the hit into root, group, model and part index, builds a SelectedObject and
    /// dispatches by camera. MainView and BirdView toggle it in the selection; AloneView with
    /// exactly one selected edits that object's parts and returns null. Any other camera selects
    /// nothing.
    /// </summary>
    HomeTypeCore.SelectedObject Select(RaycastHit hit, bool isMultipl, HomeTypeCore.CameraName cur)
    {
        GameObject root, group, model;
        int subIndex;
        string subName;
        HomeTypeCore.Utility.FindRelevanceObjects(hit, out root, out group, out model, out subIndex, out subName);

        if (root == null)
        {
            return null;
        }

        // Only parts on the placed models' layer (Furniture_Invisible) or ModifyCore can be selected.
        if (root.layer != LayerMask.NameToLayer(HomeTypeCore.LayerName.Furniture_Invisible.ToString())
            && root.layer != LayerMask.NameToLayer(HomeTypeCore.LayerName.ModifyCore.ToString()))
        {
            return null;
        }

        if (root && model)
        {
            HomeTypeCore.SelectedObject so = new HomeTypeCore.SelectedObject() { subList = new List<GameObject> { root }, group = group, model = model, subIndexList = new List<int> { subIndex }, subNameList = new List<string> { subName } };
            // subIndex must be a valid index into the root's sharedMaterials. Otherwise this
            // throws.
            // A pressed object wears the highlight; its own material is the one kept aside.
            Material mat = backups != null && backups.ContainsKey(root.renderer as MeshRenderer) ? backups[root.renderer as MeshRenderer] : root.renderer.sharedMaterials[subIndex];
            so.matList = new List<Material> { mat };
            // The container is the topmost transform above the hit part; it must carry an
            // ObjectData for the bounds and title below.
            so.container = root.transform.root.gameObject;
            so.modeBounds = HomeTypeCore.Utility.GetBoundsVertices(so.container.GetComponent<ObjectData>().unitBounds, true);
            so.title = so.container.GetComponent<ObjectData>().lp.title;
            if (cur == HomeTypeCore.CameraName.MainView || cur == HomeTypeCore.CameraName.BirdView)
            {
                return SelectInMainCamera(so, isMultipl);
            }
            else if (cur == HomeTypeCore.CameraName.AloneView && Database.selectedObjects.Count == 1)
            {
                SelectInAlonCamera(so, isMultipl);
            }
        }
        return null;
    }

    /// <summary>
    /// Without Shift the selection is cleared first, so a plain click on a selected chair removes
    /// everything and re-adds the chair. With Shift, clicking it again removes it and returns null.
    /// Each change builds a new undo from the list Add or Remove returns.
    /// </summary>
    HomeTypeCore.SelectedObject SelectInMainCamera(HomeTypeCore.SelectedObject so, bool isMultipl)
    {
        if (!isMultipl)
        {
            CancelSelectAll();
        }
        bool ret = HomeTypeCore.SelectedObject.isExist(so, Database.selectedObjects);
        if (!ret)
        {
            Database.undo = new ObjectTransformUndo(HomeTypeCore.SelectedObject.Add(so, Database.selectedObjects));
            return so;
        }
        else
        {
            if (ret)
            {
                Database.undo = new ObjectTransformUndo(HomeTypeCore.SelectedObject.Remove(so, Database.selectedObjects));
            }
        }
        return null;
    }

    /// <summary>
    /// Acts only when the clicked part belongs to the same container and model as the single
    /// selected object. subList, matList, subNameList and subIndexList are parallel and must change
    /// together by index. The info string is sent even when nothing changed.
    /// </summary>
    void SelectInAlonCamera(HomeTypeCore.SelectedObject so, bool isMultipl)
    {
        HomeTypeCore.SelectedObject fso = Database.selectedObjects[0];
        if (fso.container == so.container && fso.model == so.model)
        {
            if (!isMultipl)
            {
                // A click without Shift replaces the picked parts. The toggle below then always
                // adds the new part.
                fso.subList.Clear();
                fso.matList.Clear();
                fso.subNameList.Clear();
                fso.subIndexList.Clear();
            }

            int index = -1;
            for (int i = 0; i < fso.subList.Count; i++)
            {
                if (fso.subList[i] == so.subList[0])
                {
                    index = i;
                    break;
                }
            }
            if (index == -1)
            {
                fso.subList.Add(so.subList[0]);
                fso.matList.Add(so.matList[0]);
                fso.subNameList.Add(so.subNameList[0]);
                fso.subIndexList.Add(so.subIndexList[0]);
            }
            else
            {
                fso.subList.RemoveAt(index);
                fso.matList.RemoveAt(index);
                fso.subNameList.RemoveAt(index);
                fso.subIndexList.RemoveAt(index);
            }
        }
        string str1 = LoadParams.GetObjectInfoString(Database.selectedObjects, HomeTypeCore.CameraName.AloneView);
        sendComm.SendSigna(this, str1);
    }

    /// <summary>
    /// Variant that refuses TopView, takes the material without checking backups, and adds through
    /// Add_, whose result decides whether a new undo is made from the whole list.
    /// </summary>
    HomeTypeCore.SelectedObject Select(RaycastHit hit, bool isMultipl)
    {

        GameObject root, group, model;
        int subIndex;
        string subName;
        HomeTypeCore.Utility.FindRelevanceObjects(hit, out root, out group, out model, out subIndex, out subName);


        if (root && model && Database.state.cameraName != HomeTypeCore.CameraName.TopView)
        {
            HomeTypeCore.SelectedObject so = new HomeTypeCore.SelectedObject() { subList = new List<GameObject> { root }, group = group, model = model, subIndexList = new List<int> { subIndex }, subNameList = new List<string> { subName } };
            Material mat = root.renderer.sharedMaterials[subIndex];
            so.matList = new List<Material> { mat };
            so.container = root.transform.root.gameObject;
            so.modeBounds = HomeTypeCore.Utility.GetBoundsVertices(so.container.GetComponent<ObjectData>().unitBounds, true);
            if (!isMultipl)
            {
                CancelSelectAll();
            }

            if (HomeTypeCore.SelectedObject.Add_(so, Database.selectedObjects))
            {
                Debug.LogError("### new ObjectTransformUndo");
                Database.undo = new ObjectTransformUndo(Database.selectedObjects);
                return so;
            }
        }
        return null;
    }

    void CancelSelectAll()
    {
        foreach (HomeTypeCore.SelectedObject so in Database.selectedObjects)
        {
            // Every model goes back to the ObjectLevel layer before the list is cleared; undo and
            // the fixed selection are reset with it.
            so.model.layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.ObjectLevel.ToString());
        }
        Database.selectedObjects.Clear();
        Debug.LogError("===> undo = null");
        Database.undo = null;
        Database.fixedObjectSelect = null;
    }

    /// <summary>
    /// Picks an axis from how the mouse motion lines up with the three vectors from ws[0] to
    /// ws[1..3]. Angles over 90 are folded, so each value is 0 to 90 whatever the axis direction.
    /// Button one takes the best-aligned axis, any other the least aligned. Example: angles
    /// (30,100,150) fold to (30,80,30); min 30 picks index 0, the first tie, and max 80 picks index
    /// 1.
    /// </summary>
    void CalculateMouseOffsetAsix(Vector3[] ws, Vector3[] vs, HomeTypeCore.InputFilter input,
        out Vector3 selectAngle, out int selectAsixIndex)
    {

        Vector3 v0 = ws[1] - ws[0];
        Vector3 v1 = ws[2] - ws[0];
        Vector3 v2 = ws[3] - ws[0];
        Vector3 mouseOffset = new Vector3(input.mx, input.my, 0);

        float[] angles = new float[3];
        angles[0] = Vector3.Angle(v0, mouseOffset);
        angles[1] = Vector3.Angle(v1, mouseOffset);
        angles[2] = Vector3.Angle(v2, mouseOffset);

        float[] effectAngles = new float[3];
        float[] orientedEffectAngle = new float[3];
        for (int i = 0; i < angles.Length; i++)
        {
            effectAngles[i] = (angles[i] > 90 ? angles[i] - 180 : angles[i]);
            orientedEffectAngle[i] = Mathf.Abs(effectAngles[i]);
        }

        float xAsix = Mathf.Min(orientedEffectAngle[0], Mathf.Min(orientedEffectAngle[1], orientedEffectAngle[2]));
        int xAsixIndex = Array.IndexOf(orientedEffectAngle, xAsix);

        float yAsix = Mathf.Max(orientedEffectAngle[0], Mathf.Max(orientedEffectAngle[1], orientedEffectAngle[2]));
        int yAsixIndex = Array.IndexOf(orientedEffectAngle, yAsix);

        if (input.mouseDragValue == 1)
        {
            selectAngle = Database.asix[xAsixIndex];
            selectAsixIndex = Database.asixIndex[xAsixIndex];
        }
        else
        {
            selectAngle = Database.asix[yAsixIndex];
            selectAsixIndex = Database.asixIndex[yAsixIndex];
        }

    }

    /// <summary>
    /// Returns while Database.rotating; otherwise only builds and logs a ray through p from the
    /// current camera.
    /// </summary>
    void MoveObject(Vector3 p)
    {
        if (Database.rotating)
        {
            return;
        }
        Camera cur = Database.state.GetCurrentCamera();
        Ray currentcast = cur.ScreenPointToRay(p);
        Debug.Log(cur.name);
        Debug.Log(mouseDownPosition + ";" + p + ";" + currentcast);
    }

    /// <summary>
    /// In MainView the axis from vs[8] to vs[asixIndex] is projected to screen; the sign of its dot
    /// with the mouse motion sets the direction and the motion length sets the distance. Example:
    /// axis (50,0), motion (3,4): dot 150, length 5, so dir (1,0,0) moves 5 times the speed along
    /// x. y is zeroed so moves stay level.
    /// </summary>
    void MoveObject(Vector3 dir, int asixIndex, Vector3[] vs, float mx, float my)
    {
        Debug.Log(mx + "," + my);
        if (dir == Vector3.zero)
        {
            return;
        }

        if (Database.rotating)
        {
            return;
        }
        Camera cur = Database.state.GetCurrentCamera();
        if (Database.state.cameraName == HomeTypeCore.CameraName.MainView)
        {

            Vector3 origin = cur.WorldToScreenPoint(vs[8]);
            Vector3 selectV = cur.WorldToScreenPoint(vs[asixIndex]);
            Vector3 tValue = selectV - origin;
            tValue.z = 0;
            float sign = Vector3.Dot(tValue, new Vector3(mx, my, 0));
            float translateArg = Mathf.Sign(sign) * Vector3.Magnitude(new Vector3(mx, my, 0)) * Database.object_TranslateSpeed;
            foreach (HomeTypeCore.SelectedObject so in Database.selectedObjects)
            {
                Vector3 p = dir * translateArg;
                p.y = 0;
                so.model.transform.Translate(p, selectSpace);
            }
        }
        else if (Database.state.cameraName == HomeTypeCore.CameraName.BirdView)
        {
            // BirdView maps motion onto the ground and turns it by the camera's yaw; dir only
            // gates the call. Example: yaw 90 and mx=1 give (0,0,-1) times the speed.
            Vector3 tArg = new Vector3(mx, 0, my) * Database.object_TranslateSpeed;
            Quaternion rot = Quaternion.Euler(0, cur.transform.localRotation.eulerAngles.y, 0);
            tArg = rot * tArg;

            foreach (HomeTypeCore.SelectedObject so in Database.selectedObjects)
            {
                so.model.transform.position += tArg;
            }
        }
    }

    /// <summary>
    /// In MainView, crossing the origin screen point (z set to 1) with the projected axis N and
    /// keeping x and y gives N turned a quarter turn, (-Ny, Nx). Motion across the axis sets the
    /// sign. Example: N=(10,0) gives A=(0,10); motion (0,2) turns by 2 times the speed about dir.
    /// BirdView spins about world Y by mx only.
    /// </summary>
    void RotateObject(Vector3 dir, int asixIndex, Vector3[] vs, float mx, float my)
    {
        if (dir == Vector3.zero)
        {
            return;
        }

        Camera cur = Database.state.GetCurrentCamera();
        if (Database.state.cameraName == HomeTypeCore.CameraName.MainView)
        {
            Vector2 origin = cur.WorldToScreenPoint(vs[8]);
            Vector2 selectV = cur.WorldToScreenPoint(vs[asixIndex]);

            Vector2 N = selectV - origin;
            Vector3 W = origin;
            W.z = 1;
            Vector2 A = Vector3.Cross(W, N);

            float sign = Vector3.Dot(A, new Vector3(mx, my, 0));

            float rotateArg = Mathf.Sign(sign) * Vector3.Magnitude(new Vector3(mx, my, 0)) * Database.object_RotateSpeed;
            foreach (HomeTypeCore.SelectedObject so in Database.selectedObjects)
            {
                so.model.transform.Rotate(dir.x * rotateArg, dir.y * rotateArg, dir.z * rotateArg, selectSpace);
            }
        }
        else if (Database.state.cameraName == HomeTypeCore.CameraName.BirdView)
        {
            foreach (HomeTypeCore.SelectedObject so in Database.selectedObjects)
            {
                so.model.transform.Rotate(0, mx * Database.object_RotateSpeed, 0, Space.World);
            }
        }
    }
}
