/*
 * Controls a usable item after it is triggered. UseIt marks it used, stamps the open time, plays
 * its animation and removes its particle systems. While a game scene with a leader exists, Update
 * sinks it each frame after FADEOUT_TIME and destroys it after DESTROY_TIME, but only when
 * bDestroySelf is set.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime;

public class UsableItem : MonoBehaviour
{
	public const float FADEOUT_TIME = 2f;
	public const float DESTROY_TIME = 6f;
	
	public bool bUsed = false;
	public int nSkillIndex = 0;
	
	public float tickStartOpen = 0;
	
	public string strEffectBig = string.Empty;
	public string strEffectSmall = string.Empty;
	public bool		bDestroySelf = true;
    
	// Use this for initialization
    void Start()
    {
    }
	
	// Update is called once per frame
    void Update()
    {
		GamePlayScene gameScene = GamePlayScene.instance;
		if ( gameScene == null )
			return;
		
		if( gameScene.Leader == null )
			return;
	
		// tickStartOpen stays 0 until UseIt runs, so untouched items never sink.
		if (bDestroySelf && tickStartOpen > 0)
		{
			// Example: opened at 10 s, it sinks from 12 s and is destroyed after 16 s.
			if ( MainController.curTime > tickStartOpen + FADEOUT_TIME)
			{
				Vector3 pos = transform.position;
				pos.y -= MainController.gPixelYPerUnit;
				transform.position = pos;
			}
			if ( MainController.curTime > tickStartOpen + DESTROY_TIME)
			{			
	            Destroy(this.gameObject);
                return;
	        }
		}
	}
	
	public void UseIt()
	{
		bUsed = true;
		tickStartOpen = MainController.curTime;
		
		//Play Disappear Animation.
		animation.Play();
		
		ParticleSystem[] dragonEffects = GetComponentsInChildren<ParticleSystem>();
		for ( int i = 0; i < dragonEffects.Length; ++i )
		{
			if ( dragonEffects[i] != null )
			{
				// Removes only the ParticleSystem components, not the objects that hold them.
				Destroy(dragonEffects[i]);
				dragonEffects[i] = null;
			}
		}
	}
}
