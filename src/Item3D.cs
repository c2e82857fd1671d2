/*
 * Pickup that ignores the player for fTime_Protect seconds after Start, then plays its idle
 * animation once and is collected when the player comes within _tickStartTime. Collecting reports
 * the stored item to the scene, plays the get animation and destroys the object fTime_Protect
 * seconds later.
 */
using UnityEngine;

public class Item3D : MonoBehaviour
{
	public const float 	fTime_Protect = 1f;

	protected stItemList _item;
	/// <summary>
	/// Pickup radius in world units, compared with the player's distance, not a time.
	/// </summary>
	protected float _tickStartTime = 2f;

	bool _isIdle;
	bool _isEat;

	protected float 	_createTime;
	protected float 	_destroyTime;
	protected Animation _animItemBox;

	void Start()
	{
		_createTime = MainController.curTime;

		_animItemBox = GetComponentInChildren<Animation>();
	}

	// Update is called once per frame
	void Update()
	{
		if ( _createTime == 0f )
			return;
		if ( MainController.curTime < _createTime + fTime_Protect )
			return;

		if ( !_isIdle )
		{
			if ( _animItemBox != null )
				_animItemBox.Play("Item3D@Idle");

			_isIdle = true;
		}

		UpdateDestroy();

		// Once eaten the pickup is not collected again, but UpdateDestroy above still runs on
		// every frame.
		if ( _isEat )
			return;

		if ( GamePlayScene.instance == null )
			return;
		if ( GamePlayScene.instance._playerCtrl == null )
			return;

		Vector3 vPosPlayer = GamePlayScene.instance._playerCtrl.transform.position;
		Vector3 v = vPosPlayer - transform.position;
		if ( v.magnitude < _tickStartTime )
		{
			EatItem();
		}
	}

	void UpdateDestroy()
	{
		if ( _destroyTime == 0f )
			return;

		// For example, if the item is eaten at 10 s, it is removed on the first frame after 11 s,
		// so the get animation has about one second to play.
		if ( MainController.curTime > _destroyTime + fTime_Protect )
		{
			_destroyTime = 0f;
			Destroy( gameObject );
		}
	}

	public void SetInfo( stItemList item )
	{
		_item = item;
	}

	public void EatItem()
	{
		_destroyTime = MainController.curTime;

		if ( _animItemBox != null )
			_animItemBox.Play("Item3D@Get");

		_isEat = true;

		GamePlayScene.instance.EatItem(_item);
	}
}
