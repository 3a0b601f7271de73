/*
 * Records design edits as DesignOperate entries in a list, with a pointer to the newest entry, and
 * reverts them one at a time against the shared CameraDesignController. Each Push overload fills
 * only the fields its kind of edit needs, advances the pointer and inserts the entry there. Pop
 * passes the entry at the pointer to ParseUndo and then steps the pointer back. ParseUndo branches
 * on the operation type and applies the inverse change to the target polygon, usually ending with
 * a rebuild of its geometry. Entries hold direct Polygon references, so when a polygon is
 * re-created, the entries must be rebound to it through its ID, as the paste branch does.
 */
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;

public class DesignUndo {
	/// <summary>
	/// Entries run from oldest to newest; curPointer indexes the next entry to undo and is -1 when
	/// none is left.
	/// </summary>
	private List<DesignOperate> undoStack;
	private int curPointer;

	private CameraDesignController controller;

	/// <summary>
	/// Starting the pointer at -1 makes the first push land at index 0.
	/// </summary>
	public DesignUndo(CameraDesignController controller) {
		this.controller = controller;
		undoStack = new List<DesignOperate>();
		curPointer = -1;
	}

	public int StackLength {
		get { return undoStack.Count; }
	}

	/// <summary>
	/// This overload records a loop-state change and leaves polyognID at its default of 0.
	/// </summary>
	public void Push(DesignOperateType type, Polygon target, bool isLoop) {
		DesignOperate op = new DesignOperate();
		op.type = type;
		op.polyTarget = target;
		op.isLoop = isLoop;
		// The entry is inserted rather than overwritten, so entries above the pointer left by
		// earlier undos are kept and shifted up by one.
		curPointer++;
		undoStack.Insert(curPointer, op);
	}

	//撤销 添加墙线
	public void Push(DesignOperateType type, Polygon target, Vector3 pos) {
		Push(type, target, 0, pos);
	}
	//撤销  删除墙线
	public void Push(DesignOperateType type, Polygon target, int index) {
		Push(type, target, index, Vector3.zero);
	}

	/// <summary>
	/// Here subvsIndex and subvsElementIndex keep their default of -1.
	/// </summary>
	public void Push(DesignOperateType type, Polygon target, int index, Vector3 pos) {
		DesignOperate op = new DesignOperate();
		op.type = type;
		op.polyTarget = target;
		op.index = index;
		op.pos = pos;
		op.polyognID = target.id;

		curPointer++;
		undoStack.Insert(curPointer, op);
	}

	/// <summary>
	/// Also stores the position inside a sub-wall list, which the AddLine undo passes on to
	/// AddPoint.
	/// </summary>
	public void Push(DesignOperateType type, Polygon target, int index, Vector3 pos, int subvsIndex, int subvsElementIndex) {
		DesignOperate op = new DesignOperate();
		op.type = type;
		op.polyTarget = target;
		op.index = index;
		op.pos = pos;
		op.polyognID = target.id;
		op.subvsIndex = subvsIndex;
		op.subvsElementIndex = subvsElementIndex;

		curPointer++;
		undoStack.Insert(curPointer, op);
	}

	//撤销 整体复制粘贴
	public void Push(DesignOperateType type, Polygon target, List<Vector3> vs) {
		DesignOperate op = new DesignOperate();
		op.type = type;
		op.vs = vs;
		op.polyognID = target.id;
		op.polyTarget = target;
		curPointer++;
		undoStack.Insert(curPointer, op);
	}
	//撤销 移动点
	public void Push(DesignOperateType type, Polygon target, VectorIndex[] oldvis) {
		DesignOperate op = new DesignOperate();
		op.type = type;
		op.polyTarget = target;
		op.oldvis = oldvis;
		op.polyognID = target.id;
		curPointer++;
		undoStack.Insert(curPointer, op);
	}
	//撤销旋转多边形
	public void Push(DesignOperateType type, Polygon target, float angle) {
		DesignOperate op = new DesignOperate();
		op.type = type;
		op.polyTarget = target;
		op.polyognID = target.id;
		op.angle = angle;
		curPointer++;
		undoStack.Insert(curPointer, op);
	}
	//撤销移动门窗，以及添加门窗
	public void Push(DesignOperateType type, Polygon target, HoleData hd) {
		DesignOperate op = new DesignOperate();
		op.type = type;
		op.polyTarget = target;
		op.polyognID = target.id;
		op.hd = hd;
        curPointer++;
		undoStack.Insert(curPointer, op);
	}
	//撤销门的方向
	public void Push(DesignOperateType type, Polygon target, HoleData hd, DoorDirction dir) {
		DesignOperate op = new DesignOperate();
		op.type = type;
		op.polyTarget = target;
		op.polyognID = target.id;
		op.hd = hd;
		op.dir = dir;
		curPointer++;
		undoStack.Insert(curPointer, op);
	}
	//撤销窗的宽度
	public void Push(DesignOperateType type, Polygon target, HoleData hd, float rate) {
		DesignOperate op = new DesignOperate();
		op.type = type;
		op.polyTarget = target;
		op.polyognID = target.id;
		op.hd = hd;
		op.rate = rate;
		curPointer++;
		undoStack.Insert(curPointer, op);
	}
	/// <summary>
	/// Does nothing once every entry has been undone. Example: after three pushes the pointer is 2,
	/// and three Pops undo indices 2, 1 and 0, leaving the pointer at -1.
	/// </summary>
	public void Pop() {
		Debug.Log("curPointer  curPointer " + curPointer);
		if (curPointer < 0 || StackLength <= 0) {
			return;
		}
		else {
			ParseUndo(undoStack[curPointer]);
			curPointer--;
		}
	}
	//回退操作处理
	void ParseUndo(DesignOperate op) {
		op.Print();
		// Undoing an added polygon destroys its scene objects, drops it from the controller's list
		// and recomputes the areas.
		if (op.type == DesignOperateType.AddPolygon) {
			Debug.Log("@@@@@@@@@@@" + op.polyTarget);
			if (op.polyTarget != null) {
				op.polyTarget.ClearAllGameObjects(true);
				controller.polygons.Remove(op.polyTarget);
				controller.GetAllArea();
			}
		}
		else if (op.type == DesignOperateType.DeletePolygon) {
			if (op.polyTarget != null) {
				// Undo goes through the controller's normal delete path by first making this
				// polygon the current selection.
				CameraDesignController.selected = new SelectedElement(null, null, op.polyTarget, ElementType.Point);
				controller.OnDelete();
			}
		}
		else if (op.type == DesignOperateType.RemoveLastPoint) {
			if (op.polyTarget != null) {
				// Reopens the outline before its last vertex is removed; the out values from
				// RemovePoint are ignored.
				op.polyTarget.isLoop = false;
				int out_disType; int out_disIndex;
				op.polyTarget.RemovePoint(op.polyTarget.vsLen-1,out out_disType, out out_disIndex);
			}
		}
		else if (op.type == DesignOperateType.CloseLoop) {
			if (op.polyTarget != null) {
				op.polyTarget.isLoop = false;
				op.polyTarget.ReBuild(null, ElementType.None);
			}
		}
		else if (op.type == DesignOperateType.RemovePoint) {
			if (op.polyTarget != null) {
				int out_disType; int out_disIndex;
				op.polyTarget.RemovePoint(op.index,out out_disType, out out_disIndex);
			}
		}
		else if (op.type == DesignOperateType.AddLine) {
			if (op.polyTarget != null) {
				// Re-inserts the saved point between vertices index-1 and index. Example: an index
				// of 3 puts pos between vertices 2 and 3.
				op.polyTarget.AddPoint(op.pos, op.index-1, op.index,op.subvsIndex,op.subvsElementIndex);
				Debug.Log("#####################");
			}
		}
		else if (op.type == DesignOperateType.PastePolygon) {
			// The rebuilt polygon gets a new ID, so every entry still carrying the old ID is
			// pointed at the new instance. Otherwise later undos would act on the old object.
			Polygon tempPolygon = controller.CreateHome(op.vs);
			foreach (DesignOperate tempOp in undoStack) {
				if (tempOp.polyognID == op.polyognID) {
					tempOp.polyognID = tempPolygon.id;
					tempOp.polyTarget = tempPolygon;
				}
			}
		}
		else if (op.type == DesignOperateType.RemoveLine) {
			if (op.polyTarget != null) {
				// Restores the removed edge from its two saved endpoints and indices, so oldvis
				// must hold at least two entries.
				op.polyTarget.AddLine(op.oldvis[0].v, op.oldvis[1].v, op.oldvis[0].index, op.oldvis[1].index);
			}
		}
		else if(op.type == DesignOperateType.MovePoint) {
			if (op.polyTarget != null) {
				op.polyTarget.ReBuild(op.oldvis, ElementType.Point);
			}
		}
		else if(op.type == DesignOperateType.CloseLine) {
			if (op.polyTarget != null) {
				op.polyTarget.isLoop = false;
				// Reopens the outline, appends the saved point and rebuilds.
				op.polyTarget.Add(op.oldvis[0].v);
				op.polyTarget.ReBuild(null, ElementType.None);
			}
		}
		else if(op.type == DesignOperateType.MoveLine) {
			if (op.polyTarget != null) {
				op.polyTarget.ReBuild(op.oldvis, ElementType.Line);
			}
		}
		else if(op.type == DesignOperateType.Move) {
			if (op.polyTarget != null) {
				// pos holds the root position to restore; for a face drag, ElementController
				// stores the negated parent position here.
				op.polyTarget.GetRoot.transform.position = op.pos;
				op.polyTarget.ReBuild(null, ElementType.None);
			}
		}
		else if(op.type == DesignOperateType.Rotate) {
			if (op.polyTarget != null) {
				
				// The centre of gravity is taken once, before rotating, so the outline, its
				// sub-walls and its divide walls all turn about the same point.
				Vector3 centerPos = GeometryLib.GetPolyCentreOfGravity(op.polyTarget.vs.ToArray());
				op.polyTarget.vs = HomeTypeCore.Utility.RotateVS(op.polyTarget.vs, -op.angle, centerPos);
				if (op.polyTarget.subvs != null) {
					for (int i = 0; i < op.polyTarget.subvs.Count; i++) {
						op.polyTarget.subvs[i] = HomeTypeCore.Utility.RotateVS(op.polyTarget.subvs[i], -op.angle, centerPos);
					}
				}

				if (op.polyTarget.divideWalls != null) {
					for (int i = 0; i < op.polyTarget.divideWalls.Count; i++) {
						// Divide walls are looked up among the controller's polygons with
						// GetPolygonByMd5; entries with no match are skipped.
						Polygon p = Utility.GetPolygonByMd5(controller.polygons, op.polyTarget.divideWalls[i]);
						if (p != null) {
							p.vs = HomeTypeCore.Utility.RotateVS(p.vs, -op.angle, centerPos);
							p.ReBuild(null, ElementType.None);
						}
					}
				}
				op.polyTarget.ReBuild(null, ElementType.None);
			}
		}
		else if(op.type == DesignOperateType.RemoveHole) {
			if (op.polyTarget != null) {
				op.polyTarget.RemoveDoorWindow(op.hd.id);
			}
		}
		//撤销门的方向
		else if(op.type == DesignOperateType.ChangeDoorDirction) {
			if (op.polyTarget != null) {

				// The hole is found again by ID among the polygon's current holes, and its saved
				// direction is put back.
				HoleData tempHd = HoleData.FindByID(op.polyTarget.holes, op.hd.id);
				Debug.Log(tempHd);
				tempHd.doorDirction = op.dir;
				op.polyTarget.ReBuild(null, ElementType.None);
			}
		}
		//撤销窗宽度
		else if(op.type == DesignOperateType.ChangeWindowRate) {
			if (op.polyTarget != null) {

				HoleData tempHd = HoleData.FindByID(op.polyTarget.holes, op.hd.id);
				// Restores the saved rate while keeping the hole on the same pair of wall
				// vertices.
				op.polyTarget.ReBuildHole(tempHd.id, op.rate, tempHd.index0, tempHd.index1);
			}
		}
		//撤销loop回到先前状态
		else if(op.type == DesignOperateType.ChangeIsLoop) {
			if (op.polyTarget != null) {
				op.polyTarget.isLoop = op.isLoop;
				op.polyTarget.ReBuild(null, ElementType.None);
			}
		}
	}
}

/// <summary>
/// One undo record. Only the fields its type needs are set; the rest keep their defaults.
/// </summary>
public class DesignOperate {
	public DesignOperateType type;
	public Polygon polyTarget;
	public int polyognID;
	public Vector3 pos;
	public int index;
	public List<Vector3> vs;
	public VectorIndex[] oldvis;
	public float angle;
	public HoleData hd;
	public DoorDirction dir;
	public float rate;
	public bool isLoop;
	//新添 用户墙子节点 保存
	public int subvsIndex = -1;
	public int subvsElementIndex = -1;

	public DesignOperate() {
	}

	/// <summary>
	/// Logs and returns a one-line summary; oldvis prints as the array's type name, not its
	/// contents.
	/// </summary>
	public string Print() {
		string str = "type=" + type + ",polyeTarget=" + polyTarget + ",polyeID=" + polyognID
		             + ",pos=" + pos + "oldvis=" + oldvis;
		Debug.Log(str);
		return str;
	}
}
