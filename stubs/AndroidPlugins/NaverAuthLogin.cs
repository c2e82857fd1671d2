// Stands in for the Naver sign-in plug-in (com.t3.mobile3.util.naverauth.NaverAuthLogin) as
// NaverAuth calls it: it signs in this device's player and answers the named object's On* methods,
// "0|access token" for a sign-in and the player's profile as the XML the service gives.
using System.Security;
using com.unity3d.player;
using UnityEngine;

namespace AndroidPlugins
{
    [JavaClass("com.t3.mobile3.util.naverauth.NaverAuthLogin")]
    sealed class NaverAuthLogin
    {
        static NaverAuthLogin one;

        public static NaverAuthLogin instance() { return one ?? (one = new NaverAuthLogin()); }

        // the object that gets the answers
        string receiver;

        public void Init(string gameObjectName, string clientId, string clientSecret, string appName, string callbackUrl)
        {
            receiver = gameObjectName;
        }

        public void Login()
        {
            UnityPlayer.UnitySendMessage(receiver, "OnLogin", "0|" + DevicePlayer.Key);
        }

        public void Logout()
        {
            UnityPlayer.UnitySendMessage(receiver, "OnLogout", "0");
        }

        public void LogoutAndDelete()
        {
            UnityPlayer.UnitySendMessage(receiver, "OnLogoutAndDelete", "0");
        }

        // the player's id; the device's player has no e-mail address or profile picture
        public void GetUserProfile()
        {
            UnityPlayer.UnitySendMessage(receiver, "OnUserProfile",
                "<data><response><id>" + SecurityElement.Escape(DevicePlayer.Id) + "</id></response></data>");
        }
    }
}
