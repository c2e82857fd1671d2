/*
 * Drives an idle, ready or walking animation state on the first Animator found under this object,
 * starting in Idle. Each call does nothing if no Animator was found.
 */
using UnityEngine;

public class Civilian : MonoBehaviour {

    protected Animator characterAnimator;

    /// <summary>
    /// The state paths are hashed once, so Play can take a full state path without a string lookup
    /// on each call.
    /// </summary>
    public static int Idle_AvatarParam = Animator.StringToHash("Base Layer.Idle");

    public static int Ready_AvatarParam = Animator.StringToHash("Base Layer.Ready");

    public static int Walk_AvatarParam = Animator.StringToHash("Base Layer.Walk");

	// Use this for initialization
	void Start () {
        characterAnimator = GetComponentInChildren<Animator>();

        Idle();
    }

    public void Walk()
    {
        if (characterAnimator == null)
            return;

        // Speed is set to 1 here and to 0 in Stop, each paired with the walk or ready state.
        characterAnimator.SetFloat("Speed", 1.0f);
        characterAnimator.Play(Walk_AvatarParam);
    }

    public void Stop()
    {
        if (characterAnimator == null)
            return;

        characterAnimator.SetFloat("Speed", 0);
        characterAnimator.Play(Ready_AvatarParam);
    }

    public void Idle()
    {
        if (characterAnimator == null)
            return;

        characterAnimator.Play(Idle_AvatarParam);
    }   
}
