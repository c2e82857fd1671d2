// Stands in for the UI toolkit's UIProgressBar: a bar's value, kept between 0 and 1 (nothing is
// drawn).
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = value < 0f ? 0f : value > 1f ? 1f : value; }
    }
}
