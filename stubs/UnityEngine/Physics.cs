/*
 * Stand-in for the engine's physics, not the engine itself: bodies under gravity, constant forces
 * and drag, moving their transforms; no collisions, no joints' pull and no angular motion.
 */
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7;
        public Vector3 centerOfMass;
        public bool isKinematic;
        public bool freezeRotation;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float dt = Time.fixedDeltaTime;
            // AddForce changes velocity at once here, even on a kinematic body, while Unity
            // ignores forces on kinematic bodies and applies them to others only during its next
            // physics step.
            velocity += mode == ForceMode.Force ? force * (dt / mass)
                : mode == ForceMode.Acceleration ? force * dt
                : mode == ForceMode.Impulse ? force / mass : force;
        }

        // No angular motion: the point only matters to a real engine.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }

        internal void Step(float dt)
        {
            if (isKinematic)
            {
                return;
            }
            // Gravity is fixed at -9.81 on y, where Unity reads Physics.gravity and honours
            // useGravity.
            velocity += new Vector3(0, -9.81f, 0) * dt;
            ConstantForce cf = GetComponent<ConstantForce>();
            if (cf != null)
            {
                velocity += (cf.force + rotation * cf.relativeForce) * (dt / mass);
            }
            velocity *= Mathf.Clamp01(1 - drag * dt);
            position += velocity * dt;
        }
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 force;
        public Vector3 relativeForce;
        public Vector3 torque;
    }

    public class Joint : Component
    {
        public float breakForce = float.PositiveInfinity;
        public Rigidbody connectedBody;
    }

    public class HingeJoint : Joint { }

    public class FixedJoint : Joint { }

    public class Collider : Behaviour
    {
        public float contactOffset = 0.01f;
    }
}
