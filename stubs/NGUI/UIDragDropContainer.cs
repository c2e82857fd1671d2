// Stands in for the UI toolkit's UIDragDropContainer: marks a place drag-and-drop items may be
// dropped on; they are put under reparentTarget (or under the container itself).
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}
