// Stands in for the UI toolkit's UILabel: a widget showing text (nothing is drawn; the text and its
// settings read back what was set, and its size follows the text by a plain per-character measure).
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    string mText = "";
    int mFontSize = 16;
    Overflow mOverflow = Overflow.ShrinkContent;
    NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

    public Color effectColor = Color.black;
    public bool useGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    // Most lines shown (0: no limit).
    public int maxLineCount;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) AssumeNaturalSize();
        }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = value < 0 ? 0 : value; }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set { mOverflow = value; }
    }

    public NGUIText.Alignment alignment
    {
        get { return mAlignment; }
        set { mAlignment = value; }
    }

    // Sizes the label to its text (markup left out): wide and narrow characters, one line a font size high.
    public void AssumeNaturalSize()
    {
        string[] lines = NGUIText.StripSymbols(mText).Split('\n');
        int count = lines.Length;
        if (maxLineCount > 0 && count > maxLineCount) count = maxLineCount;
        float widest = 0f;
        for (int i = 0; i < count; i++)
        {
            float w = 0f;
            foreach (char ch in lines[i]) w += ch < 0x1100 ? mFontSize * 0.5f : mFontSize;
            if (w > widest) widest = w;
        }
        if (mOverflow != Overflow.ResizeHeight) width = Mathf.CeilToInt(widest);
        height = count * mFontSize;
    }
}
