/*
 * Offers two battle-mode buttons. Each one reports its index, 0 or 1, through onGotoAdjutantPVP if
 * a handler is set, and then destroys this object.
 */
using UnityEngine;

public class NGUISelectAdjutantBattleMode : MonoBehaviour {

    //--------------------------------------------//
    public delegate void OnGotoAdjutantPVP(int index);

    //--------------------------------------------//
    public OnGotoAdjutantPVP onGotoAdjutantPVP = null;

    //--------------------------------------------//
    public void On5vs5Button() {
        if(null != onGotoAdjutantPVP) {
            onGotoAdjutantPVP(0);
        }

        // The window closes whether or not a handler is set.
        OnClose();
    }

    public void On15vs15Button() {
        if(null != onGotoAdjutantPVP) {
            onGotoAdjutantPVP(1);
        }

        OnClose();
    }

    public void OnClose() {
        Destroy(gameObject);
    }
}
