/*
 * Spins this object about its local z axis every frame.
 */
using UnityEngine;
public class ShadowEnemyMarker : MonoBehaviour {
/// <summary>
/// Degrees added per frame, not per second.
/// </summary>
public float rotateSpeed = 1.0f;


	public ShadowEnemyMarker() {
	}
void Update() { transform.Rotate(0,0,rotateSpeed); }
}
