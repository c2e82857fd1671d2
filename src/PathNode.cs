using UnityEngine;

/// <summary>
/// Waypoint marker; route order and whether passing it is mandatory.
/// </summary>
public class PathNode : MonoBehaviour 
{
    public bool bMustGo = false;
    public int nNodeIndex = -1;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
