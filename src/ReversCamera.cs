/*
 * Mirrors the attached camera's image horizontally by scaling projection X by -1, and reverses
 * backface culling while it renders, since mirroring flips triangle winding.
 */
using UnityEngine;

public class ReversCamera : MonoBehaviour
{
	public Camera camera;

	private void OnPreCull()
	{
		// Resetting first keeps the flip from compounding across frames.
		camera.ResetWorldToCameraMatrix();
		camera.ResetProjectionMatrix();
		global::UnityEngine.Camera camera2 = camera;
		camera2.projectionMatrix = camera2.projectionMatrix * global::UnityEngine.Matrix4x4.Scale(new global::UnityEngine.Vector3(-1f, 1f, 1f));
	}

	private void OnPreRender()
	{
		global::UnityEngine.GL.SetRevertBackfacing(true);
	}

	private void OnPostRender()
	{
		global::UnityEngine.GL.SetRevertBackfacing(false);
	}
}
