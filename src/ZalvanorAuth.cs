/*
 * Stores one login callback in a static field shared by all instances, replacing it on every Init.
 * OnZalvanorCallback passes each string to that callback when one is set; Login and Logout do
 * nothing.
 */
using System;
using UnityEngine;

public class ZalvanorAuth : MonoBehaviour
{
    private bool initialized = false;
    private static Action<string> _callback;

    public void Init( Action<string> callback )
    {
        ZalvanorAuth._callback = callback;
        if (initialized == true)
            return;

        initialized = true;
    }

    public void Login( int pf = 2 )
    {
    }

    public void Logout() { }

    public void OnZalvanorCallback( string _strParam )
    {
        if( null != ZalvanorAuth._callback )
            ZalvanorAuth._callback( _strParam );
    }
}
