/*
 * Holds one guardian buff row: its definition, idle flag and expiry.
 */
using System;

public class NGUIGuardianBuffItemData
{
	public stGuardianBuff m_Data;

	public bool m_bEnableBuff;

	public DateTime m_dtExpireDate;
}
