// Stands in for the adventure toolkit's (namespace AC) NavigationEngine, the base that
// src/AC/NavigationEngine_UnityNavigation.cs extends, and NavMeshSegment, a piece of walkable mesh.
using UnityEngine;

namespace AC
{
    public class NavigationEngine
    {
        /// <summary>The points of a path from start to target; this base goes straight there.</summary>
        public virtual Vector3[] GetPointsArray(Vector3 startPosition, Vector3 targetPosition)
        {
            return new Vector3[] { targetPosition };
        }

        public virtual string GetPrefabName()
        {
            return string.Empty;
        }

        public virtual void SetVisibility(bool show)
        {
        }
    }

    public class NavMeshSegment : MonoBehaviour
    {
        public void Show()
        {
            Renderer r = GetComponent<Renderer>();
            if (r != null)
                r.enabled = true;
        }

        public void Hide()
        {
            Renderer r = GetComponent<Renderer>();
            if (r != null)
                r.enabled = false;
        }
    }
}
