/*
 * Calls the static Java method IsRoot through Unity's Android bridge, returns its bool and
 * disposes the class handle afterwards.
 */
using UnityEngine;

public class CheckRoot {
	
    private const string strJavaClass               = "com.t3.mobile3.CheckRoot";
	
	public static bool IsRoot()
	{
		using (AndroidJavaClass cls = new AndroidJavaClass(strJavaClass))
		{
			return cls.CallStatic<bool>("IsRoot");
		}
	}
    
}
