/*
 * Attached to each editable piece of a floor plan (vertex, line, face, hole, stairs, label or
 * whole polygon) and turns mouse and keyboard input into edits of the owning Polygon. Mouse down
 * records the offsets between the pointer and the object. Drag moves the object by type, snapping
 * it and drawing guide lines and measurements. Mouse up either selects the object on a quick click
 * or writes the new geometry back to the polygon, pushing undo entries for holes, door direction
 * and face moves. Dragging, keyboard moves and committing run only in Select mode, and only when
 * no screen window is up and NGUI has not taken the event.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

using HomeTypeCore;

public class ElementController : MonoBehaviour {
	//面顶点
	public Vector3[] facevs;
	//点的position
	public Vector3 vertice;
	public Camera camera;
	//元素类型
	public ElementType type;
	public Polygon polyController;
	public int rootID;
	//顶点信息
	public VectorIndex[] vis;
	//开洞信息
	public HoleData hd;
	//楼梯信息
	public StairsData sd;
	//标签信息
	public LabelData ld;
	//柱子信息
	public PostData pd;

	/// <summary>
	/// Object position minus the pointer's world point at mouse down; parentOffset is the same for
	/// the root.
	/// </summary>
	private Vector3 offset;
	private Vector3 parentOffset;
	private Transform parent;
	/// <summary>
	/// World positions of vis computed during a drag and read at mouse up; it stays null when vis
	/// is null.
	/// </summary>
	private VectorIndex[] newvis;
	private CameraDesignController cdc;
	/// <summary>
	/// First vertex minus the pointer, both in local space, with z cleared; it also picks the Shift
	/// axis for lines.
	/// </summary>
	private Vector3 delta;
	/// <summary>
	/// Press time, used to tell a click from a drag.
	/// </summary>
	private float downTime;
	private bool isOver = false;
	private Vector3 downpos;
	private Vector3 transformInitPosition;

	// Use this for initialization
	void Start () {
		// The root is moved as a whole by Face and BigPolygon drags.
		parent = transform.root.transform;
		cdc = GameObject.Find("CameraDesign").GetComponent<CameraDesignController>();
	}

	void Update() {
		//只有操作类型为选择的时候，才可以移动
		if(CameraDesignController.currentOperate != DesginOps.Select) {
			return ;
		}
		//操作对象窗口是否弹出
		if(Database.isScreenWindowPop) {
			return ;
		}
		//ngui是否拦截了
		if(Database.nguiEventIntercept) {
			return ;
		}
		//没有选择对象的时候
		if(CameraDesignController.selected == null) {
			return;
		}
		// Only the currently selected object reacts to the keyboard.
		if(!this.gameObject.Equals(CameraDesignController.selected.obj)) {
			return ;
		}
		//键盘移动
		Vector3 translate = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0);
		if(translate != Vector3.zero) {
			transform.position = transform.position + translate;
			if(type == ElementType.BigPolygon) {
				Debug.Log("HHHHHHHHHHHHHHHHHHHHH" + transform.position);
				Utility.PrintVector(polyController.vs);
				for(int i = 0; i < polyController.vs.Count; i++) {
					// Adds only this frame's step to every vertex.
					polyController.vs[i] = polyController.vs[i] + translate;
				}
				for(int i = 0; i < polyController.pd.postVs.Count; i++) {
					polyController.pd.postVs[i] = polyController.pd.postVs[i] + translate;
				}
				//拖动的时候，上下层物体一起移动
				polyController.ReBuild(newvis, type, true, camera.GetComponent<CameraDesignController>().polygons);
			}
		}
	}

	void OnMouseOver() {
		if(Database.isScreenWindowPop) {
			return ;
		}
		// In these placement modes, hovering makes this element the selection, so the tool acts on
		// whatever is under the pointer.
		if(CameraDesignController.currentOperate == DesginOps.HoleModify || CameraDesignController.currentOperate == DesginOps.Stairs ||
			CameraDesignController.currentOperate == DesginOps.Label ||
			CameraDesignController.currentOperate == DesginOps.Balcony || CameraDesignController.currentOperate == DesginOps.Post ||
			CameraDesignController.currentOperate == DesginOps.Texture ||
			CameraDesignController.currentOperate == DesginOps.Hole) {
			CameraDesignController.selected = new SelectedElement(this.gameObject, vis, polyController, type);
		}

		isOver = true;
	}
	void OnMouseExit() {

		// Outside Select mode, leaving the element drops the selection that hovering set.
		if(CameraDesignController.currentOperate != DesginOps.Select) {
			CameraDesignController.selected = null;
		}

		isOver = false;
	}

	void OnMouseDown() {
		if(CameraDesignController.currentOperate != DesginOps.Select) {
			return ;
		}
		if(Database.isScreenWindowPop) {
			return ;
		}

		if(Database.nguiEventIntercept) {
			return ;
		}
		downpos = camera.ScreenToWorldPoint(Input.mousePosition);
		offset = this.transform.position - downpos;
		if(parent) {
			parentOffset = parent.transform.position - downpos;
		}
		this.transformInitPosition = transform.position;
		if(vis != null) {
			// vis[0] must exist whenever vis is not null.
			delta = vis[0].v - this.transform.worldToLocalMatrix.MultiplyPoint(downpos);
			delta.z = 0;
		}
		downTime = Time.time;
	}

	void OnMouseDrag() {
		if(CameraDesignController.currentOperate != DesginOps.Select) {
			return ;
		}
		if(Database.isScreenWindowPop) {
			return ;
		}
		if(Database.nguiEventIntercept) {
			return ;
		}

		VectorIndex outMinVi = null;
		VectorIndex outMinWallVI = null;

		// The point branch draws a vertical red line through the first out value and a horizontal
		// green line through the second, when each is present.
		Vector3 tempCatch = Utility.MouseCatch(camera.ScreenToWorldPoint(Input.mousePosition),
		                                       cdc.polygons,
		                                       Database.snapRadius,
		                                       out outMinVi,
		                                       out outMinWallVI);

		// Face and BigPolygon drags follow the raw pointer, while the other types follow the
		// caught point.
		Vector3 pos_parent = camera.ScreenToWorldPoint(Input.mousePosition) + parentOffset;
		Vector3 pos_transfrom = tempCatch + offset;

		// Nothing runs, including guide lines and hasChanged, when the caught position equals the
		// current one.
		if(transform.position != pos_transfrom) {
			if(type == ElementType.Face) {
				parent.position = pos_parent;
			}
			else if(type == ElementType.Point) {
				transform.position = pos_transfrom - delta;
				cdc.TestDraw.Clear();
				if(outMinVi != null) {
					Vector3 vi_start = outMinVi.v - Vector3.up * 1000;
					Vector3 vi_end = outMinVi.v + Vector3.up * 1000;
					cdc.TestDraw.Set(vi_start, vi_end, Color.red);
				}
				if(outMinWallVI != null) {
					Vector3 vi_start = outMinWallVI.v - Vector3.right * 1000;
					Vector3 vi_end = outMinWallVI.v + Vector3.right * 1000;
					cdc.TestDraw.Set(vi_start, vi_end, Color.green);
				}
				if(outMinVi != null && outMinWallVI != null) {

				}
			}
			else if(type == ElementType.Line) {
				Vector3 pos_line = camera.ScreenToWorldPoint(Input.mousePosition) + offset;
				// With Shift held, delta decides which coordinate is pinned to its start. Example:
				// delta (3, 1, 0) has the larger x, so x stays fixed and only y follows the
				// pointer.
				if(Input.GetKey(KeyCode.LeftShift)
				   || Input.GetKey(KeyCode.RightShift)) {

					int dragAxis = 0;
					if(Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) {
						dragAxis = 1;
					}
					else {
						dragAxis = 2;
					}

					if(dragAxis == 1) {
						pos_line.x = this.transformInitPosition.x;
					}
					else if(dragAxis == 2) {
						pos_line.y = this.transformInitPosition.y;
					}
				}
				transform.position = pos_line;
			}
			else if(type == ElementType.Hole || type == ElementType.HoleR) {

				// The hole may slide between the wall's endpoints or, when it has them, the
				// neighbouring holes on the same edge, found from its place in the list
				// FindByIndex returns.
				Vector3 bp1 = hd.v0;
				Vector3 bp2 = hd.v1;
				List<HoleData> findVisByIndex = HoleData.FindByIndex(polyController.holes, hd.index0, hd.index1);
				for(int i = 0; i < findVisByIndex.Count; i++) {
					if(findVisByIndex[i].id == hd.id) {
						if((i - 1) >= 0) {
							bp1 = findVisByIndex[i - 1].holeP1;
						}
						if((i + 1) < findVisByIndex.Count) {
							bp2 = findVisByIndex[i + 1].holeP0;
						}
						break;
					}
				}

				Vector3 holeDir = hd.v1 - hd.v0;
				// Both bounds are pulled inward by half the hole width, so the whole opening stays
				// inside them.
				Vector3 startPos = HomeTypeCore.Utility.MovePointAlongDir(bp1, holeDir, hd.width * 0.5f);
				Vector3 endPos = HomeTypeCore.Utility.MovePointAlongDir(bp2, -holeDir, hd.width * 0.5f);
				Vector3 newDir_start = startPos - hd.center;
				Vector3 newDir_end = endPos - hd.center;
				float rate;
				Vector3 foot;
				// rate is the pointer's fraction along the allowed segment.
				foot = GeometryLib.GetFootpoint(camera.ScreenToWorldPoint(Input.mousePosition) + offset,
				                                newDir_start,
				                                newDir_end,
				                                out rate);

				// holeLen is holeGap as a fraction of the segment. Example: a gap of 0.1 on a
				// 5-unit segment gives 0.02, so only rates between 0.02 and 0.98 move the hole.
				float holeLen = Database.holeGap / Vector3.Distance(newDir_start, newDir_end);
				if(rate > 0 + holeLen && rate < 1 - holeLen) {
					transform.position = foot;
					polyController.ShowHoleMeasure(Vector3.Lerp(startPos, endPos, rate), hd.v0, hd.v1);
					Debug.Log(foot);
				}

				// The z sign of the cross product between the drag direction and the wall
				// direction tells which side of the wall the pointer moved to. Past the threshold,
				// the in/out bit is replaced and the LEFT/RIGHT bits are kept.
				Vector3 leftDir = ((camera.ScreenToWorldPoint(Input.mousePosition) - downpos)).normalized;
				Vector3 rightDir = (bp2 - bp1).normalized;
				Vector3 abDir = Vector3.Cross(leftDir, rightDir);
				HomeTypeCore.DoorDirction dirTemp = DoorDirction.NONE;
				if(abDir.z > Database.doorChangeDirThreshold && ((hd.doorDirction & DoorDirction.BIN) == 0)) {
					dirTemp = (hd.doorDirction & DoorDirction.LEFT) | (hd.doorDirction & DoorDirction.RIGHT) | HomeTypeCore.DoorDirction.BIN;

					Debug.Log("改为向里");

				}
				else if(abDir.z < -Database.doorChangeDirThreshold && ((hd.doorDirction & DoorDirction.BOUT) == 0)) {
					dirTemp = (hd.doorDirction & DoorDirction.LEFT) | (hd.doorDirction & DoorDirction.RIGHT) | HomeTypeCore.DoorDirction.BOUT;

					Debug.Log("改为向外" + dirTemp);
				}

				if(dirTemp != HomeTypeCore.DoorDirction.NONE) {
					// The old direction is pushed before the new one is assigned, so undo can
					// restore it. The BIN/BOUT checks keep repeated frames from pushing again.
					Database.designUndo.Push(HomeTypeCore.DesignOperateType.ChangeDoorDirction, polyController, hd, hd.doorDirction);
					hd.doorDirction = dirTemp;
				}
			}
			else if(type == HomeTypeCore.ElementType.Stairs) {
				Debug.Log("????");
				transform.position = pos_transfrom - delta;
			}
			else if(type == HomeTypeCore.ElementType.Label) {
				transform.position = pos_transfrom - delta;
			}
			else if(type == ElementType.BigPolygon) {
				parent.position = pos_parent;
			}
			//将顶点移动至射线穿过的平面上
			if(vis != null) {
				Matrix4x4 matrix = transform.localToWorldMatrix;
				newvis = new VectorIndex[vis.Length];
				for(int i = 0; i < vis.Length; i++) {
					newvis[i] = new VectorIndex(PolygonOperation.Specification(matrix.MultiplyPoint(vis[i].v)), vis[i].index);
				}
			}

			//构建移动时的指示线
			polyController.glDrawLine.Clear();
			if(type == ElementType.Point) {
				int p = polyController.GetPreIndex(vis[0].index);
				int n = polyController.GetNextIndex(vis[0].index);

				// A neighbour index of -1 draws no guide line on that side.
				if(p != -1) {
					polyController.glDrawLine.Set(newvis[0].v, polyController.vs[p], Color.blue);
				}
				if(n != -1) {
					polyController.glDrawLine.Set(newvis[0].v, polyController.vs[n], Color.blue);
				}
				polyController.ShowPointMeasure(vis[0].index, p, n, newvis[0].v);
			}
			else if(type == ElementType.Line) {
				Debug.Log("====================");
				int p = polyController.GetPreIndex(vis[0].index);
				int n = polyController.GetNextIndex(vis[1].index);

				if(p != -1) {
					polyController.glDrawLine.Set(newvis[0].v, polyController.vs[p], Color.blue);
				}
				if(n != -1) {
					polyController.glDrawLine.Set(newvis[1].v, polyController.vs[n], Color.blue);
				}
				polyController.ShowLineMeasure(vis[0].index, vis[1].index, p, n, newvis[0].v, newvis[1].v);
			}
			else if(type == ElementType.Face) {
				// Draws one line from the centre to the centre plus the drag offset, and one to
				// that point with y reset to the centre's.
				Vector3 gc = polyController.gc + pos_transfrom;
				Vector3 ed = gc;
				ed.y = polyController.gc.y;
				polyController.glDrawLine.Set(polyController.gc, gc, Color.blue);
				polyController.glDrawLine.Set(polyController.gc, ed, Color.blue);
				polyController.ShowFaceMeasure(polyController.gc, gc, ed);
			}
			else if(type == ElementType.Stairs) {
				Vector3 gc = polyController.gc + pos_transfrom;
				Vector3 ed = gc;
				ed.y = polyController.gc.y;
				polyController.glDrawLine.Set(polyController.gc, gc, Color.blue);
				polyController.glDrawLine.Set(polyController.gc, ed, Color.blue);
				polyController.ShowFaceMeasure(polyController.gc, gc, ed);
			}
			// Setting hasChanged makes mouse up commit the drag.
			this.transform.hasChanged = true;
		}
	}
	void OnMouseUp() {
		if(CameraDesignController.currentOperate != DesginOps.Select) {
			return ;
		}
		if(Database.isScreenWindowPop) {
			return ;
		}
		if(Database.nguiEventIntercept) {
			return ;
		}

		// A release within 0.2 s of the press, with the pointer still over the object, counts as a
		// click. Example: a press at 10.0 and a release at 10.15 selects the object instead of
		// committing a move.
		if(Time.time - downTime < 0.2f && isOver
		   && CameraDesignController.currentOperate == HomeTypeCore.DesginOps.Select) {
			Debug.Log("通知系统。返回鼠标指向的对象" + Time.time + ","
			          + downTime
			          + (Time.time - downTime < 0.2f));
			downTime = 0.0f;
			// Stairs and label IDs default to 0 when the element carries no such data.
			int objId = (sd == null) ? 0 : sd.objId;
			int labelId = (ld == null) ? 0 : ld.objId;
			CameraDesignController.selected = new SelectedElement(this.gameObject, vis, polyController, type, objId, labelId);
			camera.GetComponent<CameraDesignController>().ReBuildColorAndPosition();
			camera.GetComponent<CameraDesignController>().PopLengthMenu();
			camera.GetComponent<CameraDesignController>().CancelSelectStencil();
		}
		else if(this.transform.hasChanged) {
			this.transform.hasChanged = false;
			cdc.TestDraw.Clear();
			if(type == ElementType.Hole || type == ElementType.HoleR) {
				//移动门窗后的长度
				Database.designUndo.Push(DesignOperateType.ChangeWindowRate, polyController, hd, hd.rate);
				Vector3 newPos = this.transform.position + hd.center - hd.v0;
				float newHoleLength = newPos.magnitude;
				Vector3 oldPos = hd.v1 - hd.v0;
				//移动门窗后的比率
				float rate = newHoleLength / oldPos.magnitude;
				polyController.ReBuildHole(hd.id, rate, hd.index0, hd.index1);
			}
			else if(type == ElementType.Stairs) {
				polyController.ReBuildStairs(sd.objId, this.transform.position, 0f);
			}
			else if(type == ElementType.Label) {
				polyController.ReBuildLabel(ld.objId, this.transform.position);
			}
			else if(type == ElementType.BigPolygon) {
				// The object's final position is added to each vertex and post vertex before the
				// rebuild.
				for(int i = 0; i < polyController.vs.Count; i++) {
					polyController.vs[i] += this.transform.position;
				}
				for(int i = 0; i < polyController.pd.postVs.Count; i++) {
					polyController.pd.postVs[i] += this.transform.position;
				}
				//拖动的时候，上下层物体一起移动
				polyController.ReBuild(newvis, type, true, camera.GetComponent<CameraDesignController>().polygons);
			}
			else {
				if(newvis != null) {
					//重新获取新位置
					VectorIndex[] objvis = new VectorIndex[newvis.Length];
					for(int i = 0; i < newvis.Length; i++) {
						objvis[i] = new VectorIndex(polyController.vs[newvis[i].index], newvis[i].index);
					}

					if(type == ElementType.Point) {
						if(polyController.subvs != null) {
							polyController.ReBuild(newvis, type, true, camera.GetComponent<CameraDesignController>().polygons);
						}
						else {
							// Dropping the vertex within loopThreshold of the first vertex closes
							// the outline, but only for an open outline with more than three
							// vertices. In that case the vertice value is removed from the list
							// and the polygon goes to SplitExecute.
							Vector3 temp = newvis[0].v - polyController.vs[0];
							float mag = temp.magnitude;
							if(mag < Database.loopThreshold && polyController.vsLen > 3 && !polyController.isLoop) {
								polyController.vs.Remove(vertice);
								PL_Polygon.SplitExecute(polyController, cdc.polygons);
							}
							else if(polyController.isLoop) {
								// On a closed outline, the moved vertex is written in place and
								// the split runs again.
								polyController.vs[newvis[0].index] = newvis[0].v;
								PL_Polygon.SplitExecute(polyController, cdc.polygons);
							}
							else {
								polyController.ReBuild(newvis, type, true, camera.GetComponent<CameraDesignController>().polygons);
							}
						}
					}
					else if(type == ElementType.Line) {
						if(polyController.subvs != null) {
							polyController.ReBuild(newvis, type, true, camera.GetComponent<CameraDesignController>().polygons);
						}
						else if(polyController.isLoop) {
							// Keeps each vertex's stored z, so only the dragged x and y are
							// written.
							newvis[0].v.z = polyController.vs[newvis[0].index].z;
							newvis[1].v.z = polyController.vs[newvis[1].index].z;
							polyController.vs[newvis[0].index] = newvis[0].v;
							polyController.vs[newvis[1].index] = newvis[1].v;
							PL_Polygon.SplitExecute(polyController, cdc.polygons);
						}
						else {
							polyController.ReBuild(newvis, type, true, camera.GetComponent<CameraDesignController>().polygons);
						}
					}
				}
				else if(type == ElementType.Face) {
					// The negated parent position is pushed as a Move undo before the rebuild.
					Database.designUndo.Push(DesignOperateType.Move, polyController, -base.transform.parent.position);
					polyController.ReBuild(newvis, type, true, camera.GetComponent<CameraDesignController>().polygons);
				}
				Debug.Log(type);
			}
			polyController.glDrawLine.Clear();
		}
	}
}
