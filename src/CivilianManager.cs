/*
 * Passes walk, stop or idle commands to every child Civilian whose object name matches the given
 * name. When several match they all respond, and when none match nothing happens.
 */
using UnityEngine;

public class CivilianManager : MonoBehaviour {

    Civilian[] civilians;

	// Use this for initialization
	void Start () {
        // Children are gathered once, so Civilians added later are not reached, and calls made
        // before Start find no array.
        civilians = GetComponentsInChildren<Civilian>();
	}
	
	// Update is called once per frame
	void Update () {	
	}

    public void WalkEvent(string name)
    {
        for (int i = 0; i < civilians.Length; i++)
        {
            if (civilians[i].name == name)
            {
                civilians[i].Walk();
            }
        }
    }

    public void StopEvent(string name)
    {
        for (int i = 0; i < civilians.Length; i++)
        {
            if (civilians[i].name == name)
            {
                civilians[i].Stop();
            }
        }
    }

    public void IdleEvent(string name)
    {
        for (int i = 0; i < civilians.Length; i++)
        {
            if (civilians[i].name == name)
            {
                civilians[i].Idle();
            }
        }
    }
}
