/*
 * A MonoBehaviour whose Start and Update callbacks both have empty bodies.
 */
using UnityEngine;

public class DoorWindowController : MonoBehaviour 
{
	void Start () {
	
	}
	
	void Update () {
	
	}
}
