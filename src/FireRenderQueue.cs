/*
 * Every physics step, sets each child renderer's material render queue to nQueue.
 */
using UnityEngine;

public class FireRenderQueue : MonoBehaviour
{
	public int nQueue = 1;
	
	Renderer[] renderers;
	
	void Start ()
    {
        renderers = gameObject.GetComponentsInChildren<Renderer>();
    }
	
	void FixedUpdate ()
    {
        foreach (Renderer Rend in renderers)
        {
            Rend.material.renderQueue = nQueue;
        }
	}
}
