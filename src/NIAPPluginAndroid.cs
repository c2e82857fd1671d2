/*
 * Android bridge: takes the current Unity activity once at construction and passes each request's
 * JSON text, or a message, to two Java methods on it.
 */
using UnityEngine;

public class NIAPPluginAndroid : NIAPPlugin
{
    public AndroidJavaObject javaObject;

    public NIAPPluginAndroid()
	{
		AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // If this lookup yields null, both methods below do nothing.
        javaObject = ajc.GetStatic<AndroidJavaObject>("currentActivity");
	}
	
	public override void invoke(NIAPParam param)
	{
		if(javaObject != null)
		{
            // The native side receives only the JSON string produced by the request's toString.
            javaObject.Call("callNIAPNativeExtension", new object[] { param.toString() });
		}
	}

    public override void showMessage(string msg)
    {
        if (javaObject != null)
        {
            javaObject.Call("showMessage", new object[] { msg });
        }
    }
}
