// Stands in for the sprite slicing plug-in's SpriteSlicer2D: shatters a sprite object into pieces.
// Nothing is drawn and there is no physics here, so the pieces are plain objects that stay where
// they are made.
using UnityEngine;

public static class SpriteSlicer2D
{
    const int PiecesPerSide = 2;

    // Replaces the sprite object with a grid of pieces, each carrying the sprite and a free (not
    // kinematic) body, set around the object's place; the object itself is destroyed. The force
    // would throw the pieces apart: here it spreads them, since nothing moves them afterwards.
    public static void ShatterSprite(GameObject go, float explosionForce)
    {
        if (go == null) return;
        SpriteRenderer source = go.GetComponent<SpriteRenderer>();
        if (source == null || source.sprite == null) return;

        Transform t = go.transform;
        for (int y = 0; y < PiecesPerSide; y++)
            for (int x = 0; x < PiecesPerSide; x++)
            {
                GameObject piece = new GameObject(go.name + "_piece" + (y * PiecesPerSide + x));
                piece.layer = go.layer;
                piece.transform.parent = t.parent;
                Vector3 dir = new Vector3(x - (PiecesPerSide - 1) * 0.5f, y - (PiecesPerSide - 1) * 0.5f, 0f);
                piece.transform.position = t.position + dir * explosionForce;
                piece.transform.rotation = t.rotation;
                piece.transform.localScale = t.localScale;
                SpriteRenderer r = piece.AddComponent<SpriteRenderer>();
                r.sprite = source.sprite;
                r.color = source.color;
                piece.AddComponent<Rigidbody2D>().isKinematic = false;
            }
        Object.Destroy(go);
    }
}
