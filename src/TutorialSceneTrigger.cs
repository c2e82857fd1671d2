/*
 * Ground-plane area trigger. Start hides the renderer and builds an XZ rectangle from the object's
 * position and scale. Each frame it checks whether the speed manager's position is inside; on the
 * first hit it queues the named tutorial step and removes this component.
 */
using UnityEngine;

/// <summary>
/// 부하가 어느정도 지나면 생성하도록 트리거
/// </summary>
public class TutorialSceneTrigger : MonoBehaviour
{
	public string OnTriggerTutorialSceneName;
	
	protected Rect _rect;
	
	public TutorialSceneTrigger() { }
	
	private void Start()
	{
		// Mesh Renderer 숨김
		if (renderer != null)
		{
			renderer.enabled = false;
		}
		
		// localScale.y sets the Z extent: position (10,0,20) with scale (4,2,1) gives X 8..12 and
		// Z 19..21. The rectangle is fixed here and does not follow later moves.
		_rect = new Rect(transform.position.x - transform.localScale.x / 2f, transform.position.z - transform.localScale.y / 2f, transform.localScale.x, transform.localScale.y);
        GamePlayScene tmpGamePlayScene = MainController.Instance.GetGamePlayScene();

        if (tmpGamePlayScene != null)
        {
            transform.parent = tmpGamePlayScene.transform;
        }
	}

	private void Update()
	{
		if (GamePlayScene.Instance == null)
		{
			return;
		}
		if (GamePlayScene.Instance.inGameSpeedManager == null)
		{
			return;
		}
		
		Vector3 targetPos = GamePlayScene.Instance.inGameSpeedManager.transform.position;
		
		if (Contains(targetPos))
		{
			TutorialSceneManager.Instance.OnTriggerSceneStart(OnTriggerTutorialSceneName);
			
			// 한번 트리거을 건 이후에는 삭제
			Destroy(this);
		}
	}
	
	public bool Contains(Vector3 targetPos)
	{
		Vector2 target2D = new Vector2(targetPos.x, targetPos.z);
		return _rect.Contains(target2D);
	}
}
