/*
 * Resizes the child sprite to a width given as a boxed float, truncated to int, and keeps the
 * height measured in Awake.
 */
using UnityEngine;

public class NGUIRule : MonoBehaviour
{
	private UISprite rule;
	private Bounds bounds;

	void Awake()
	{
		this.rule = GetComponentInChildren<UISprite> ();
		this.bounds = this.rule.CalculateBounds ();
	}

	private void OnScale(object obj)
	{
		float newscalefactor = (float)obj;
		int newwidth = (int) newscalefactor;
		this.rule.SetDimensions(newwidth, (int)this.bounds.size.y);
	}
}
