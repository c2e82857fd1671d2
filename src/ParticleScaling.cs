using UnityEngine;

public class ParticleScaling : MonoBehaviour {

	public void OnWillRenderObject () {
    }
    //	Update is called once per frame

    public int baseScale;
    void Update () {
		// Size scales with the length of the world-scale vector, so uniform scale 1 gives about
		// 1.732 × baseScale.
		particleSystem.startSize = 
			transform.lossyScale.magnitude * baseScale;
	}
}
