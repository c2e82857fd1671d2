/*
 * Per-row data for the guild management lists: the member shown, the popup that owns the row, and
 * the callbacks its buttons invoke.
 */
using UnityEngine;

public class NGUIGuildManagementData
{
    public delegate void OnClickAcceptButton(NGUIGuildManagementData _target);
    public delegate void OnClickRejectButton(NGUIGuildManagementData _target);
	public delegate void OnClickSelectMemeberButton(NGUIGuildManagementData _targetSelf, bool _on);

	public stGuildMemberData					Target;
    public OnClickAcceptButton					OnAcceptButton;
    public OnClickRejectButton					OnRejectButton;
	public OnClickSelectMemeberButton			OnSelectMemeberButton;
	public NGUIGuildManagement					Menu;
	public bool 								bSelect = false;
	/// <summary>
	/// OnClickGuildMember sets this to whether more picks are allowed.
	/// </summary>
	public bool									bEnableClick = true;

}
