// Stands in for the Unity engine, which these machines lack: lights, baked lighting and the scene-wide
// render settings, as plain holders that read back what was set.
namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

    public enum LightmapsMode { Single = 0, Dual = 1, Directional = 2 }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
    }

    public sealed class LightProbes : Object
    {
    }

    public static class LightmapSettings
    {
        static LightmapData[] maps = new LightmapData[0];

        // setting null leaves no lightmaps (an empty list)
        public static LightmapData[] lightmaps
        {
            get { return maps; }
            set { maps = value ?? new LightmapData[0]; }
        }

        public static LightmapsMode lightmapsMode { get; set; } = LightmapsMode.Single;
        public static ColorSpace bakedColorSpace { get; set; } = ColorSpace.Gamma;
        public static LightProbes lightProbes { get; set; }
    }

    // no fog and no ambient light until a scene sets them
    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.Linear;
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static Color ambientLight { get; set; }
        public static float flareFadeSpeed { get; set; }
        public static float flareStrength { get; set; } = 1f;
        public static float haloStrength { get; set; } = 1f;
        public static Material skybox { get; set; }
    }

    public static class QualitySettings
    {
        // which of the quality levels (0 the lowest) the game runs at
        static int level;

        public static void SetQualityLevel(int index)
        {
            level = index < 0 ? 0 : index;
        }
    }
}
