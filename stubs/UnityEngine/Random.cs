// Stands in for the Unity engine, which these machines lack: the shared random number source.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random source = new System.Random();

        // a float from min to max, both ends included
        public static float Range(float min, float max)
        {
            lock (source)
                return min + (float)source.NextDouble() * (max - min);
        }

        // an int from min up to but not including max; min itself when max is not above min
        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;
            lock (source)
                return source.Next(min, max);
        }
    }
}
