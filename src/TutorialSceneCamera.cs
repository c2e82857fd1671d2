/*
 * Plays a scripted camera move. On START it disables the gameplay camera controller and follow,
 * spawns an animated camera prefab at a set local pose, and aims the scene's "lookAtCamera" object
 * at a target. Once the animation's first pass ends, it hands control back and finishes.
 */
using UnityEngine;

/// <summary>
/// 카메라 연출
/// </summary>
public class TutorialSceneCamera : TutorialSceneBase
{	
	public GameObject cameraAniPrefab;
	protected GameObject _cameraAniGO = null;
	protected Animator _animator = null;
	
	public Vector3 position;
	public Vector3 rotation;
	public Transform lookAtTarget;
	
	public TutorialSceneCamera() 
	{
	}
	
	/// <summary>
	/// Call this before the step reaches START, because StartCamera reads these values only once.
	/// </summary>
	public void SetCameraInfo(Vector3 pos, Vector3 rot, Transform t)
	{
		position = pos;
		rotation = rot;
		lookAtTarget = t;
	}
	
	private void StartCamera()
	{
		_gamePlayScene.cameraController.enabled = false;
		_gamePlayScene.cameraFollow.enabled = false;
		
		// Replaces any camera object left from an earlier start, so only one animated camera
		// exists under this step.
		if (_cameraAniGO != null)
		{			
			NGUITools.DestroyImmediate(_cameraAniGO.gameObject);
			_cameraAniGO = null;
		}
		
		_cameraAniGO = NGUITools.AddChild(gameObject, cameraAniPrefab.gameObject);
		_cameraAniGO.transform.localPosition = position;
		_cameraAniGO.transform.localRotation = Quaternion.Euler(rotation);
		_animator = _cameraAniGO.GetComponent<Animator>();
		
		// lookatCamera
		if (lookAtTarget != null)
		{
			GameObject go = GameObject.Find("lookAtCamera");
			if (go != null)
			{
				SmoothLookAtCam smoothLookAtCam = go.GetComponent<SmoothLookAtCam>();
				
				if (smoothLookAtCam != null)
				{
					smoothLookAtCam.target = lookAtTarget;
				}
			}
			else
			{
				DataManager.DebugLog("lookAtCamera not founds.");
			}
		}
		else
		{
			DataManager.DebugLog("lookAtTarget tansform not founds.");
		}
	}
	
	protected override void Update ()
	{
		base.Update();
		
		if (_state == EState.START)
		{
			StartCamera();
			_state = EState.PROGRESS;
		}
		else if (_state == EState.PROGRESS)
		{
			if (_animator != null)
			{
				// normalizedTime passes 1.0 once layer 0's clip has played through once, for
				// example 1.02 just after its end. The transition check keeps a blend from ending
				// the step early. Without an Animator the step stays in PROGRESS.
				if ((_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f) && !_animator.IsInTransition(0))
				{
					_gamePlayScene.cameraController.enabled = true;
					_gamePlayScene.cameraFollow.enabled = true;
				
					NGUITools.SetActive(_cameraAniGO.gameObject, false);
					_state = EState.FINISHED;
				}
			}
		}
	}
}
