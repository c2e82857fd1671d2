// Stands in for the UI toolkit's UIWrapContent: a row of children under a scroll view; onCenter is
// told which child came to the centre (see UICenterOnChild).
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnCenter(GameObject go, int index, int centerIndex);

    public OnCenter onCenter;
}
