/*
 * Plays a named clip on the assigned camera's legacy animation.
 */
using UnityEngine;

public class SceneCamera : MonoBehaviour
{
	public Camera objCam;

	private void Start()
	{
		
	}

	private void Update()
	{

	}

	public void PlayAni(string strAni)
	{
		objCam.animation.Play(strAni);
	}
}
