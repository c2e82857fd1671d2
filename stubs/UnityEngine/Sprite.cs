// Stands in for the Unity engine, which these machines lack: a sprite, a part of a texture to draw.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Texture2D texture;
        Rect rect;
        Vector2 pivot;
        float pixelsPerUnit;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = pivot;
            s.pixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }
}
