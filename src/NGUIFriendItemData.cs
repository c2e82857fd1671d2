using UnityEngine;

/// <summary>
/// Empty component with no behaviour; the row data itself lives in the plain data classes.
/// </summary>
public class NGUIFriendItemData : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
