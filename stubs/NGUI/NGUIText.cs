// Stands in for the UI toolkit's NGUIText: the text helpers (alignment, removing inline markup).
using System.Text;

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }

    // The text without its inline markup: colours [rrggbb] / [rrggbbaa], [-], and style tags
    // such as [b], [i], [u], [s], [c], [sub], [sup], [url=...] and their closing forms.
    public static string StripSymbols(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        StringBuilder sb = new StringBuilder(text.Length);
        int i = 0;
        while (i < text.Length)
        {
            if (text[i] == '[')
            {
                int close = text.IndexOf(']', i + 1);
                if (close > i && IsMarkup(text.Substring(i + 1, close - i - 1)))
                {
                    i = close + 1;
                    continue;
                }
            }
            sb.Append(text[i]);
            i++;
        }
        return sb.ToString();
    }

    static bool IsMarkup(string tag)
    {
        if (tag == "-") return true;
        if (tag.StartsWith("url=") || tag.StartsWith("/url")) return true;
        string t = tag.StartsWith("/") ? tag.Substring(1) : tag;
        switch (t)
        {
            case "b": case "i": case "u": case "s": case "c": case "sub": case "sup": return true;
        }
        if (tag.Length != 6 && tag.Length != 8) return false;
        foreach (char ch in tag)
            if (!((ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F'))) return false;
        return true;
    }
}
