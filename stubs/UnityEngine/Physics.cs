// Stands in for the Unity engine, which these machines lack: scene ray casts. A cast tests the ray
// against every active collider (each collider's own Raycast) and hits the nearest.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                RaycastHit h;
                if (c.gameObject == null || !c.gameObject.activeInHierarchy || !c.Raycast(ray, out h, maxDistance))
                    continue;
                // the nearest hit so far
                maxDistance = (h.point - ray.origin).magnitude;
                hitInfo = h;
                hit = true;
            }
            return hit;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude);
        }
    }
}
