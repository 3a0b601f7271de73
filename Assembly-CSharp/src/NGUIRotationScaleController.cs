/*
 * Turns a horizontally dragged slider handle into a rotation of the first selected object around
 * the up axis. Awake converts the track ends to world x and sets eight snap points and the line
 * that maps x to an angle. Update then pins the handle's y, clamps and snaps its x, shows the
 * angle and applies it every frame. ReSet moves the handle back to the x for a given angle.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIRotationScaleController : UIDragDropItem
{
	private float fixy;
	private float localMinX = -187.4477f;
	private float localMaxX = 190.011f;
	private float minX;
	private float maxX;
	private List<float> snapPoints;
	private float snapThreshold;

	// y = ax + b
	private float a = 0;
	private float b = 0;
	private UILabel label;

	void Awake()
	{
		this.fixy = this.transform.position.y;
		this.minX = this.transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(localMinX, 0, 0)).x;
		this.maxX = this.transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(localMaxX, 0, 0)).x;
		// Calculate snap positions
		this.snapPoints = new List<float>();
		int steps = 8;
		for (int step = 0; step < steps; ++step)
		{
			this.snapPoints.Add(Mathf.Lerp(minX, maxX, (float)step / steps));
		}
		// With eight equal gaps, the threshold is one eighth of a gap; the snap points start at
		// minX and stop one gap short of maxX.
		this.snapThreshold = (snapPoints[1] - snapPoints[0]) / 8;
		// 计算参数
		a = 360 / (maxX - minX);
		// Maps minX to -180 and maxX to 180. For example, minX 0 and maxX 8 give a = 45 and b =
		// -180, snap points at angles -180, -135 … 135, and a threshold of 0.125.
		b = 180 - a*maxX;
		label = this.GetComponentInChildren<UILabel>();
	}

	void OnEnable()
	{
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		Vector3 position = this.transform.position;
		position.y = fixy;
		position.x = Mathf.Clamp(position.x, minX, maxX);
		// Holding LeftShift turns snapping off.
		if (!Input.GetKey(KeyCode.LeftShift))
		{
			position.x = this.SnapX(position.x);
		}

		this.transform.position = position;
		float angle = a*position.x + b;
		this.label.text = angle.ToString("f0");
		this.HandleRotation(angle);
	}

	private float SnapX(float x)
	{
		foreach (float snapPoint in snapPoints)
		{
			if (Mathf.Abs(x - snapPoint) < snapThreshold)
			{
				return snapPoint;
			}
		}
		return x;
	}

	/// <summary>
	/// 处理物体的旋转
	/// </summary>
	private void HandleRotation(float angle)
	{
        if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
        {
            ModelData relatedScript = Database.selectedObjects[0].model.GetComponent<ModelData>();
            relatedScript.curRotationAngle = angle;
            // The rotation is rebuilt from initRotation on each call rather than added, so
            // reapplying the same angle every frame leaves the object unchanged.
            Database.selectedObjects[0].model.transform.localRotation = relatedScript.initRotation * Quaternion.AngleAxis(angle, Vector3.up);
        }
	}

	public void ReSet(float angle)
	{
		// Inverse of the angle line.
		float x = (angle - b) / a;
		Vector3 position = this.transform.position;
		position.x = x;
		this.transform.position = position;
	}

	private void OnSelect(bool selected)
    {
        Debug.Log(selected);
    }

	protected override void OnDragDropStart()
	{
		Debug.Log(this.transform.position);
		base.OnDragDropStart();
	}
}
