/// <summary>
/// A guardian's skill as a guardian row carries it (NGUIGuardianPlaceItemData: the skill, the
/// weapon skill and the resulting skill).
/// </summary>
public class GuardianSkill
{
}
