/*
 * Holds one guardian selection row: strTID is looked up in the player's guardian data, then come
 * the display names and face shader texture names, the skill data, and the SelectEvent the row
 * fires when selected.
 */
using UnityEngine;

public class NGUIGuardianPlaceItemData
{
	public delegate void OnSelectClickedDelegate(NGUIGuardianPlaceItemData data);

	protected bool _SelectButtonEnable;

	public OnSelectClickedDelegate SelectEvent;

	public string strTID = string.Empty;

	public string strName = string.Empty;

	public string strBossName = string.Empty;

	public string strBGTextureName;

	public string strFaceTextureName;

	public string strAlphaMaskTextureName;

	public string strBossDesc = string.Empty;

	public string strSkillDesc = string.Empty;

	public string Pose;

	public int nAlphaIndex;

	public GuardianSkill tSkillData = new GuardianSkill();

	public GuardianSkill tWSkillData = new GuardianSkill();

	public GuardianSkill finalSkill = new GuardianSkill();

	public Material BackGround;
}
