/*
 * A gate or floor trigger laid out in the XZ plane. Start derives its rectangle from a child
 * BlockMask or from its own transform and, when there is a mask, spreads NavMeshObstacles along
 * it. Update pulses the rim while CanOpen holds and runs the sink and self-destroy after an Open.
 * For triggers with no gate object, it also spawns a mob group every termMultiGen seconds while
 * the player stands inside. Open drops loot, plays the hit flash, animation and sound, removes the
 * mask and obstacles, then spawns its group; Damaged and UpdateDamaged share tickDamaged for a
 * brief shader flash.
 */
using UnityEngine;

public class MobGateTrigger : MonoBehaviour {

	public const float TIME_OPEN_MOVE = 2f;
	public const float TIME_DESTROY_SELF = 6f;
	protected const float TERM_DAMAGED = 0.08f;
	
	public BlockMask blockMask;
	public Rect rect;
	public GameObject gateObject;
	public int nMobGroupIndex = -1;
	public int nNeedClearMobGroup = -1;
	protected int m_nNextMobGroup = -1;
	
	public string strEffectNotice = string.Empty;
	
	public bool bDestroySelf;
	public bool bOpenWithNoMob = false;
	/// <summary>
	/// Zero means not yet opened; Open stamps the current time, which makes CanOpen false and
	/// starts the sink timers in Update.
	/// </summary>
	public float tickStartOpen = 0f;
	
	public FXScript fxEffectPrefab;
	
	public GameObject fxNotice;
	public bool bMultiOpen;
	public float tickMultiGen = 0f;
	public float termMultiGen = 2f;

	public float tickDamaged = 0f;
	/// <summary>
	/// Parallel arrays of item indexes and their percentage weights, of equal length, summed in
	/// order by DropItem.
	/// </summary>
	public int[] nDropItem;
	public int[] nDropItemRatio;
	
	public Shader shaderDamage;
	public Shader shaderOrigin;
	
	public Renderer[] renderers;
	
	public string strOpenSound = "ob_100019";
	
	public GameObject[] navMeshObstacle;
	
	// Use this for initialization
	public virtual void Start () {
		
		if( shaderDamage == null )
		{
			shaderDamage = Shader.Find("TK/IlluminDiffuse");
		}
		
		if( renderer != null )
			renderer.enabled = false;
		
		if( blockMask == null )
		{
			blockMask = GetComponentInChildren<BlockMask>();
		}
		
		if( blockMask != null )
		{
			// The rect is centred on the mask in the XZ plane: x and width come from the mask's x
			// scale, and z and height from its y scale.
			rect =  new Rect(blockMask.transform.position.x-blockMask.transform.lossyScale.x/2f, blockMask.transform.position.z-blockMask.transform.lossyScale.y/2, blockMask.transform.lossyScale.x, blockMask.transform.lossyScale.y);
			
			// With a mask present, the trigger itself becomes the gate, which makes Update skip
			// the spawn-zone branch.
			gateObject = this.gameObject;
			DataManager.DebugLog("Setup Rect from blockMask: " + rect);
			
			InitNavMeshObstacle();
		}
		else
		{
			rect =  new Rect(transform.position.x-transform.lossyScale.x/2f, transform.position.z-transform.lossyScale.y/2f, transform.lossyScale.x, transform.lossyScale.y);
		}
		
		
		
		if( gateObject != null && gateObject.renderer != null )
		{
			shaderOrigin = gateObject.renderer.material.shader;
		}
		
		renderers = GetComponentsInChildren<Renderer>();
	}
	
	void InitNavMeshObstacle()
	{
		// Obstacles are laid along the long side, each with a radius of half the short side plus
		// half a unit; the first sits at the centre and the rest come in mirrored pairs.
		float radius = 3f;
		if( rect.width > rect.height )
		{
			radius = (rect.height+1f)/2f;
			
			// An odd count keeps the centre plus pairs: 1 is raised to 3, and an even count gets
			// one more. Example, 10 by 2: count 5, radius 1.5.
			int count = (int)(rect.width/rect.height);
			if( count == 1)
				count += 2;
			
			if( count % 2 == 0 )
				count++;
		
			navMeshObstacle = new GameObject[count];
			for( int i = 0 ; i < navMeshObstacle.Length ; ++i )
			{
				navMeshObstacle[i] = new GameObject();
				navMeshObstacle[i].transform.parent = transform;
			}
			
			navMeshObstacle[0].transform.localPosition = Vector3.zero;
			
			
			for( int i = 1 ; i < count ; i+=2 )
			{
				// The last pair goes to half the length minus the short side, and earlier pairs
				// step out by the short side. For 10 by 2, the first pair sits at ±2 and the last
				// pair at ±3.
				if( i == (int)(count-2) )
				{
					float extra = rect.width/2f-rect.height;
					navMeshObstacle[i].transform.localPosition = new Vector3(extra, 0f, 0f);
					navMeshObstacle[i+1].transform.localPosition = new Vector3(-extra, 0f, 0f);
				}
				else
				{
					int sum = (int)(i+1)/2;
					navMeshObstacle[i].transform.localPosition = new Vector3(rect.height*sum, 0f, 0f);
					navMeshObstacle[i+1].transform.localPosition = new Vector3(-rect.height*sum, 0f, 0f);
				}
			}
		}
		else
		{
			radius = (rect.width+1f)/2f;
			int count = (int)(rect.height/rect.width);
			if( count == 1)
				count += 2;
			
			if( count % 2 == 0 )
				count++;
		
			navMeshObstacle = new GameObject[count];
			for( int i = 0 ; i < navMeshObstacle.Length ; ++i )
			{
				navMeshObstacle[i] = new GameObject();
				navMeshObstacle[i].transform.parent = transform;
			}
			
			navMeshObstacle[0].transform.localPosition = Vector3.zero;
			
			for( int i = 1 ; i < count ; i+=2 )
			{
				if( i == (int)(count-2) )
				{
					float extra =rect.height/2f-rect.width;
					navMeshObstacle[i].transform.localPosition = new Vector3(0f, 0f, extra);
					navMeshObstacle[i+1].transform.localPosition = new Vector3(0f, 0f, -extra);
				}
				else
				{
					int sum = (int)(i+1)/2;
					navMeshObstacle[i].transform.localPosition = new Vector3(0f, 0f, rect.width*sum);
					navMeshObstacle[i+1].transform.localPosition = new Vector3(0f, 0f, -rect.width*sum);
				}
			}
		}
		
		
		for( int i = 0 ; i < navMeshObstacle.Length; ++i )
		{
			NavMeshObstacle nva = navMeshObstacle[i].AddComponent<NavMeshObstacle>();
			nva.radius = radius;
		}
	}
	
	// Update is called once per frame
	void Update () {
		GamePlayScene scene =	GamePlayScene.instance;
		
		if( scene == null )	return;
		
		if( scene.player == null )	return;
		
		UpdateDamaged();
		
		// A gate that can open pulses green through UpdateRim; otherwise it holds the disabled
		// colour at a fixed power of 3.
		if( CanOpen() )
		{
			UpdateRim();
		}
		else
		{
			SetRim(SceneState.disabledColor);
			SetRimPower(3f);
		}
		
		// After Open, the gate holds still for two seconds, then sinks by climbSpeed each frame,
		// and is destroyed at six seconds.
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
			// Spawns at most once per termMultiGen seconds, and not while the required mob group
			// has bMonti false or still has members left; a group that DataManager cannot find
			// does not block.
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
	
	public bool CanOpen()
	{
		if( nDropItem != null && nDropItem.Length > 0 )	// 아이템 제공 문이면 언제나 열림
		{
			return true;
		}
		
		if( gateObject == null )
			return false;
		
		if( tickStartOpen != 0f )
			return false;
		
		if( nNeedClearMobGroup >= 0 )
		{
			GamePlayScene scene =	GamePlayScene.instance;
			
			stMobGroup mobGroup;
			// As in Update, an unknown group imposes nothing; the live-enemy check applies only
			// when a required group is set.
			if( DataManager.GetMobGroup(nNeedClearMobGroup, out mobGroup) )
			{
				if( !mobGroup.bMonti )
					return false;
				
				if( mobGroup.remainCount > 0 )
					return false;
			}
			
			if( bOpenWithNoMob )
			{
				if( scene.GetAliveEnemyCount() > 0 )	return false;
			}
		}
		
		return true;
	}
	
	public virtual void UpdateRim()
	{
		float time = (MainController.curTime+0.2f);
		// Repeat over 2 seconds, scaled to 0..π, gives a sine that rises and falls once every 2
		// seconds; power is 1.5 + 2.5 × sine, so it swings from 1.5 to 4.
		float amount = Mathf.Repeat(time, 2f) * Mathf.PI * 0.5f;
		float desce = Mathf.Sin(amount);
		float power = 3f*desce + 0.5f * (1f-desce) + 1f;
		SetRim(Color.green);
		SetRimPower(power);
	}
	
	public void SetRim(Color color)
	{
		if(renderers == null )
			return;
		
		for( int i = 0 ; i < renderers.Length; ++i )
		{
			if( renderers[i] == null )
				continue;
		
			// Renderer.materials hands out per-renderer material instances, so the rim change does
			// not spread to other objects that share the material.
			for( int j = 0 ; j < renderers[i].materials.Length ; ++j )
			{
				if( renderers[i].materials[j] == null )
					continue;
				renderers[i].materials[j].SetColor("_RimColor", color);
			}
		}
	}
	
	public void SetRimPower(float s)
	{
		if(renderers == null )
			return;
		
		for( int i = 0 ; i < renderers.Length; ++i )
		{
			if( renderers[i] == null )
				continue;

			for( int j = 0 ; j < renderers[i].materials.Length ; ++j )
			{
				if( renderers[i].materials[j] == null )
					continue;
				renderers[i].materials[j].SetFloat("_RimPower", s);
			}
				
		}
	}
	
	public virtual void UpdateDamaged()
	{
		// Zero means no flash is running; after 0.08 s, the shader saved in Start is put back and
		// the stamp is cleared.
		if( tickDamaged == 0f )	return;
		
		if( MainController.curTime > tickDamaged + TERM_DAMAGED )
		{
			if( gateObject != null && gateObject.renderer != null )
			{
				gateObject.renderer.material.shader = shaderOrigin;
			}
			
			tickDamaged = 0f;
		}
	}
	
	public bool Contains(Vector3 pos)
	{
		Vector2 pos2D = new Vector2(pos.x, pos.z);
		return rect.Contains(pos2D);
	}
	
	public void SetNextMobGroup(int nextGroup)
	{
		m_nNextMobGroup = nextGroup;
	}
	
	public int GetNextMobGroup()
	{
		return m_nNextMobGroup;
	}
	
	public void Damaged()
	{
		// Repeated hits during a flash are ignored; the time is stamped before the gate check, so
		// the guard applies to gateless triggers too.
		if( tickDamaged != 0f )	return;
		
		tickDamaged = MainController.curTime;
		
		if( gateObject == null )	return;
		
		if( gateObject.renderer != null )
		{
			GamePlayScene scene = MainController.Instance.GetGamePlayScene();
			// Uses the player's damage shader when a play scene exists, otherwise the fallback set
			// in Start.
			if( scene != null )
			{
				gateObject.renderer.material.shader = scene.player.shaderDamage;
			}
			else
			{
				gateObject.renderer.material.shader = shaderDamage;
			}
		}
		
		
		if( fxEffectPrefab != null )
		{
			FXScript fxedff = (FXScript)Instantiate(fxEffectPrefab, transform.position, Quaternion.identity);
			fxedff.SetVisible(true);
		}
	}
	
	void DropCoin(int coin)
	{
		if( coin <= 0 )		return;
		
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		scene.DropCoin2(gameObject, coin);
	}
	
	void DropItem()
	{
		if( nDropItem == null || nDropItemRatio == null )	return;
		
		if( nDropItem.Length <= 0 || nDropItemRatio.Length <= 0 )	return;
		
		if( nDropItem.Length != nDropItemRatio.Length )		return;
		
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		
		int max = 0;
		// Cumulative pick: with ratios {30, 70} and a roll of 0 to 98, rolls up to 30 take the
		// first item and the rest take the second. If the chosen item is not gold, potion or
		// mount, the loop goes on, and each later entry, whose running total is larger, is tried
		// in turn.
		int random = Random.Range(0, 99);
		for( int i = 0 ; i < nDropItemRatio.Length ; ++i )
		{
			max += nDropItemRatio[i];
			
			if( random <= max )
			{
				stItemList item;
				int nItemIndex = nDropItem[i];
				if( DataManager.GetItemList(nItemIndex, out item) )
				{
					if( item.nType == DataManager.GetStringDefine("GOLD") )
					{
						int nGold = (int)DataManager.GetItemEffect(item, "EF_GOLD");
						DropCoin(nGold);
						break;
					}
					else if( item.nType == DataManager.GetStringDefine("POTION") || 
						     item.nType == DataManager.GetStringDefine("MOUNT") )
					{
						scene.DropItem2(gameObject, nItemIndex);
						break;
					}
				}
			}
		}
		
		// Clearing the list makes loot a one-time drop and ends CanOpen's always-open case.
		nDropItem = null;
	}
	
	public virtual void Open()
	{
		// Without bMultiOpen, a gate opens only once; with it, each call restamps the time and
		// repeats the effects and the spawn.
		if( bMultiOpen == false && tickStartOpen != 0f )	return;
		
		GamePlayScene scene = GamePlayScene.instance;
		if( scene == null )	return;
		
		tickStartOpen = MainController.curTime;
		
		if( nDropItem != null && nDropItem.Length > 0 )
		{
			DropItem();
		}
		
		if( fxNotice != null )
		{
			Destroy( fxNotice );
			fxNotice = null;
		}
		
		if( gateObject != null )
		{
			Damaged();
			if( gateObject.animation != null )
			{
				gateObject.animation.Play();
			}
			
			MainController.soundMgr.PlaySoundInResource(strOpenSound, 1f);
			
		}
		
		if( blockMask != null )
		{
			Destroy( blockMask.gameObject );
			blockMask = null;
		}
		
		// Destroys the obstacles built in Start, then any other obstacles found under this object.
		if( navMeshObstacle != null )
		{
			for( int i = 0 ; i < navMeshObstacle.Length ; ++i )
			{
				Destroy(navMeshObstacle[i]);
			}
		}
		
		NavMeshObstacle[] navMeshObstacles = GetComponentsInChildren<NavMeshObstacle>();
		for( int i = 0 ; i < navMeshObstacles.Length ; ++i )
		{
			Destroy(navMeshObstacles[i].gameObject);
		}
		
		if( nMobGroupIndex >= 0 )
			scene.GenerateMob(nMobGroupIndex);
	}
}
