/// <summary>
/// The account's ticket kinds, the indices of its tickets and charge-time arrays: 0 the bronze
/// (single play) ticket, up to index 2 (stAccount's Ticket), three kinds in all.
/// </summary>
public enum eTICKET
{
	TICKET_BRONZE = 0,
	NUMBER_OF_TICKET = 3,
}
