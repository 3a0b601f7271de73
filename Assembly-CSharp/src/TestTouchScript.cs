using UnityEngine;

/// <summary>
/// Test component: a GUI button turns this object's material red.
/// </summary>
public class TestTouchScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnGUI()
    {
        if (GUILayout.Button("AAAAAAAAAA"))
        {
            // Reading .material gives this renderer its own material copy, so only this object
            // turns red.
            this.GetComponent<Renderer>().material.color = Color.red;
        }
    }
}
