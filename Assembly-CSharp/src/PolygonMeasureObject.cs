/*
 * Turns measurements from the base PolygonMeasure into on-screen labels. Each public measure
 * method gets MeasuureResult values from its base counterpart and hands them to SetText. SetText
 * projects each result's world position to screen space with the stored camera, then maps it back
 * to world space through the camera found under the measure container's root. It then creates a
 * label from the prefab at that point, as a child of the container. Created labels are kept in
 * nguitms so Clear can destroy them along with the base state.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

public class PolygonMeasureObject : PolygonMeasure {

	private tk2dTextMesh measureValueText;
	private tk2dTextMesh measureValueTextAngle;
	private List<tk2dTextMesh> tms;
	private List<GameObject> nguitms;

	private GameObject measureContainer;
	private Camera camera;
	private string textPrefab = "UI_MeasureText";

	public PolygonMeasureObject(GLDrawLine gl, Polygon p) {
		this.gl = gl;
		radius = 0.5f;
		color = new Color(0.8f, 0.8f, 0.8f, 1f);
		tms = new List<tk2dTextMesh>();

		measureValueText =p.measureValueText;
		measureValueTextAngle = p.measureValueTextAngle;

		nguitms = new List<GameObject>();

		measureContainer = p.measureContainer;
		camera = p.camera;
	}

	public PolygonMeasureObject(GLDrawLine gl, tk2dTextMesh measureValueText, tk2dTextMesh measureValueTextAngle, GameObject measureContainer, Camera camera) {
		this.gl = gl;
		radius = 0.5f;
		color = new Color(0.8f, 0.8f, 0.8f, 1f);
		this.measureValueText = measureValueText;
		this.measureValueTextAngle = measureValueTextAngle;
		tms = new List<tk2dTextMesh>();

		this.camera = camera;
		this.measureContainer = measureContainer;
		nguitms = new List<GameObject>();
	}

	/// <summary>
	/// Hides the base Clear rather than overriding it, so it runs only when called through this
	/// type. It destroys every tracked object at once and then empties both lists.
	/// </summary>
	public new void Clear() {
		base.Clear();

		if (tms != null) {
			foreach (tk2dTextMesh tm in tms) {
				GameObject.DestroyImmediate(tm.gameObject);
			}
			tms.Clear();
		}
		if (nguitms != null) {
			foreach (GameObject g in nguitms) {
				GameObject.DestroyImmediate(g);
			}
			nguitms.Clear();
		}
	}

	public new void MeasureLineLength(List<Vector3[]> pvls, List<Vector3> pvs, bool isLoop) {
		List<MeasuureResult> mrsLine = null;
		List<MeasuureResult> poitmrs = null;
		
		base.MeasureLineLength(pvls, pvs, isLoop, out mrsLine, out poitmrs);
		
		SetText(mrsLine);
		SetText(poitmrs);

	}

	public new void MeasureLineLength(List<Vector3[]> pvls, int index, Color color) {

		List<MeasuureResult> mrsLine;
		base.MeasureLineLength(pvls, index, color, out mrsLine);
		
		SetText(mrsLine);
		
	}

	public new void MeasureLineAngle(List<Vector3> vs, int i, int pre, int next, Color color) {

		MeasuureResult mr;
		base.MeasureLineAngle(vs, i, pre, next, color, out mr);
		
		// The single angle result is wrapped in a list so it takes the same SetText path as length
		// results.
		List<MeasuureResult> mrs = new List<MeasuureResult>();
		mrs.Add(mr);
		SetText(mrs);
	}

	private void SetText(List<MeasuureResult> results) {
		foreach (MeasuureResult mr in results) {

			Vector3 pos = mr.position;
			// Zeroing z projects the point as if it lay on the z=0 plane, whatever height the
			// result carries.
			pos.z = 0;
			Vector3 nPos = camera.WorldToScreenPoint(pos);
			nPos = measureContainer.transform.root.GetComponentInChildren<Camera>().ScreenToWorldPoint(nPos);
			// The z is reset so each label sits on the container camera's z=0 plane.
			nPos.z = 0f;

			// The prefab is loaded by name for each result, and each clone needs a UILabel
			// component.
			GameObject res = Resources.Load(textPrefab) as GameObject;
			GameObject newGO = NGUITools.AddChild(measureContainer, res);
			newGO.GetComponent<UILabel>().text = mr.text;
			newGO.transform.position = nPos;
			newGO.transform.rotation = mr.rotation;
			NGUITools.SetActive(newGO.gameObject, true);
			nguitms.Add(newGO);
		}
	}

}
