// Stand-in for the Unity engine: physics as data (Rigidbody, colliders, wheels, joints, layers); no physics world.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Impulse = 1, VelocityChange = 2 }

    public enum RigidbodyConstraints
    {
        None = 0
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1f;
        public bool isKinematic, detectCollisions = true;
        public RigidbodyConstraints constraints;

        // A kinematic body ignores forces.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode.Impulse ? force / mass : force;
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.rotation * force, mode); }
    }

    public class SphereCollider : Collider { }

    public class WheelCollider : Collider
    {
        public float motorTorque, brakeTorque;
    }

    public struct JointMotor
    {
        public float targetVelocity, force;
    }

    public struct JointLimits
    {
        public float min, max;
    }

    // No solver: with useMotor on, the angle turns at the motor's targetVelocity (degrees per second of
    // game time), held within the limits when useLimits is on.
    public class HingeJoint : Component
    {
        JointMotor m;
        JointLimits lim;
        bool motorOn, limitsOn;
        float angle0, t0;

        void Rebase() { angle0 = angle; t0 = Time.time; }

        public JointMotor motor { get { return m; } set { Rebase(); m = value; } }
        public bool useMotor { get { return motorOn; } set { Rebase(); motorOn = value; } }
        public JointLimits limits { get { return lim; } set { Rebase(); lim = value; } }
        public bool useLimits { get { return limitsOn; } set { Rebase(); limitsOn = value; } }

        public float angle
        {
            get
            {
                float a = angle0 + (motorOn ? m.targetVelocity * (Time.time - t0) : 0f);
                return limitsOn ? Mathf.Clamp(a, lim.min, lim.max) : a;
            }
        }
    }

    public struct RaycastHit { }

    public static class Physics
    {
        // There is no physics world, so a ray hits nothing.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }

    public struct LayerMask
    {
        public int value;

        static readonly List<string> layers = new List<string> { "Default" };

        public static implicit operator int(LayerMask mask) { return mask.value; }

        // No layer settings here: a name gets the next number the first time it is named (0, where
        // every object starts, is "Default").
        public static int NameToLayer(string layerName)
        {
            int i = layers.IndexOf(layerName);
            if (i >= 0) return i;
            layers.Add(layerName);
            return layers.Count - 1;
        }
    }
}
