/*
 * Android-only wrapper for local notifications and the app badge: each method calls a static
 * method of one Java class, creating and disposing the class handle per call. On other platforms
 * every method does nothing, and GetBadge returns 0.
 */
using UnityEngine;

public class NotificationManager : Singleton<NotificationManager>
{
	private const string CLASS_NAME = "com.t3.mobile3.util.LocalNotification";

	public void ShowNotificationPopup( int from , string title , string body , string param1 , string param2 )
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			// The using block releases the Java class reference after the single call.
			using( AndroidJavaClass cls = new AndroidJavaClass( CLASS_NAME ) )
			{			
				cls.CallStatic("ShowNotificationPopup" , from , title  , body , param1, param2 );
			}
		}

	}

	/// <summary>
	/// The id is the handle later passed to CancelLocalNotification, and inSeconds is handed to
	/// Java as is.
	/// </summary>
	public void ScheduleLocalNotification( int id , string title , string message , string json_param, int inSeconds , string ticker)
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			using( AndroidJavaClass cls = new AndroidJavaClass( CLASS_NAME ) )
			{			
				cls.CallStatic("ScheduleLocalNotification" , id , title  ,message , json_param, inSeconds , ticker);
			}
		}
	}

	/// <summary>
	/// Cancels by the int id that ScheduleLocalNotification was given.
	/// </summary>
	public void CancelLocalNotification( int Id )
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			using( AndroidJavaClass cls = new AndroidJavaClass( CLASS_NAME ) )
			{			
				cls.CallStatic("CancelLocalNotification" , Id );
			}
		}
	}

	public void CancelAllLocalNotifications()
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			using( AndroidJavaClass cls = new AndroidJavaClass( CLASS_NAME ) )
			{			
				cls.CallStatic("CancelAllLocalNotifications" );
			}
		}
	}

	/// <summary>
	/// Off Android this returns 0, which cannot be told apart from a real badge count of zero.
	/// </summary>
	public int GetBadge()
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			using( AndroidJavaClass cls = new AndroidJavaClass( CLASS_NAME ) )
			{			
				return cls.CallStatic<int>("GetBadge" );
			}
		}

		return 0;
	}

	public void SetBadge( int badge )
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			using( AndroidJavaClass cls = new AndroidJavaClass( CLASS_NAME ) )
			{			
				cls.CallStatic("SetBadge" , badge );
			}
		}
	}
}
