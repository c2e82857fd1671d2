/// <summary>
/// The account's tickets by what they enter, as indices of its tickets and ticketTime arrays
/// (the same indices as eTICKET): 2 is the adjutant battle ticket (the "BattleTicket" the
/// adjutant PVP screens read and refresh at index 2).
/// </summary>
public enum eTicketType
{
	ADJUTANT = 2,
}
