/*
 * Base for tk2d button panels. Start subscribes each button to the enabled event kinds, resets the
 * panel and calls the Init hook, and every event ends in Trigger. Trigger shows only the buttons_
 * entries whose names contain the clicked name, notifies any CameraDesignController, records
 * curClick and calls the HandleEvent hook that subclasses override. ClickButton and
 * ClickButtonDelay take the same path by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelController : MonoBehaviour {

	public tk2dButton[] buttons;
	public tk2dButton[] buttons_;
	public bool UpEvent;
	public bool DownEvent;
	public bool PressedEvent;

	public tk2dButton curClick;

	protected bool AgreeReset;

	void Start() {
		foreach(tk2dButton button in buttons) {
			if(UpEvent) {
				button.ButtonUpEvent += new tk2dButton.ButtonHandlerDelegate(OnClick);
			}
			if(DownEvent) {
				button.ButtonUpEvent += new tk2dButton.ButtonHandlerDelegate(OnDown);
			}
			if(PressedEvent) {
				button.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(OnPressed);
			}
		}
		Reset();
		Init();
	}

	/// <summary>
	/// Repeats Start's wiring, reset and Init for callers that invoke it directly.
	/// </summary>
	public void ForceBuild() {
		foreach(tk2dButton button in buttons) {
			if(UpEvent) {
				button.ButtonUpEvent += new tk2dButton.ButtonHandlerDelegate(OnClick);
			}
			if(DownEvent) {
				button.ButtonUpEvent += new tk2dButton.ButtonHandlerDelegate(OnDown);
			}
			if(PressedEvent) {
				button.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(OnPressed);
			}
		}
		Reset();
		Init();
	}
	
	void Update() {
	
	}

	public virtual void Init() {
	}

	protected void OnPressed(tk2dButton source) {
		Trigger(source);
	}

	protected void OnClick(tk2dButton source) {
		Trigger(source);
	}

	protected void OnDown(tk2dButton source) {
		Trigger(source);
	}

	protected void Trigger(tk2dButton source) {
		foreach(tk2dButton go in buttons_) {
			go.gameObject.SetActive(false);
			// Substring match: clicking "wall" shows "wall" and "wall_sub" and leaves every other
			// secondary button hidden.
			if(go.name.IndexOf(source.name) >= 0) {
				go.gameObject.SetActive(true);
			}
		}
		CameraDesignController camDesign = FindObjectOfType(typeof(CameraDesignController)) as CameraDesignController;
		if(camDesign != null) {
			camDesign.TriggerChange();
		}
		// curClick is set before HandleEvent, so overrides can read the clicked button.
		curClick = source;
		HandleEvent();
	}

	protected IEnumerator TriggerDelay(tk2dButton source) {
		yield return new WaitForEndOfFrame();
		if(source != null) {
			Trigger(source);
		}
	}

	protected virtual void HandleEvent() {
	}

	/// <summary>
	/// Resting state: every secondary button hidden and every primary button shown; either array
	/// may be null.
	/// </summary>
	protected void Reset() {
		if(buttons_ != null) {
			foreach(tk2dButton go in buttons_) {
				go.gameObject.SetActive(false);
			}
		}

		if(buttons != null) {
			foreach(tk2dButton go in buttons) {
				go.gameObject.SetActive(true);
			}
		}
	}

	public void ClickButton(string buttonName) {
		// Exact name match, and only the first match fires; an unknown name does nothing.
		foreach(tk2dButton go in buttons) {
			if(go.name == buttonName) {
				Trigger(go);
				break;
			}
		}
	}

	/// <summary>
	/// Same lookup as ClickButton, but TriggerDelay fires at the end of the frame and skips a null
	/// button.
	/// </summary>
	public void ClickButtonDelay(string buttonName) {
		foreach(tk2dButton go in buttons) {
			if(go.name == buttonName) {
				StartCoroutine(TriggerDelay(go));
				break;
			}
		}
	}
}
