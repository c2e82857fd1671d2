// Stands in for the Unity engine, which these machines lack: what a ray cast struck.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
    }
}
