/*
 * Raises a hidden barrier when the player's character first steps into this object's x-z area.
 * Start hides the barrier's BlockMask, its child renderers and its own renderer. Once the
 * character is inside, Update shows them again, plays the object's animation and plays a sound.
 */
using UnityEngine;

public class BlockTrigger : MonoBehaviour {
    public BlockMask blockMask;
    public Rect rect;
    public GameObject blockObject;
    public string strBlockSound;


    // Use this for initialization
    void Start()
    {
        if (renderer != null)
            renderer.enabled = false;

        if (blockMask == null)
            blockMask = GetComponentInChildren<BlockMask>();

        if (blockMask != null)
        {
            blockMask.renderer.enabled = false;
            // Because the BlockMask component is disabled, its Start has not yet run, so its rect
            // and polygon are built only when Update enables it. The disabled flag also marks the
            // barrier as not yet raised.
            blockMask.enabled = false;

            rect = new Rect(transform.position.x - (transform.lossyScale.x / 2), transform.position.z - (transform.lossyScale.y / 2), transform.lossyScale.x, transform.lossyScale.y);
            blockObject = gameObject;

            if (blockObject.renderer != null)
                blockObject.renderer.enabled = false;

            Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renders.Length; i++)
                renders[i].enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        GamePlayScene gamePlayScene = GamePlayScene.instance;
        if (gamePlayScene == null)
            return;

        if (gamePlayScene.cMyCharacter == null)
            return;

        Vector3 vec = gamePlayScene.cMyCharacter.transform.position;

        // The enabled check makes this fire only once, and the mask's own renderer stays hidden
        // while the others are shown.
        if (blockMask != null && blockMask.enabled == false && Contains(vec))
        {
            blockMask.enabled = true;
            if (blockObject.animation != null)
                blockObject.animation.Play();

            Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renders.Length; i++)
            {
                if (blockMask.renderer != renders[i])
                    renders[i].enabled = true;
            }

            MainController.soundMgr.PlaySoundInResource(strBlockSound, 1.0f);
        }
    }

    public bool Contains(Vector3 vec)
    {
        Vector2 vec2 = new Vector2(vec.x, vec.z);

        return rect.Contains(vec2);
    }

}
