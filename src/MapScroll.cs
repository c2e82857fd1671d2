/*
 * Drives a map-select scroll's look: SetVisible toggles every child renderer, SetOpen swaps the
 * skinned mesh's shader, tint and texture, and SetComplete adds or clears a stamp in the decal
 * slot. SetComplete(false) reads the shader that SetOpen chose, so call SetOpen first.
 */
using UnityEngine;

public class MapScroll : MonoBehaviour {
	
	public bool bEnabled;
	protected bool m_bVisible = false;
	
	public SkinnedMeshRenderer skinMesh;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetVisible(bool bShow)
	{
		m_bVisible = bShow;
		Renderer[] rs = GetComponentsInChildren<Renderer>();
		for( int i = 0 ; i < rs.Length ; ++i )
		{
			rs[i].enabled = m_bVisible;
		}
	}
	
	public bool GetVisible(){ return m_bVisible; }

	public void SetOpen(bool bEnabled, int nUiIndex, int nRound)
	{
		this.bEnabled = bEnabled;
		// The index is zero-based but the name is one-based with two digits: nUiIndex 0 gives
		// "scroll_01", and round 1 makes it "scroll_01_Hard".
		string strTexPath = string.Format("scroll_{0:D2}", nUiIndex+1);
		if(nRound == 1 )
			strTexPath += "_Hard";
		if( bEnabled)
		{
			skinMesh.material.shader = Shader.Find("TK/BrightDecal");
			skinMesh.material.SetColor("_Color", new Color(0.6f, 0.6f, 0.6f));			
		}
		else
		{
			skinMesh.material.shader = Shader.Find("TK/BrightDiffuse");
			skinMesh.material.SetColor("_Color", new Color(0.15f, 0.15f, 0.15f));		
		}
		
		skinMesh.material.mainTexture = Resources.Load("scroll/Materials/" + strTexPath) as Texture2D;
		
	}
	
	public void SetComplete(bool bComplete)
	{
		if( bComplete )
		{
			// The stamp goes into the decal slot of whichever shader SetOpen last chose, scaled
			// and shifted into place.
			skinMesh.material.SetTexture("_DecalTex", Resources.Load("Images/UI/New/UI_SelectMap_Stage_Clear") as Texture2D);
			skinMesh.material.SetTextureScale("_DecalTex", new Vector2(10, 10));
			skinMesh.material.SetTextureOffset("_DecalTex", new Vector2(-7.4f, -1.9f));
		}
		else
		{
			// 無条件で外していたため、背景も表示されなくなってしまう。
			// 少し怖いけど、decalの場合のみ解除するに修正する。
			if( skinMesh.material.shader.name == "TK/BrightDecal" )
				skinMesh.material.SetTexture("_DecalTex", null);

		}
	}
}
