/// <summary>
/// Slots of the selected characters (DataManager.GetSelectedChar).
/// </summary>
public enum PlayerID
{
    HERO1 = 0,
    HERO2 = 1,
    HERO3 = 2,
}
