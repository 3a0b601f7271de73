/*
 * Captures the object's starting local rotation and holds its adhere, layer and angle values.
 */
using UnityEngine;
public class ModelData : MonoBehaviour
{
    public Quaternion initRotation;
    public float curRotationAngle = 0.0f;

	public string adhere;
    public int atBuildLayer;

    void Start()
    {
        initRotation = this.gameObject.transform.localRotation;
    }
}
