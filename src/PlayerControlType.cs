/// <summary>
/// Human.nHumanControlType values of player characters, as Player names them; same numbers as
/// HUMAN_CONTROL_TYPE (1 the real-time PVP player, 4 the opponent there, 7 the dominion player,
/// 10 the dominion opponent).
/// </summary>
public enum PlayerControlType
{
    Player = 1,
    VSPlayer = 4,
    DominionPlayer = 7,
    PVPPlayer = 10,
    PUPlayer = 13,
}
