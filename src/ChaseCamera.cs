using UnityEngine;

public class ChaseCamera : MonoBehaviour {
    // The target we are following
    public Transform target;
    public bool Paused = false;
    public float distance = 3.0f;
    // the height we want the camera to be above the target
    public float height = 3.0f;
    public float damping = 5.0f;
    public bool smoothRotation = true;
    public float rotationDamping = 10.0f;

    // Update is called once per frame
    void Update () {
        if (Paused) return;

        // The wanted point is height above and distance behind the target, in the target's local
        // space.
        Vector3 wantedPosition = target.TransformPoint(0, height, -distance);

        // Damp the position
        transform.position = Vector3.Lerp (transform.position, wantedPosition, Time.deltaTime * damping);

       
        if (smoothRotation) 
        {
            // Using target.up makes the camera roll with the target.
            Quaternion wantedRotation = Quaternion.LookRotation(target.position - transform.position, target.up);
            transform.rotation = Quaternion.Slerp (transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
        }
        else transform.LookAt (target, target.up);
    }
}
