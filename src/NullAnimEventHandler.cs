/*
 * No-op AnimEventHandler: every animation event override has an empty body, so events fired at it
 * do nothing. It fills the slot wherever a handler is required but no steps, sounds, effects, hits
 * or camera changes should happen.
 */
using UnityEngine;

public class NullAnimEventHandler : AnimEventHandler
{
	public override void StepEvent(int type)
	{
	}

	public override void MountStepEvent(int type)
	{
	}

	public override void MountEvent(int type)
	{
	}
	
	/// <summary>
	/// The float argument is ignored, as in every other override here.
	/// </summary>
	public override void AttackMoveEvent(float backvalue)
	{
	}
	
	public override void AttackMoveSEvent(float backvalue)
	{
	}
	
	public override void AttackMoveEEvent(int type)
	{
	}
	
	public override void SkillMoveEvent(int type)
	{
	}
	
	public override void SlowEvent(int type)
	{
	}
	
	public override void SoundEvent(int type)
	{
	}

	public override void EffectSoundEvent(string path)
	{
	}

	public override void RandEffectSoundEvent(string list)
	{
	}

	public override void HitEvent(int type)
	{
	}

	public override void SkillHitEvent(int type)
	{
	}

	public override void EmptyHitEvent(int type)
	{
	}
	
	/// <summary>
	/// TrailEvent and Trailevent differ only in letter case; both are overridden and both ignore
	/// their input.
	/// </summary>
	public override void TrailEvent( int type )
	{	
	}
	
	public override void Trailevent( int type )
	{
	}
	
	public override void EffectEvent(string path)
	{
	}

	public override void StealEffectEvent(string path)
	{
	}
	
	public override void CameraShakeHEvent(float value)
	{
	}
	
	public override void CameraShakeVEvent(float value)
	{
	}
	
	public override void CameraShakeHVEvent(float value)
	{
	}

	/// <summary>
	/// Unlike the other handlers, nothing here changes the camera field of view.
	/// </summary>
	public override void CameraFovEvent(float fov)
	{
	}
}
