// Stands in for the adventure toolkit's (namespace AC) characters: Char, its NPC and Player
// kinds, and ConstantID, the id a scene object keeps across saves.
using UnityEngine;

namespace AC
{
    public class Char : MonoBehaviour
    {
        public AnimationEngine animationEngine;
        public string talkParameter = "IsTalking";
        public string speechLabel = string.Empty;
        public float walkSpeedScale = 2f;
        public float runSpeedScale = 6f;
        public float turnSpeed = 7f;
        public float acceleration = 6f;
        public float deceleration;
        public float runDistanceThreshold = 1f;
        public bool turnBeforeWalking;

        private Animator animator;

        public Animator Animator { get { return animator; } }

        /// <summary>Takes the character's animator once its settings are in place.</summary>
        public void Init()
        {
            animator = GetComponentInChildren<Animator>();
        }
    }

    public class NPC : Char
    {
    }

    public class Player : Char
    {
        /// <summary>The name of what the player is doing now.</summary>
        public string doingAct = string.Empty;
    }

    public class ConstantID : MonoBehaviour
    {
        public int constantID;
        public AutoManual autoManual;
        public bool retainInPrefab;
    }
}
