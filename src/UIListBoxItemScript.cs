/*
 * Base for list entries. It measures the screen rectangle of objBG[EdgeIndex], offers a hit test
 * against it, and leaves per-frame input handling empty.
 */
using System;

using UnityEngine;

public class UIListBoxItemScript : UIScript
{
	void Start()
	{
		UpdateLanguage ();
	}

	public override void UpdateRect()
	{
		float x = 0;
		float y = 0;

        // A negative or out-of-range EdgeIndex returns early and leaves m_Rect as it was.
        if (EdgeIndex < 0) return;

		if (objBG.Length > 0 && EdgeIndex < objBG.Length) 
		{
			// Half the world scale serves as the half size, so a 2 by 1 scale puts the corners 1
			// and 0.5 from the centre.
			x = objBG [EdgeIndex].transform.lossyScale.x * 0.5f;
			y = objBG [EdgeIndex].transform.lossyScale.y * 0.5f;
		}
		else
		{
			return;
		}

		Vector3 vTemp  =  new Vector3(x, y, 0);

		Vector3 vtemp2 = Vector3.zero;
		Vector3 vtemp3 = Vector3.zero;

		if (objBG.Length > 0 && EdgeIndex < objBG.Length)
		{
			vtemp2 = MainController.uiCamera.WorldToScreenPoint(objBG [EdgeIndex].transform.position - vTemp);
			vtemp3 = MainController.uiCamera.WorldToScreenPoint(objBG [EdgeIndex].transform.position + vTemp);
		}
		
		// Min and Abs give a positive-size rect whatever the directions of the projected axes.
		float x1 = Mathf.Min(vtemp2.x, vtemp3.x);
		float y1 = Mathf.Min(vtemp2.y, vtemp3.y);
		
		float x2 = Mathf.Abs(vtemp3.x - vtemp2.x);
		float y2 = Mathf.Abs(vtemp3.y - vtemp2.y);
		
		m_Rect = new Rect(x1, y1, x2, y2);
	}

    void Update()
	{

    }

	public bool Contains(Vector3 v)
	{
		// The rect is recomputed on every call, so moved entries are tested where they are now;
		// only x and y of v are used.
		UpdateRect();

		return m_Rect.Contains(v);
	}

	protected override void GetMouseInput()
	{
	}
}
