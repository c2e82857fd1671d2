/*
 * Plays one lightning strike: a curve-driven flash of two lights for one second, a thunder sound
 * after a random 0.3–2 s delay, then destruction of both lights and itself.
 */
using UnityEngine;

public class Thunder : MonoBehaviour
{
	public const float LIGHT_INTENSITY = 5f;
	public const float TERM_FLASH = 1f;

	public Light lightBG;
	public Light lightHuman;

	protected float fStartTime = 0f;

	public AnimationCurve curve;

    public float TERM_LIFE = 1f;

	public float tickSound;

	void Start()
	{
		fStartTime = MainController.curTime;

		tickSound = Random.Range( 0.3f , 2f );

		// The lifetime is stretched to cover the sound delay, so the object is never destroyed
		// before the thunder plays.
		TERM_LIFE = Mathf.Max( TERM_LIFE, tickSound );
	}

	void Update() 
	{
		if(fStartTime == 0f) return;

		float fElapsedTime = MainController.curTime - fStartTime;
		if(fElapsedTime <= TERM_FLASH) 
		{
			float fRatio = curve.Evaluate( fElapsedTime );

			lightBG.intensity = fRatio * LIGHT_INTENSITY;
			lightHuman.intensity = fRatio * LIGHT_INTENSITY;
		}

		if(tickSound > 0f && fElapsedTime > tickSound)
		{
			MainController.soundMgr.PlaySoundInResource( "Thunder", 1f );
			// Zeroing the delay keeps the sound from replaying.
			tickSound = 0f;
		}

		if(fElapsedTime > TERM_LIFE)
		{
			fStartTime = 0f;

			Destroy( lightBG.gameObject );
			Destroy( lightHuman.gameObject );
			Destroy( gameObject );
		}
	}
}
