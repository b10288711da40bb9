// Stand-in for the Unity engine's physics: bodies move by the forces and torques they are given,
// with no gravity and no collision detection (a collision is the Player's `collide` command).
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        Vector3 force, torque;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public void AddForce(Vector3 f, ForceMode mode) { force += f; }
        public void AddForce(Vector3 f) { force += f; }
        public void AddRelativeTorque(Vector3 t, ForceMode mode) { torque += transform.rotation * t; }
        public void AddRelativeTorque(Vector3 t) { AddRelativeTorque(t, ForceMode.Force); }
        /// <summary>Pushes away from the centre, weaker with distance, nothing beyond the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 centre, float radius)
        {
            Vector3 away = position - centre;
            float d = away.magnitude;
            if (d <= radius) force += away.normalized * explosionForce * (1 - d / radius);
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += force / mass * dt;
                angularVelocity += torque / mass * dt;
                angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
                position += velocity * dt;
                float speed = angularVelocity.magnitude;
                if (speed > 0) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
            force = Vector3.zero;
            torque = Vector3.zero;
        }
    }

    public class Collider : Component { }
    public class BoxCollider : Collider { }

    public class Collision
    {
        public Collider collider;
        public Collision(Collider collider) { this.collider = collider; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        public static void IgnoreLayerCollision(int layer1, int layer2) { }
        public static void IgnoreCollision(Collider a, Collider b) { }
        /// <summary>Nothing is ever hit: the stand-in detects no collisions.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
        {
            hit = new RaycastHit();
            return false;
        }
    }
}
