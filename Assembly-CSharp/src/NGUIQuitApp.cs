/*
 * Waits one second after the object is enabled, then asks Unity to quit the application.
 */
using UnityEngine;
using System.Collections;

public class NGUIQuitApp : MonoBehaviour {

	void OnEnable(){

		StartCoroutine(WaitQuit());

	}
	
	IEnumerator WaitQuit(){
		yield return new WaitForSeconds(1);
		Application.Quit();
		Debug.Log("@@@@@@@@@@");
	}

}
