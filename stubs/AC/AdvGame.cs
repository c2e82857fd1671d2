// Stands in for the adventure toolkit's (namespace AC) AdvGame helper: the easing of timed moves.
using UnityEngine;

namespace AC
{
    public static class AdvGame
    {
        /// <summary>The eased fraction (0 to 1) of a move that began at startT and lasts deltaT seconds.</summary>
        public static float Interpolate(float startT, float deltaT, MoveMethod moveMethod, AnimationCurve timeCurve = null)
        {
            float t = deltaT > 0f ? (Time.time - startT) / deltaT : 1f;
            if (t < 0f) t = 0f;
            if (t > 1f) t = 1f;

            switch (moveMethod)
            {
                case MoveMethod.Smooth:
                    return t * t * (3f - 2f * t);
                case MoveMethod.Curved:
                    return Mathf.Sin(t * Mathf.PI * 0.5f);
                case MoveMethod.EaseIn:
                    return t * t;
                case MoveMethod.EaseOut:
                    return 1f - (1f - t) * (1f - t);
                case MoveMethod.CustomCurve:
                    return timeCurve != null ? timeCurve.Evaluate(t) : t;
                default:
                    return t;
            }
        }
    }
}
