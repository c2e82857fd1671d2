/*
 * Moves an effect object from a start object to a target over tickLifeTime seconds on an ease-in
 * curve, then plays strSound and destroys its particle children and itself. SetInfo must be called
 * to start it, because until then tickStartTime is zero and Update does nothing. If the target
 * disappears, the sound is cleared and the object is removed without it.
 */
using UnityEngine;

public class ItemDrop : MonoBehaviour
{
	public Vector3		vecStartPos;

	public GameObject	objStart;
	public GameObject	objTarget;

	public float		tickStartTime;
	public float		tickDelayTime;
	/// <summary>
	/// Seconds from SetInfo to arrival, with tickDelayTime counted inside this span.
	/// </summary>
	public float		tickLifeTime = 2f;

	public ParticleSystem[]	partFX;

	public string 			strSound;

	void Start()
	{
		partFX = GetComponentsInChildren<ParticleSystem>();
	}

	void Update()
	{
		UpdatePosition();
	}

	public void SetInfo( GameObject objStart, GameObject objTarget )
	{
		this.objStart = objStart;
		vecStartPos = objStart.transform.position;
		this.objTarget = objTarget;
		tickStartTime = MainController.curTime;
	}

	void DestroyThis()
	{
		if ( strSound != null && strSound.Length > 0 )
		{
			DataManager.DebugLog("Sound : " + strSound);
			MainController.soundMgr.PlaySoundInResource(strSound, 1f);
		}

		for ( int i = 0; i < partFX.Length; i++ )
		{
			if ( partFX[ i ] != null )
				Destroy(partFX[i].gameObject);
			partFX[i] = null;
		}

		Destroy( gameObject );
	}

	float GetProgress()
	{
		if ( tickStartTime == 0f )
			return 0f;
		if ( tickLifeTime == 0f )
			return 0f;

		float progress = 0f;
		if ( tickDelayTime > 0f )
		{
			if ( MainController.curTime < tickStartTime + tickDelayTime )
				return 0f;

			// With life 2 and delay 0.5, progress runs from 0 to 1 between 0.5 s and 2 s after
			// SetInfo.
			progress = (MainController.curTime - (tickStartTime + tickDelayTime)) / (tickLifeTime - tickDelayTime);
		}
		else
		{
			progress = (MainController.curTime - tickStartTime) / tickLifeTime;
		}
		return progress;
	}

	void UpdatePosition()
	{
		if ( tickStartTime == 0f )
			return;
		if ( tickLifeTime == 0f )
			return;

		if ( objTarget == null )
		{
			strSound = string.Empty;
			DestroyThis();
			return;
		}

		float progress = GetProgress();
		if ( progress >= 1f )
		{
			DestroyThis();
			return;
		}

		// Squaring the progress makes the motion start slowly and speed up toward the target.
		float progress2 = progress * progress;

		Vector3 vecStart = vecStartPos;
		// The start point tracks the start object while it exists; otherwise it falls back to the
		// position saved in SetInfo.
		if ( objStart != null )
			vecStart = objStart.transform.position;
		Vector3 vecend = objTarget.transform.position;
		transform.position = (vecStart * (1f-progress2)) + (vecend * progress2);
	}
}
