/*
 * Shows a label whose first object can be slanted, and passes its visibility on to attached
 * effects. Each visible frame, UpdateShear scales the shear angle by the object's y-to-x scale and
 * calls Shear only when the result changes.
 */
using UnityEngine;

public class UILabelScript : UIScript
{
	public FXScript[] fxs;

	public bool bShear = false;
	public float fShearAngle = 0.0f;
	
	float shearAngle = 0.0f;

	public override void Awake()
	{
		nUIType = (int)UI_TYPE.LABEL;
	}

	void Start()
	{
		UpdateLanguage ();
	}

	// Update is called once per frame
	void Update()
	{
		if (!m_IsVisible)
		{
			return;
		}

		UpdateShear();
	}

	void UpdateShear()
	{
		if (!bShear)
		{
			return;
		}

		Vector3 v = objBG[0].transform.localScale;
		// fShearAngle 10 with scale (2, 1) gives 5. shearAngle starts at 0, so a zero result never
		// calls Shear.
		float a = fShearAngle * v.y / v.x;
		if (shearAngle != a)
		{
			shearAngle = a;
			Shear(objBG[0], a);
		}
	}

	public override Vector3 GetPanelSize()
	{
		return objBG[0].transform.localScale;
	}

	public override void SetVisible(bool vis)
	{
		base.SetVisible(vis);

		// Uses m_IsVisible as set by the base call; null entries are skipped.
		for (int i = 0; i < fxs.Length; i++)
		{
			if (fxs[i] != null)
				fxs[i].SetVisible(m_IsVisible);
		}
	}
}
