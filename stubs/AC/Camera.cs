// Stands in for the adventure toolkit's (namespace AC) camera components: _Camera, the base that
// src/AC/GameCameraThirdPerson.cs extends, and MainCamera, the marker of the scene's main camera.
using UnityEngine;

namespace AC
{
    public class _Camera : MonoBehaviour
    {
        /// <summary>What the camera follows.</summary>
        public Transform target;
        /// <summary>If true, the target is the scene's player (taken again by ResetTarget).</summary>
        public bool targetIsPlayer = true;
        /// <summary>If true, rotation input comes from dragging instead of the input axes.</summary>
        public bool isDragControlled;

        protected Vector2 inputVector;

        protected virtual void Awake()
        {
            if (targetIsPlayer)
                ResetTarget();
        }

        /// <summary>Points the camera at the player again when it follows the player.</summary>
        public void ResetTarget()
        {
            if (!targetIsPlayer)
                return;
            Player player = KickStarter.player;
            if (player != null)
                target = player.transform;
        }
    }

    public class MainCamera : MonoBehaviour
    {
    }
}
