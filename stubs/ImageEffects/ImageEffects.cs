// Stands in for the engine's standard camera image effects (blur, sepia tone) that the game
// switches on and off on its cameras. Nothing is drawn here, so an effect is only its on/off state.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
}

public class SepiaToneEffect : MonoBehaviour
{
}
