/*
 * Adds a ToString extension that writes a Vector3's components as labeled values.
 */
using UnityEngine;

public static class Vector3Util 
{
	public static string ToString( this Vector3 a)
    {
        string str = string.Format("x : {0}, y : {1}, z : {2}", a.x, a.y, a.z);

        return str;
    }
}
