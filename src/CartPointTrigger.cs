/*
 * Acts as a stop on the cart's route while the cart is inside this x-z area. On the cart's first
 * halt it hands the cart a wait time. It also spawns a mob group at most once every termMultiGen
 * seconds, optionally only after another mob group is cleared.
 */
using UnityEngine;

public class CartPointTrigger : MonoBehaviour {
    public float tickMultiGen;
    public Rect rect;

    public float termMultiGen = 2.0f;

    /// <summary>
    /// A negative index turns off the spawn, and a negative nNeedClearMobGroup turns off the clear
    /// condition.
    /// </summary>
    public int nMobGroupIndex = -1;
    public int nNeedClearMobGroup = -1;
    protected int nNeedClearMobGroupCache = -1;

    public float fWaitTime = 5.0f;
    protected bool bFirst = false;

	// Use this for initialization
	void Start () {
        rect = new Rect(transform.position.x - (transform.lossyScale.x / 2), transform.position.z - (transform.lossyScale.y / 2), transform.lossyScale.x, transform.lossyScale.y);
    }

    // Update is called once per frame
    void Update()
    {
        GamePlayScene gamePlayScene = GamePlayScene.instance;

        if (gamePlayScene == null)
            return;

        if (gamePlayScene.cCart == null)
            return;

        Vector3 vec = gamePlayScene.cCart.transform.position;

        if (Contains(vec))
        {
            // Only an exact zero speed counts as stopped, and bFirst keeps the wait and stop from
            // repeating on later halts.
            if (gamePlayScene.cCart._fCurSpeed == 0)
            {
                if(bFirst == false)
                {
                    gamePlayScene.cCart.SetWaitTime(fWaitTime);
                    gamePlayScene.cCart.OnStop();

                    bFirst = true;
                }
            }

            // tickMultiGen starts at 0, so the first spawn comes once curTime passes termMultiGen.
            // After a spawn at 10 with a term of 2, the next spawn needs curTime above 12.
            if (MainController.curTime > tickMultiGen + termMultiGen)
            {
                stMobGroup st;
                if (nNeedClearMobGroup >= 0)
                {
                    if (DataManager.GetMobGroup(nNeedClearMobGroup, out st) == true)
                    {
                        // Returning leaves tickMultiGen unchanged, so the clear check runs again
                        // every frame until the group is cleared and empty. A group that is not
                        // found does not block the spawn.
                        if (st.isClear == false)
                            return;

                        if (st.nCount > 0)
                            return;
                    }
                }

				if(nMobGroupIndex >= 0)
                    gamePlayScene.GenerateMob(nMobGroupIndex);

                tickMultiGen = MainController.curTime;
            }
        }
    }

    public bool Contains(Vector3 vec)
    {
        Vector2 vec2 = new Vector2(vec.x, vec.z);
        // The rect is rebuilt on each call, so the area follows the current transform.
        rect = new Rect(transform.position.x - (transform.lossyScale.x / 2), transform.position.z - (transform.lossyScale.y / 2), transform.lossyScale.x, transform.lossyScale.y);
        return rect.Contains(vec2);
    }
}
