using System.Collections.Generic;

/// <summary>
/// The player's accumulated attendance rewards: for each day count of the reward table, whether
/// its reward has been received (the reward screen marks a day once it is claimed).
/// </summary>
public class UserAttendInfo
{
	public Dictionary<string, bool> m_RecvRewradInfo = new Dictionary<string, bool>();
}
