// Stands in for the game's Android activity (com.t3.mobile3.ZalvanorUnityPlayerActivity) as
// ZalvanorHelper calls it: its Zalvanor sign-in signs in this device's player and answers the
// ZalvanorHelper object's OnLoginSuccess; the anti-cheat library (Xigncode) it holds takes the
// signed-in user and answers a seed with a cookie.
using System.Text.Json.Nodes;
using com.unity3d.player;
using UnityEngine;

namespace AndroidPlugins
{
    [JavaClass("com.t3.mobile3.ZalvanorUnityPlayerActivity")]
    sealed class ZalvanorUnityPlayerActivity
    {
        // the running activity
        public static ZalvanorUnityPlayerActivity myActivity = new ZalvanorUnityPlayerActivity();

        // the user the anti-cheat library reports for
        string xigncodeUser = "";

        // signs in this device's player (no account to choose or check here, whatever the flags)
        public void LoginZalvanor(bool authCheckFlag, int authType)
        {
            var result = new JsonObject
            {
                ["UserID"] = DevicePlayer.Id,
                ["ZalvanorKey"] = DevicePlayer.Key,
                ["zalvanorBindType"] = "0",   // bound to this device alone, no outside account
                ["UID"] = DevicePlayer.Id,    // the id of what the account is bound to: this device
            };
            UnityPlayer.UnitySendMessage("ZalvanorHelper", "OnLoginSuccess", result.ToJsonString());
        }

        public void SetXigncodeUserInfo(string nid)
        {
            xigncodeUser = nid;
        }

        // the cookie for a seed the game server gave: the user it is for, and the seed
        public string GetXigncodeCookie2(string seed)
        {
            return xigncodeUser + ":" + seed;
        }
    }
}
