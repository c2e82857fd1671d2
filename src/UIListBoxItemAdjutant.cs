/*
 * List entry for an adjutant. SetAdjutant fills the face icon, the name and a row of grade stars.
 * SetVisible hides the mark on objBG[2] unless m_bEnableNPC is set.
 */
using UnityEngine;

public class UIListBoxItemAdjutant : UIListBoxItemScript
{
	protected stAdjutant adjutant;

	protected stAdjutantData adjutantdata;

	public bool m_bEnableNPC;	// shows the NPC mark (objBG[2]); set on the list item in the scene

    void Start()
    {
		UpdateLanguage ();
    }
    
    public void SetAdjutant(stAdjutant cur_adjutant)
    {
		adjutant = cur_adjutant;

		// On a missing key the failure is logged, and the previous icon and texts stay.
		if (DataManager.GetAdjutantData (adjutant.strDefaultKey, out adjutantdata) == false) 
		{
			DataManager.DebugLog("<color=lime>Can't find adjutant : " + adjutant.strDefaultKey + "</color>");
			return;
		}
		
		objBG[0].renderer.material.mainTexture = (Texture)MainController.dataMgr.LoadFaceImages(adjutantdata.icon);
		
		SetText(DataManager.TEXT(adjutantdata.name), 0);
		
		string strLevel = string.Empty;

		// One translated star per grade level: grade 3 puts three stars in text slot 1, and grade
		// 0 leaves it empty.
		for (int i=0;i<adjutantdata.grade;i++)
		{
            strLevel += DataManager.TEXT("★");
		}

		SetText(strLevel, 1);
	}

	public override void SetVisible(bool vis )
	{
		base.SetVisible (vis);

		if (vis) 
		{
			// Runs after the base call, so the mark stays hidden when the flag is off.
			if (false == m_bEnableNPC)
			{
				objBG [2].renderer.enabled = false;
			}
		}
	}

	public override void Select(bool b)
	{
		base.Select (b);
		// Re-applies SetVisible so the NPC-mark rule holds again after a selection change.
		if (m_IsVisible) 
		{
			SetVisible (true);
		}
	}

	public stAdjutant GetAdjutant()
	{
		return adjutant;
	}
}
