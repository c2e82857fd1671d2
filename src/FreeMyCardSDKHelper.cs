/*
 * Makes sure a FreeMyCardSDK component exists in the scene, reusing one if it is found or creating
 * a new object to hold it.
 */
using UnityEngine;

public class FreeMyCardSDKHelper : MonoBehaviour {

    public static void Init()
    {
        FreeMyCardSDK singleton = null;
        if (singleton == null)
            singleton = FindObjectOfType<FreeMyCardSDK>();

        if (singleton == null)
            singleton = new GameObject("FreeMyCardSDK").AddComponent<FreeMyCardSDK>();
    }
}
