/*
 * Awake fetches a static Android activity object over JNI. Both methods forward purchase events to
 * Java methods by name, and do nothing if the activity was not found.
 */
using UnityEngine;

public class FacebookLogger : Singleton<FacebookLogger>
{
	private AndroidJavaObject myActivity = null;
	
	// Use this for initialization
	void Awake ()
	{
		var unityPlayer = new AndroidJavaClass("com.t3.mobile3.CustomUnityPlayerActivity");
		myActivity = unityPlayer.GetStatic<AndroidJavaObject>("myActivity");
		
		Debug.Log("myActivity is [" + myActivity + "]");
	}
	
	public void SendLoggerEvent_PURCHASED(string currency, string productId, string storeName, string transactionId)
	{
		if(myActivity != null)
		{
			myActivity.Call("SendLoggerEvent_PURCHASED", currency, productId, storeName, transactionId);
		}
	}
	
	public void SendLoggerPurchase(double amount, string currency)
	{
		if(myActivity != null)
		{
			myActivity.Call("SendLoggerPurchase", amount, currency);
		}
	}
}
