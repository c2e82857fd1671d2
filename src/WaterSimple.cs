using UnityEngine;

/// <summary>
/// Water surface of a stage; GamePlayScene turns its high quality off on low-end settings.
/// </summary>
public class WaterSimple : MonoBehaviour
{
	public bool bHighQuality = true;
}
