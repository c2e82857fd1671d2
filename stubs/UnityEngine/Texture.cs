// Stands in for the Unity engine, which these machines lack: textures, held as their size, settings and
// (for the readable kinds) their pixels. The stand-in draws nothing into them but a camera's clear
// colour.
namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public enum TextureFormat { ARGB32 = 5 }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        internal int w, h;
        // row by row from the bottom left, as textures count
        internal Color[] pixels = new Color[0];

        public int width { get { return w; } }
        public int height { get { return h; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        // a new size, every pixel cleared
        internal void Resize(int newWidth, int newHeight)
        {
            w = newWidth < 0 ? 0 : newWidth;
            h = newHeight < 0 ? 0 : newHeight;
            pixels = new Color[w * h];
        }

        internal void Fill(Color c)
        {
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = c;
        }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear = false)
        {
            Resize(width, height);
        }

        // Copies the rectangle of the active render texture at (x, y) of its own, to (destX, destY) of
        // this one; with no render texture active the screen is read, which the stand-in never draws on.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            if (from == null)
                return;
            int sx = Mathf.FloorToInt(source.x), sy = Mathf.FloorToInt(source.y);
            int cw = Mathf.FloorToInt(source.width), ch = Mathf.FloorToInt(source.height);
            for (int y = 0; y < ch; y++)
            {
                int fy = sy + y, ty = destY + y;
                if (fy < 0 || fy >= from.height || ty < 0 || ty >= height)
                    continue;
                for (int x = 0; x < cw; x++)
                {
                    int fx = sx + x, tx = destX + x;
                    if (fx < 0 || fx >= from.width || tx < 0 || tx >= width)
                        continue;
                    pixels[ty * width + tx] = from.pixels[fy * from.width + fx];
                }
            }
        }

        // Sends the pixels to the graphics card; the stand-in keeps them where they are, already
        // current for every reader.
        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        static RenderTexture current;

        internal RenderTexture() { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            Resize(width, height);
        }

        // the render texture that pixel reads and GL.Clear go to; null for the screen
        public static RenderTexture active { get { return current; } set { current = value; } }

        public bool generateMips { get; set; }
    }
}
