// Stands in for the Kakao sign-in plug-in (com.t3.mobile3.util.KakaoHelper) as KakaoHelper's
// Android code calls it for signing in and out: it signs in this device's player and answers the
// named object's OnKakaoCallback with {"msg": the event, "result": its text}.
using System.Text.Json.Nodes;
using com.unity3d.player;
using UnityEngine;

namespace AndroidPlugins
{
    [JavaClass("com.t3.mobile3.util.KakaoHelper")]
    sealed class KakaoPlugin
    {
        static KakaoPlugin one;

        public static KakaoPlugin instance() { return one ?? (one = new KakaoPlugin()); }

        // the object that gets the answers
        string receiver;

        public void Init(string gameObjectName, bool bReal)
        {
            receiver = gameObjectName;
        }

        void Answer(string msg, string result)
        {
            UnityPlayer.UnitySendMessage(receiver, "OnKakaoCallback", new JsonObject { ["msg"] = msg, ["result"] = result }.ToJsonString());
        }

        public void Login()
        {
            Answer("onSessionOpened", "");
        }

        public void Logout()
        {
            Answer("onCompleteLogout", "");
        }

        public string GetAccessToken()
        {
            return DevicePlayer.Key;
        }

        // the signed-in user: its id
        public void RequestMe()
        {
            Answer("onRequestMeSuccess", new JsonObject { ["Id"] = DevicePlayer.Id }.ToJsonString());
        }

        // the device's player has no KakaoTalk profile to add
        public void RequestKakaoTalkProfile()
        {
            Answer("onKakaoTalkProfileSuccess", "");
        }

        // the Java method's own name
        public void ReqeustUnlink()
        {
            Answer("onUnLinkResponseSuccess", "");
        }
    }
}
