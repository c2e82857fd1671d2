/*
 * Shows a selected adjutant's name and action points from its adjutant data; the military line
 * shows a fixed number, not one worked out from stats.
 */
using UnityEngine;

public class NGUIGuildWarSelectedListItem : BaseListItem 
{
	public UILabel nameLabel;
	public UILabel costLabel;
	public UILabel millitaryLabel;

	// Use this for initialization
	void Start ()
	{
	
	}

	public void SetInfo(stAdjutant adjutant)
	{
		stAdjutantData data;
		// If the lookup fails, the labels keep their previous text.
		if(DataManager.GetAdjutantData(adjutant.strDefaultKey, out data))
		{
			nameLabel.text = DataManager.TEXT ( data.name) ;
			costLabel.text = data._actPoint.ToString ();
			millitaryLabel.text = DataManager.TEXT("MIL") + " : " + string.Format("{0:n}", 9999);

		}

	}

	public override void OnSetItemData(int index, object obj)
	{
		this.index = index;
		// The list must hold stAdjutant values, or the cast fails.
		SetInfo ((stAdjutant)obj);
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}

}
