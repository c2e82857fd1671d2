// Stands in for the UI toolkit's SpringPanel: eases a clipping panel's object to a target local
// position each frame (keeping the clip offset in step), faster with a higher strength.
using System;
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    Vector3 target;
    float strength = 10f;

    protected virtual void Update()
    {
        float dt = Time.unscaledDeltaTime;
        Vector3 before = transform.localPosition;
        float k = 1f - MathF.Exp(-strength * dt);
        Vector3 after = NGUILerp.Lerp(before, target, k);
        Vector3 rest = new Vector3(target.x - after.x, target.y - after.y, target.z - after.z);
        bool done = rest.x * rest.x + rest.y * rest.y + rest.z * rest.z < 0.0001f;
        if (done) after = target;
        transform.localPosition = after;
        UIPanel p = GetComponent<UIPanel>();
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            p.clipOffset = new Vector2(co.x - (after.x - before.x), co.y - (after.y - before.y));
        }
        if (done) enabled = false;
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}
