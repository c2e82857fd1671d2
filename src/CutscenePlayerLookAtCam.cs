/*
 * Each frame, this object turns toward a named child transform of the first Player found, plus an
 * offset, and it keeps searching until that child is found.
 */
using UnityEngine;
using AC;

public class CutscenePlayerLookAtCam : MonoBehaviour
{
	public string bipedName;
	public Vector3 offset;


	private Transform traBiped;
	private bool isLookAtBiped;
	
	void Awake() 
	{
		FindBiped();
	}

	void Start ()
	{
		// Aims at once rather than waiting for the first Update call.
		Update();
	}

	void Update () 
	{
		FindBiped();
		LookAtTarget();

	}
	void FindBiped()
	{
		if(traBiped != null) return;

		var player = FindObjectOfType<Player>();
		if(player != null)
		{
			var finds = player.GetComponentsInChildren<Transform>(true);
			foreach(var tra in finds)
			{
				if(tra.name == this.bipedName)
				{
					this.traBiped = tra;
					break;
				}
			}
		}
	}

	void LookAtTarget()
	{
		if(traBiped)
		{
			transform.LookAt(traBiped.position + offset);
			isLookAtBiped = true;
		}

	}
}
