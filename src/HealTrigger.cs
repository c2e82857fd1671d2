/*
 * Runs a rectangular heal zone on the ground plane. Each frame it looks for guild units from the
 * guild-war tactics scene that stand inside the rectangle, starts a timed heal for any of them not
 * already healing, and finishes heals whose time has run out. listHealing maps each healing object
 * to the MainController.curTime at which its heal began. RunHeal and RunOtherHeal add entries and
 * fire onStartHeal, and OnEndHeal removes an entry and fires onCompletedHeal. A trigger zone heals
 * at once and destroys itself after its first completed heal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HealTrigger : MonoBehaviour
{
	public HealTrigger.OnCompletedHeal onCompletedHeal;
	public HealTrigger.OnStartHeal onStartHeal;
	public BlockMask blockMask;
	public Rect rect;
	public bool isTrigger = true;
	public float healingTime = 5f;
	/// <summary>
	/// Start times keyed by healing object; an object already present is not started again until
	/// its heal ends and its entry is removed.
	/// </summary>
	protected Dictionary<GameObject, float> listHealing = new Dictionary<GameObject, float>();
	
	public delegate void OnCompletedHeal(GameObject go);
	
	public delegate void OnStartHeal(GameObject go);
	
	private void Start()
	{
		// With healingTime 0 a heal completes in the same frame it starts, because Update runs
		// UpdateHealTime after UpdateGuildWarTactics.
		if (this.isTrigger)
		{
			this.healingTime = 0f;
		}
		if (this.blockMask == null)
		{
			this.blockMask = base.GetComponentInChildren<BlockMask>();
		}
		if (this.blockMask != null)
		{
			// The rectangle is centred on the mask's x and z, with lossyScale.x as its x width and
			// lossyScale.y as its z depth; a mask at x 4, z 6 with scale (2, 3) spans x 3 to 5 and
			// z 4.5 to 7.5.
			this.rect = new Rect(this.blockMask.transform.position.x - this.blockMask.transform.lossyScale.x / 2f, this.blockMask.transform.position.z - this.blockMask.transform.lossyScale.y / 2f, this.blockMask.transform.lossyScale.x, this.blockMask.transform.lossyScale.y);
			DataManager.DebugLog("Setup Rect from blockMask: " + this.rect);
		}
		else
		{
			this.rect = new Rect(base.transform.position.x - base.transform.lossyScale.x / 2f, base.transform.position.z - base.transform.lossyScale.y / 2f, base.transform.lossyScale.x, base.transform.lossyScale.y);
		}
	}
	
	public void Init(HealTrigger.OnStartHeal onStart, HealTrigger.OnCompletedHeal onCompleted)
	{
		this.onStartHeal = onStart;
		this.onCompletedHeal = onCompleted;
	}
	
	private void Update()
	{
		this.UpdateGameScene();
		this.UpdateGuildWarTactics();
		this.UpdateHealTime();
	}
	
	protected void UpdateHealTime()
	{
		if (this.listHealing.Count == 0)
		{
			return;
		}
		foreach (KeyValuePair<GameObject, float> keyValuePair in this.listHealing)
		{
			// A stored start time of 0 is skipped as not timing. With healingTime 5 and a heal
			// begun at curTime 10, the entry finishes on the first frame where curTime is at least
			// 15.
			if (keyValuePair.Value == 0f)
			{
			}
			else if (MainController.curTime < keyValuePair.Value + this.healingTime)
			{
			}
			else
			{
				this.listHealing[keyValuePair.Key] = 0f;
				this.OnEndHeal(keyValuePair.Key);
				// OnEndHeal removes this entry from the dictionary being enumerated, so the loop
				// must stop here; at most one heal completes per frame.
				break;
			}
		}
	}
	
	protected void OnEndHeal(GameObject go)
	{
		this.listHealing.Remove(go);
		if (this.onCompletedHeal != null)
		{
			this.onCompletedHeal(go);
		}
		if (this.isTrigger)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
	
	protected void UpdateGameScene()
	{
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null)
		{
			return;
		}
	}
	
	protected void UpdateGuildWarTactics()
	{
		GuildWarTactics guildWarTacticsScene = MainController.Instance.GetGuildWarTacticsScene();
		if (guildWarTacticsScene == null)
		{
			return;
		}
		ArrayList myList = guildWarTacticsScene.GetMyList();
		for (int i = 0; i < myList.Count; i++)
		{
			GuildUnit guildUnit = (GuildUnit)myList[i];
			if (this.Contains(guildUnit.transform.position))
			{
				this.RunHeal(guildUnit.gameObject);
			}
		}
		ArrayList otherList = guildWarTacticsScene.GetOtherList();
		for (int j = 0; j < otherList.Count; j++)
		{
			GuildUnit guildUnit2 = (GuildUnit)otherList[j];
			if (this.Contains(guildUnit2.transform.position))
			{
				this.RunHeal(guildUnit2.gameObject);
			}
		}
	}
	
	public void OnAskHeal()
	{
	}
	
	/// <summary>
	/// Ignores an object that is already healing, so standing in the zone over many frames starts
	/// one heal, not one per frame.
	/// </summary>
	public void RunHeal(GameObject obj)
	{
		if (this.listHealing.ContainsKey(obj))
		{
			return;
		}
		this.listHealing.Add(obj, MainController.curTime);
		if (this.onStartHeal != null)
		{
			this.onStartHeal(obj);
		}
	}
	
	public void RunOtherHeal(GameObject go)
	{
		if (this.listHealing.ContainsKey(go))
		{
			return;
		}
		this.listHealing.Add(go, MainController.curTime);
		if (this.onStartHeal != null)
		{
			this.onStartHeal(go);
		}
	}
	
	protected bool IsHeal()
	{
		bool flag = false;
		return flag;
	}
	
	public bool Contains(Vector3 position)
	{
		// The zone is flat: only x and z are tested, so a unit's height never matters.
		Vector2 p = new Vector2(position.x, position.z);
		return this.rect.Contains(p);
	}
}
