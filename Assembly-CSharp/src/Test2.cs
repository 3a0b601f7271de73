/*
 * Holds a Texture2D reference assigned on the component.
 */
using UnityEngine;

public class Test2 : MonoBehaviour
{
    public Texture2D tex;
    void Start()
    {
    }

    void Update()
    {

    }


    private void Print(float t)
    {
    }
}
