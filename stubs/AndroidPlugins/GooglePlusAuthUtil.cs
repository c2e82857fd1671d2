// Stands in for the Google+ sign-in plug-in (com.t3.mobile3.util.googleplusauth.AuthUtil) as
// GooglePlusAuth calls it: a token request signs in this device's player and answers the named
// object's OnNotifyToken with "0|token".
using com.unity3d.player;
using UnityEngine;

namespace AndroidPlugins
{
    [JavaClass("com.t3.mobile3.util.googleplusauth.AuthUtil")]
    sealed class GooglePlusAuthUtil
    {
        static GooglePlusAuthUtil one;

        public static GooglePlusAuthUtil instance() { return one ?? (one = new GooglePlusAuthUtil()); }

        // the object that gets the answers
        string receiver;

        public void Init(string gameObjectName, string clientId)
        {
            receiver = gameObjectName;
        }

        public void GetTokenWithEmail(string emailAddress)
        {
            UnityPlayer.UnitySendMessage(receiver, "OnNotifyToken", "0|" + DevicePlayer.Key);
        }
    }
}
