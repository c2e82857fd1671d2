// Stands in for the Unity engine, which these machines lack: a ray (a start and a direction).
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 start;
        Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction)
        {
            start = origin;
            dir = direction.normalized;
        }

        public Vector3 origin { get { return start; } set { start = value; } }
        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }

        public override string ToString() { return "Origin: " + start + ", Dir: " + dir; }
    }
}
