/*
 * In Awake, walks every Transform under this object, inactive ones included, and passes each to
 * the overridable Layout, which does nothing here.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 将此组件绑定到空gameobject对象上
 */
public class SpriteLayoutManager : MonoBehaviour {
	
	protected Component[] comps;	
	public Dictionary<string,GameObject> compsdic;
	
	void Awake () {
		compsdic=new Dictionary<string,GameObject>();
		comps=GetComponentsInChildren(typeof(Transform),true);		
		foreach(Component comp in comps){
			Layout(comp);
		}
	}
	
	/**
	 * 布局
	 */
    protected virtual void Layout(Component comp){}
}
