/// <summary>
/// Keys of the server's JSON replies, read by name: a member's name (ToString) is the key.
/// </summary>
public enum JsonLabel
{
    accountBuff,
    bonusRuby,
    crystal,
    curRuby,
    data,
    friendPoint,
    gold,
    honorPoint,
    mileage,
    realRuby,
    result,
    ruby,
    ticket,
    ticket_0_count,
    ticket_1_count,
    ticket_2_count,
}
