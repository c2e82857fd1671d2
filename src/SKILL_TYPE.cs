/// <summary>
/// The skill slots GamePlayScene's skill buttons name. While mounted only the mount skill is
/// used: it is slot 3 of the buttons and timers, and index 6 of the character's skill list
/// (Player and GamePlayScene.OnAutoSkill read it there).
/// </summary>
public enum SKILL_TYPE
{
	SKILL_TYPE_MOUNT = 3,
	SKILL_TYPE_MOUNT_SKILL_012 = 6,
}
