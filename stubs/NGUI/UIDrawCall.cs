// Stands in for the UI toolkit's UIDrawCall: the batch a panel draws its widgets with. Nothing is
// drawn here, so no widget ever has one; the type stays for the callers that look.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public Material dynamicMaterial;
}
