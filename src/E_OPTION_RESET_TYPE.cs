/// <summary>
/// What resetting an item's options is paid with (NGUIItemResetPopup).
/// </summary>
public enum E_OPTION_RESET_TYPE
{
    GOLD = 0,
    RUBY = 1,
}
