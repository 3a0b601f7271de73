/*
 * Shows a pressed sprite on one of several tk2d buttons. OnPress_0 to OnPress_2 route to OnPress,
 * which clears the pressed sprite on every other button. At the end of the frame, Change assigns
 * pressedSprites[index] to the chosen one. Update refreshes the chosen button's sprite ids each
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PageMenu : MonoBehaviour {

	public tk2dButton[] buttons;
	public tk2dSprite[] normalSprites;
	public tk2dSprite[] downSprites;
	public tk2dSprite[] upSprite;
	public string[] pressedSprites;

	private tk2dButton cur;

	private void OnPress_0() {
		OnPress(0);
	}

	private void OnPress_1() {
		OnPress(1);
	}

	private void OnPress_2() {
		OnPress(2);
	}

	private void OnPress(int index) {
		Debug.Log("@@@@@@@@@@@@@" + index);
		cur = buttons[index];
		StartCoroutine(Change(cur, index));
		for(int i = 0; i < buttons.Length; i++) {
			if(i != index) {
				// The other buttons lose their pressed sprite, and UpdateSpriteIds applies the
				// change.
				buttons[i].buttonPressedSprite = string.Empty;
				buttons[i].UpdateSpriteIds();
			}
		}
	}

	private IEnumerator Change(tk2dButton cur, int index) {
		yield return new WaitForEndOfFrame();
		cur.buttonPressedSprite = pressedSprites[index];
		cur.UpdateSpriteIds();
	}

	void Start() {

	}

	void Update() {
		if(cur != null) {
			Debug.Log("###");
			cur.UpdateSpriteIds();
		}
	}
}
