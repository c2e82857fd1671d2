/*
 * Holds inspector-set references for the dominion view (object arrays, a camera and its box
 * collider, lightmap textures) and exposes the camera read-only; EOffice fixes eight office ids
 * from 0 to 7.
 */
using UnityEngine;

public class DominionMainComponent : MonoBehaviour {
	public enum EOffice
	{
		WHITEHALL	= 0,
		BARRACK		= 1,
		AUCTION		= 2,
		STOREROOM	= 3,
		SCHOOL		= 4,
		FARM		= 5,
		FORGE		= 6,
		COMMERCE	= 7,
	}

	public GameObject[] dominionObjects;
	public GameObject[] hideObjects;
	public Camera dominionCamera;
	public BoxCollider cameraCollider;
	public GameObject dominionAniScene;
	public Texture2D[] lightMapTextures;

	public Camera DominioCamera
	{
		get { return dominionCamera; }
	}
}
