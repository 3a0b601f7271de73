/*
 * Keeps the global design mode in step with a select/move toggle pair. OnChange acts only on a
 * toggle that turns on: it picks Selecting when the object's name contains "Select" and Moving
 * otherwise. ChangeToggle turns a toggle on by name only when it is off.
 */
using UnityEngine;
using HomeTypeCore;

public class NGUISelectAndMovePanelController : MonoBehaviour
{
	public UIToggle selectToggle;
	public UIToggle moveToggle;

	public void OnChange(GameObject obj)
    {
		UIToggle toggle = obj.GetComponent<UIToggle>();
		if (toggle.value) {
			string name = obj.name;
            if (name.IndexOf("Select") >= 0)
            {
                CameraDesignController.currentOperate = DesginOps.Selecting;
            }
            else
            {
                CameraDesignController.currentOperate = DesginOps.Moving;
            }
        }
    }

	public void ChangeToggle(string target)
    {
        switch (target)
        {
            case "Select":
                if (!this.selectToggle.value)
                {
                    this.selectToggle.value = true;
                }
                break;
            case "Move":
                if (!this.moveToggle.value)
                {
                    this.moveToggle.value = true;
                }
                break;
        }
    }
}
