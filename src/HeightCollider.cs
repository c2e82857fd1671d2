/*
 * Reports the ground height under a point by casting a ray straight down onto this object's own
 * MeshCollider, whose renderer is hidden at Start. A point farther from the object than the larger
 * of its x and y local scale gets -1000, and so does one where the ray misses.
 */
using UnityEngine;

public class HeightCollider : MonoBehaviour
{
	private MeshCollider meshCollider;
	
	private void Awake()
	{
		this.meshCollider = base.GetComponent<MeshCollider>();
	}
	
	private void Start()
	{
		if (base.renderer != null)
		{
			base.renderer.enabled = false;
		}
	}
	
	private void Update()
	{
	}
	
	public float GetHeight(Vector3 pos)
	{
		float num = -1000f;
		float num2 = base.transform.localScale.x;
		if (base.transform.localScale.y > num2)
		{
			num2 = base.transform.localScale.y;
		}
		Vector3 vector = pos - base.transform.position;
		if (vector.magnitude > num2)
		{
			return num;
		}
		// The ray starts 50 above pos and is 100 long, so it finds surfaces from 50 above to 50
		// below the query height.
		pos.y += 50f;
		Ray ray = new Ray(pos, Vector3.down);
		RaycastHit raycastHit;
		if (this.meshCollider.Raycast(ray, out raycastHit, 100f))
		{
			num = raycastHit.point.y;
		}
		return num;
	}
	
	public float GetHeight(Vector3 pos, out GameObject region)
	{
		region = null;
		float num = -1000f;
		float num2 = base.transform.localScale.x;
		if (base.transform.localScale.y > num2)
		{
			num2 = base.transform.localScale.y;
		}
		Vector3 vector = pos - base.transform.position;
		if (vector.magnitude > num2)
		{
			return num;
		}
		pos.y += 50f;
		Ray ray = new Ray(pos, Vector3.down);
		RaycastHit raycastHit;
		if (this.meshCollider.Raycast(ray, out raycastHit, 100f))
		{
			num = raycastHit.point.y;
			// region stays null on a miss; on a hit it is the collider's parent object.
			region = this.meshCollider.transform.parent.gameObject;
		}
		return num;
	}
}
