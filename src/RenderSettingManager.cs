/*
 * Saves the global fog, ambient light, flare, halo and skybox render settings with Set, and writes
 * them back with Restore. BackLightMap and RestoreLightMap do the same for lightmap settings. The
 * saved values live in the public fields between calls, so each restore should follow its save.
 * Restore called before any Set writes the fields' default values (false, zero, null).
 */
using UnityEngine;

public class RenderSettingManager
{
	public bool fogbak;

	public FogMode fogModebak;

	public Color fogColorbak;

	public float fogDensitybak;

	public float fogEndDistancebak;

	public float fogStartDistancebak;

	public Color ambientLightbak;

	public float flareFadeSpeedbak;

	public float flareStrengthbak;

	public float haloStrengthbak;

	public Material skyboxbak;

	public ColorSpace lightmapSettingsbakedColorSpacebak;

	public LightmapData[] lightmapSettingslightmapsbak;

	public LightmapsMode lightmapSettingslightmapsModebak;

	public LightProbes lightmapSettingslightProbesbak;

	public void Set()
	{
		fogbak = global::UnityEngine.RenderSettings.fog;
		fogModebak = global::UnityEngine.RenderSettings.fogMode;
		fogColorbak = global::UnityEngine.RenderSettings.fogColor;
		fogDensitybak = global::UnityEngine.RenderSettings.fogDensity;
		fogEndDistancebak = global::UnityEngine.RenderSettings.fogEndDistance;
		fogStartDistancebak = global::UnityEngine.RenderSettings.fogStartDistance;
		ambientLightbak = global::UnityEngine.RenderSettings.ambientLight;
		flareFadeSpeedbak = global::UnityEngine.RenderSettings.flareFadeSpeed;
		flareStrengthbak = global::UnityEngine.RenderSettings.flareStrength;
		haloStrengthbak = global::UnityEngine.RenderSettings.haloStrength;
		skyboxbak = global::UnityEngine.RenderSettings.skybox;
		DataManager.DebugLog("RenderSettingManager.Set()");
	}

	public void Restore()
	{
		global::UnityEngine.RenderSettings.fog = fogbak;
		global::UnityEngine.RenderSettings.fogMode = fogModebak;
		global::UnityEngine.RenderSettings.fogColor = fogColorbak;
		global::UnityEngine.RenderSettings.fogDensity = fogDensitybak;
		global::UnityEngine.RenderSettings.fogEndDistance = fogEndDistancebak;
		global::UnityEngine.RenderSettings.fogStartDistance = fogStartDistancebak;
		global::UnityEngine.RenderSettings.ambientLight = ambientLightbak;
		global::UnityEngine.RenderSettings.flareFadeSpeed = flareFadeSpeedbak;
		global::UnityEngine.RenderSettings.flareStrength = flareStrengthbak;
		global::UnityEngine.RenderSettings.haloStrength = haloStrengthbak;
		global::UnityEngine.RenderSettings.skybox = skyboxbak;
		DataManager.DebugLog("RenderSettingManager.Restore()");
	}

	public void BackLightMap()
	{
		lightmapSettingsbakedColorSpacebak = global::UnityEngine.LightmapSettings.bakedColorSpace;
		// Clone gives a shallow copy of the array, so later assignments to the lightmaps array do
		// not change this backup, while the LightmapData elements stay shared.
		lightmapSettingslightmapsbak = (LightmapData[])global::UnityEngine.LightmapSettings.lightmaps.Clone();
		lightmapSettingslightmapsModebak = global::UnityEngine.LightmapSettings.lightmapsMode;
		lightmapSettingslightProbesbak = global::UnityEngine.LightmapSettings.lightProbes;
		// Clearing lightmaps and light probes leaves the scene without baked lighting until
		// RestoreLightMap runs.
		global::UnityEngine.LightmapSettings.lightmaps = null;
		global::UnityEngine.LightmapSettings.lightProbes = null;
	}

	public void RestoreLightMap()
	{
		global::UnityEngine.LightmapSettings.bakedColorSpace = lightmapSettingsbakedColorSpacebak;
		// This clones the saved array, so it needs a prior BackLightMap to have filled the field.
		global::UnityEngine.LightmapSettings.lightmaps = (LightmapData[])lightmapSettingslightmapsbak.Clone();
		global::UnityEngine.LightmapSettings.lightmapsMode = lightmapSettingslightmapsModebak;
		global::UnityEngine.LightmapSettings.lightProbes = lightmapSettingslightProbesbak;
		// Dropping the saved references here means each RestoreLightMap needs its own BackLightMap
		// before it.
		lightmapSettingslightmapsbak = null;
		lightmapSettingslightProbesbak = null;
	}
}
