/*
 * Sets the label to the localized hero order for slots 0 to 2 in angle brackets; any other index
 * leaves it unchanged.
 */
using UnityEngine;


public class NGUILobbyPlayerOrder : MonoBehaviour 
{
	public UILabel orderLabel;
	
	public void SetInfo(int index)
	{
		if(index == 0)
		{
			orderLabel.text = "<" + DataManager.TEXT("1st Hero") + ">";	
		}else if(index == 1	)
		{
			orderLabel.text = "<" + DataManager.TEXT("2nd Hero") + ">";
		}else if(index == 2	)
		{
			orderLabel.text = "<" + DataManager.TEXT("3rd Hero") + ">";
		}
	}
}
