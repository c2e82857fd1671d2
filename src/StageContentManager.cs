using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the stage contents GamePlayScene runs beside its battle modes have in common (the raid war,
/// the mudam boss, the counter attack, the assistant, boss mode, campaign, PK mode, the trials and
/// the optional missions): the mobs summoned on either side, kept until they fall, the overlap
/// test against them, and the mount the player rides to. GamePlayScene calls Update each frame.
/// </summary>
public class StageContentManager
{
	protected List<Enemy> myMobs = new List<Enemy>();

	protected List<Enemy> otherMobs = new List<Enemy>();

	/// <summary>Set once the player has arrived at the stage's mount.</summary>
	public bool bArrivedMount;

	/// <summary>Set once this content has summoned a mob; the content is over when all of them are down.</summary>
	protected bool bSummoned;

	public void SummonMyMob(GameObject mobObj, stMobData mobData, Human master, int lifeTime)
	{
		myMobs.Add(Summon(mobObj, mobData, master, lifeTime));
	}

	public void SummonOtherMob(GameObject mobObj, stMobData mobData, Human master, int lifeTime)
	{
		otherMobs.Add(Summon(mobObj, mobData, master, lifeTime));
	}

	/// <summary>Makes the object a mob of its master's side; a lifetime of 0 sets none.</summary>
	protected Enemy Summon(GameObject mobObj, stMobData mobData, Human master, int lifeTime)
	{
		Enemy mob = mobObj.AddComponent<Enemy>();
		mob.SetMobData(mobData);
		mob.humanMaster = master;
		mob.nHumanControlType = master.nHumanControlType;
		if (lifeTime != 0)
		{
			mob.SetLifeTime(lifeTime);
		}
		bSummoned = true;
		return mob;
	}

	public virtual void OnArriveMount()
	{
		bArrivedMount = true;
	}

	/// <summary>
	/// Drops the summoned mobs that fell or were destroyed. Returns true once everything this
	/// content summoned is down: the content is over and the scene's input waits.
	/// </summary>
	public virtual bool Update()
	{
		myMobs.RemoveAll(IsGone);
		otherMobs.RemoveAll(IsGone);
		return bSummoned && myMobs.Count == 0 && otherMobs.Count == 0;
	}

	protected static bool IsGone(Enemy mob)
	{
		return mob == null || mob.GetHP() <= 0;
	}

	/// <summary>
	/// The first live, active summoned mob whose radius plus way reaches pos on the ground plane
	/// (null: none), skipping mobs playing their death.
	/// </summary>
	public Human GetOverlapMob(Vector3 pos, float way = 0)
	{
		Human found = FindOverlap(myMobs, pos, way);
		return found != null ? found : FindOverlap(otherMobs, pos, way);
	}

	protected static Human FindOverlap(List<Enemy> mobs, Vector3 pos, float way)
	{
		for (int i = 0; i < mobs.Count; i++)
		{
			Enemy mob = mobs[i];
			if (IsGone(mob) || !mob.gameObject.activeSelf)
				continue;
			if (mob.GetAniState() == Attacker.STATE_NAME_DEATH)
				continue;
			Vector3 length = pos - mob.transform.position;
			length.y = 0;
			if (length.magnitude < mob.GetRadius() + way)
				return mob;
		}
		return null;
	}
}
