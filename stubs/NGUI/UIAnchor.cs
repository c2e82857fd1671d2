// Stands in for the UI toolkit's UIAnchor: keeps its object at a side of a camera's view. Only the
// camera it anchors to is kept here (nothing is drawn, so the view has no sides to follow).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
}
