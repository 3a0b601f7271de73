/*
 * Lets the user select objects and drag them with the mouse. UserAction takes InputFilter events.
 * A press raycasts against the moveable layer, restores the previous highlight, records the
 * selection through Select and paints the hit model with highLight. A drag intersects the mouse
 * ray with the model's local XZ plane and moves the model there. A release or lost focus restores
 * the original materials. Select resolves the hit into a part, group and model via
 * FindRelevanceObjects, and updates the shared Database.selectedObjects list together with
 * Database.undo.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

public class NGUIObjectTransformTest : MonoBehaviour {

	public SignalSends signalSends;
	public SignalSends sendAnim;
	public SignalSends sendComm;

	public GameObject rightMenu;

	public GameObject nguiRightMenu;
	public LeftPanelController leftPanelController;
	public ViewPanelController viewPanelController;
	public NGUI3DLeftPanelController nguiLeftPanelController;
	public NGUIRotationScaleController nguirsc;

	/// <summary>
	///  旋转使用的坐标系 
	/// </summary>
	Space selectSpace = Space.World;
	Space lastSelectSpace = Space.World;

	/// <summary>
	/// 是否锁定某一轴向
	/// </summary>
	Vector3 lockAxis = Vector3.one;


	int asixIndex = -1;
	/// <summary>
	/// 保存每次状态后,geometry信息
	/// </summary>
	List<Vector3[]> matrixVss = new List<Vector3[]>();

	CameraViewController cameraViewController;


	Camera camera;

	/// <summary>
	/// 当前选中的点
	/// </summary>
	Vector3 mouseDownPosition;

	/// <summary>
	/// Hight The Light
	/// </summary>
	public Material highLight;

	/// <summary>
	/// Model currently highlighted and dragged; set by a press that hits, cleared by a non-click
	/// release or lost focus.
	/// </summary>
	GameObject hitObj;
	/// <summary>
	/// Original shared material of each renderer under hitObj, filled by ChangeMaterials and
	/// emptied by ReturnToTheOriginal.
	/// </summary>
	Dictionary<MeshRenderer, Material> backups;

	/// <summary>
	/// World matrix of hitObj and its inverse, captured at press so the drag plane follows the pose
	/// the model had then.
	/// </summary>
	Matrix4x4 mat;
	Matrix4x4 mat2;
	/// <summary>
	/// Position minus the grab point at press, so the model keeps its distance to the cursor
	/// instead of snapping its pivot onto it.
	/// </summary>
	Vector3 offset;
	/// <summary>
	/// Bit mask (1 &lt;&lt; layer index) so raycasts only see the MOVEABLE layer.
	/// </summary>
	int moveableLayer;

	/// <summary>
	/// True when the last press hit a moveable object; the drag step requires it.
	/// </summary>
	bool isObjectOver = false;

	SelectedObject so;


	void Awake(){
		cameraViewController = GameObject.Find ("CameraView").GetComponent<CameraViewController>();
		camera = cameraViewController.GetComponent<Camera>();
		moveableLayer = 1 << LayerMask.NameToLayer(LayerName.MOVEABLE.ToString());
	}

	/// <summary>
	/// 选中构件
	/// </summary>
	/// <param name="hit"></param>
	void SelectObject (RaycastHit hit) {
		// so is overwritten on every press and becomes null when the click deselects or the camera
		// is neither first nor third person.
		so = Select( hit, false, Database.state.cameraName);
	}

	/// <summary>
	/// Builds a one-part SelectedObject from the hit and routes it by camera. First- and
	/// third-person cameras toggle whole objects. UGUI_Model with exactly one selected object
	/// toggles parts of that object. Only a newly added object in the main camera path is returned;
	/// otherwise the result is null.
	/// </summary>
	SelectedObject Select (RaycastHit hit, bool isMultipl, CameraName cur) {
		GameObject sub;

		GameObject group;
		GameObject model;
		int subMeshIndex;
		string subName;
		
		FindRelevanceObjects( hit, out sub, out group, out model, out subMeshIndex, out subName);

		Debug.LogError(hit);

		// Parts outside the MOVEABLE and OBJECT layers cannot be selected.
		if( sub != null && sub.layer != LayerMask.NameToLayer(LayerName.MOVEABLE.ToString()) && sub.layer != LayerMask.NameToLayer(LayerName.OBJECT.ToString()))
			return null;

		if (sub && model) {

			SelectedObject s = new SelectedObject ();
			s.subList = new List<GameObject>{sub};
			s.group = group;
			s.model = model;
			s.subIndexList = new List<int> {subMeshIndex};
			s.subNameList = new List<string>{subName};

			// subMeshIndex picks the material of the submesh whose triangle was hit.
			Material subMat = sub.renderer.sharedMaterials[subMeshIndex];
			s.matList = new List<Material>{subMat};
			
			// The scene root carries the ObjectData that supplies the unit bounds and the title.
			s.container = sub.transform.root.gameObject;
			s.modeBounds = HomeTypeCore.Utility.GetBoundsVertices( s.container.
			                                         GetComponent<ObjectData>().unitBounds, true);
			s.title = s.container.GetComponent<ObjectData>().lp.title;

			if( cur == CameraName.first_person || cur == CameraName.third_person){
				return SelectInMainCamera(s, isMultipl);
			}

			if( cur == CameraName.UGUI_Model && Database.selectedObjects.Count == 1){
				SelectInAlonCamera(s, isMultipl);
			}
		}

		return null;
	}

	/// <summary>
	/// Without multi-select the current selection is cleared first. An absent object is then added
	/// and returned, and a present one is removed with null returned. Either way Database.undo
	/// wraps the list change.
	/// </summary>
	SelectedObject SelectInMainCamera(SelectedObject so, bool isMultipl) {
		if( !isMultipl) CancelSelectAll();

		bool isExist = SelectedObject.isExist(so, Database.selectedObjects);

		if ( ! isExist) {
			Database.undo = new ObjectTransformUndo ( SelectedObject.Add (so, Database.selectedObjects));
			return so;
		} else if( isExist){
			Database.undo = new ObjectTransformUndo ( SelectedObject.Remove (so, Database.selectedObjects));
		}
		return null;
	}

	/// <summary>
	/// Edits the part lists of the single selected object when the hit shares its container and
	/// model. The four lists are parallel, one part per index, so every Add and RemoveAt touches
	/// all four. Without multi-select they are emptied first, leaving just the clicked part; with
	/// it, a click toggles that part. The info string is sent even when the hit belongs to another
	/// object.
	/// </summary>
	void SelectInAlonCamera(SelectedObject so, bool isMultipl){
		SelectedObject soSelf = Database.selectedObjects[0];
		if( soSelf.container == so.container && soSelf.model == so.model){
			if( ! isMultipl){
				soSelf.subList.Clear();
				soSelf.matList.Clear();
				soSelf.subNameList.Clear();
				soSelf.subIndexList.Clear();
			}
			int index = -1;
			for (int i = 0; i < soSelf.subList.Count; i++) {
				if( soSelf.subList[i] == so.subList[0]){
					index = i;
					break;
				}
			}

			if( index == -1){
				soSelf.subList.Add(so.subList[0]);
				soSelf.matList.Add(so.matList[0]);
				soSelf.subNameList.Add(so.subNameList[0]);
				soSelf.subIndexList.Add(so.subIndexList[0]);

			}else{
				soSelf.subList.RemoveAt(index);
				soSelf.matList.RemoveAt(index);
				soSelf.subNameList.RemoveAt(index);
				soSelf.subIndexList.RemoveAt(index);
			}
		}

		string str = LoadParams.GetObjectInfoString(Database.selectedObjects, CameraName.UGUI_Model);
		sendComm.SendSigna(this, str);
		
	}

	/// <summary>
	/// Puts each selected model back on the MOVEABLE layer, then drops the selection, its undo
	/// entry and the fixed selection.
	/// </summary>
	void CancelSelectAll () {
		foreach (SelectedObject go in Database.selectedObjects)
		{	
			go.model.layer = LayerMask.NameToLayer(LayerName.MOVEABLE.ToString());

		}
		Database.selectedObjects.Clear();
		Debug.Log("===> undo = null");
		Database.undo = null;
		Database.fixedObjectSelect = null;
	}

	void UserAction(object obj){
		// Input is ignored while a screen window is open or NGUI has taken the event.
		if( Database.isScreenWindowPop) return;
		if( Database.nguiEventIntercept) return;

		InputFilter mv = obj as InputFilter;

		if(mv.mouseEvent == MouseEvent.LostFocus){
			ReturnToTheOriginal(hitObj);
			hitObj = null;
		}

		else if( mv.mouseDownValue == 1){
			RaycastHit hit = Utility.HitCheck (mv, moveableLayer);

			if( hit.collider != null ){

				isObjectOver = true;

				// The old highlight must be restored before ChangeMaterials replaces backups, or
				// the previous model would keep highLight.
				ReturnToTheOriginal(hitObj);

				hitObj = HomeTypeCore.Utility.GetModelObject(hit);

				#region 选取构件
				SelectObject (hit);

				#endregion

				ChangeMaterials(hitObj);

				// The drag plane uses three points: the model's pivot and one local unit along
				// right and forward, which span its local XZ plane. The mouse ray is sampled at
				// distance 0 and 1.
				mat = hitObj.transform.localToWorldMatrix;
				mat2 = hitObj.transform.worldToLocalMatrix;

				Vector3 mousePosition = Input.mousePosition;
				Ray ray = camera.ScreenPointToRay(mousePosition);
				Vector3 p1 = ray.GetPoint(0);
				Vector3 p2 = ray.GetPoint(1);
				Vector3 p3 = hitObj.transform.position;
				Vector3 p11 = mat.MultiplyPoint(Vector3.right);
				Vector3 p12 = mat.MultiplyPoint(Vector3.forward);

				float[] r = JiaoDianZuoBiao( p1.x, p1.y, p1.z, p2.x, p2.y, p2.z, p3.x, p3.y, p3.z, p11.x, p11.y, p11.z,
				                                                                                  p12.x, p12.y, p12.z);

				// r is null when the ray runs parallel to the plane; offset then keeps its
				// previous value.
				if( r != null){
					Vector3 selfPoint = new Vector3( r[0], r[1], r[2]);
					offset =  hitObj.transform.position - selfPoint;
				}

			}
			else
			{
				isObjectOver = false;
			}
		}

		else if( mv.mouseUpValue == 1 && mv.mouseEvent != MouseEvent.Click){
			ReturnToTheOriginal(hitObj);
			hitObj = null;
			isObjectOver = false;
		}
		Debug.LogError("###");
		if( hitObj != null && mv.mouseDragValue == 1 && isObjectOver == true){
			Vector3 mousePosition = Input.mousePosition;
			Ray ray = camera.ScreenPointToRay(mousePosition);
			Vector3 p1 = ray.GetPoint(0);
			Vector3 p2 = ray.GetPoint(1);
			Vector3 p3 = hitObj.transform.position;
			Vector3 p11 = mat.MultiplyPoint(Vector3.right);
			Vector3 p12 = mat.MultiplyPoint(Vector3.forward);

			float[] r = JiaoDianZuoBiao( p1.x, p1.y, p1.z, p2.x, p2.y, p2.z, p3.x, p3.y, p3.z, p11.x, p11.y, p11.z,
			                            p12.x, p12.y, p12.z);

			if( r != null){
				Vector3 selfPoint = new Vector3( r[0], r[1], r[2]);
				// The hit point goes to local space, gets y = 0 to sit on the press-time XZ plane,
				// and returns to world space before offset is added. Example: with an identity
				// matrix, offset (0.5,0,0) and a hit at (2,0,3), the model moves to (2.5,0,3).
				selfPoint = mat2.MultiplyPoint(selfPoint);
				selfPoint.y =0;
				selfPoint = mat.MultiplyPoint(selfPoint);
				hitObj.transform.position = selfPoint + offset;
			}
		}

	}

	/// <summary>
	/// Saves the sharedMaterial of every MeshRenderer under obj before any is replaced, so
	/// ReturnToTheOriginal can put them back.
	/// </summary>
	void ChangeMaterials( GameObject obj){
		if( obj == null ) return;
		
		backups = new Dictionary<MeshRenderer, Material>();
		
		MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>();
		foreach( MeshRenderer r in  renderers)
			backups.Add(r, r.sharedMaterial);
		
		foreach( MeshRenderer r in renderers)
			r.sharedMaterial = highLight;
	}

	/// <summary>
	/// Restores the saved materials, skipping renderers destroyed since, then clears backups; obj
	/// only serves as a guard.
	/// </summary>
	void ReturnToTheOriginal( GameObject obj){
		if( obj == null ) return;
		
		foreach( KeyValuePair<MeshRenderer, Material> pair in backups){
			if( pair.Key == null) continue;
			pair.Key.material = pair.Value;
		}
		backups = null;
	}
	
	/// <summary>
	/// Intersects the line through L1 and L2 with the plane through P1, P2 and P3. A, B and C are
	/// the plane normal built from determinants, and D is the plane offset, so Ax+By+Cz+D=0. t
	/// solves L1 + t(L2−L1) in that equation, and a zero denominator (line parallel) gives null.
	/// Example: P=(0,0,0),(1,0,0),(0,0,1) gives A=0, B=-1, C=0, D=0, and a line from (0,2,0) to
	/// (0,1,0) gives t=2, point (0,0,0).
	/// </summary>
	float[] JiaoDianZuoBiao(float Lx1, float Ly1, float Lz1, float  Lx2, float Ly2, float Lz2, float Px1, float Py1, float Pz1, float Px2, float Py2, float Pz2, float Px3, float Py3, float Pz3) {
		float[] tmpR = new float[3];
		float xP1 = Lx2 - Lx1;
		float yP1 = Ly2 - Ly1;
		float zP1 = Lz2 - Lz1;
		float A = Py1 * Pz2 + Py2 * Pz3 + Py3 * Pz1 - Py1 * Pz3 - Py2 * Pz1 - Py3 * Pz2;
		float B = -(Px1 * Pz2 + Px2 * Pz3 + Px3 * Pz1 - Px3 * Pz2 - Px2 * Pz1 - Px1 * Pz3);
		float C = Px1 * Py2 + Px2 * Py3 + Px3 * Py1 - Px1 * Py3 - Px2 * Py1 - Px3 * Py2;
		float D = -(Px1 * Py2 * Pz3 + Px2 * Py3 * Pz1 + Px3 * Py1 * Pz2 - Px1 * Py3 * Pz2 - Px2 * Py1 * Pz3 - Px3 * Py2 * Pz1);
		if ((A * xP1 + B * yP1 + C * zP1) == 0) {
			tmpR = null;
		}
		else {
			float t = -(Lx1 * A + Ly1 * B + Lz1 * C + D) / (A * xP1 + B * yP1 + C * zP1);
			tmpR[0] = Lx1 + xP1 * t;
			tmpR[1] = Ly1 + yP1 * t;
			tmpR[2] = Lz1 + zP1 * t;
		}
		return tmpR;
	}

	/// <summary>
	/// 检索关联物体(三种房产类)
	/// </summary>
	/// <param name="hit"></param>
	/// <param name="sub"></param>
	/// <param name="group"></param>
	/// <param name="model"></param>
	void FindRelevanceObjects(RaycastHit hit, out GameObject sub, out GameObject group, out GameObject model, 
	                          out int subMeshIndex, out string subName) {
		// The defaults mean nothing was found: sub and model null, subMeshIndex -1, subName empty.
		// Only a MeshCollider hit yields a sub.
		sub = null;
		group = null;
		model = null;
		subMeshIndex = -1;
		subName = string.Empty;
		Debug.LogError(hit.collider);

		if (hit.collider != null && 
		    hit.collider as MeshCollider != null ) {
			sub = hit.transform.gameObject;
		
		}
		
		// model is sub or the ancestor of sub whose parent is the scene root; if sub is the root
		// itself, model stays null.
		if (sub != null) {
			Transform tmp = sub.transform;
			Transform root = tmp.root;
			while (tmp.parent != null)
			{
				if (tmp.parent == root) {
					model = tmp.gameObject;
					break;
				}
				
				tmp = tmp.parent;
			}
		}
		
		// group is the nearest ancestor above sub that has no collider and is not the root; there
		// may be none.
		if (sub != null) {
			Transform tmp = sub.transform;
			Transform root = tmp.root;
			while (tmp.parent != null)
			{
				if (tmp.parent.collider == null
				    && tmp.parent != root) 
				{
					group = tmp.parent.gameObject;
					break;
				}
				
				tmp = tmp.parent;
			}
		}



		// Maps the hit triangle to its submesh by running triangle totals. Example: counts 10 and
		// 5 with triangleIndex 12 fail 12<10, then pass 12<15, giving submesh 1.
		if(sub != null &&  sub.collider != null ){
			Mesh mesh = (sub.collider as MeshCollider).sharedMesh;
			if( mesh != null )
			{
				int[] submeshTris = new int[mesh.subMeshCount];
				for ( int i = 0 ; i < submeshTris.Length ; i ++ ) {
					submeshTris[i] = mesh.GetTriangles(i).Length/3;
				}
				
				int temp = 0;
				for ( int i = 0 ; i < submeshTris.Length ; i ++ ) {
					if ( hit.triangleIndex < submeshTris[i] + temp) {
						subMeshIndex = i;
						break;
					}
					temp += submeshTris[i];
				}
			}
		}

		if (sub != null && model != null ) {
			subName = GetName(model.transform, sub.transform);
		}
	}

	/// <summary>
	/// Collects names from sub up to just below root and joins them with '/', so root must be sub
	/// or one of its ancestors; sub == root yields an empty string.
	/// </summary>
	string GetName( Transform root, Transform sub){
		List<string> names = new List<string>();
		while(sub != root){
			names.Add(sub.name);
			sub = sub.parent;
		}
		names.Reverse();
		return string.Join("/", names.ToArray());
	}
}
