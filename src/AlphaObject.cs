/*
 * Fades this object out while it stands between the gameplay camera and the main character, and
 * back in once it no longer does. Start records the shader of every material so RollbackShader can
 * restore them. Update tests the line of sight every half second and starts a hide or a show,
 * while the fades themselves advance every frame. Hiding swaps materials to an alpha-blended
 * particle shader and lowers its _TintColor alpha; showing raises the alpha again and then
 * restores the saved shaders.
 */
using UnityEngine;

public class AlphaObject : MonoBehaviour
{
	const float END_TIME = 0.5f;

	const float ALPHA_MAX = 0.5f;

	Collider		col;
	float			checkTime;
	Renderer[]		myChildRenderer;
	Shader[]		shaderSave;

	/// <summary>
	/// These hold the start times of the running fades, where zero means that fade is not running.
	/// </summary>
	float 			alphaHideEffectTime;	
	float			alphaShowEffectTime;

	// Use this for initialization
	void Start ()
	{
		col = GetComponent<Collider>();

		int count = 0;
		if( renderer != null )
		{
			count = renderer.materials.Length;
		}
		myChildRenderer = GetComponentsInChildren<Renderer>();
		for( int i = 0; i < myChildRenderer.Length; i++ )
		{
			for(int j = 0; j < myChildRenderer[i].materials.Length; j++)
			{
				count++;
			}
		}
		// Slots are filled in a fixed order: this object's renderer first, then each renderer from
		// GetComponentsInChildren, which in Unity also returns this object's own renderer.
		// RollbackShader walks the same order.
		shaderSave = new Shader[ count ];
		count = 0;
		if( renderer != null )
		{
			for( int i = 0; i < renderer.materials.Length; i++ )
			{
				shaderSave[ count++ ] = renderer.materials[ i ].shader;
			}
		}
		for( int i = 0; i < myChildRenderer.Length; i++ )
		{
			for(int j = 0; j < myChildRenderer[i].materials.Length; j++)
			{
				shaderSave[ count++ ] = myChildRenderer[ i ].materials[ j ].shader;
			}
		}
	}
	//-----------------------------------------------------------------------------
	void RollbackShader()
	{
		int count = 0;
		if( renderer != null )
		{
			for( int i = 0; i < renderer.materials.Length; i++ )
			{
				renderer.materials[ i ].shader = shaderSave[ count++ ];
			}
		}
		if(myChildRenderer[0] == null)
			return;
		if(myChildRenderer[0].materials[0] == null)
			return;
		Renderer lastChild = myChildRenderer[ myChildRenderer.Length - 1 ];
		// This is the slot of the last renderer's first material; if it already matches, the
		// children are treated as restored.
		if(lastChild.materials[0].shader == shaderSave[ shaderSave.Length - lastChild.materials.Length ])
			return;
		for( int i = 0; i < myChildRenderer.Length; i++ )
		{
			for(int j = 0; j < myChildRenderer[i].materials.Length; j++)
			{
				myChildRenderer[i].materials[j].shader = shaderSave[ count++ ];
			}
		}
	}
	//-----------------------------------------------------------------------------
	void SetAlphaShader()
	{
		if( renderer != null )
		{
			for( int i = 0; i < renderer.materials.Length; i++ )
			{
				renderer.materials[ i ].shader = Shader.Find( "Particles/Alpha Blended" );
			}
		}
		if(myChildRenderer[0] == null)
			return;
		if(myChildRenderer[0].materials[0] == null)
			return;
		for( int i = 0; i < myChildRenderer.Length; i++ )
		{
			for(int j = 0; j < myChildRenderer[i].materials.Length; j++)
			{
				myChildRenderer[i].materials[j].shader = Shader.Find( "Particles/Alpha Blended" );
			}
		}
	}
	//-----------------------------------------------------------------------------
	void UpdateHide()
	{
		// Elapsed time divided by END_TIME, capped at 0.4, so alpha falls from 0.5 to 0.1. For
		// example, 0.1 s in gives pTime 0.2 and alpha 0.3, and the floor is reached after 0.2 s.
		float pTime = ( MainController.curTime - alphaHideEffectTime ) / END_TIME;
		if( pTime > ALPHA_MAX - 0.1f )
		{
			pTime = ALPHA_MAX - 0.1f;
		}
		
		if( renderer != null )
		{
			for( int i = 0; i < renderer.materials.Length; i++ )
			{
				renderer.materials[ i ].SetColor( "_TintColor", new Color( ALPHA_MAX, ALPHA_MAX, ALPHA_MAX, ALPHA_MAX - pTime ) );
			}
		}
		if(myChildRenderer[0] == null)
			return;
		if(myChildRenderer[0].materials[0] == null)
			return;
		for( int i = 0; i < myChildRenderer.Length; i++ )
		{
			for(int j = 0; j < myChildRenderer[i].materials.Length; j++)
			{
				myChildRenderer[i].materials[j].SetColor( "_TintColor", new Color( ALPHA_MAX, ALPHA_MAX, ALPHA_MAX, ALPHA_MAX - pTime ) );
			}
		}
	}
	//-----------------------------------------------------------------------------
	void UpdateShow()
	{
		float pTime = ( MainController.curTime - alphaShowEffectTime ) / END_TIME;
		// Mirrors UpdateHide with alpha rising from 0.1 to 0.5; at the cap the saved shaders are
		// put back.
		if( pTime > ALPHA_MAX - 0.1f )
		{
			RollbackShader();
			pTime = ALPHA_MAX - 0.1f;
		}

		if( renderer != null )
		{
			for( int i = 0; i < renderer.materials.Length; i++ )
			{
				renderer.materials[ i ].SetColor( "_TintColor", new Color( ALPHA_MAX, ALPHA_MAX, ALPHA_MAX, pTime + 0.1f ) );
			}
		}
		if(myChildRenderer[0] == null)
			return;
		if(myChildRenderer[0].materials[0] == null)
			return;
		for( int i = 0; i < myChildRenderer.Length; i++ )
		{
			for(int j = 0; j < myChildRenderer[i].materials.Length; j++)
			{
				myChildRenderer[i].materials[j].SetColor( "_TintColor", new Color( ALPHA_MAX, ALPHA_MAX, ALPHA_MAX, pTime + 0.1f ) );
			}
		}
	}
	//-----------------------------------------------------------------------------
	void Update()
	{
		if( MainController.Instance == null )
			return;
		GamePlayScene gp = MainController.Instance.GetGamePlayScene();
		if( gp == null )
			return;
		if( gp.mainChar == null )
			return;

		if( alphaHideEffectTime != 0.0f )
		{
			UpdateHide();
		}
		else if( alphaShowEffectTime != 0.0f )
		{
			UpdateShow(); 
		}

		// Line-of-sight checks run at most once per END_TIME, while the fades above advance every
		// frame.
		if( MainController.curTime < checkTime + END_TIME )
			return;

		Camera myCamera = gp.cam;
		if( myCamera == null )
			return;
		// No check runs while a gameplay cutscene is active.
		if( gp.gamePlayCutScene != 0.0f )
			return;		
		
		Vector3 cHeadPos = gp.mainChar.transform.position;
		Vector3 v3ScreenPos = myCamera.WorldToScreenPoint( cHeadPos ); 
		Ray ray = myCamera.ScreenPointToRay ( v3ScreenPos );
		
		RaycastHit hit;
		// The ray runs from the camera through the character's screen point and is limited to the
		// camera-to-character distance, so the collider counts only when it lies between them.
		if( col.Raycast( ray, out hit, Vector3.Distance( ray.origin, cHeadPos ) ) == true )
		{	
			// Starts a hide only once, so repeated hits keep the fade already running.
			if( alphaHideEffectTime == 0.0f )
			{
				alphaHideEffectTime = MainController.curTime;
				alphaShowEffectTime = 0.0f;
				SetAlphaShader();
			}
		}
		else 
		{
			if( alphaShowEffectTime == 0.0f )
			{
				alphaHideEffectTime = 0.0f;
				alphaShowEffectTime = MainController.curTime;
			}
		}
		checkTime = MainController.curTime;
	}
}
