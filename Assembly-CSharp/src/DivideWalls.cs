/*
 * Holds a dividing wall's vertices and the floor and room heights on its left and right sides.
 */
using System.Collections.Generic;
using UnityEngine;

public class DivideWalls {

	public List<Vector3> vs;
	public float leftFloorHeight;
	public float rightFloorHeight;
	public float leftRoomHeight;
	public float rightRoomHeight;

	public DivideWalls () {
		
	}

	public static void SetData (List<DivideWalls> dws) {
		if(dws == null) {
			return;
		}
		foreach(DivideWalls dw in dws) {

		}
	}
	
}
