/*
 * On Awake, records each child particle system's start size in one flat list, and for systems that
 * have a renderer also its length and velocity scale. UpdateScale multiplies those stored base
 * values by a factor, so repeated calls never compound.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScaleParticles : MonoBehaviour
{
	List<float> mvSizes = new List<float>();

	void Awake()
	{
		ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach ( ParticleSystem p in particles )
		{
			mvSizes.Add( p.startSize );

			var pr = p.GetComponent<ParticleSystemRenderer>();
			if ( (bool)pr )
			{
				mvSizes.Add( pr.lengthScale );
				mvSizes.Add( pr.velocityScale );
			}
		}
	}

	public void UpdateScale ( float fScale )
	{
		int i = 0;
		ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach ( ParticleSystem p in particles )
		{
			// Reads the list in the order Awake wrote it, so the set of child systems and
			// renderers must not change after Awake, or the values shift.
			p.startSize = mvSizes[i++] * fScale;

			var pr = p.GetComponent<ParticleSystemRenderer>();
			if ( (bool)pr )
			{
				pr.lengthScale = mvSizes[i++] * fScale;
				pr.velocityScale = mvSizes[i++] * fScale;
			}
		}
	}
}
