// Stands in for the UI toolkit's UITexture: a widget showing one texture (or a part of it, uvRect)
// with its own material and shader.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    Texture mTexture;
    Material mMat;
    Shader mShader;
    Rect mRect = new Rect(0f, 0f, 1f, 1f);

    // Keeps the texture's own proportions when sized.
    public bool fixedAspect;

    public override Texture mainTexture
    {
        get { return mTexture != null ? mTexture : mMat != null ? mMat.mainTexture : null; }
        set { mTexture = value; }
    }

    public override Material material
    {
        get { return mMat; }
        set { mMat = value; }
    }

    public Shader shader
    {
        get { return mShader != null ? mShader : mMat != null ? mMat.shader : null; }
        set { mShader = value; }
    }

    public Rect uvRect
    {
        get { return mRect; }
        set { mRect = value; }
    }

    // The shown part's offset into the texture (uvRect's x and y).
    public float offsetX
    {
        get { return mRect.x; }
        set { mRect.x = value; }
    }

    public float offsetY
    {
        get { return mRect.y; }
        set { mRect.y = value; }
    }

    // The drawing order as the game's dialog faces set it (the widget's depth).
    public int mChecker { get { return depth; } set { depth = value; } }

    // The widget takes the pixel size of the shown part of its texture.
    public override void MakePixelPerfect()
    {
        Texture tex = mainTexture;
        if (tex == null) return;
        int w = Mathf.RoundToInt(tex.width * mRect.width);
        int h = Mathf.RoundToInt(tex.height * mRect.height);
        if (w > 0 && h > 0) SetDimensions(w, h);
    }
}
