/*
 * Animates a panning shader on a UITexture. Awake gives the texture its own copy of its material.
 * Each frame, Update writes the angle and fixed offsets to the draw call's dynamic material and
 * adds speed times frame time to the running offset of each enabled axis. Once either running
 * offset goes past plus or minus 3, Update records the time and stops writing. After replayTimeSec
 * has passed, it sets both offsets back to zero and scrolling starts over.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class NGUIShaderPanning : MonoBehaviour
{
	[Range(0f, 6.28f)]
	public float _Angle = 0.5f;

	public float _OffsetX;

	public float _OffsetY;

	public bool _AutoScrollX;

	public float replayTimeSec = 1f;

	public float _AutoScrollSpeedX = 1f;

	private float m_curOffsetX;

	public bool _AutoScrollY = true;

	public float _AutoScrollSpeedY = 1f;

	private float m_curOffsetY;

	private float m_lastBeginTime;

	private UITexture m_texture;

	private void Awake()
	{
		this.m_texture = base.gameObject.GetComponent<UITexture>();
		// Gives this texture its own material instance rather than the one it was assigned.
		this.m_texture.material = new Material(this.m_texture.material);
		this.m_lastBeginTime = 0f;
	}

	private void Start()
	{
	}

	private void Update()
	{
		// A nonzero m_lastBeginTime marks the pause after an overflow, and zero means scrolling;
		// no shader values are written during the pause.
		if (this.m_lastBeginTime != 0f)
		{
			if (Time.time - this.m_lastBeginTime > this.replayTimeSec)
			{
				this.m_lastBeginTime = 0f;
				this.m_curOffsetX = 0f;
				this.m_curOffsetY = 0f;
			}
		}
		else
		{
			// Nothing is written until NGUI has built a draw call with a dynamic material.
			if (null == this.m_texture.drawCall)
			{
				return;
			}
			if (null == this.m_texture.drawCall.dynamicMaterial)
			{
				return;
			}
			this.m_texture.drawCall.dynamicMaterial.SetFloat("_Angle", this._Angle);
			this.m_texture.drawCall.dynamicMaterial.SetFloat("_OffsetX", this._OffsetX);
			this.m_texture.drawCall.dynamicMaterial.SetFloat("_OffsetY", this._OffsetY);
			// At speed 1 and 60 frames per second, an axis gains about 0.0167 per frame and
			// reaches the limit of 3 after about 3 seconds.
			if (this._AutoScrollX && !this._AutoScrollY)
			{
				this.m_curOffsetX += this._AutoScrollSpeedX * Time.deltaTime;
				this.m_texture.drawCall.dynamicMaterial.SetFloat("_SpeedX", this.m_curOffsetX);
			}
			if (!this._AutoScrollX && this._AutoScrollY)
			{
				this.m_curOffsetY += this._AutoScrollSpeedY * Time.deltaTime;
				this.m_texture.drawCall.dynamicMaterial.SetFloat("_SpeedY", this.m_curOffsetY);
			}
			if (this._AutoScrollX && this._AutoScrollY)
			{
				this.m_curOffsetX += this._AutoScrollSpeedX * Time.deltaTime;
				this.m_curOffsetY += this._AutoScrollSpeedY * Time.deltaTime;
				this.m_texture.drawCall.dynamicMaterial.SetFloat("_SpeedX", this.m_curOffsetX);
				this.m_texture.drawCall.dynamicMaterial.SetFloat("_SpeedY", this.m_curOffsetY);
			}
			// Setting m_lastBeginTime here starts the pause, which the first branch ends by
			// zeroing both offsets.
			if (this.m_curOffsetX > 3f || this.m_curOffsetX < -3f || this.m_curOffsetY > 3f || this.m_curOffsetY < -3f)
			{
				this.m_lastBeginTime = Time.time;
			}
		}
	}
}
