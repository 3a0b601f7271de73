/*
 * Handles selecting and moving models with the mouse, and keeps transform history for undo.
 * UserAction__ takes an InputFilter. A click on a selectable mesh builds a SelectedObject and
 * either picks it in the main or half-rotate view or toggles sub-meshes in the alone view; a
 * double-click opens the alone view; Escape or KeyUp clears the selection or leaves the alone
 * view. A drag locks a screen axis from its first motion and then translates every selected model.
 * Selection state lives in shared Database fields, so other components see every change.
 * ObjectTransformUndo snapshots transforms, and Ctrl+Z restores the previous snapshot.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using HomeTypeCore;

public class ObjectTransform : MonoBehaviour
{
    public SignalSends signalSends;
    public SignalSends sendAnim;
    /// <summary>
    /// sendComm carries object info strings outward; sendAnim receives the clicked model's
    /// position.
    /// </summary>
    public SignalSends sendComm;

    public GameObject rightMenu;
    public GameObject nguiRightMenu;

    public LeftPanelController leftPanelController;
    public ViewPanelController viewPanelController;

    public NGUI3DLeftPanelController nguiLeftPanelController;

    public NGUIRotationScaleController nguirsc;

    /// <summary>
    /// Space passed to Translate and Rotate in the main view.
    /// </summary>
    private Space selectSpace;
    private Space lastSelectSpace;
    /// <summary>
    /// Axis locked for the current drag; Vector3.zero means none has been chosen yet, and mouse-up
    /// resets it to zero so that the next drag chooses again.
    /// </summary>
    private Vector3 lockAxis;

    /// <summary>
    /// Index into the handle vertices of the locked axis' end point, set together with lockAxis.
    /// </summary>
    private int asixIndex;

    /// <summary>
    /// Handle vertex sets indexed by Database.isOverSelected. Entries 0 to 3 act as the origin and
    /// three axis ends when an axis is chosen, and entry 8 acts as the origin when moving.
    /// </summary>
    private List<Vector3[]> matrixVss;

    private CameraViewController cameraViewController;

    private Vector3 mouseDownPosition;

    void Awake()
    {
        // Needs a scene object named "CameraView" with a CameraViewController; a double-click uses
        // it to switch views.
        cameraViewController = GameObject.Find("CameraView").GetComponent<CameraViewController>();
    }

    /// <summary>
    /// Grows one Bounds over the unitBounds of every selected container and returns its vertices,
    /// or null when nothing is selected. The Bounds starts at the origin with zero size, so the
    /// result also encloses the world origin.
    /// </summary>
    Vector3[] GetBoundHandles()
    {
        if (Database.selectedObjects.Count == 0)
        {
            return null;
        }
        Bounds bounds = new Bounds();
        foreach (SelectedObject so in Database.selectedObjects)
        {
            ObjectData od = so.container.GetComponent<ObjectData>();
            bounds.Encapsulate(od.unitBounds);
        }
        return HomeTypeCore.Utility.GetBoundsVertices(bounds, true);
    }

    private void UserAction__(object obj)
    {
        Debug.LogError(name);
        InputFilter input = obj as InputFilter;

        if (input != null && input.hit.collider != null)
        {
            // Holding left Shift adds to or toggles the selection instead of replacing it.
            bool isMultipl = input.keyCodes.IndexOf(KeyCode.LeftShift) >= 0;
            SelectedObject selected = Select(input.hit, isMultipl, Database.state.cameraName);
            Debug.Log("has object select *** " + selected + input.mouseEvent);

            // A double-click on a selectable model opens the alone view and publishes the object
            // info for that camera, which is also stored in Database.info.
            if (selected != null && input.mouseEvent == MouseEvent.OnMouseDoubleClick)
            {
                Debug.Log("Here...");
                cameraViewController.CameraSwitch(ViewModeName.AloneView);
                string infoString = LoadParams.GetObjectInfoString(Database.selectedObjects, CameraName.ALONE_CAMERA);
                sendComm.SendSigna(this, infoString);
                Database.info = infoString;
            }
            else if (selected != null && input.mouseEvent != MouseEvent.OnMouseDoubleClick)
            {
                // A single click sends the model position on the animation channel and publishes
                // info for the current camera.
                sendAnim.SendSigna(this, selected.model.transform.position);
                string infoString = LoadParams.GetObjectInfoString(Database.selectedObjects, Database.state.cameraName);
                sendComm.SendSigna(this, infoString);
                Database.info = infoString;
                Debug.Log(infoString);

                // When the rotation/scale panel is shown, it is reset to the first selected
                // model's current angle.
                if (nguirsc != null && nguirsc.transform.parent.gameObject.activeSelf)
                {
                    nguirsc.ReSet(Database.selectedObjects[0].model.GetComponent<ModelData>().curRotationAngle);
                }
            }
        }

        if (input != null)
        {
            // In the main or half-rotate view this clears the selection and sends info for the now
            // empty list. In the alone view it returns to the main camera, restores the last top
            // or bird view, switches the left panel back to classes, and puts every listed
            // sub-mesh of each selected model back on the selectable layer.
            if (input.mouseEvent == MouseEvent.KeyUp || input.keyCodeUp == KeyCode.Escape)
            {
                if (Database.state.cameraName == CameraName.MAIN_CAMERA || Database.state.cameraName == CameraName.HALF_ROTATE_CAMERA)
                {
                    CancelSelectAll();
                    string objInfoString = LoadParams.GetObjectInfoString(Database.selectedObjects, CameraName.ALONE_CAMERA);
                    sendComm.SendSigna(this, objInfoString);
                    Database.info = string.Empty;
                }

                if (Database.state.cameraName == CameraName.ALONE_CAMERA)
                {
                    Database.state.cameraName = CameraName.MAIN_CAMERA;

                    if (Database.lastViewModeName == ViewModeName.TopView)
                    {
                        viewPanelController.ClickButton("viewTop");
                    }
                    else
                    {
                        viewPanelController.ClickButton("viewBird");
                    }

                    nguiLeftPanelController.SwitchClassAndMaterial("Class");

                    foreach (SelectedObject so in Database.selectedObjects)
                    {
                        ObjectData od = so.container.GetComponent<ObjectData>();
                        if (od != null)
                        {
                            od.ModifyLayer(LayerName.LightMaskSelectable, ModifyType.ALL, so.model);
                        }
                    }
                }
            }
        }

        // Dragging only has an effect while the pointer is over a handle set (isOverSelected >= 0)
        // and something is selected.
        if (input != null && input.mouseDragValue > 0 && Database.isOverSelected >= 0 && Database.selectedObjects.Count > 0)
        {
            Vector3[] vs = matrixVss[Database.isOverSelected];
            // The axis is locked once per drag, from the first non-zero mouse delta, by comparing
            // that delta with the screen projection of the handle axes.
            if (lockAxis == Vector3.zero && matrixVss != null)
            {
                if (input.mx != 0 || input.my != 0)
                {
                    Vector3[] ws = HomeTypeCore.Utility.GetWorldToScreen(vs, Database.state.GetCurrentCamera());
                    CalculateMouseOffsetAsix(ws, vs, input, out lockAxis, out asixIndex);
                }
            }

            // Only a drag value of 1 translates; other drag values still lock an axis.
            if (input.mouseDragValue == 1)
            {
                MoveObject(lockAxis, asixIndex, vs, input.mx, input.my);
            }
        }
        else if (input != null && input.mouseUpValue > 0)
        {
            // Releasing the mouse unlocks the axis for the next drag.
            lockAxis = Vector3.zero;
        }

        // Ctrl+Z restores each selected model to its previous snapshot in the current undo
        // history.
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
    /// Resolves the hit to a mesh, group, tagged model, material slot and sub-name, and rejects
    /// meshes that are not on the selectable light or shadow layer. A valid hit yields a
    /// SelectedObject with one sub-mesh. In the main or half-rotate view it goes to
    /// SelectInMainCamera; in the alone view with exactly one selection it toggles sub-meshes, and
    /// null is returned.
    /// </summary>
    private SelectedObject Select(RaycastHit hit, bool isMultipl, CameraName cur)
    {
        GameObject group, mesh, meshTag;
        int index;
        string subName;
        HomeTypeCore.Utility.FindRelevanceObjects(hit, out mesh, out group, out meshTag, out index, out subName);
        if (mesh != null && mesh.layer != LayerMask.NameToLayer(LayerName.LightMaskSelectable.ToString()) && mesh.layer != LayerMask.NameToLayer(LayerName.ShadowMaskSelectable.ToString()))
        {
            return null;
        }

        if (mesh && meshTag)
        {
            SelectedObject so = new SelectedObject();
            so.subList = new List<GameObject>() { mesh };
            so.group = group;
            so.model = meshTag;
            so.subIndexList = new List<int>() { index };
            so.subNameList = new List<string>() { subName };
            // index is the material slot of the hit sub-mesh, and the shared material at that slot
            // is recorded.
            Material mat = mesh.renderer.sharedMaterials[index];
            so.matList = new List<Material>() { mat };
            // The container is the hierarchy root, which must carry ObjectData for the bounds and
            // title below.
            so.container = mesh.transform.root.gameObject;
            so.modeBounds = HomeTypeCore.Utility.GetBoundsVertices(so.container.GetComponent<ObjectData>().unitBounds, true);
            so.title = so.container.GetComponent<ObjectData>().lp.title;

            if (cur == CameraName.MAIN_CAMERA || cur == CameraName.HALF_ROTATE_CAMERA)
            {
                return SelectInMainCamera(so, isMultipl);
            }

            if (cur == CameraName.ALONE_CAMERA && Database.selectedObjects.Count == 1)
            {
                SelectInAlonCamera(so, isMultipl);
            }
        }

        return null;
    }

    /// <summary>
    /// Without Shift, the selection is cleared first. A new object is added and returned; an object
    /// already selected is removed, and null is returned. Either way, a fresh undo history is
    /// started from the list that Add or Remove returns.
    /// </summary>
    private SelectedObject SelectInMainCamera(SelectedObject so, bool isMultipl)
    {
        if (isMultipl == false)
        {
            CancelSelectAll();
        }

        bool isExist = SelectedObject.isExist(so, Database.selectedObjects);
        if (isExist == false)
        {
            Database.undo = new ObjectTransformUndo(SelectedObject.Add(so, Database.selectedObjects));
            return so;
        }
        if (isExist == true)
        {
            Database.undo = new ObjectTransformUndo(SelectedObject.Remove(so, Database.selectedObjects));
        }

        return null;
    }

    /// <summary>
    /// In the alone view, clicks on the selected model toggle sub-meshes; without Shift the list is
    /// cleared first, so the click leaves just that one.
    /// </summary>
    private void SelectInAlonCamera(SelectedObject so, bool isMultipl)
    {
        // The four parallel lists stay index-aligned: every add or remove touches all four at the
        // same position.
        SelectedObject current = Database.selectedObjects[0];
        if (current.container == so.container && current.model == so.model)
        {
            if (isMultipl == false)
            {
                current.subList.Clear();
                current.matList.Clear();
                current.subNameList.Clear();
                current.subIndexList.Clear();
            }

            int foundIndex = -1;
            for (int i = 0; i < current.subList.Count; i++)
            {
                if (current.subList[i] == so.subList[0])
                {
                    foundIndex = i;
                    break;
                }
            }

            // A sub-mesh already in the list is removed, otherwise it is added. For example, with
            // Shift, clicking sub-meshes A, B, A leaves only B; without Shift the lists were just
            // cleared, so the click always selects.
            if (foundIndex == -1)
            {
                current.subList.Add(so.subList[0]);
                current.matList.Add(so.matList[0]);
                current.subNameList.Add(so.subNameList[0]);
                current.subIndexList.Add(so.subIndexList[0]);
            }
            else
            {
                current.subList.RemoveAt(foundIndex);
                current.matList.RemoveAt(foundIndex);
                current.subNameList.RemoveAt(foundIndex);
                current.subIndexList.RemoveAt(foundIndex);
            }
        }

        // Info is sent even when the click hit another model and nothing changed.
        string infoString = LoadParams.GetObjectInfoString(Database.selectedObjects, CameraName.ALONE_CAMERA);
        sendComm.SendSigna(this, infoString);
    }

    /// <summary>
    /// Builds the same SelectedObject as the three-argument Select, but without the layer check or
    /// title. It refuses hits while the NGUI camera is active, and returns the object only if Add_
    /// accepts it, starting a new undo history from the whole selection.
    /// </summary>
    private SelectedObject Select(RaycastHit hit, bool isMultipl)
    {
        GameObject group, mesh, meshTag;
        int index;
        string subName;
        HomeTypeCore.Utility.FindRelevanceObjects(hit, out mesh, out group, out meshTag, out index, out subName);
        if (mesh && meshTag && Database.state.cameraName != CameraName.NGUI_CAMERA)
        {
            SelectedObject so = new SelectedObject();
            so.subList = new List<GameObject>() { mesh };
            so.group = group;
            so.model = meshTag;
            so.subIndexList = new List<int>() { index };
            so.subNameList = new List<string>() { subName };
            Material mat = mesh.renderer.sharedMaterials[index];
            so.matList = new List<Material>() { mat };
            so.container = mesh.transform.root.gameObject;
            so.modeBounds = HomeTypeCore.Utility.GetBoundsVertices(so.container.GetComponent<ObjectData>().unitBounds, true);

            if (isMultipl == false)
            {
                CancelSelectAll();
            }

            if (SelectedObject.Add_(so, Database.selectedObjects))
            {
                Debug.Log("### new ObjectTransformUndo");
                Database.undo = new ObjectTransformUndo(Database.selectedObjects);
                return so;
            }
        }

        return null;
    }

    /// <summary>
    /// Puts each selected model back on the selectable light layer before clearing the list, then
    /// drops the undo history and clears fixedObjectSelect.
    /// </summary>
    private void CancelSelectAll()
    {
        foreach (SelectedObject so in Database.selectedObjects)
        {
            so.model.layer = LayerMask.NameToLayer(LayerName.LightMaskSelectable.ToString());
        }
        Database.selectedObjects.Clear();
        Debug.Log("===> undo = null");
        Database.undo = null;

        Database.fixedObjectSelect = null;
    }

    /// <summary>
    /// ws holds the screen positions of the handles, with ws[0] as the origin and ws[1] to ws[3] as
    /// the three axis ends. Each axis gets the angle between its screen direction and the mouse
    /// delta.
    /// </summary>
    private void CalculateMouseOffsetAsix(Vector3[] ws, Vector3[] vs, InputFilter input, out Vector3 selectAngle, out int selectAsixIndex)
    {
        Vector3 d0 = ws[1] - ws[0];
        Vector3 d1 = ws[2] - ws[0];
        Vector3 d2 = ws[3] - ws[0];
        Vector3 move = new Vector3(input.mx, input.my, 0f);

        float[] ds = new float[3];
        ds[0] = Vector3.Angle(d0, move);
        ds[1] = Vector3.Angle(d1, move);
        ds[2] = Vector3.Angle(d2, move);

        float[] fs = new float[3];
        float[] fs_ABS = new float[3];

        for (int i = 0; i < ds.Length; i++)
        {
            // Angles above 90 become the angle minus 180, so opposite directions count as aligned:
            // 170 becomes -10 (magnitude 10), while 30 stays 30.
            fs[i] = ds[i] > 90 ? ds[i] - 180 : ds[i];

            fs_ABS[i] = Mathf.Abs(fs[i]);
        }

        // A drag value of 1 picks the axis with the smallest magnitude, and any other value picks
        // the largest; ties go to the lower index. The result is read from Database.asix and
        // Database.asixIndex at that position.
        float m1 = Mathf.Min(fs_ABS[0], Mathf.Min(fs_ABS[1], fs_ABS[2]));
        int index1 = System.Array.IndexOf<float>(fs_ABS, m1);

        float m2 = Mathf.Max(fs_ABS[0], Mathf.Max(fs_ABS[1], fs_ABS[2]));
        int index2 = System.Array.IndexOf<float>(fs_ABS, m2);

        if (input.mouseDragValue == 1)
        {
            selectAngle = Database.asix[index1];
            selectAsixIndex = Database.asixIndex[index1];
        }
        else
        {
            selectAngle = Database.asix[index2];
            selectAsixIndex = Database.asixIndex[index2];
        }
    }

    /// <summary>
    /// Builds a ray from the screen point in the current camera and only logs it; returns early
    /// while Database.rotating is set.
    /// </summary>
    private void MoveObject(Vector3 p)
    {
        if (Database.rotating)
        {
            return;
        }

        Camera currCamera = Database.state.GetCurrentCamera();

        Ray ray = currCamera.ScreenPointToRay(p);
        Debug.Log(currCamera.name);
        Debug.Log(mouseDownPosition + ";" + p + ";" + ray);
    }

    /// <summary>
    /// Does nothing until an axis is locked or while a rotation is in progress.
    /// </summary>
    private void MoveObject(Vector3 dir, int asixIndex, Vector3[] vs, float mx, float my)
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

        Camera currCamera = Database.state.GetCurrentCamera();

        if (Database.state.cameraName == CameraName.MAIN_CAMERA)
        {
            // The screen vector from handle 8 to the locked axis' end gives the axis' on-screen
            // direction. The delta's length, signed by its dot product with that direction and
            // scaled by object_TranslateSpeed, moves each model along dir with the height part
            // zeroed. Example: a delta of (3,4) against an axis pointing right gives a dot of 3,
            // so the sign is +, and each model moves 5 times the speed along dir.
            Vector3 zeroPos = currCamera.WorldToScreenPoint(vs[8]);
            Vector3 _3dPos = currCamera.WorldToScreenPoint(vs[asixIndex]);

            Vector3 moveV = _3dPos - zeroPos;
            moveV.z = 0;

            float dotV = Vector3.Dot(moveV, new Vector3(mx, my, 0));
            float valueX = Mathf.Sign(dotV) * Vector3.Magnitude(new Vector3(mx, my, 0)) * Database.object_TranslateSpeed;

            foreach (SelectedObject so in Database.selectedObjects)
            {
                Vector3 translation = dir * valueX;
                translation.y = 0;
                so.model.transform.Translate(translation, selectSpace);
            }
        }
        else if (Database.state.cameraName == CameraName.HALF_ROTATE_CAMERA)
        {
            // In the half-rotate view, the delta becomes a ground move on x and z, turned by the
            // camera's local yaw so that it follows the view direction.
            Vector3 moveValue = new Vector3(mx, 0, my) * Database.object_TranslateSpeed;

            Vector3 angle = Quaternion.Euler(0, currCamera.transform.localRotation.eulerAngles.y, 0) * moveValue;
            foreach (SelectedObject so in Database.selectedObjects)
            {
                so.model.transform.position += angle;
            }
        }
    }

    /// <summary>
    /// Main view: handle 8's screen point with z set to 1, crossed with the axis' screen direction
    /// (mx, my) and cut back to 2D, gives (-my, mx), a quarter turn counter-clockwise. The delta's
    /// length, signed by its dot product with that vector and scaled by object_RotateSpeed, rotates
    /// each model about dir. For an axis pointing right, the perpendicular is (0,1), so dragging up
    /// gives a positive angle. Half-rotate view: only horizontal motion spins models about world
    /// up.
    /// </summary>
    private void RotateObject(Vector3 dir, int asixIndex, Vector3[] vs, float mx, float my)
    {
        if (dir == Vector3.zero)
        {
            return;
        }

        Camera currCamera = Database.state.GetCurrentCamera();

        if (Database.state.cameraName == CameraName.MAIN_CAMERA)
        {
            Vector2 zeroPos = currCamera.WorldToScreenPoint(vs[8]);
            Vector2 _3dPos = currCamera.WorldToScreenPoint(vs[asixIndex]);

            Vector2 moveV = _3dPos - zeroPos;

            Vector3 z = zeroPos;
            z.z = 1;

            Vector2 cross = Vector3.Cross(z, moveV);

            float dotV = Vector3.Dot(cross, new Vector3(mx, my, 0));
            float valueX = Mathf.Sign(dotV) * Vector3.Magnitude(new Vector3(mx, my, 0)) * Database.object_RotateSpeed;

            foreach (SelectedObject so in Database.selectedObjects)
            {
                so.model.transform.Rotate(dir.x * valueX, dir.y * valueX, dir.z * valueX, selectSpace);
            }
        }
        else if (Database.state.cameraName == CameraName.HALF_ROTATE_CAMERA)
        {
            foreach (SelectedObject so in Database.selectedObjects)
            {
                so.model.transform.Rotate(0, (mx) * Database.object_RotateSpeed, 0, Space.World);
            }
        }
    }
}

/// <summary>
/// Keeps per-model stacks of world positions and rotations keyed by the model GameObject. Pop
/// treats the last entry as the current state and restores the one before it.
/// </summary>
public class ObjectTransformUndo
{
    /// <summary>
    /// Single-object history used by the two-value Push and Pop(GameObject), separate from the
    /// per-model dictionaries.
    /// </summary>
    int objID = 0;

    List<Vector3> positions = null;

    List<Quaternion> rotations = null;

    Dictionary<GameObject, List<Vector3>> positionList = null;
    Dictionary<GameObject, List<Quaternion>> rotationList = null;


    /// <summary>
    /// Creates an empty stack for each model and pushes the current transforms as the first entry.
    /// A model listed twice makes Dictionary.Add throw.
    /// </summary>
    public ObjectTransformUndo(List<SelectedObject> sos)
    {
        positionList = new Dictionary<GameObject, List<Vector3>>();
        rotationList = new Dictionary<GameObject, List<Quaternion>>();

        foreach (var p in sos)
        {
            positionList.Add(p.model, new List<Vector3>());
            rotationList.Add(p.model, new List<Quaternion>());
        }
        Push(sos);
    }


    /// <summary>
    /// Returns the entry count of whichever model the dictionary enumerates first, or 0 when there
    /// is none. This matches every model's count as long as Push is always given the same models.
    /// </summary>
    public int GetLength()
    {
        if (positionList != null)
        {
            foreach (var p in positionList)
            {
                return p.Value.Count;
            }
        }
        return 0;
    }

    /// <summary>
    /// Appends each model's current transforms; every model must have been a key since
    /// construction, or the indexer throws.
    /// </summary>
    public void Push(List<SelectedObject> sos)
    {
        foreach (var p in sos)
        {
            positionList[p.model].Add(p.model.transform.position);
            rotationList[p.model].Add(p.model.transform.rotation);

            Debug.Log(positionList[p.model].Count);
        }
    }

    public void Push(Vector3 position, Quaternion rotation)
    {
        positions.Add(position);
        rotations.Add(rotation);
    }

    /// <summary>
    /// For each model, drops the last entry and applies the one before it: positions [A, B, C]
    /// become [A, B], and the model moves to B. A model with fewer than two entries stops the loop,
    /// so the models after it are not restored either. A null list does nothing.
    /// </summary>
    public void Pop(List<SelectedObject> sos)
    {
        if (sos == null)
        {
            return;
        }

        foreach (var p in sos)
        {
            if (positionList[p.model].Count < 2)
            {
                break;
            }

            int positionIndex = positionList[p.model].Count - 2;
            int rotationIndex = rotationList[p.model].Count - 2;

            Vector3 position = positionList[p.model][positionIndex];
            Quaternion rotation = rotationList[p.model][rotationIndex];

            positionList[p.model].RemoveAt(positionIndex + 1);
            rotationList[p.model].RemoveAt(rotationIndex + 1);

            p.model.transform.position = position;
            p.model.transform.rotation = rotation;
        }
    }

    /// <summary>
    /// For the object whose instance ID matches objID, pops the last saved pair and applies it; if
    /// the object already sits exactly there, it pops again, so one call either changes the
    /// transform or empties the history. Any other object clears the single-object history.
    /// </summary>
    public void Pop(GameObject obj)
    {
        if (obj.GetInstanceID() == objID)
        {
            if (positions != null && positions.Count > 0 && rotations != null && rotations.Count > 0)
            {
                Vector3 position = positions[positions.Count - 1];
                Quaternion rotation = rotations[rotations.Count - 1];

                positions.RemoveAt(positions.Count - 1);
                rotations.RemoveAt(rotations.Count - 1);

                if (obj.transform.position == position && obj.transform.rotation == rotation)
                {
                    Pop(obj);
                }
                else
                {
                    obj.transform.position = position;
                    obj.transform.rotation = rotation;
                }
            }
        }
        else
        {
            objID = 0;
            positions = null;
            rotations = null;
        }
    }

    /// <summary>
    /// Top of the single-object position history, or Vector3.zero when the history is empty or
    /// absent.
    /// </summary>
    public Vector3 GetLastPosition()
    {
        if (positions != null && positions.Count > 0)
        {
            return positions[positions.Count - 1];
        }
        return Vector3.zero;
    }
}
