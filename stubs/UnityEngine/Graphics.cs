// Stands in for the Unity engine, which these machines lack: the low-level drawing calls, on the
// stand-in's textures (pixels only; no shader runs).
namespace UnityEngine
{
    public static class Graphics
    {
        // Copies source into dest (null: the screen, which the stand-in does not keep). With a material
        // the copy would go through its shader; the stand-in copies the pixels as they are.
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (source == null || dest == null || ReferenceEquals(source, dest))
                return;
            int w = System.Math.Min(source.width, dest.width), h = System.Math.Min(source.height, dest.height);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    dest.pixels[y * dest.width + x] = source.pixels[y * source.width + x];
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            Blit(source, dest);
        }
    }

    public static class GL
    {
        // whether front and back faces swap, as for a mirrored view
        static bool revertBackfacing;

        // clears the active render texture's colours (the stand-in keeps no depth)
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
        {
            if (clearColor && RenderTexture.active != null)
                RenderTexture.active.Fill(backgroundColor);
        }

        public static void SetRevertBackfacing(bool revertBackFaces)
        {
            revertBackfacing = revertBackFaces;
        }
    }
}
