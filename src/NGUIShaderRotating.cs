/*
 * Each frame, copies four public float settings into the shader of the UITexture's draw call
 * dynamic material, once NGUI has created that material. Awake first gives the texture its own
 * copy of its material.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class NGUIShaderRotating : MonoBehaviour
{
	private const float TWOPI = 6.2831855f;

	public float _Speed;

	public float _Power;

	public float _OffsetX;

	public float _OffsetY;

	private UITexture m_texture;

	private void Awake()
	{
		this.m_texture = base.gameObject.GetComponent<UITexture>();
		this.m_texture.material = new Material(this.m_texture.material);
	}

	private void Start()
	{
	}

	public void SetPower(float a)
	{
		// Speed and power both take the same value.
		this._Speed = a;
		this._Power = a;
	}

	private void Update()
	{
		// Returns until the draw call and its dynamic material exist.
		if (null == this.m_texture.drawCall)
		{
			return;
		}
		if (null == this.m_texture.drawCall.dynamicMaterial)
		{
			return;
		}
		// Writes go to the draw call's dynamic material, which is the one used for rendering.
		this.m_texture.drawCall.dynamicMaterial.SetFloat("_Speed", this._Speed);
		this.m_texture.drawCall.dynamicMaterial.SetFloat("_Power", this._Power);
		this.m_texture.drawCall.dynamicMaterial.SetFloat("_OffsetX", this._OffsetX);
		this.m_texture.drawCall.dynamicMaterial.SetFloat("_OffsetY", this._OffsetY);
	}
}
