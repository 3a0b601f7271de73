/*
 * A thin Polygon subclass whose two constructors add nothing beyond base construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class PolygonObject : Polygon {

	public PolygonObject() : base() {
	}

	public PolygonObject(List<Vector3> vs) {
	}
}
