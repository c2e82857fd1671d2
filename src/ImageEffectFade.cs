/*
 * Fades the camera image toward fadeColor by blitting through a hidden shader material whenever
 * fade is nonzero. At exactly zero the image is copied unchanged. Tween sets a duration and
 * endpoints, and Update then moves fade linearly between them once per frame.
 */
using UnityEngine;

public class ImageEffectFade : UnityEngine.MonoBehaviour
{
    public float fade = 0.0f;

    public Color fadeColor = Color.black;

    private Material _material = null;

    private float _startTime = 0;

    private float _time = 0;

    private float _startfadeValue = 0;

    private float _endfadeValue = 0;

	void Awake() 
    {
        _material = new Material(Shader.Find("Hidden/TKImageEffectFade"));
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (fade == 0.0f)
        {
            Graphics.Blit(source, destination);
            return;
        }

        _material.SetFloat("_fade", fade);
        _material.SetColor("_fadeColor", fadeColor);

        Graphics.Blit(source, destination, _material);
	}

    public void Tween(float nTime, Color nFadeColor, float nStartfadeValue, float nEndfadeValue)
    {
        _startTime = 0.0f;
        _time = nTime;
        _startfadeValue = nStartfadeValue;
        _endfadeValue = nEndfadeValue;

        fadeColor = nFadeColor;
        fade = nStartfadeValue;
    }

    void Update()
    {
        if (_time <= 0)
            return;

        _startTime += Time.deltaTime;
        if (_startTime >= _time)
            _startTime = _time;

        // With nTime 2, start 0 and end 1, fade is 0.25 after 0.5 s. Once elapsed time is clamped
        // to 2, fade lands exactly on 1 and _time drops to 0, so updates stop.
        fade = Mathf.Lerp(_startfadeValue, _endfadeValue, _startTime / _time);

        if (_startTime >= _time)
            _time = 0;
    }

}
