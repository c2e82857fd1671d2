// Part of the UI toolkit stand-in: the plain interpolation the tweens share (not a toolkit type).
using UnityEngine;

internal static class NGUILerp
{
    public static float Clamp01(float t) { return t < 0f ? 0f : t > 1f ? 1f : t; }
    public static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
    public static Color Lerp(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }
}
