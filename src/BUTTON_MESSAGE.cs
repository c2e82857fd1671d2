/// <summary>
/// What happened to a UIButtonScript, as it reports to its UIController's OnUIMessage.
/// </summary>
public enum BUTTON_MESSAGE
{
    BTN_PRESS = 0,
    BTN_RELEASE,
    BTN_CLICK,
    BTN_DOUBLE_CLICK,
}
