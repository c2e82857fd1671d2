// Stands in for the Unity engine, which these machines lack: a dynamic font. The stand-in has no glyph
// outlines to draw, so each character asked for gets a plain box the size of a half-width cell
// (as wide as half the font size, as tall as the size, standing on the baseline) and no picture.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        // where the glyph's picture sits in the font texture (0 to 1)
        public Rect uv;
        // the glyph's box from the pen position, in pixels
        public Rect vert;
        // how far the pen moves on
        public float width;
        // the picture lies turned in the texture
        public bool flipped;
    }

    public sealed class Font : Object
    {
        public delegate void FontTextureRebuildCallback();

        readonly Dictionary<(char, int, FontStyle), CharacterInfo> glyphs = new Dictionary<(char, int, FontStyle), CharacterInfo>();

        public Material material { get; set; }
        // called when asking for characters changes the font texture
        public FontTextureRebuildCallback textureRebuildCallback { get; set; }

        // every glyph asked for so far
        public CharacterInfo[] characterInfo
        {
            get
            {
                CharacterInfo[] all = new CharacterInfo[glyphs.Count];
                glyphs.Values.CopyTo(all, 0);
                return all;
            }
        }

        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
            if (characters == null)
                return;
            bool added = false;
            foreach (char c in characters)
            {
                var key = (c, size, style);
                if (glyphs.ContainsKey(key))
                    continue;
                CharacterInfo info = new CharacterInfo();
                info.index = c;
                info.size = size;
                info.style = style;
                info.width = size * 0.5f;
                info.vert = new Rect(0f, 0f, size * 0.5f, size);
                glyphs[key] = info;
                added = true;
            }
            if (added && textureRebuildCallback != null)
                textureRebuildCallback();
        }

        // false for a character not asked for at this size and style
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            return glyphs.TryGetValue((ch, size, style), out info);
        }
    }
}
