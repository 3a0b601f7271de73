/*
 * Holding A puts the attached UIButton into state 1, and releasing A returns it to state 0. OnGUI
 * also draws a plain GUI button.
 */
using UnityEngine;

public class Test4 : MonoBehaviour
{
    UIButton button;
    void Start()
    {
        button = GetComponent<UIButton>();
    }

    void OnGUI()
    {
        if (GUILayout.Button("OKDDD00"))
        {
        }
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            button.SetState(1);
        }

        if (Input.GetKeyUp(KeyCode.A))
        {
            button.SetState(0);
        }
    }
}
