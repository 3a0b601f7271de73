/*
 * Hovering this object sets Database.nguiEventIntercept, which NGUIDargController reads to tell a
 * drop on UI from a drop on the scene.
 */
using UnityEngine;

public class NGUIEventMask : MonoBehaviour {

	public void Update() {
	}


    // --------------------------------------------------------- callbacks

    public void OnHover(bool isOver)
    {
        Database.nguiEventIntercept = isOver;
    }
}
