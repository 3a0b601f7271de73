/*
 * A Unity component that creates a fresh FixMaterialAttribute holding a pid string when it starts.
 */
using UnityEngine;
using HomeTypeCore;

public class Model3DController : MonoBehaviour
{
    public FixMaterialAttribute fma;

    void Start()
    {
        fma = new FixMaterialAttribute();
    }

    void Update()
    {

    }
}

[System.Serializable]
public class FixMaterialAttribute
{
    public string pid;

}
