// Stand-in for the Unity engine's components and physics queries, written for this project. Nothing is drawn
// or heard, and nothing moves by itself: the host delivers contacts and animation events with SendMessage.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Play, PlayOneShot and Stop do nothing in this stub, unlike Unity, where they start and
        /// stop sound.
        /// </summary>
        public void Play() { }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
        public void Stop() { }
    }

    public enum ForceMode { Force, Impulse }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        /// <summary>
        /// In this stub nothing moves the body by this velocity or adds gravity to it. Unity does
        /// both in each physics step for a body that is not kinematic.
        /// </summary>
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public RigidbodyConstraints constraints;
        public float mass = 1f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Velocity changes at once in this stub. Unity applies an added force in its next
            // physics step, so velocity read right after AddForce is still the old value.
            if (!isKinematic) velocity += force / mass * (mode == ForceMode.Impulse ? 1f : Time.fixedDeltaTime);
        }

        public void AddTorque(Vector3 torque)
        {
            if (!isKinematic) angularVelocity += torque / mass * Time.fixedDeltaTime;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public struct JointLimits
    {
        public float max;
    }

    public class HingeJoint : Component
    {
        public JointLimits limits;
    }

    public class ParticleSystem : Component { }
    public class MeshRenderer : Behaviour { }

    public class LineRenderer : Behaviour
    {
        private Vector3[] positions = new Vector3[0];
        public int positionCount { get => positions.Length; set => System.Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.scene.Find(g => g.activeInHierarchy && g.tag == "MainCamera" && g.GetComponent<Camera>()?.enabled == true)?.GetComponent<Camera>();
    }

    // Queries over the enabled colliders of active objects whose layer is in the mask; a collider counts as a point
    // at its transform's position.
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private static List<Collider> Colliders(int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject g in GameObject.scene)
                if (g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                    found.AddRange(g.components.FindAll(c => c is Collider col && col.enabled).ConvertAll(c => (Collider)c));
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).FindAll(c => Vector3.Distance(c.transform.position, position) <= radius).ToArray();
        }

        // Sweeps the capsule from point1-point2 along direction; gives the nearest collider it meets within maxDistance.
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            Vector3 dir = direction.normalized, axis = point2 - point1;
            foreach (Collider c in Colliders(layerMask))
            {
                Vector3 p = c.transform.position;
                float swept = Mathf.Clamp(Vector3.Dot(p - point1, dir), 0f, maxDistance);
                Vector3 start = point1 + dir * swept;
                Vector3 closest = start + axis * Mathf.Clamp(Vector3.Dot(p - start, axis) / Vector3.Dot(axis, axis), 0f, 1f);
                if (Vector3.Distance(p, closest) <= radius && swept < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = swept };
            }
            return hitInfo.collider != null;
        }
    }
}
