/*
 * Switches to fullscreen at the last listed supported resolution when woken, then each GUI pass
 * labels the child UIRoot's scale, scaling settings and the assigned sprite's bounds.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {
	public UISprite sprite;
	Resolution[] res;
	void Awake()
	{
		res = Screen.resolutions;

		Resolution maxRes = res[res.Length - 1];
		Screen.SetResolution(maxRes.width, maxRes.height, true);
	}
	void OnGUI()
	{
		UIRoot root = GetComponentInChildren<UIRoot>();
		GUILayout.Label(root.transform.localScale.ToString("f8"));
		GUILayout.Label(root.scalingStyle.ToString());
		GUILayout.Label(root.activeHeight.ToString());
		GUILayout.Label(root.pixelSizeAdjustment.ToString());
		GUILayout.Label(sprite.CalculateBounds().ToString("f8"));
	}
}
