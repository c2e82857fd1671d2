/// <summary>
/// State of the guild guardian as the server sends it (guardianCondition). NGUIGuardianBattle
/// treats MAX and everything above it as closed, which is how DONE_WAIT and DONE reach the end
/// state.
/// </summary>
public enum E_GUARDIANBATTLE_CONDITION
{
    CLOSED = 0,
    OPEN = 1,
    WAITING = 2,
    FAILED = 3,
    BEFORESTART = 4,
    MAX = 5,
    DONE_WAIT = 6,
    DONE = 7,
}
