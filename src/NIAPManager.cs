/*
 * Holds static purchase and restore callbacks and passes the initialization key to the native
 * extension.
 */
using UnityEngine;

public class NIAPManager : MonoBehaviour
{
	public static System.Action<NIAPPurchase> purchaseSucceededAction;
	public static System.Action<NIAPResult> purchaseFailedAction;
	public static System.Action<NIAPResultError> restoreFailedAction;

	public static void Init(string key)
	{
		NIAPNativeExtension.Instance.initialize(key);

	}

}
