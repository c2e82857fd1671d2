/*
 * Applies one scene's look once, on its first Update. It switches fog on only in high quality,
 * copies rimColor into the shared static default, and writes linear fog, ambient light, skybox and
 * light probes. It then either tints the child materials that use the rim or default shader, or
 * swaps those materials to the plain shader. The static color properties all read that shared
 * default.
 */
using UnityEngine;

public class SceneState : MonoBehaviour
{
	public LightProbes lightProbes;
	public Material materialSkyBox;

	public bool bFog;
	public Color fogColor;
	public float fogStartDistance;
	public float fogEndDistance;

	public Color ambientLight;
	public Color rimColor;
	/// <summary>
	/// Written from rimColor in ApplySettings. Every static alias below reads it, so they give an
	/// all-zero color until some SceneState has run its first Update.
	/// </summary>
	public static Color DEFAULT_RIM_COLOR;
	// the scene's state object that is running now
	public static SceneState Instance;
	public Color m_adjutantRimColor { get { return rimColor; } set { rimColor = value; } }

	// Other names the characters read the shared rim color under
	public static Color ColRim { get { return DEFAULT_RIM_COLOR; } }
	public static Color COLOR_RIMLIGHT { get { return DEFAULT_RIM_COLOR; } }
	public static Color CLR_RIM_B { get { return DEFAULT_RIM_COLOR; } }
	public static Color READY_MOUNT_COLOR { get { return DEFAULT_RIM_COLOR; } }
	public static Color arrayRimAdjutant { get { return DEFAULT_RIM_COLOR; } }
	public static Color bossRimColor { get { return DEFAULT_RIM_COLOR; } }
	public static Color colRimDefault { get { return DEFAULT_RIM_COLOR; } }
	public static Color colRimLight { get { return DEFAULT_RIM_COLOR; } }
	public static Color mSkyColor { get { return DEFAULT_RIM_COLOR; } }
	public static Color pvpMyColor { get { return DEFAULT_RIM_COLOR; } }
	public static Color disabledColor { get { return DEFAULT_RIM_COLOR; } }	// a gate that cannot open yet keeps the scene's plain rim

	/// <summary>
	/// Makes ApplySettings run once, on the first Update rather than in Start.
	/// </summary>
	bool bInit = false;

	private void Start()
	{
		Instance = this;
	}

	private void ApplySettings()
	{
		// In low quality fog stays off whatever bFog says, though FogSetting still writes the fog
		// parameters.
		if (MainController.bHighQuality == true)
		{
			RenderSettings.fog = bFog;
		}
		else
		{
			RenderSettings.fog = false;
		}

		// Must be set before SetupRimColor, which reads this static rather than rimColor.
		DEFAULT_RIM_COLOR = rimColor;
		FogSetting();
		SetupRimColor();
	}

	public void FogSetting()
	{
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogStartDistance = fogStartDistance;
		RenderSettings.fogEndDistance = fogEndDistance;
		RenderSettings.ambientLight = ambientLight;
		RenderSettings.skybox = materialSkyBox;
		LightmapSettings.lightProbes = lightProbes;
	}

	public void SetupRimColor()
	{
		// Shaders are looked up by name. A lookup that fails leaves null, and the null check then
		// skips that shader's part of the match below.
		Shader RimShader = Shader.Find ("TK/Unlit Rim");
		Shader defaultShader = Shader.Find ("TK/LightProbeBump2");
		Shader retroShader = Shader.Find ("TK/DiffuseAlpha");

		Renderer[] arrayRenderer = GetComponentsInChildren<Renderer>();
		for ( int u=0; u<arrayRenderer.Length; ++u )
		{
			int N = arrayRenderer[u].materials.Length;
			for (int i = 0; i < N; ++i)
			{
				if ( string.IsNullOrEmpty( arrayRenderer[u].materials[i].shader.name ) )
				{
					continue;
				}
				// Matches by shader name, so a material that uses a copy of either shader with the
				// same name is treated the same way.
				if ( (RimShader != null && arrayRenderer[u].materials[i].shader.name == RimShader.name)
					|| (defaultShader != null && arrayRenderer[u].materials[i].shader.name == defaultShader.name))
				{
					if (MainController.bHighQuality == true)
					{
						arrayRenderer[u].materials[i].SetColor("_RimColor", DEFAULT_RIM_COLOR);
					}
					else
					{
						// Low quality replaces the shader outright instead of setting _RimColor.
						arrayRenderer[u].materials[i].shader = retroShader;								
					}
				}
			}
		}
	}

	private void Update()
	{
		if ( bInit == false )
		{
			ApplySettings();
			bInit = true;
		}
	}
}
