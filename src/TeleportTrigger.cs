/*
 * Warps the player to a target object once they stand inside this object's footprint with no
 * enemies alive, and can also wait until a mob group is cleared. Start hides the renderer, builds
 * the footprint on the X–Z plane and reparents this object under the game play scene. Update
 * checks the stage state each frame; on success it warps, destroys the target and removes this
 * component, so the warp happens once.
 */
using UnityEngine;

public class TeleportTrigger : MonoBehaviour
{
	public GameObject target = null;
	public Rect rect;

	/// <summary>
	/// A value below zero means no mob group condition; otherwise the group must exist in
	/// DataManager.dicMobGroup and be clear.
	/// </summary>
	public int nMobGroup = -1;

	void Start()
	{
		if(renderer != null) renderer.enabled = false;

		// Computed once here and centered on the position, with localScale.y setting the extent
		// along world Z. For example, position (10, 0, 4) with scale (2, 6, 1) covers x 9–11 and z
		// 1–7.
		this.rect = new Rect( 
			transform.position.x - transform.localScale.x / 2f, 
			transform.position.z - transform.localScale.y / 2f,  
			transform.localScale.x, transform.localScale.y );

		GamePlayScene pGamePlayScene = MainController.Instance.GetGamePlayScene();
		if(pGamePlayScene != null) transform.parent = pGamePlayScene.transform; // for reset
	}

	void Update() 
	{
		if(GamePlayScene.instance == null) return;
		if(GamePlayScene.instance.player == null) return;
		if(GamePlayScene.eStagePart == GamePlayScene.ePART_PREV) return;
		if(GamePlayScene.eStagePart == GamePlayScene.ePART_STAGE_CLEAR_MOVE 
		&& GamePlayScene.instance._stageClear != null 
		&& GamePlayScene.instance._stageClear.bMoveObject == true) return;
		if(GamePlayScene.eStagePart == GamePlayScene.ePART_CUTSCENE
		&& GamePlayScene.instance.playerSpawnedObject != null) return;

		Vector3 v3Pos = GamePlayScene.instance.player.transform.position;
		if(Contains( v3Pos ) == true && target != null  
		&& GamePlayScene.instance.GetAliveEnemyCount() <= 0
		)
		{		
			if(nMobGroup < 0)
			{
				GamePlayScene.instance.fObjectiveTime = 0f;
				GamePlayScene.instance.Warp( target.transform.position );
				GamePlayScene.instance.fStageRemainTime_Perspective = 0f;
				DestroyImmediate( target );
				Destroy(this);
			}
			else if(nMobGroup >= 0)
			{
				stMobGroup stGroup;
				// An unknown group id skips the warp for this frame, and it is checked again on
				// the next frame.
				if(DataManager.dicMobGroup.TryGetValue( nMobGroup, out stGroup ) == false) return;
				
				if(stGroup.isClear == true)
				{
					GamePlayScene.instance.fObjectiveTime = 0f;
					GamePlayScene.instance.Warp( target.transform.position );
					GamePlayScene.instance.fStageRemainTime_Perspective = 0f;
					DestroyImmediate( target );
					Destroy(this);
				}
			}
		}
	}
	private void UpdateWarp()
	{
		if(GamePlayScene.instance.fStageRemainTime_Perspective == 0f) return;
		if(MainController.curTime < GamePlayScene.instance.fStageRemainTime_Perspective) return;

		GamePlayScene.instance.fObjectiveTime = 0f;
		GamePlayScene.instance.Warp( target.transform.position );
		GamePlayScene.instance.fStageRemainTime_Perspective = 0f;
		DestroyImmediate( target );
		Destroy(this);
	}

	public bool Contains(Vector3 v)
	{
		Vector2 v2Point = new Vector2( v.x, v.z );
		return rect.Contains( v2Point );
	}
}
