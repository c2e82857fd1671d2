// Stands in for the Unity engine, which these machines lack: rigid bodies, as plain holders of their
// settings (the stand-in runs no physics).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
    }
}
