/*
 * Plays a child effect and then hides or destroys it. Start gathers child renderers, particles and
 * animations, then shows them. SetVisible(true) restarts the particles, sound and animations and
 * stamps tickPlay. Update ends the effect after TERM_PLAY seconds and can fade _TintColor from
 * colorStart to colorEnd.
 */
using UnityEngine;

public class FXScript : MonoBehaviour 
{
	public string strParentBone = string.Empty;
	
	public Renderer[] objPlan;
	public ParticleSystem[] partFX;
	public Animation[] objAni;
	
	public bool bAttach = false;
	/// <summary>
	/// Real-time start of the current play; 0 means the effect is not running, so Update does
	/// nothing.
	/// </summary>
	protected float tickPlay = 0;
	protected bool bVisible = true;
	public float TERM_PLAY = 1.0f;
	public bool bFadeOut = false;
	public Color colorStart;
	public Color colorEnd;
	public bool bSelfDestroy = false;
	public string strSound = string.Empty;
	
	protected bool bDestroyed = false;
	
	// Use this for initialization
	void Start () 
	{
		objPlan = GetComponentsInChildren<Renderer>();
		partFX = GetComponentsInChildren<ParticleSystem>();
		objAni = GetComponentsInChildren<Animation>();
		SetVisible(true);
	}
	
	void UpdateFadeOut()
	{
		// Runs from 0 to 1 over TERM_PLAY: halfway through, the color is an even mix of start and
		// end.
		float r = (MainController.realTimeSinceStartup - tickPlay) / TERM_PLAY;
		
		Color color = r * colorEnd + (1.0f - r) * colorStart;
		
		for (int i = 0; i < objPlan.Length; i++)
		{
			// Renderer.material gives each renderer its own material instance.
			objPlan[i].material.SetColor("_TintColor", color);
		}
	}
	
	private void DestroyThis()
	{	
		// The guard keeps repeated calls from destroying the object twice.
		if(bDestroyed == true)
		{
			return;
		}
		
		if(gameObject != null)
		{
			DestroyImmediate(gameObject);
		}
		
		bDestroyed = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(bVisible == false)
		{
			return;
		}
		
		if(tickPlay == 0)
		{
			return;
		}
		
		if(bFadeOut == true)
		{
			UpdateFadeOut();
		}
		
		if(MainController.realTimeSinceStartup > tickPlay + TERM_PLAY)
		{
			if(bSelfDestroy == true)
			{
				DestroyThis();
			}
			else
			{
				SetVisible(false);
			}
		}
	}
	
	public void SetVisible(bool _value)
	{
		bVisible = _value;
		
		if(renderer != null)
		{
			renderer.enabled = _value;
		}
		
		for (int i = 0; i < objPlan.Length;i++)
		{
			if(objPlan[i] != null)
			{
				objPlan[i].enabled = _value;
			}
		}
		for (int i = 0; i < partFX.Length; i++)
		{
			if(partFX[i] != null)
			{
				// Particles are stopped first, so showing restarts them from the beginning.
				partFX[i].Stop();
				if(bVisible == true)
				{
					partFX[i].Play();
				}
			}
		}
		
		if(bVisible == false)
		{
			tickPlay = 0;
		}
		else
		{
			if(strSound.Length > 0)
				MainController.soundMgr.PlaySoundInResource(strSound,1.0f);
			
			tickPlay = MainController.realTimeSinceStartup;
			if(animation != null)
			{
				animation.Stop();
				animation.Play();
			}
			
			PlayAni();
		}
	}
	
	public bool GetVisible()
	{
		return bVisible;
	}
	public void PlayAni()
	{
		if(objAni == null)
		{
			return;
		}
			
		for (int i = 0; i < objAni.Length; i++)
		{
			if(objAni[i] != null)
			{
				objAni[i].animation.Play();
			}
		}
	}
	
	public void SetPlaySpeed(float _value)
	{
		if(objAni == null)
		{
			return;
		}
			
		for (int i = 0; i < objAni.Length; i++)
		{
			if(objAni[i] != null)
			{
				foreach (AnimationState state in objAni [i].animation) 
				{
					state.speed = _value;
				}
			}
		}
	}
}
