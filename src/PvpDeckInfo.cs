/// <summary>
/// One commander's part of the rival's adjutant PVP deck: the commander's landmarks opened and in
/// use, the leadership bonus by adjutant type, and the five adjutants under the commander.
/// </summary>
public class PvpDeckInfo
{
	public int nOpenedLandmarkCount;
	public int m_nCurrentCommanderLandmarkCount;
	public int[] m_AddLeaderShip;
	public stAdjutant[] m_MyAdjutants = new stAdjutant[5];
}
