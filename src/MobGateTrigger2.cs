/*
 * A gate that takes healthStep hits before it opens: each Open call counts down, earlier calls
 * only flash and shake it, and the rim turns red before the final hit. Its Update repeats the base
 * class's per-frame logic unchanged.
 */
using UnityEngine;

public class MobGateTrigger2 : MobGateTrigger {
	public int healthStep = 5;
	protected Vector3 m_OriginalPosition = Vector3.zero;
	// Use this for initialization
	public override void Start () {
		base.Start();
		
		// The resting point that the shake offsets from and returns to.
		m_OriginalPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		GamePlayScene scene =	GamePlayScene.instance;
		
		if( scene == null )	return;
		
		if( scene.player == null )	return;
		
		UpdateDamaged();
		
		if( CanOpen() )
		{
			UpdateRim();
		}
		else
		{
			SetRim(SceneState.disabledColor);
			SetRimPower(3f);
		}
		
		if( bDestroySelf && tickStartOpen > 0f )
		{
			if( MainController.curTime > tickStartOpen + TIME_OPEN_MOVE )
			{
				Vector3 newPos = transform.position;
				newPos.y -= MainController.climbSpeed;
				transform.position = newPos;
			}

			if( MainController.curTime > tickStartOpen + TIME_DESTROY_SELF )
			{
				Destroy(gameObject);
				return;
			}
		}
		
		if( gateObject != null )	return;
		
		if( bOpenWithNoMob )
		{
			if( scene.GetAliveEnemyCount() > 0 )	return;
		}
		
		
		Vector3 playerPos = scene.player.transform.position;
		
		if( Contains( playerPos ) )
		{
			if( MainController.curTime > tickMultiGen + termMultiGen )
			{
				if( nNeedClearMobGroup >= 0 )
				{
					stMobGroup mobGroup;
					if( DataManager.GetMobGroup(nNeedClearMobGroup, out mobGroup) )
					{
						if( !mobGroup.bMonti )
							return;
						
						if( mobGroup.remainCount > 0 )
							return;
					}
				}
				
				if( nMobGroupIndex >= 0 )
					scene.GenerateMob(nMobGroupIndex);
				
				tickMultiGen = MainController.curTime;
			}
		}
	}
	
	public override void UpdateRim()
	{
		float time = (MainController.curTime+0.2f);
		float amount = Mathf.Repeat(time, 2f) * Mathf.PI * 0.5f;
		float desce = Mathf.Sin(amount);
		float power = 3f*desce + 0.5f * (1f-desce) + 1f;
		
		// Red when one more Open will break it, as at healthStep 1 of the default 5.
		if( healthStep <= 1)
			SetRim(Color.red);
		else
			SetRim(Color.green);
		
		SetRimPower(power);
	}
	
	public override void UpdateDamaged()
	{
		if( tickDamaged == 0f )	return;
		
		if( MainController.curTime > tickDamaged + TERM_DAMAGED )
		{
			if( gateObject != null && gateObject.renderer != null )
			{
				gateObject.renderer.material.shader = shaderOrigin;
			}
			
			tickDamaged = 0f;
			transform.position = m_OriginalPosition;
		}
		else
		{
			Vector3 temp = Vector3.zero;
			
			// Shake: j runs from 0 to 0.08 s, and sin(πj/0.08) rises to 1 and back, moving x and z
			// together by up to one unit; at j = 0.04, the offset is (1, 0, 1).
			float j = MainController.curTime - tickDamaged;
			
			temp.x = Mathf.Sin(Mathf.PI * j / TERM_DAMAGED);
			
			temp.z = temp.x;
			transform.position = m_OriginalPosition + temp;
		}
	}
	
	public override void Open()
	{
		// With the default of 5, the first four calls flash and shake the gate and the fifth runs
		// the full base Open; later calls go below zero and call base.Open again, which its own
		// bMultiOpen check limits.
		healthStep--;
		
		if( healthStep <= 0 )
			base.Open();
		else if( gateObject != null )
			Damaged();
	}
}
