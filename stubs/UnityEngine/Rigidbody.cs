// Plain stand-in for the Unity engine's Rigidbody and ForceMode: there is no physics simulation; the
// body keeps the velocity it is given.
namespace UnityEngine
{
    public enum ForceMode { Impulse = 1 }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force) { }
        public void AddForce(Vector3 force, ForceMode mode) { }
    }
}
