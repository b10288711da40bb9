/*
 * Speeds its stored velocity up by 5% every frame and destroys itself on any collision or after
 * timeOut seconds.
 */
using UnityEngine;

public class Rocket : MonoBehaviour {
    public GameObject Explosion;

    public float timeOut = 10f;

    public Vector3 OrigVelocity;
    public void Start()
    {
        Invoke("Kill", timeOut);
    }

    public void OnCollisionEnter(Collision collision)
    {
        Kill();     
    }

    public void Update()
    {
        this.OrigVelocity *= 1.05f;

        this.rigidbody.velocity = this.OrigVelocity;
    }

    public void Kill()
    {
        ParticleEmitter trace = this.gameObject.GetComponentInChildren<ParticleEmitter>();
        if (trace)
        {
            trace.emit = false;   
        }

        // Detaching lets the children, including the stopped particle trail, survive the Destroy
        // call.
        transform.DetachChildren();


        Destroy(this.gameObject);   
    }
}
