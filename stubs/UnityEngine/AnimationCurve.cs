// Stands in for the Unity engine, which these machines lack: a curve of keys read by time.
namespace UnityEngine
{
    // a point of a curve: its value at a time
    internal struct Keyframe
    {
        public float time;
        public float value;
    }

    public class AnimationCurve
    {
        internal Keyframe[] keys = new Keyframe[0];

        // straight lines between the keys, held flat before the first and after the last; 0 with no keys
        public float Evaluate(float time)
        {
            Keyframe[] k = keys;
            if (k == null || k.Length == 0)
                return 0f;
            if (time <= k[0].time)
                return k[0].value;
            for (int i = 1; i < k.Length; i++)
            {
                if (time <= k[i].time)
                {
                    float span = k[i].time - k[i - 1].time;
                    float t = span > 0f ? (time - k[i - 1].time) / span : 1f;
                    return k[i - 1].value + (k[i].value - k[i - 1].value) * t;
                }
            }
            return k[k.Length - 1].value;
        }
    }
}
