// The medal icons a PvP rank row can show; the row keeps the icon's name as text (achiveType).
public class PVPIcon
{
	public enum achiveType
	{
		None,
	}
}
