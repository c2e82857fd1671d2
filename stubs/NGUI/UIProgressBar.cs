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

    // The bar's value under the names the game's bars use (its fill, its current fill).
    public float fillAmount { get { return this.value; } set { this.value = value; } }
    public float curFill { get { return this.value; } set { this.value = value; } }
}
