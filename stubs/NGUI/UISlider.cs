// Stands in for the UI toolkit's UISlider: a progress bar the player drags.
using UnityEngine;

public class UISlider : UIProgressBar
{
}
