/*
 * Component that casts a received object to InputFilter and logs its mouse drag value.
 */
using UnityEngine;
using HomeTypeCore;

public class ObjectController:MonoBehaviour
{
	void Start () 
	{
	}
	
	void Update () 
	{
	}

    void UserAction(object obj)
    {
        InputFilter filter = (InputFilter)obj;
        Debug.Log("HHHHHHH" + filter.mouseDragValue);
    }
}
