/*
 * Spins the object each frame about one of its own local axes by Rate degrees per second, so a
 * negative Rate turns it the other way.
 */
using UnityEngine;

public class AutoRotater : MonoBehaviour {
    public Axis RotationAxis = Axis.X;
	public float Rate = -1f;

	void Update()
	{
		if (RotationAxis == Axis.X)
        {
			transform.localRotation *= Quaternion.AngleAxis(Rate * Time.deltaTime, Vector3.right);
		}
        else if (RotationAxis == Axis.Y)
        {
			transform.localRotation *= Quaternion.AngleAxis(Rate * Time.deltaTime, Vector3.up);
		}
        else 
        {
			// Z, or any value other than X or Y, ends up here.
			transform.localRotation *= Quaternion.AngleAxis(Rate * Time.deltaTime, Vector3.forward);
		}
	}

    public enum Axis
    {
        X, Y, Z
    }
}
